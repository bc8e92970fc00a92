/*
 * Renders one hero achievement step as a reusable scroll-list row with an exp bar, reward icons
 * and a claim button. UpdateData creates the icons once and tags each with its slot index. It then
 * looks up the step's process entry, the achievement definition and the player's achievement
 * record, and writes the name and a capped exp text and bar. After that, SetReward fills the
 * icons, SetBtnState turns exp and the receive flag into m_eState, and SetUI uses that state for
 * sprites, button, background and tint. The call order matters: SetUI reads m_eState, so it has to
 * come after SetBtnState. The click handlers request the reward or look the reward list up again
 * to show a tooltip.
 */
using System.Collections.Generic;
using UnityEngine;

public class CAchieveHeroListCell : UIReuseScrollViewCell
{
    public UILabel  m_AchieveName;

    public UILabel  m_AchieveExpLabel;
    public UISlider m_AchieveExp;

    //Status 3 : Btn
    public UISprite m_BackSprite;
    public UISprite m_CompleteSprite;
    public UISprite m_RecvSprite;

    public UISprite m_SliderBack;

    //Icon Pos
    public GameObject[] m_AchieveRwdIconPos;
    /// <summary>
    /// Created on the first UpdateData, one per position, and kept when the cell is reused.
    /// </summary>
    private CIcon2D[] m_AchieveRwdIcons;
    //Recv Button
    public CButtonControl m_RecvBtnControl;

    public UISprite[] m_RecvBack;
    // Row states, in the order of the m_RecvBack backgrounds.
    private enum ESTATE { Run, Move, Recv, Complete }
    private ESTATE m_eState;


    private CAchieveHeroListdata m_Data;
    private SAchieveProcess? m_ProcessData;
    private SAchieveDEF? m_DefData;
    private PacketDataDef.ACHIEVE_INFO? m_AchieveValue;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CAchieveHeroListdata;

        if (m_AchieveRwdIcons == null)
        {
            m_AchieveRwdIcons = new CIcon2D[m_AchieveRwdIconPos.Length];

            for (int i = 0; i < m_AchieveRwdIconPos.Length; i++)
            {
                if (m_AchieveRwdIcons[i] == null)
                {
                    m_AchieveRwdIcons[i] = Global.WindowMgr.CreateIcon2D(m_AchieveRwdIconPos[i].gameObject, this, "OnRwdClick").GetComponent<CIcon2D>();
                }
            }

        }
        for (int i = 0; i < m_AchieveRwdIcons.Length; i++)
        {
            // The slot index is stored as the icon's Data so that OnRwdClick can map a tap back to
            // its reward entry. Data and the tap sound are set again on every update.
            m_AchieveRwdIcons[i].Data = i;
            m_AchieveRwdIcons[i].SetSound(9003, UIABPlaySound.Trigger.OnClick);
        }


        m_ProcessData = IGlobal.DataMgr.GetAchieveProcess(m_Data.m_ProcessId);
        m_DefData = IGlobal.DataMgr.GetAchieveDef(m_Data.m_AchieveDefId);
        // SetBtnState reads this record only when exp is full and the receive flag is not 1.
        m_AchieveValue = Global.AchieveMgr.GetAchieve(m_Data.m_AchieveDefId);

        // If the process entry or the definition is missing, the method returns before any text is
        // written, so the row keeps the previous content.
        if (m_ProcessData.HasValue == false)
            return;

        if (!m_DefData.HasValue)
            return;

        m_AchieveName.text = m_Data.m_AchieveName;

        // The cap is written back into the cell data, so everything after this point sees the
        // capped value. For example, 130 of 100 becomes 100 / 100 with the bar at 1.
        if (m_Data.m_AchieveCurExp > m_Data.m_AchieveMaxExp)
            m_Data.m_AchieveCurExp = m_Data.m_AchieveMaxExp;

        m_AchieveExpLabel.text = string.Format("{0} / {1}", string.Format("{0:n0}", m_Data.m_AchieveCurExp), string.Format("{0:n0}", m_Data.m_AchieveMaxExp));
        m_AchieveExp.value = ((float)m_Data.m_AchieveCurExp) / ((float)m_Data.m_AchieveMaxExp);

        // SetBtnState must run before SetUI, because SetUI acts on the m_eState it sets.
        SetReward();
        SetBtnState();
        SetUI(m_eState);
    }

    private void SetReward()
    {
        List<SAchieveReward> RewardList = IGlobal.DataMgr.GetAchieveRewardList(m_ProcessData.Value.RewardId);

        // Icons without a reward are emptied, so a reused row shows no stale reward.
        for (int i = 0; i < m_AchieveRwdIcons.Length; i++)
        {
            if (RewardList == null || i >= RewardList.Count)
            {
                m_AchieveRwdIcons[i].Reset();
                continue;
            }

            m_AchieveRwdIcons[i].SetIcon((EPROPERTY_TYPE)RewardList[i].Type, RewardList[i].ItemId, RewardList[i].Amount);
        }
    }

    /// <summary>
    /// Exp below the maximum gives Run, a full bar with m_bRecvUpdate equal to 1 gives Recv, and
    /// every other path gives Complete. This method assigns only those three states. Exp was
    /// already capped in UpdateData, so it never exceeds the maximum here.
    /// </summary>
    private void SetBtnState()
    {
        if (m_Data.m_AchieveCurExp < m_Data.m_AchieveMaxExp)
        {
            m_eState = ESTATE.Run;
            return;
        }

        if (m_Data.m_bRecvUpdate == 1)
        {
            m_eState = ESTATE.Recv;
            return;
        }
        else
        {
            //다음단계 없을때 완성
            if (m_Data.m_AchieveCurExp == m_Data.m_AchieveMaxExp)
            {
                if (m_AchieveValue.Value.ProcessId == m_ProcessData.Value.ProcessId)
                {
                    if (m_ProcessData.Value.NextProcessId == 0)
                    {
                        m_eState = ESTATE.Complete;
                        return;
                    }
                }                
            }
  
            m_eState = ESTATE.Complete;
        }
    }

    /// <summary>
    /// The receive button is enabled only in Recv. Complete also turns the row gray.
    /// </summary>
    private void SetUI(ESTATE State)
    {
        Color col = Color.white;
        switch (State)
        {
            case ESTATE.Run:
            {
                    GlobalUtill.GameObjectActive(m_BackSprite, true);
                    GlobalUtill.GameObjectActive(m_RecvSprite, false);
                    GlobalUtill.GameObjectActive(m_CompleteSprite, false);

                    col = Color.white;
                    m_RecvBtnControl.SetText(IGlobal.DataMgr.GetInterFaceText(6104));
                    m_RecvBtnControl.SetEnabled(false);
            }
            break;
            case ESTATE.Move:
            {
                    GlobalUtill.GameObjectActive(m_BackSprite, true);
                    GlobalUtill.GameObjectActive(m_RecvSprite, false);
                    GlobalUtill.GameObjectActive(m_CompleteSprite, false);


                    col = Color.white;
                    m_RecvBtnControl.SetText(IGlobal.DataMgr.GetInterFaceText(112));
                    m_RecvBtnControl.SetEnabled(false);

            } break;
            case ESTATE.Recv:
            {
                    GlobalUtill.GameObjectActive(m_BackSprite, false);
                    GlobalUtill.GameObjectActive(m_RecvSprite, true);
                    GlobalUtill.GameObjectActive(m_CompleteSprite, false);

                    col = Color.white;
                    m_RecvBtnControl.SetText(IGlobal.DataMgr.GetInterFaceText(852));
                    m_RecvBtnControl.SetEnabled(true);
            }
            break;
            case ESTATE.Complete:
            {
                    GlobalUtill.GameObjectActive(m_BackSprite, false);
                    GlobalUtill.GameObjectActive(m_RecvSprite, false);
                    GlobalUtill.GameObjectActive(m_CompleteSprite, true);

                    col = Color.gray;
                    m_RecvBtnControl.SetText(IGlobal.DataMgr.GetInterFaceText(816));
                    m_RecvBtnControl.SetEnabled(false);
            }
            break;
        }

        // Exactly one m_RecvBack entry is left active, the one whose index equals the state's
        // ordinal. For example, Recv (2) shows m_RecvBack[2].
        for (int i = 0; i < m_RecvBack.Length; i++)
        {
            if (i == (int)State)
            {
                GlobalUtill.GameObjectActive(m_RecvBack[i].gameObject, true);
            }
            else
            {
                GlobalUtill.GameObjectActive(m_RecvBack[i].gameObject, false);
            }
        }

        m_SliderBack.color = col;
        m_AchieveName.color = col;
        m_AchieveExpLabel.color = col;
        m_RecvBtnControl.m_Label.color = col;

        for (int i = 0; i < m_AchieveRwdIcons.Length; i++)
        {
            m_AchieveRwdIcons[i].SetColor(col);
        }
    }

    public void OnRecvBtnClick()
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ACHIEVE) == false)
            Global.NetworkMgr.ReqRewardAchieve(m_Data.m_ProcessId, m_Data.m_AchieveDefId);
    }

    public void OnRwdClick(CBaseIcon Icon)
    {
        // This is the slot index that UpdateData stored on the icon.
        int iIdx = (int)Icon.Data;

        // The process and reward list are looked up again from the cell data rather than from the
        // cached fields. The tap is ignored if either is missing or the index is past the end of
        // the list.
        SAchieveProcess? data = IGlobal.DataMgr.GetAchieveProcess(m_Data.m_ProcessId);

        if (data.HasValue == false)
            return;

        List<SAchieveReward> RewardList = IGlobal.DataMgr.GetAchieveRewardList(data.Value.RewardId);
        if (RewardList == null || iIdx >= RewardList.Count)
            return;
        Global.ItemMgr.ShowSimpleToolTip((EPROPERTY_TYPE)RewardList[iIdx].Type, RewardList[iIdx].ItemId, RewardList[iIdx].Amount);
    }
}
