/*
 * Fills one quest row: the quest explanation with a progress count, a background and type marker
 * chosen by the quest's state, and an icon for the first reward. SetQuest classifies the quest,
 * builds the text and then calls SetBack and SetQuestReward. The icon's click reaches OnIconClick
 * with the reward stored in the icon, and the reward button sends a reward request for the stored
 * quest. Clear empties and hides everything.
 */
using UnityEngine;
using System;
using System.Text;

public class CMissionInfo : MonoBehaviour
{
    public UILabel m_TitleLabel;
    public CIcon2D m_Icon;
    public GameObject[] m_Back;

    public GameObject[] m_TypeObject;

    /// <summary>
    /// Null until SetQuest receives a value; OnRewardBtnClick reads its value and so needs SetQuest
    /// to have run first.
    /// </summary>
    private SQuestDEF? m_Def;

    private bool m_bInit;

    private ETYPE m_Type;
    /// <summary>
    /// The numeric values 0 to 3 index m_Back and m_TypeObject, so both arrays must follow this
    /// order; for example Reward is 2 and shows m_Back[2].
    /// </summary>
    private enum ETYPE
    {
        None,
        Active,
        Reward,
        Complet
    }

    private void Awake()
    {
        // The guard keeps the click listener from being added twice.
        if ( m_bInit )
            return;

        m_bInit = true;

        if ( m_Icon.m_Button != null )
        {
            EventDelegate OnClick = new EventDelegate(this, "OnIconClick");
            // The icon's own CBaseIcon is bound as the argument, so OnIconClick receives the
            // clicked icon.
            OnClick.parameters[0] = Global.WindowMgr.MakeParameter(m_Icon.GetComponent<CBaseIcon>(), typeof(CBaseIcon));
            EventDelegate.Add(m_Icon.m_Button.onClick, OnClick);
        }
    }
    public void Clear()
    {
        m_TitleLabel.text = string.Empty;

        GlobalUtill.GameObjectActive(m_Icon.gameObject, false);

        // m_TypeObject is indexed by m_Back's length, so it must be at least as long.
        for ( int i1=0 ; i1<m_Back.Length ; ++i1 )
        {
            GlobalUtill.GameObjectActive(m_Back[i1].gameObject, false);
            GlobalUtill.GameObjectActive(m_TypeObject[i1].gameObject, false);
        }

        m_Def = null;
    }

    public void SetQuest( SQuestDEF? Def )
    {
        // A null definition leaves the row as it was.
        if ( Def.HasValue == false )
            return;

        m_Def = Def;

        // Completion is checked first, then a reward waiting to be claimed, then an active quest,
        // so a quest matching several states takes the first.
        if ( Global.QuestMgr.IsCompleteQuest(m_Def.Value.Id) == true )
            m_Type = ETYPE.Complet;
        else if ( Global.QuestMgr.IsRewardStandby(m_Def.Value.Id) == true )
            m_Type = ETYPE.Reward;
        else if ( Global.QuestMgr.IsActiveQuest(m_Def.Value.Id) == true )
            m_Type = ETYPE.Active;
        else
            m_Type = ETYPE.None;

        StringBuilder Str = new StringBuilder();

        Str.Append( IGlobal.DataMgr.GetGameText(m_Def.Value.QuestExplainId) );
        Str.AppendLine();

        CQuest Quest = Global.QuestMgr.GetQuest(m_Def.Value.Id);

        SQuestProcess? Process = IGlobal.DataMgr.GetQuestProcess(m_Def.Value.ProcessId);


        // A live quest shows its own progress, a completed one shows the full count and any other
        // quest shows zero; for example progress 1500 of 3000 formats with n0 as "1,500 / 3,000"
        // under a culture using comma grouping. Without process data only the explanation is
        // shown.
        if ( Process.HasValue == true )
        {
            if ( Quest != null )
                Str.AppendFormat("{0:n0} / {1:n0}", Quest.m_QuestInfo.Value.Progress, Process.Value.SubjectValue);
            else if ( m_Type == ETYPE.Complet )
                Str.AppendFormat("{0:n0} / {1:n0}", Process.Value.SubjectValue, Process.Value.SubjectValue);
            else
                Str.AppendFormat("{0:n0} / {1:n0}", 0, Process.Value.SubjectValue);
        }

        m_TitleLabel.text = Str.ToString();

        if ( m_Type == ETYPE.Complet )
            m_TitleLabel.color = Color.grey;
        else
            m_TitleLabel.color = Color.white;

        SetBack( m_Type );

        SetQuestReward(m_Def, m_Type);
    }
    void SetBack( ETYPE Type )
    {
        for ( int i1=0 ; i1<m_Back.Length ; ++i1 )
        {
            GlobalUtill.GameObjectActive(m_Back[i1].gameObject, i1 == (int)Type ? true : false );
            GlobalUtill.GameObjectActive(m_TypeObject[i1].gameObject, i1 == (int)Type ? true : false );
        }
    }

    private void SetQuestReward(SQuestDEF? Def, ETYPE Type)
    {
        if (Global.HERO == null)
            return;

        // Rewards are looked up by the post-reward id and the hero's class; without a hero the
        // method returns before touching the icon.
        System.Collections.Generic.List<SQuestReward> RewardList = IGlobal.DataMgr.GetQuestRewardList(Def.Value.PostRewardId, (ushort)Global.HERO.ObjectInfo.m_Class);
        if (RewardList == null)
        {
            GlobalUtill.GameObjectActive(m_Icon.gameObject, false);
            return;
        }

        if (RewardList.Count <= 0)
        {
            GlobalUtill.GameObjectActive(m_Icon.gameObject, false);
            return;
        }

        // Only the first reward in the list is shown.
        switch ((EQUEST_REWARDTYPE)RewardList[0].Type)
        {
            case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_EXP:
                m_Icon.SetBackSprite(EICON_SPRITE_ID.EICON_SPRITE_ID_EXP_LARGE);
                m_Icon.SetCount(RewardList[0].Value);
                GlobalUtill.GameObjectActive(m_Icon.gameObject, true);
                break;
            case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_POINT:
                m_Icon.SetPointSprite((EPOINT_TYPE)RewardList[0].ObjectId);
                m_Icon.SetCount(RewardList[0].Value);
                GlobalUtill.GameObjectActive(m_Icon.gameObject, true);
                break;
            case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_ITEM:
                SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef(RewardList[0].ObjectId);
                if (ItemDef.HasValue)
                {
                    m_Icon.SetItem(ItemDef, RewardList[0].Value, true);
                }
                // The icon is shown even when the item definition lookup fails.
                GlobalUtill.GameObjectActive(m_Icon.gameObject, true);
                break;
            case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_BOOTY:
                SBootyDEF? BootyDef = IGlobal.DataMgr.GetBootyDef(RewardList[0].ObjectId);
                if (BootyDef.HasValue)
                {
                    m_Icon.SetBooty(BootyDef,RewardList[0].Value);
                }
                GlobalUtill.GameObjectActive(m_Icon.gameObject, true);
                break;
            default:
                GlobalUtill.GameObjectActive(m_Icon.gameObject, false);
                break;
        }

        // Completed quests grey both the label and the reward icon.
        if (Type == ETYPE.Complet)
        {
            m_Icon.SetColor(Color.gray);
        }
        else
        {
            m_Icon.SetColor(Color.white);
        }

        // Stored so that OnIconClick can cast it back to SQuestReward.
        m_Icon.Data = RewardList[0];
    }

    public void OnRewardBtnClick()
    {
        // The request is skipped while the quest network lock is held, and the waiting window is
        // shown before it is sent.
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.QUEST) == false)
        {
            Global.WindowMgr.WaitingWindow.Play(true, true, false, null);

            Global.NetworkMgr.ReqQuestReward(m_Def.Value.Id);
        }
    }

    public void OnIconClick(CBaseIcon Icon)
    {
        // Reward types without a case show no tooltip.
        if (Icon.Data != null)
        {			
            SQuestReward Data = (SQuestReward)Icon.Data;
            
            switch ((EQUEST_REWARDTYPE)Data.Type)
            {
                case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_EXP:
                    CCurrencyManager.ShowToolTipExp(Data.Value);
                    break;
                    
                case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_POINT:
                    CCurrencyManager.ShowToolTip((EPOINT_TYPE)Data.ObjectId, Data.Value);
                    break;
                    
                case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_ITEM:
                    SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef(Data.ObjectId);
                    if (ItemDef.HasValue)
                    {
                        Global.ItemMgr.ShowSimpleToolTip(ItemDef);
                    }
                    break;
                case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_BOOTY:
                    SBootyDEF? BootyDef = IGlobal.DataMgr.GetBootyDef(Data.ObjectId);
                    if (BootyDef.HasValue)
                    {
                        Global.BootyMgr.ShowToolTip(BootyDef);
                    }
                    break;
            }
        }
    }
}
