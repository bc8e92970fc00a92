using System.Collections.Generic;

/// <summary>
/// Contents that open with the hero's level (ContentsLimitDef) and the "new" badges of the menus.
/// A content without a table row is always open. Contents that open while playing are marked new
/// until their button has shown the glow once.
/// </summary>
public class CContentsManager
{
    HashSet<ECONTENTS_LIMIT_TYPE> m_OpenList = new HashSet<ECONTENTS_LIMIT_TYPE>();
    HashSet<ECONTENTS_LIMIT_TYPE> m_NewList = new HashSet<ECONTENTS_LIMIT_TYPE>();
    bool[] m_Notice = new bool[(int)ECONTENTS_NOTICE_TYPE.MAX];

    /// <summary>After the hero's data arrived: what is open now is not new.</summary>
    public void Init()
    {
        m_OpenList.Clear();
        m_NewList.Clear();
        for (byte i = 1; i < (byte)ECONTENTS_LIMIT_TYPE.MAX; ++i)
        {
            if (IsOpen((ECONTENTS_LIMIT_TYPE)i))
                m_OpenList.Add((ECONTENTS_LIMIT_TYPE)i);
        }
        CheckNoticContents();
    }

    /// <summary>The character was left: nothing open, no badges.</summary>
    public void Clear()
    {
        m_OpenList.Clear();
        m_NewList.Clear();
        for (int i = 0; i < m_Notice.Length; i++)
            m_Notice[i] = false;
    }

    bool IsOpen(ECONTENTS_LIMIT_TYPE Type)
    {
        SContentsLimitDef? Def = IGlobal.DataMgr.GetContentsLimitDef((byte)Type);
        if (Def.HasValue == false)
            return true;
        if (Global.HERO == null)
            return false;
        return Global.HERO.ObjectInfo.m_Lev >= Def.Value.Lev;
    }

    /// <summary>
    /// Marks the contents opened since the last check as new (after a level-up); with bNotice each
    /// one is announced with its open text.
    /// </summary>
    public void CheckContentsLimit(bool bNotice)
    {
        for (byte i = 1; i < (byte)ECONTENTS_LIMIT_TYPE.MAX; ++i)
        {
            ECONTENTS_LIMIT_TYPE Type = (ECONTENTS_LIMIT_TYPE)i;
            if (m_OpenList.Contains(Type) || IsOpen(Type) == false)
                continue;

            m_OpenList.Add(Type);
            m_NewList.Add(Type);

            SContentsLimitDef? Def = IGlobal.DataMgr.GetContentsLimitDef(i);
            if (bNotice && Def.HasValue && Def.Value.OpenTextId != 0)
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(Def.Value.OpenTextId));
        }
    }

    /// <summary>How the content's button is shown; bNew is true while it is newly opened.</summary>
    public ECONTENTS_LIMIT_SUB_TYPE GetContentsLimtType(ECONTENTS_LIMIT_TYPE Type, out bool bNew)
    {
        bNew = m_NewList.Contains(Type);
        if (IsOpen(Type))
            return ECONTENTS_LIMIT_SUB_TYPE.NONE;

        SContentsLimitDef? Def = IGlobal.DataMgr.GetContentsLimitDef((byte)Type);
        if (Def.HasValue && Def.Value.ShowType == 1)
            return ECONTENTS_LIMIT_SUB_TYPE.LIMIT;
        return ECONTENTS_LIMIT_SUB_TYPE.OPEN;
    }

    /// <summary>The new glow was shown: the content is no longer new.</summary>
    public void SetNew(ECONTENTS_LIMIT_TYPE Type)
    {
        m_NewList.Remove(Type);
    }

    /// <summary>
    /// True when the content is open. Otherwise, with bMsg, a message box over Parent tells at
    /// which level it opens.
    /// </summary>
    public bool IsActiveContents(ECONTENTS_LIMIT_TYPE Type, bool bMsg = false, CWindow Parent = null)
    {
        if (IsOpen(Type))
            return true;

        if (bMsg)
        {
            SContentsLimitDef? Def = IGlobal.DataMgr.GetContentsLimitDef((byte)Type);
            if (Def.HasValue)
                Global.WindowMgr.CreateMsgBox(string.Format(IGlobal.DataMgr.GetInterFaceText(Def.Value.TextId), Def.Value.Lev), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, Parent, null);
        }
        return false;
    }

    public bool GetNoticContents(ECONTENTS_NOTICE_TYPE Type)
    {
        return m_Notice[(int)Type];
    }

    /// <summary>Sets a badge that another part keeps (mail, skills, stats ...) and refreshes the menus.</summary>
    public void SetNoticContents(ECONTENTS_NOTICE_TYPE Type, bool bNotice)
    {
        m_Notice[(int)Type] = bNotice;
        UpdateNewSprite();
    }

    /// <summary>
    /// Recomputes the badges this area knows (achievements, missions, events, cash shop, guild)
    /// and refreshes the hero menu and the right-top menu.
    /// </summary>
    public void CheckNoticContents()
    {
        bool bAchieve = Global.AchieveMgr.IsRecvStanbyProcess(0);
        bool bMission = false;
        List<CQuest> MainQuest = Global.QuestMgr.GetQuestList(EQUEST_TYPE.EQUEST_TYPE_MAIN);
        for (int i = 0; i < MainQuest.Count; i++)
        {
            if (MainQuest[i].State == EQUEST_STATE.QUEST_STATE_COMPLETE)
            {
                bMission = true;
                break;
            }
        }
        bool bCash = Global.AchieveMgr.IsRecvStanbyProcess((uint)EACHIEVE_ATTRIB.CASH) || Global.EventMgr.IsCashShopCharacterEventRecvStandby();
        bool bEvent = Global.AttendanceMgr.IsRecv() || Global.AchieveMgr.IsAchieveEventRecv()
            || Global.AttendanceMgr.IsNewAttendRecvforDirect((ushort)ATTENDANCE_TYPE.ATTENDANCE_TYPE_MONTH)
            || Global.AttendanceMgr.IsNewAttendRecvforDirect((ushort)ATTENDANCE_TYPE.ATTENDANCE_TYPE_WEEK);

        m_Notice[(int)ECONTENTS_NOTICE_TYPE.ACHIEVE] = bAchieve;
        m_Notice[(int)ECONTENTS_NOTICE_TYPE.DAILY_MISSION] = bMission;
        m_Notice[(int)ECONTENTS_NOTICE_TYPE.Quest] = bAchieve || bMission;
        m_Notice[(int)ECONTENTS_NOTICE_TYPE.CASH_SHOP] = bCash;
        m_Notice[(int)ECONTENTS_NOTICE_TYPE.CASHI] = bCash;
        m_Notice[(int)ECONTENTS_NOTICE_TYPE.EVENT] = bEvent;
        m_Notice[(int)ECONTENTS_NOTICE_TYPE.GUILD] = Global.GuildMgr.NewWait;

        UpdateNewSprite();
    }

    void UpdateNewSprite()
    {
        CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
        if (HeroMenu != null && HeroMenu.IsActive())
            HeroMenu.UpdateNewSprite();

        CRightTopWIndow RightTop = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.WINDOW_ID_RIGHTTOPMENU);
        if (RightTop != null && RightTop.IsActive())
            RightTop.UpdateNewSprite();
    }
}
