using UnityEngine;

/// <summary>
/// The session server (channel) the client is on, and the server hops: to another channel
/// (SessionToSession), to an instance dungeon server and back (the InDun paths, started by the
/// dungeon manager). A hop logs out, reconnects to the target on ANS_LOGOUT, logs in again and
/// reloads the moving hero (ChannelMoveHeroIdx) with the character list and info; the *Loding flag
/// of the hop stays set until the hero has entered the map (EndLoadScene).
/// </summary>
public class CChannelManager
{
    /// <summary>The session server the client is logged in to (set by ANS_ENTERSERVER).</summary>
    public PacketDataDef.SERVER_INFO? m_CurServerInfo = null;

    /// <summary>The number of the current channel among the server's channels; 0 when the server has one.</summary>
    public int m_CurChannelNum = 0;

    /// <summary>Set while the channel list is asked for only to number the current channel.</summary>
    public bool m_bCheckChannel = false;

    /// <summary>The hop under way; NONE after a plain login.</summary>
    public EFromToServer ConnectServer { get; set; }

    public bool SessionToInDunLoding { get; set; }
    public bool InDunToSessionLoding { get; set; }
    public bool SessionToSessionLoding { get; set; }

    /// <summary>The hero that moves with the hop; 0 when none.</summary>
    public ulong ChannelMoveHeroIdx { get; set; }

    PacketDataDef.SERVER_INFO? m_TargetServerInfo = null;
    bool m_bChannelChecked = false;

    public CChannelManager()
    {
        Init();
    }

    /// <summary>
    /// Forgets any hop and the channel's number, which the next map entry asks for again. The
    /// session server stays: a character switch keeps it, and a new login sets it (ANS_ENTERSERVER).
    /// </summary>
    public void Init()
    {
        m_TargetServerInfo = null;
        m_CurChannelNum = 0;
        m_bCheckChannel = false;
        m_bChannelChecked = false;
        ChannelMoveHeroIdx = 0;
        ConnectServer = EFromToServer.NONE;
        SessionToInDunLoding = false;
        InDunToSessionLoding = false;
        SessionToSessionLoding = false;
    }

    /// <summary>
    /// The hop reached its server and logged in: the hop target is done with. The caller sets the
    /// loading flag of the hop next.
    /// </summary>
    public void Reset()
    {
        ConnectServer = EFromToServer.NONE;
        SessionToInDunLoding = false;
        InDunToSessionLoding = false;
        SessionToSessionLoding = false;
    }

    /// <summary>
    /// Asks the current server for its channel list to find the current channel's number
    /// (CheckChannelList answers).
    /// </summary>
    public void CheckChannel()
    {
        m_bCheckChannel = true;
        Global.NetworkMgr.ReqServerInfoList();
    }

    /// <summary>
    /// The channel list of the current server, or null when it has a single channel: numbers the
    /// current channel by its place in the list sorted by Idx (CChannelWindow numbers them alike).
    /// </summary>
    public void CheckChannelList(PacketDataDef.SERVER_INFO[] Info)
    {
        m_bCheckChannel = false;
        m_bChannelChecked = true;
        m_CurChannelNum = 0;

        if (Info != null && m_CurServerInfo != null)
        {
            PacketDataDef.SERVER_INFO[] Sorted = (PacketDataDef.SERVER_INFO[])Info.Clone();
            System.Array.Sort(Sorted, (a, b) => a.Idx.CompareTo(b.Idx));
            for (int i = 0; i < Sorted.Length; ++i)
            {
                if (Sorted[i].Idx == m_CurServerInfo.Value.Idx)
                {
                    m_CurChannelNum = i + 1;
                    break;
                }
            }
        }

        CRightTopWIndow RightTop = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.WINDOW_ID_RIGHTTOPMENU);
        if (RightTop != null)
            RightTop.ChannelUpdate();
    }

    /// <summary>Moves the hero to another channel of the server (CChannelWindow).</summary>
    public void SessionToSession(PacketDataDef.SERVER_INFO? Target)
    {
        if (Target == null)
            return;

        StartHop(EFromToServer.AN_SESSION, Target);
    }

    /// <summary>Moves the hero from the session server to the dungeon server Target.</summary>
    public void SessionToInDun(PacketDataDef.SERVER_INFO Target)
    {
        StartHop(EFromToServer.MAP, Target);
    }

    /// <summary>Moves the hero from the dungeon server back to the session server it came from.</summary>
    public void InDunToSession()
    {
        StartHop(EFromToServer.SESSION, m_CurServerInfo);
    }

    void StartHop(EFromToServer To, PacketDataDef.SERVER_INFO? Target)
    {
        ConnectServer = To;
        m_TargetServerInfo = Target;
        ChannelMoveHeroIdx = Global.HERO != null ? Global.HERO.ObjectIdentity.m_Idx : GlobalValue.CharacterIdx;
        Global.NetworkMgr.ReqLogout(false);
    }

    public void SessionToSessionReconnect()
    {
        Reconnect();
    }

    public void SessionToInDunReconnect()
    {
        Reconnect();
    }

    public void InDunToSessionReconnect()
    {
        Reconnect();
    }

    /// <summary>Logged out of the old server: connects to the hop's target.</summary>
    void Reconnect()
    {
        if (m_TargetServerInfo == null)
        {
            BackToLogin();
            return;
        }

        PacketDataDef.SERVER_INFO Target = m_TargetServerInfo.Value;
        if (ConnectServer != EFromToServer.MAP)
            m_CurServerInfo = Target;
        Global.NetworkMgr.Reconnect(Target.Port, Target.szIp);
    }

    /// <summary>Logged in to the new channel: asks for the characters to reload the moving hero.</summary>
    public void AnsLoginSession()
    {
        Global.NetworkMgr.ReqCharacterList(1);
    }

    /// <summary>
    /// The moving hero is loaded (ANS_CHARACTERINFO): during a hop its field is loaded at once and
    /// true is returned; otherwise false, and the select screen goes on.
    /// </summary>
    public bool LoadScene()
    {
        if (!SessionToInDunLoding && !InDunToSessionLoding && !SessionToSessionLoding)
            return false;

        if (Global.HERO == null)
        {
            BackToLogin();
            return true;
        }

        Global.SceneMgr.LoadLevel_Scene(Global.HERO.ObjectInfo.m_FieldId, true);
        return true;
    }

    /// <summary>The hero entered the map: a hop is over, and the new channel gets numbered.</summary>
    public void EndLoadScene()
    {
        bool bHop = SessionToInDunLoding || InDunToSessionLoding || SessionToSessionLoding;
        // the arena sets its camera on its field, and back on the session it shows the matching again
        if (Global.InDungeonMgr.IsArenaDungeon(Global.InDungeonMgr.CurIndunId))
        {
            if (SessionToInDunLoding)
                Global.InDungeonMgr.Arena.EndLoadArena();
            else if (InDunToSessionLoding)
                Global.InDungeonMgr.Arena.EndLoadSession();
        }
        SessionToInDunLoding = false;
        InDunToSessionLoding = false;
        SessionToSessionLoding = false;
        ChannelMoveHeroIdx = 0;
        m_TargetServerInfo = null;

        if (!Global.InDungeonMgr.IsInDun && (bHop || !m_bChannelChecked))
            CheckChannel();
    }

    /// <summary>Leaves the game for the login screen (a lost connection or a failed hop).</summary>
    public void BackToLogin()
    {
        Init();
        Global.GameMgr.BackToLogin();
    }
}
