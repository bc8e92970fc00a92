using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An attendance book panel of the event window: one day slot per reward row of the book
/// (AttendRewardList), each a CAttendanceFixedUIInfo that shows and claims its day.
/// </summary>
public class CAttendanceWindow : CWindow
{
    public CAttendanceFixedUIInfo[] m_Days;

    /// <summary>The book shown (SAttendDef.Id).</summary>
    protected virtual ushort AttendId
    {
        get { return (ushort)ATTENDANCE_TYPE.ATTENDANCE_TYPE_MONTH; }
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
            UpdateUI();
    }

    /// <summary>Fills the slots from the book's rows; slots past the last row are hidden.</summary>
    public void UpdateUI()
    {
        List<SAttendReward> RewardList = IGlobal.DataMgr.GetAttendRewardList(AttendId);
        int Count = RewardList == null ? 0 : RewardList.Count;
        for (int i = 0; i < m_Days.Length; i++)
        {
            if (i < Count)
            {
                GlobalUtill.GameObjectActive(m_Days[i].gameObject, true);
                m_Days[i].Init(RewardList[i]);
            }
            else
            {
                GlobalUtill.GameObjectActive(m_Days[i].gameObject, false);
            }
        }
    }
}

/// <summary>The 7-day attendance book panel of the event window.</summary>
public class CWeekAttendanceWindow : CAttendanceWindow
{
    protected override ushort AttendId
    {
        get { return (ushort)ATTENDANCE_TYPE.ATTENDANCE_TYPE_WEEK; }
    }
}

/// <summary>The coupon panel of the event window: sends the typed coupon code.</summary>
public class CCouponWindow : CWindow
{
    public UIInput m_Input;
    public UIButton m_SendBtn;

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
        {
            m_Input.value = string.Empty;
            m_SendBtn.isEnabled = true;
        }
    }

    public void OnBtnCoupon()
    {
        string Code = m_Input.value == null ? string.Empty : m_Input.value.Trim();
        if (Code.Length == 0)
            return;
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.CASH))
            return;

        // The button stays off until the answer (AnsRecvCoupon).
        m_SendBtn.isEnabled = false;
        Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
        Global.NetworkMgr.ReqRecvCoupon(Code);
    }

    /// <summary>The server answered (used or refused): the field is emptied for the next code.</summary>
    public void AnsRecvCoupon()
    {
        m_Input.value = string.Empty;
        m_SendBtn.isEnabled = true;
    }
}

/// <summary>
/// The event-achievement popup: the steps of one event achievement, its reward per step and a
/// claim button on the step that is ready (opened by CSystemNoticePopupManager).
/// </summary>
public class CEventAchieveWindow : CWindow
{
    public UIReuseGrid m_Grid;
    public UILabel m_TitleLabel;

    [System.NonSerialized]
    public PacketDataDef.ACHIEVE_INFO? m_AchieveData;

    protected override void InitWindow()
    {
        base.InitWindow();
        m_Grid.InitData(null);
    }

    /// <summary>Shows the achievement of the record, one row per step of its chain.</summary>
    public void SetAchieveData(PacketDataDef.ACHIEVE_INFO? Data)
    {
        m_AchieveData = Data;
        UpdateWindow();
    }

    /// <summary>Rebuilds the rows from the latest record of the shown achievement.</summary>
    public void UpdateWindow()
    {
        m_Grid.ClearItem(false);
        if (m_AchieveData.HasValue == false)
        {
            m_Grid.UpdateAllCellData();
            return;
        }

        PacketDataDef.ACHIEVE_INFO? Latest = Global.AchieveMgr.GetAchieve(m_AchieveData.Value.AchieveId);
        if (Latest.HasValue)
            m_AchieveData = Latest;

        SAchieveDEF? Def = IGlobal.DataMgr.GetAchieveDef(m_AchieveData.Value.AchieveId);
        if (Def.HasValue)
        {
            m_TitleLabel.text = IGlobal.DataMgr.GetGameText(Def.Value.NameId);
            List<SAchieveProcess> ProcessList = IGlobal.DataMgr.GetAchieveProcessList(Def.Value.ProcessId);
            if (ProcessList != null)
            {
                for (int i = 0; i < ProcessList.Count; i++)
                {
                    CEventAchieveCellData Cell = new CEventAchieveCellData();
                    Cell.m_Win = this;
                    Cell.m_AchieveDef = Def;
                    Cell.m_AchieveProcess = ProcessList[i];
                    Cell.m_AchieveRewardList = IGlobal.DataMgr.GetAchieveRewardList(ProcessList[i].RewardId) ?? new List<SAchieveReward>();
                    m_Grid.AddItem(Cell, false);
                }
            }
        }
        m_Grid.UpdateAllCellData();
    }

    public void OnBtnClose()
    {
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ID_EVENTACHIEVE_WINDOW);
    }
}

/// <summary>A giver tab of the mission window.</summary>
public class CMissionTypeCell : UIReuseScrollViewCell
{
    public UILabel m_NameLabel;
    public UISprite m_Select;
    public UISprite m_New;

    CMissionTypeCellData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CMissionTypeCellData;
        if (m_Data == null)
            return;
        m_NameLabel.text = m_Data.m_Text;
        GlobalUtill.GameObjectActive(m_Select.gameObject, m_Data.m_Win.GetGroup() == m_Data.m_Group);
        GlobalUtill.GameObjectActive(m_New.gameObject, m_Data.m_Win.IsGroupComplete(m_Data.m_Group));
    }

    public void OnClick()
    {
        if (m_Data != null && m_Data.m_Win != null)
            m_Data.m_Win.SelectGroup(m_Data.m_Group);
    }
}
