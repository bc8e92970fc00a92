using System.Collections.Generic;
using PacketDataDef;
using UnityEngine;

/// <summary>
/// The server list the entry server sends after sign-in (ANS_SERVERINFO): one cell per server
/// group with its state and this account's characters there. The last server entered is chosen
/// first; the enter button asks the entry server for a place on the chosen one (ANS_ENTERSERVER
/// answers with the session server to connect to, or the queue length).
/// </summary>
public class CServerSelectWindow : CWindow
{
    public GameObject m_Grid;
    public UIButton m_CellPrefab;           // inactive template: UIButton with a UILabel child "Label"
    public UILabel m_SelectLabel;
    public UIButton m_EnterBtn;
    public UIButton m_BackBtn;
    public GameObject m_Waiting;
    public UILabel m_WaitingLabel;         // the queue position, beside the prefab's "waiting" caption

    readonly List<SERVERGROUP_INFO> m_Servers = new List<SERVERGROUP_INFO>();
    readonly Dictionary<ushort, USER_CHARACTERINFO> m_Characters = new Dictionary<ushort, USER_CHARACTERINFO>();
    readonly Dictionary<ushort, UIButton> m_Cells = new Dictionary<ushort, UIButton>();
    ushort m_SelectIdx = 0;

    protected override void InitWindow()
    {
        base.InitWindow();
        m_CellPrefab.gameObject.SetActive(false);
        m_Waiting.SetActive(false);
        EventDelegate.Add(m_EnterBtn.onClick, OnEnterBtn);
        EventDelegate.Add(m_BackBtn.onClick, OnBtnBackToLogin);
    }

    public void AddServerList(SERVERGROUP_INFO[] Servers, USER_CHARACTERINFO[] Characters)
    {
        m_Servers.Clear();
        m_Characters.Clear();
        if (Servers != null)
            m_Servers.AddRange(Servers);
        if (Characters != null)
            foreach (USER_CHARACTERINFO Info in Characters)
                m_Characters[Info.ServerIdx] = Info;

        // The last server entered comes first, then a recommended one, then the first of the list.
        m_SelectIdx = 0;
        ushort Last = Global.GameMgr.m_GameConfig != null ? Global.GameMgr.m_GameConfig.m_GameInfo.m_LastServer : (ushort)0;
        foreach (SERVERGROUP_INFO Info in m_Servers)
            if (Info.Idx == Last) m_SelectIdx = Last;
        if (m_SelectIdx == 0)
            foreach (SERVERGROUP_INFO Info in m_Servers)
                if (Info.bRecommend != 0) { m_SelectIdx = Info.Idx; break; }
        if (m_SelectIdx == 0 && m_Servers.Count > 0)
            m_SelectIdx = m_Servers[0].Idx;

        if (!IsActive())
            SetActiveWindow(true);
        SetWaitingLines(false, 0);
        RefreshCells();
    }

    void RefreshCells()
    {
        foreach (UIButton Cell in m_Cells.Values)
            if (Cell != null) Destroy(Cell.gameObject);
        m_Cells.Clear();

        foreach (SERVERGROUP_INFO Info in m_Servers)
        {
            GameObject Obj = Instantiate(m_CellPrefab.gameObject);
            Obj.name = "Server" + Info.Idx;
            Obj.transform.SetParent(m_Grid.transform, false);
            Obj.SetActive(true);

            UIButton Cell = Obj.GetComponent<UIButton>();
            ushort Idx = Info.Idx;
            Cell.onClick.Clear();
            EventDelegate.Add(Cell.onClick, () => OnServerClick(Idx));
            m_Cells[Idx] = Cell;
            UpdateCell(Info);
        }
        UpdateSelect();
    }

    void UpdateCell(SERVERGROUP_INFO Info)
    {
        UIButton Cell;
        if (!m_Cells.TryGetValue(Info.Idx, out Cell) || Cell == null)
            return;

        USER_CHARACTERINFO Chars;
        int Count = m_Characters.TryGetValue(Info.Idx, out Chars) ? Chars.CharacterNum : 0;
        UILabel Label = Cell.GetComponentInChildren<UILabel>();
        if (Label != null)
            Label.text = string.Format("{0} [{1}]{2}{3}", Info.szName, StateText(Info.State),
                Count > 0 ? string.Format(" ({0})", Count) : string.Empty, Info.bNew != 0 ? " NEW" : string.Empty);
        Cell.isEnabled = Info.State != 3;
    }

    /// <summary>Normal, busy, full (states 0-2) or maintenance, in the chosen language.</summary>
    static string StateText(byte State)
    {
        return IGlobal.DataMgr.GetInterFaceText((uint)(12219 + Mathf.Min(State, 3)));
    }

    void UpdateSelect()
    {
        string Name = string.Empty;
        foreach (SERVERGROUP_INFO Info in m_Servers)
            if (Info.Idx == m_SelectIdx) Name = Info.szName;
        m_SelectLabel.text = Name;
        m_EnterBtn.isEnabled = m_SelectIdx != 0;
    }

    public void OnServerClick(ushort Idx)
    {
        m_SelectIdx = Idx;
        UpdateSelect();
    }

    public void OnEnterBtn()
    {
        if (m_SelectIdx == 0 || Global.NetworkMgr.IsNetLock(ENET_LOCK.LOGIN))
            return;

        if (Global.GameMgr.m_GameConfig != null)
            Global.GameMgr.m_GameConfig.m_GameInfo.SetLastServer(m_SelectIdx);
        Global.GameMgr.LoadServerData(m_SelectIdx);

        Global.WindowMgr.WaitingWindow.Play(true, true);
        Global.NetworkMgr.ReqEnterServer(m_SelectIdx);
    }

    /// <summary>The server is full: shows the queue position (bShow false hides it).</summary>
    public void SetWaitingLines(bool bShow, uint Count)
    {
        m_Waiting.SetActive(bShow);
        if (bShow)
            m_WaitingLabel.text = Count.ToString();
    }

    public void UpdateServerState(SERVERGROUP_INFO Info)
    {
        for (int i = 0; i < m_Servers.Count; ++i)
        {
            if (m_Servers[i].Idx == Info.Idx)
            {
                m_Servers[i] = Info;
                UpdateCell(Info);
                UpdateSelect();
                return;
            }
        }
        m_Servers.Add(Info);
        RefreshCells();
    }

    public void DeleteServerState(SERVERGROUP_INFO Info)
    {
        m_Servers.RemoveAll(s => s.Idx == Info.Idx);
        if (m_SelectIdx == Info.Idx)
            m_SelectIdx = m_Servers.Count > 0 ? m_Servers[0].Idx : (ushort)0;
        RefreshCells();
    }

    public bool IsServerList()
    {
        return m_Servers.Count > 0;
    }

    /// <summary>Back to the login button: leaves the entry server.</summary>
    public void OnBtnBackToLogin()
    {
        Global.NetworkMgr.ClearNetLock(true);
        Global.NetworkMgr.Disconnect();
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ID_SERVERSELECT_WINDOW);
        if (Global.WindowMgr.LoginWindow != null)
            Global.WindowMgr.LoginWindow.SetLoginBtnLock(false);
    }

    public override bool AndroidBackBtn()
    {
        OnBtnBackToLogin();
        return true;
    }

    /// <summary>Remembers the character last played on the current server (picked first next time).</summary>
    public static void WriteLastConnectChaIdx(ulong CharacterIdx)
    {
        if (Global.GameMgr == null || Global.GameMgr.m_GameConfig == null)
            return;

        CGameConfig Config = Global.GameMgr.m_GameConfig;
        Config.m_GameInfo.SetLastCharacterIdx(Config.m_GameInfo.m_LastServer, CharacterIdx);
    }
}
