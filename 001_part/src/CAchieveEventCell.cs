/*
 * Renders one achievement step as a reusable scroll-list row and handles its claim and
 * reward-tooltip taps. UpdateData builds the reward icons once, then looks up the step's
 * achievement definition, the player's achievement record and the step's process entry, clearing
 * the row if any of the three is missing. The three lookups are kept in fields, so they must be
 * loaded before SetInfo, SetReward and SetBtn run. The state from the cell data drives all three:
 * SetInfo writes the name and the progress text and bar, SetReward fills the icons from the step's
 * reward list, and SetBtn switches sprites, button, step label and tint. The click handlers reuse
 * the cell data's ids to request the reward or to show a reward tooltip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CAchieveEventCell : UIReuseScrollViewCell
{
    public UISprite m_BackSprite;
    public UISprite m_CompleteSprite;
    public UISprite m_RecvSprite;

    public UILabel  m_NameLabel;
    public UILabel  m_InfoLabel;
    public UILabel  m_ProcessLabel;

    public CButtonControl m_Btn;
    public UISlider m_Bar;
    public UISprite[]   m_IconBack;
    /// <summary>
    /// One icon per m_IconBack slot, created on the first UpdateData and kept when the cell is
    /// reused for other rows.
    /// </summary>
    private CIcon2D[]   m_Icon;
    private CAchieveEventCellData m_Data;
    /// <summary>
    /// These three lookups are refreshed on every UpdateData and read by SetInfo, SetReward and
    /// SetBtn.
    /// </summary>
    private SAchieveDEF? m_AchieveDEF;
    private SAchieveProcess? m_AchieveProcess;
    private PacketDataDef.ACHIEVE_INFO? m_Info;
    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CAchieveEventCellData;

        // The icons are built only once per cell, and the array length follows m_IconBack. Index i
        // in m_Icon therefore always matches background i, which the loops in SetReward and SetBtn
        // rely on.
        if (m_Icon == null)
        {
            m_Icon = new CIcon2D[m_IconBack.Length];

            for (int i = 0; i < m_IconBack.Length; i++)
            {
                // Each icon is parented under its background and sends taps to OnRwdClick on this
                // cell.
                m_Icon[i] = Global.WindowMgr.CreateIcon2D(m_IconBack[i].gameObject, this, "OnRwdClick").GetComponent<CIcon2D>();
                m_Icon[i].SetEventParent(gameObject);
                m_Icon[i].SetSize(64, 64);
            }
        }

        // Each of the three lookups is checked in turn, and the first one missing calls Clear and
        // stops. Clear resets only the sprites and labels, so the icons, bar and button keep
        // whatever the previous row set.
        m_AchieveDEF = IGlobal.DataMgr.GetAchieveDef(m_Data.m_AchieveId);

        if (m_AchieveDEF.HasValue == false)
        {
            Clear();
            return;
        }

        m_Info = Global.AchieveMgr.GetAchieve(m_Data.m_AchieveId);

        if (m_Info.HasValue == false)
        {
            Clear();
            return;
        }


        // The process entry selects the step within the achievement, and its Progress is that
        // step's target value.
        m_AchieveProcess = IGlobal.DataMgr.GetAchieveProcess(m_Data.m_ProcessId);

        if (m_AchieveProcess.HasValue == false)
        {
            Clear();
            return;
        }

        // The state is read twice, once for the text and bar and once for the sprites and button.
        SetInfo(m_Data.GetState());
        SetReward();
        SetBtn(m_Data.GetState());
    }

    /// <summary>
    /// Resets to the running-style background with empty labels. The bar, the icons and the button
    /// are not touched.
    /// </summary>
    private void Clear()
    {
        GlobalUtill.GameObjectActive(m_BackSprite, true);
        GlobalUtill.GameObjectActive(m_CompleteSprite, false);
        GlobalUtill.GameObjectActive(m_RecvSprite, false);
        
        m_NameLabel.text = String.Empty;
        m_InfoLabel.text = string.Empty;
        m_ProcessLabel.text = String.Empty;
    }

    private void SetInfo(CAchieveEventCellData.ESTATE State)
    {
        // The name template receives the step target with group separators. For example, 12500
        // appears as 12,500 in a culture that uses commas.
        string strName = string.Format(IGlobal.DataMgr.GetGameText(m_AchieveDEF.Value.NameId), string.Format("{0:n0}", m_AchieveProcess.Value.Progress));

        m_NameLabel.text = strName;

        switch (State)
        {
            case CAchieveEventCellData.ESTATE.Recv:
            {
                // Recv and Run show the same thing: current progress capped at the target, over
                // the target. With progress 150 and target 100 the text reads 100 / 100, but the
                // bar is given the uncapped ratio 1.5.
                m_InfoLabel.text = string.Format("{0} / {1}",
                    string.Format("{0:n0}", Mathf.Min(m_Info.Value.Progress, m_AchieveProcess.Value.Progress)),
                    string.Format("{0:n0}", m_AchieveProcess.Value.Progress));

                m_Bar.value = (float)m_Info.Value.Progress / (float)m_AchieveProcess.Value.Progress;
            }
            break;
            case CAchieveEventCellData.ESTATE.Run:
            {
                m_InfoLabel.text = string.Format("{0} / {1}",
                    string.Format("{0:n0}", Mathf.Min(m_Info.Value.Progress, m_AchieveProcess.Value.Progress)),
                    string.Format("{0:n0}", m_AchieveProcess.Value.Progress));

                m_Bar.value = (float)m_Info.Value.Progress / (float)m_AchieveProcess.Value.Progress;
            }
            break;
            case CAchieveEventCellData.ESTATE.Wait:
            {
                // Wait shows zero over the target, whatever progress is recorded, and the bar gets
                // 0.
                m_InfoLabel.text = string.Format("{0} / {1}",
                    string.Format("{0:n0}", 0),
                    string.Format("{0:n0}", m_AchieveProcess.Value.Progress));

                m_Bar.value = (float)0 / (float)m_AchieveProcess.Value.Progress;
            }
            break;
            case CAchieveEventCellData.ESTATE.Complete:
            {
                // Complete always shows the target over itself and a full bar.
                m_InfoLabel.text = string.Format("{0} / {1}",
                    string.Format("{0:n0}", m_AchieveProcess.Value.Progress),
                    string.Format("{0:n0}", m_AchieveProcess.Value.Progress));

                m_Bar.value = 1.0f;
            }
            break;
        }
    }

    private void SetReward()
    {
        List<SAchieveReward> RewardList = IGlobal.DataMgr.GetAchieveRewardList(m_AchieveProcess.Value.RewardId);

        // With no reward list, every slot is hidden and its icon is reset.
        if (RewardList == null)
        {
            for (int i = 0; i < m_IconBack.Length; i++)
            {
                GlobalUtill.GameObjectActive(m_IconBack[i], false);
                m_Icon[i].Reset();
            }

            return;
        }

        for (int i = 0; i < m_IconBack.Length; i++)
        {
            // Slots past the end of the list are hidden but not reset, so a reused cell's old icon
            // stays behind its hidden background.
            if (RewardList.Count <= i)
            {
                GlobalUtill.GameObjectActive(m_IconBack[i], false);
                continue;
            }
            GlobalUtill.GameObjectActive(m_IconBack[i], true);

            m_Icon[i].SetIcon((EPROPERTY_TYPE)RewardList[i].Type, RewardList[i].ItemId, RewardList[i].Amount);
            // The reward is stored on the icon so that OnRwdClick can read it back without a
            // second lookup.
            m_Icon[i].Data = RewardList[i];
        }
    }

    private void SetBtn(CAchieveEventCellData.ESTATE State)
    {
        // The tint is applied at the end to the labels, bar and icons: white for Recv and Run,
        // gray for Wait and Complete.
        Color col = Color.white;
        switch (State)
        {
            // Recv is the only state that shows the button, and it leaves the process label empty.
            // The button template id depends on m_IsNode, and its argument is m_ProcessEventId +
            // 1, so event id 0 is shown as 1.
            case CAchieveEventCellData.ESTATE.Recv:
            {
                GlobalUtill.GameObjectActive(m_BackSprite, false);
                GlobalUtill.GameObjectActive(m_RecvSprite, true);
                GlobalUtill.GameObjectActive(m_CompleteSprite, false);
                GlobalUtill.GameObjectActive(m_Btn.gameObject, true);

                col = Color.white;

                m_ProcessLabel.text = String.Empty;
                uint TextID = m_Data.m_IsNode ? (uint)852 : (uint)3920;
                m_Btn.SetText(string.Format(IGlobal.DataMgr.GetInterFaceText(TextID), (m_Data.m_ProcessEventId + 1)));
            }
            break;
            // Run keeps the normal background and hides the button. The step label uses the same
            // +1 numbering as the other states.
            case CAchieveEventCellData.ESTATE.Run:
            {
                GlobalUtill.GameObjectActive(m_BackSprite, true);
                GlobalUtill.GameObjectActive(m_RecvSprite, false);
                GlobalUtill.GameObjectActive(m_CompleteSprite, false);
                GlobalUtill.GameObjectActive(m_Btn.gameObject, false);

                col = Color.white;

                uint TextID = m_Data.m_IsNode ? (uint)815 : (uint)3921;
                m_ProcessLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(TextID), (m_Data.m_ProcessEventId + 1));
            }
            break;
            // Wait and Complete share the same sprites and the same gray tint. They differ only in
            // the label template.
            case CAchieveEventCellData.ESTATE.Wait:
            {
                GlobalUtill.GameObjectActive(m_BackSprite, false);
                GlobalUtill.GameObjectActive(m_RecvSprite, false);
                GlobalUtill.GameObjectActive(m_CompleteSprite, true);
                GlobalUtill.GameObjectActive(m_Btn.gameObject, false);

                col = Color.gray;

                uint TextID = m_Data.m_IsNode ? (uint)817 : (uint)3922;
                m_ProcessLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(TextID), (m_Data.m_ProcessEventId + 1));
            }
            break;
            case CAchieveEventCellData.ESTATE.Complete:
            {
                GlobalUtill.GameObjectActive(m_BackSprite, false);
                GlobalUtill.GameObjectActive(m_RecvSprite, false);
                GlobalUtill.GameObjectActive(m_CompleteSprite, true);
                GlobalUtill.GameObjectActive(m_Btn.gameObject, false);

                col = Color.gray;

                uint TextID = m_Data.m_IsNode ? (uint)816 : (uint)3923;
                m_ProcessLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(TextID), (m_Data.m_ProcessEventId + 1));
            }
            break;
        }

        m_NameLabel.color = col;
        m_InfoLabel.color = col;
        m_ProcessLabel.color = col;
        m_Bar.foregroundWidget.color = col;
        m_Bar.backgroundWidget.color = col;

        // This loop uses m_IconBack's length to index m_Icon, which works because both arrays are
        // sized together in UpdateData.
        for (int i = 0; i < m_IconBack.Length; i++)
        {
            m_IconBack[i].color = col;
            m_Icon[i].SetColor(col);
        }
    }

    /// <summary>
    /// The request is skipped while the ACHIEVE network lock is held. It sends the step's process
    /// id and achievement id.
    /// </summary>
    public void OnRecvBtnClick()
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ACHIEVE) == false)
            Global.NetworkMgr.ReqRewardAchieve(m_Data.m_ProcessId, m_Data.m_AchieveId);
    }

    public void OnRwdClick(CBaseIcon Icon)
    {
        // The cast relies on SetReward having stored an SAchieveReward in the icon's Data.
        SAchieveReward Reward = (SAchieveReward)Icon.Data;

        Global.ItemMgr.ShowSimpleToolTip((EPROPERTY_TYPE)Reward.Type, Reward.ItemId, Reward.Amount);
    }
}
