using System.Collections.Generic;

/// <summary>
/// The hero's attendance books (monthly, 7-day): how many days were claimed and whether today's
/// reward waits, from ANS_ATTENDLIST and ANS_ATTENDREWARD. A book's reward rows (AttendRewardList)
/// are claimed in order and start over once all were claimed.
/// </summary>
public class CAttendanceManager
{
    Dictionary<ushort, PacketDataDef.ATTEND_INFO> m_AttendList = new Dictionary<ushort, PacketDataDef.ATTEND_INFO>();
    // Books whose today's reward the server gave directly; their stamp animates once.
    Dictionary<ushort, bool> m_NewAttendRecvforDirect = new Dictionary<ushort, bool>();

    public void Init()
    {
        m_AttendList.Clear();
        m_NewAttendRecvforDirect.Clear();
    }

    /// <summary>Number of attendance books the server sent.</summary>
    public int AttandCnt
    {
        get { return m_AttendList.Count; }
    }

    public void SetAttendInfo(PacketDataDef.ATTEND_INFO Info)
    {
        m_AttendList[Info.Id] = Info;
        if (Info.Recv == 2)
            m_NewAttendRecvforDirect[Info.Id] = true;
    }

    public bool IsAttendInfo(int Id)
    {
        return m_AttendList.ContainsKey((ushort)Id);
    }

    /// <summary>After a claim: the book's claimed-day count becomes Attend and nothing waits today.</summary>
    public void SynAttendInfoAfterReward(ushort Id, int Attend)
    {
        PacketDataDef.ATTEND_INFO Info;
        if (m_AttendList.TryGetValue(Id, out Info) == false)
            return;
        Info.Attend = (ushort)Attend;
        Info.Recv = 0;
        m_AttendList[Id] = Info;
    }

    /// <summary>True when any book's reward can be claimed today.</summary>
    public bool IsRecv()
    {
        foreach (PacketDataDef.ATTEND_INFO Info in m_AttendList.Values)
        {
            if (Info.Recv == 1)
                return true;
        }
        return false;
    }

    public bool IsRecv(ushort Id)
    {
        PacketDataDef.ATTEND_INFO Info;
        return m_AttendList.TryGetValue(Id, out Info) && Info.Recv == 1;
    }

    /// <summary>True for the reward row that today's claim would take.</summary>
    public bool IsRecv(ushort Id, ushort Attend)
    {
        PacketDataDef.ATTEND_INFO Info;
        if (m_AttendList.TryGetValue(Id, out Info) == false || Info.Recv != 1)
            return false;
        int Max = IGlobal.DataMgr.GetAttendRewardMax(Id);
        if (Max <= 0)
            return false;
        return Attend % Max == Info.Attend % Max;
    }

    /// <summary>True for a row already claimed in the book's current round.</summary>
    public bool IsRecved(ushort Id, ushort Attend)
    {
        int Max = IGlobal.DataMgr.GetAttendRewardMax(Id);
        if (Max <= 0)
            return false;
        return Attend % Max < ClaimedInRound(Id, Max);
    }

    /// <summary>True for the row claimed last.</summary>
    public bool IsLastRecved(ushort Id, ushort Attend)
    {
        int Max = IGlobal.DataMgr.GetAttendRewardMax(Id);
        if (Max <= 0)
            return false;
        int Claimed = ClaimedInRound(Id, Max);
        return Claimed > 0 && Attend % Max == Claimed - 1;
    }

    // Rows claimed in the current round: a full book stays full until today's claim starts the
    // next round (7 claimed of 7 shows 7; with a new claim waiting it shows 0).
    int ClaimedInRound(ushort Id, int Max)
    {
        PacketDataDef.ATTEND_INFO Info;
        if (m_AttendList.TryGetValue(Id, out Info) == false || Info.Attend == 0)
            return 0;
        if (Info.Recv == 1 && Info.Attend % Max == 0)
            return 0;
        return (Info.Attend - 1) % Max + 1;
    }

    public bool IsNewAttendRecvforDirect(ushort Id)
    {
        bool bNew;
        return m_NewAttendRecvforDirect.TryGetValue(Id, out bNew) && bNew;
    }

    public void SetNewAttendRecvforDirect(ushort Id, bool bNew)
    {
        m_NewAttendRecvforDirect[Id] = bNew;
    }

    /// <summary>Opens the event screen of the hero menu (the attendance tab comes first).</summary>
    public void OpenAttendUI()
    {
        CHeroMenuWindow HeroMenu = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
        if (HeroMenu == null)
            return;
        if (HeroMenu.IsActive() == false)
            HeroMenu.SetActiveWindow(true);
        HeroMenu.OnShowEvent();
    }

    /// <summary>Refreshes the open attendance panels, the bottom bar's button and the badges.</summary>
    public void UpdateUI()
    {
        Refresh(true, true);
    }

    /// <summary>Refreshes after a claim on one book: only that book's panel is rebuilt.</summary>
    public void UpdateUI(ushort Id)
    {
        Refresh(Id == (ushort)ATTENDANCE_TYPE.ATTENDANCE_TYPE_MONTH, Id == (ushort)ATTENDANCE_TYPE.ATTENDANCE_TYPE_WEEK);
    }

    void Refresh(bool bMonth, bool bWeek)
    {
        CEventWindow EventWin = Global.WindowMgr.GetActiveWindow<CEventWindow>(EWINDOW_ID.EVENT);
        if (EventWin != null && EventWin.IsActive())
        {
            if (bMonth && EventWin.m_AttendanceWin.IsActive())
                EventWin.m_AttendanceWin.UpdateUI();
            if (bWeek && EventWin.m_WeekAttendWin.IsActive())
                EventWin.m_WeekAttendWin.UpdateUI();
        }

        CBottomWindow BottomWin = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.WINDOW_BOTTOM);
        if (BottomWin != null)
            BottomWin.UpdateAttendBtnState();

        Global.ContentsMgr.CheckNoticContents();
    }
}
