/*
 * Shows main quests grouped by the NPC that gives them. Each distinct giver becomes a tab in
 * m_TypeGrid, and choosing a tab fills the m_MissionInfo slots with that giver's main quests and
 * shows the first reward of the last one. On activation SetGroup rebuilds the tabs and picks a
 * giver, then SelectGroup loads that giver's quests; UpdateUI reloads them later. m_Group holds
 * the chosen giver id and is shared by every method here. The reward icon keeps the shown
 * SQuestReward in its Data, which OnIconClick reads to open the matching tooltip.
 */
using System.Collections.Generic;
using UnityEngine;

public class CMissionWindow : CWindow
{
    public CMissionInfo[] m_MissionInfo;
    public CIcon2D m_RewardIcon;
    public UILabel m_RewardItemName;
    public UIReuseGrid m_TypeGrid;
    private ushort m_Group;

    protected override void InitWindow()
    {
        // The tab grid is set up once here with no data; SetGroup adds its cells on each
        // activation.
        m_TypeGrid.InitData(null);
        if (m_RewardIcon.m_Button != null)
        {
            // The handler is bound by method name, and its first parameter is filled with the
            // icon's own CBaseIcon, so OnIconClick receives the icon whose Data holds the reward.
            var click = new EventDelegate(this, "OnIconClick");
            click.parameters[0] = Global.WindowMgr.MakeParameter(m_RewardIcon.GetComponent<CBaseIcon>(), typeof(CBaseIcon));
            EventDelegate.Add(m_RewardIcon.m_Button.onClick, click);
        }
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
        {
            SetGroup();
            // A zero m_Group means no giver was picked, so the quest slots are left as they were.
            if (m_Group != 0)
            {
                SelectGroup(m_Group);
            }
        }
    }

    private void SetGroup()
    {
        // The tabs are rebuilt on every activation.
        m_TypeGrid.ClearItem(false);
        var QuestList = IGlobal.DataMgr.GetQuestDefType(EQUEST_TYPE.EQUEST_TYPE_MAIN);
        if (QuestList == null)
        {
            return;
        }
        if (QuestList.Count == 0)
        {
            return;
        }

        var NPCList = new List<SQuestDEF>();
        for (int i = 0; i < QuestList.Count; ++i)
        {
            if (Global.QuestMgr.IsActiveQuest(QuestList[i].Id))
            {
                m_Group = QuestList[i].OrderNpcId;
            }
            if (Global.QuestMgr.IsRewardStandby(QuestList[i].Id))
            {
                m_Group = QuestList[i].OrderNpcId;
            }
            // Only the first quest of each giver is kept, so NPCList has one entry per OrderNpcId
            // in first-seen order; e.g. givers 4, 4, 7 give tabs 4 and 7.
            var index = NPCList.FindIndex(x => x.OrderNpcId == QuestList[i].OrderNpcId);
            if (index < 0)
            {
                NPCList.Add(QuestList[i]);
            }
        }

        for (int i = 0; i < NPCList.Count; ++i)
        {
            AddGroup(NPCList[i].OrderNpcId, IGlobal.DataMgr.GetGameText(NPCList[i].NameId));
            // Falls back to the first giver's tab only when neither the loop above nor an earlier
            // activation left a giver set.
            if (m_Group == 0 && i == 0)
            {
                m_Group = NPCList[i].OrderNpcId;
            }
        }

        m_TypeGrid.UpdateAllCellData();
    }

    private void AddGroup(ushort Group, string Text)
    {
        var cell = new CMissionTypeCellData();
        cell.m_Group = Group;
        cell.m_Text = Text;
        cell.m_Win = this;
        m_TypeGrid.AddItem(cell, false);
    }

    public ushort GetGroup()
    {
        return m_Group;
    }

    public void SelectGroup(ushort Group)
    {
        // m_Group is changed before the cells are refreshed, so the refresh sees the new giver.
        m_Group = Group;
        m_TypeGrid.UpdateAllCellData();
        var DefList = IGlobal.DataMgr.GetQuestDefNPCType(m_Group, EQUEST_TYPE.EQUEST_TYPE_MAIN);
        SetQuest(DefList);
    }

    private void SetQuest(List<SQuestDEF> DefList)
    {
        // A null or empty list clears every slot and returns before the reward is touched, so the
        // reward icon keeps whatever it showed before.
        if (DefList == null)
        {
            for (var i = 0; i < m_MissionInfo.Length; ++i)
            {
                m_MissionInfo[i].Clear();
            }
            return;
        }
        if (DefList.Count <= 0)
        {
            for (var i = 0; i < m_MissionInfo.Length; ++i)
            {
                m_MissionInfo[i].Clear();
            }
            return;
        }
        // Slots past the end of the list are cleared and quests past the last slot are not shown;
        // e.g. 5 slots and 3 quests fill slots 0 to 2 and clear 3 and 4.
        for (var i = 0; i < m_MissionInfo.Length; ++i)
        {
            if (i >= DefList.Count)
            {
                m_MissionInfo[i].Clear();
            }
            else
            {
                m_MissionInfo[i].SetQuest(DefList[i]);
            }
        }
        // The reward comes from the last quest in the list, even when that quest has no slot of
        // its own.
        SetQuestReward(DefList[DefList.Count - 1]);
    }

    private void SetQuestReward(SQuestDEF? Def)
    {
        if (Def == null)
        {
            return;
        }
        if (Global.HERO == null)
        {
            return;
        }
        // Rewards are looked up by the quest's PostRewardId and the hero's class, and only the
        // first entry is shown.
        var RewardList = IGlobal.DataMgr.GetQuestRewardList(Def.Value.PostRewardId, Global.HERO.ObjectInfo.m_Class);
        if (RewardList == null)
        {
            GlobalUtill.GameObjectActive(m_RewardIcon.gameObject, false);
            return;
        }
        if (RewardList.Count <= 0)
        {
            GlobalUtill.GameObjectActive(m_RewardIcon.gameObject, false);
            return;
        }

        m_RewardIcon.Data = RewardList[0];
        // Each of the four known reward types shows the icon with its own sprite, count and name
        // text; any other type hides the icon.
        switch ((EQUEST_REWARDTYPE) RewardList[0].Type)
        {
            case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_EXP:
                GlobalUtill.GameObjectActive(m_RewardIcon.gameObject, true);
                m_RewardIcon.SetBackSprite(EICON_SPRITE_ID.EICON_SPRITE_ID_EXP_LARGE);
                m_RewardIcon.SetCount(RewardList[0].Value);
                m_RewardItemName.text = IGlobal.DataMgr.GetInterFaceText(13);
                break;
            case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_POINT:
                GlobalUtill.GameObjectActive(m_RewardIcon.gameObject, true);
                m_RewardIcon.SetPointSprite((EPOINT_TYPE) RewardList[0].ObjectId);
                m_RewardIcon.SetCount(RewardList[0].Value);
                m_RewardItemName.text = CCurrencyManager.GetPointName((EPOINT_TYPE) RewardList[0].ObjectId);
                break;
            case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_ITEM:
                GlobalUtill.GameObjectActive(m_RewardIcon.gameObject, true);
                var Item = IGlobal.DataMgr.GetItemDef(RewardList[0].ObjectId);
                if (Item != null)
                {
                    m_RewardIcon.SetItem(Item, RewardList[0].Value, true);
                    m_RewardItemName.text = IGlobal.DataMgr.GetNameText(Item.Value.NameId);
                }
                break;
            case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_BOOTY:
                GlobalUtill.GameObjectActive(m_RewardIcon.gameObject, true);
                var Booty = IGlobal.DataMgr.GetBootyDef(RewardList[0].ObjectId);
                if (Booty != null)
                {
                    m_RewardIcon.SetBooty(Booty, RewardList[0].Value);
                    m_RewardItemName.text = IGlobal.DataMgr.GetNameText(Booty.Value.NameId);
                }
                break;
            default:
                GlobalUtill.GameObjectActive(m_RewardIcon.gameObject, false);
                break;
        }
    }

    public void UpdateUI()
    {
        // The giver's main quests, as SelectGroup lists them.
        var DefList = IGlobal.DataMgr.GetQuestDefNPCType(m_Group, EQUEST_TYPE.EQUEST_TYPE_MAIN);
        SetQuest(DefList);
        m_TypeGrid.UpdateAllCellData();
    }

    public override void OnIconClick(CBaseIcon Icon)
    {
        if (Icon.Data == null)
        {
            return;
        }
        // The cast relies on Data holding the SQuestReward stored by SetQuestReward; reward types
        // outside the four cases open no tooltip.
        var Reward = (SQuestReward) Icon.Data;
        switch ((EQUEST_REWARDTYPE) Reward.Type)
        {
            case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_EXP:
                CCurrencyManager.ShowToolTipExp(Reward.Value);
                break;
            case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_POINT:
                CCurrencyManager.ShowToolTip((EPOINT_TYPE) Reward.ObjectId, Reward.Value);
                break;
            case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_ITEM:
                var Item = IGlobal.DataMgr.GetItemDef(Reward.ObjectId);
                if (Item != null)
                {
                    Global.ItemMgr.ShowSimpleToolTip(Item);
                }
                break;
            case EQUEST_REWARDTYPE.EQUEST_REWARDTYPE_BOOTY:
                var Booty = IGlobal.DataMgr.GetBootyDef(Reward.ObjectId);
                if (Booty != null)
                {
                    Global.BootyMgr.ShowToolTip(Booty);
                }
                break;
        }
    }

    /// <summary>
    /// Returns true as soon as one main quest of the given giver has IsRewardStandby set; no
    /// matching quest, or an empty or null list, gives false.
    /// </summary>
    public bool IsGroupComplete(ushort Group)
    {
        var QuestList = IGlobal.DataMgr.GetQuestDefType(EQUEST_TYPE.EQUEST_TYPE_MAIN);
        if (QuestList == null)
        {
            return false;
        }
        if (QuestList.Count == 0)
        {
            return false;
        }
        var result = false;
        for (var i = 0; i < QuestList.Count; i++)
        {
            if (Group != QuestList[i].OrderNpcId)
            {
                continue;
            }
            // result is overwritten for each matching quest, so the break keeps a true value from
            // being replaced by a later false one.
            result = Global.QuestMgr.IsRewardStandby(QuestList[i].Id);
            if (result)
            {
                break;
            }
        }
        return result;
    }
}
