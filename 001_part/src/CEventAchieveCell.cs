/*
 * Shows one achievement step in an event window. It has a title built from the step's required
 * progress, the first reward's name, amount and icon, and a receive button whose state comes from
 * comparing the window's tracked achievement data with this step. UpdateData first checks that the
 * data, definition, process, reward list and owning window exist and that the window is active.
 * Only then does it run SetUI and SetBtnState, which read m_Data with no further checks. The
 * button sends a reward request, and a click on the cell shows the first reward's tooltip.
 */
using UnityEngine;

public class CEventAchieveCell : UIReuseScrollViewCell
{
    public UILabel m_TitleLabel;                        // 업적명
    public UILabel m_AmountLabel;                       // 업적 갯수
    public UISprite m_RecvCompleteSprite;               // 업적 완료 스프라이트
    public UI2DSprite m_RewardIcon;
    public TweenAlpha m_RecvAlarmSprite;                // 업적 알람 스프라이트
    public CButtonControl m_RecvBtn;                    // 업적 버튼

    CEventAchieveCellData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CEventAchieveCellData;
        // Each early return leaves all widgets as the previous bind left them.
        if(null == m_Data)
        {
            return;
        }
        if(null == m_Data.m_AchieveDef)
        {
            return;
        }
        if (null == m_Data.m_AchieveProcess)
        {
            return;
        }
        if (null == m_Data.m_AchieveRewardList)
        {
            return;
        }
        if (null == m_Data.m_Win)
        {
            return;
        }
        if (false == m_Data.m_Win.IsActive())
        {
            return;
        }

        SetUI();
        SetBtnState();
    }

    void SetUI()
    {
        // Interface text 33 is a format string, and its {0} receives the step's required Progress.
        m_TitleLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(33), m_Data.m_AchieveProcess.Value.Progress);
        
        // Only the first reward is shown. An empty list, or a type other than ITEM or POINT,
        // leaves the amount label and icon unchanged.
        if (0 < m_Data.m_AchieveRewardList.Count)
        {
            switch((EPROPERTY_TYPE)m_Data.m_AchieveRewardList[0].Type)
            {
                case EPROPERTY_TYPE.ITEM:
                    SItemDEF? sItem = IGlobal.DataMgr.GetItemDef(m_Data.m_AchieveRewardList[0].ItemId);
                    if (sItem.HasValue)
                    {
                        // Puts the name and the amount on two lines, for example the item name and
                        // then "x10".
                        m_AmountLabel.text = string.Format("{0}\nx{1}", IGlobal.DataMgr.GetNameText(sItem.Value.NameId), m_Data.m_AchieveRewardList[0].Amount);
                        IGlobal.DataMgr.SetAtlasSprite2D(sItem.Value.IconId, m_RewardIcon, true);
                    }
                    break;
                case EPROPERTY_TYPE.POINT:
                    SPointDEF? sPoint = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)m_Data.m_AchieveRewardList[0].ItemId);
                    if (sPoint.HasValue)
                    {
                        m_AmountLabel.text = string.Format("{0}\nx{1}", IGlobal.DataMgr.GetGameText(sPoint.Value.NameId), m_Data.m_AchieveRewardList[0].Amount);
                        IGlobal.DataMgr.SetAtlasSprite2D(sPoint.Value.IconId, m_RewardIcon, true);
                    }
                    break;
            }
        }
    }

    void SetBtnState()
    {
        // Only the achievement the window tracks gets a button state. Rows of other achievements
        // keep their previous button, alarm and complete sprite.
        if(m_Data.m_Win.m_AchieveData.Value.AchieveId != m_Data.m_AchieveDef.Value.Id)
        {
            return;
        }

        // 이전 단계 ID 가져오기
        ushort BeforeProcessId = IGlobal.DataMgr.GetBeforeAchieveProcessId(m_Data.m_AchieveProcess.Value.ProcessId);

        // 번호가 같을경우
        if (BeforeProcessId == m_Data.m_Win.m_AchieveData.Value.ProcessId)
        {
            // The tracked process is exactly this step's predecessor. Once its progress reaches
            // this step's Progress (needs 10, has 10 or more), the alarm shows and the button is
            // enabled; below that, every indicator is off.
            if (m_Data.m_AchieveProcess.Value.Progress <= m_Data.m_Win.m_AchieveData.Value.Progress)
            {
                // The activeSelf checks mean SetActive is called only when the state actually
                // changes.
                if(m_RecvCompleteSprite.gameObject.activeSelf)
                {
                    m_RecvCompleteSprite.gameObject.SetActive(false);
                }
                if(false == m_RecvAlarmSprite.gameObject.activeSelf)
                {
                    m_RecvAlarmSprite.gameObject.SetActive(true);
                }
                m_RecvBtn.SetEnabled(true, true);
            }
            else
            {
                if(m_RecvCompleteSprite.gameObject.activeSelf)
                {
                    m_RecvCompleteSprite.gameObject.SetActive(false);
                }
                if(m_RecvAlarmSprite.gameObject.activeSelf)
                {
                    m_RecvAlarmSprite.gameObject.SetActive(false);
                }
                m_RecvBtn.SetEnabled(false, true);
            }
        }
        // 이전 단계보다 업적이 높을경우
        else if (BeforeProcessId < m_Data.m_Win.m_AchieveData.Value.ProcessId)
        {
            // The tracked process id is beyond this step's predecessor. With enough progress the
            // complete sprite shows, the alarm is hidden and the button stays disabled.
            if (m_Data.m_AchieveProcess.Value.Progress <= m_Data.m_Win.m_AchieveData.Value.Progress)
            {
                if(false == m_RecvCompleteSprite.gameObject.activeSelf)
                {
                    m_RecvCompleteSprite.gameObject.SetActive(true);
                }
                if(m_RecvAlarmSprite.gameObject.activeSelf)
                {
                    m_RecvAlarmSprite.gameObject.SetActive(false);
                }
                m_RecvBtn.SetEnabled(false, true);
            }
            else
            {
                // The tracked process is past the predecessor but short on progress, so every
                // indicator is off.
                if (m_RecvCompleteSprite.gameObject.activeSelf)
                {
                    m_RecvCompleteSprite.gameObject.SetActive(false);
                }
                if (m_RecvAlarmSprite.gameObject.activeSelf)
                {
                    m_RecvAlarmSprite.gameObject.SetActive(false);
                }
                m_RecvBtn.SetEnabled(false, true);
            }
        }
        else if (BeforeProcessId > m_Data.m_Win.m_AchieveData.Value.ProcessId)
        {
            {
                // The tracked process is earlier than this step's predecessor, so every indicator
                // is off.
                if (m_RecvCompleteSprite.gameObject.activeSelf)
                {
                    m_RecvCompleteSprite.gameObject.SetActive(false);
                }
                if (m_RecvAlarmSprite.gameObject.activeSelf)
                {
                    m_RecvAlarmSprite.gameObject.SetActive(false);
                }
                m_RecvBtn.SetEnabled(false, true);
            }
        }
        else
        {
            {
                if (m_RecvCompleteSprite.gameObject.activeSelf)
                {
                    m_RecvCompleteSprite.gameObject.SetActive(false);
                }
                if (m_RecvAlarmSprite.gameObject.activeSelf)
                {
                    m_RecvAlarmSprite.gameObject.SetActive(false);
                }
                m_RecvBtn.SetEnabled(false, true);
            }
        }
    }

    /// <summary>
    /// Sends a request only when the manager reports a waiting reward in this achievement's
    /// category and no ACHIEVE network lock is held. Otherwise the click does nothing.
    /// </summary>
    public void OnRecvBtnClick()
    {
        // 카테고리별로 대기중이던 업적이 있을 경우
        if (Global.AchieveMgr.IsRecvStanbyProcessbyCategory(m_Data.m_AchieveDef.Value.Category) && false == Global.NetworkMgr.IsNetLock(ENET_LOCK.ACHIEVE))
        {
            // The request carries the step's ProcessId together with the achievement Id.
            Global.NetworkMgr.ReqRewardAchieve(m_Data.m_AchieveProcess.Value.ProcessId, m_Data.m_AchieveDef.Value.Id);
        }
    }

    public void OnClick()
    {
        // The tooltip covers only the first reward, which is the one SetUI displays.
        if(0 < m_Data.m_AchieveRewardList.Count)
        {
            Global.ItemMgr.ShowSimpleToolTip((EPROPERTY_TYPE)m_Data.m_AchieveRewardList[0].Type, m_Data.m_AchieveRewardList[0].ItemId);
        }
    }

}
