using UnityEngine;

/// <summary>
/// The NPC talk window (Windows/WINDOW_NPC), opened by the talk answer: the NPC's name, its job,
/// the quest it gives or takes back (CQuestManager.NpcQuestState, as its marker shows) and the
/// quest button the tutorial arrow points at, which accepts the quest (REQ_ADDQUEST) or hands it
/// in (REQ_QUESTREWARD); a button for each of the NPC's npcfunclist functions the hero menu shows
/// (SHOP: its store, WAREHOUSE: its warehouse). NpcWinType tells whether it was opened for an NPC
/// or for an item (emblem). Its id is above the loadable ranges, so it loads itself under the popup root and
/// registers with the window manager; it sits on the display stack, so the back key closes it.
/// </summary>
public class CNpcWindow : CWindow
{
    public UILabel m_NameLabel;
    public UILabel m_JobLabel;
    public UILabel m_QuestLabel;
    public GameObject m_QuestBtn;
    public UILabel m_QuestBtnLabel;
    public GameObject m_ShopBtn;
    public GameObject m_WarehouseBtn;

    ENPC_WIN_TYPE m_NpcWinType = ENPC_WIN_TYPE.NONE;
    ushort m_NpcId = 0;
    ushort m_ShopId = 0;
    ushort m_QuestId = 0;
    ENPCQUEST_STATE m_QuestState = ENPCQUEST_STATE.NONE;

    public ENPC_WIN_TYPE NpcWinType { get { return m_NpcWinType; } }
    public ushort NpcId { get { return m_NpcId; } }

    /// <summary>The open window, loaded and registered on first use.</summary>
    public static CNpcWindow Open()
    {
        CNpcWindow win = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.WINDOW_NPC);
        if (win != null && win.IsActive())
            return win;
        if (win == null)
        {
            GameObject obj = IGlobal.ResMgr.LoadWindow(EWINDOW_ID.WINDOW_NPC, Global.WindowMgr.PopUp_Root.m_PopUpUI) as GameObject;
            win = obj != null ? obj.GetComponent<CNpcWindow>() : null;
            if (win == null)
                return null;
            Global.WindowMgr.AddWindows(EWINDOW_ID.WINDOW_NPC, win);
        }
        win.SetActiveWindow(true);
        Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.WINDOW_NPC, win);
        return win;
    }

    /// <summary>Shows the window for an NPC.</summary>
    public void SetNpc(ushort NpcId, ENPC_WIN_TYPE Type)
    {
        m_NpcId = NpcId;
        m_NpcWinType = Type;
        SNpcDEF? def = IGlobal.DataMgr.GetNpcDef(NpcId);
        m_NameLabel.text = def.HasValue ? IGlobal.DataMgr.GetNameText(def.Value.NameId) : string.Empty;
        m_JobLabel.text = def.HasValue ? IGlobal.DataMgr.GetNameText(def.Value.JobNameId) : string.Empty;
        UpdateQuest();

        // the shop is asked for by its function's Id, as the bottom bar's potion shop is (GetNpcFuncByType)
        m_ShopId = 0;
        bool bWarehouse = false;
        foreach (SNpcFunc Func in (def.HasValue ? IGlobal.DataMgr.GetNpcFuncList(def.Value.FuncListId) : null) ?? new System.Collections.Generic.List<SNpcFunc>())
        {
            if (Func.FuncId == (ushort)ENPC_MENU_TYPE.SHOP && m_ShopId == 0)
                m_ShopId = Func.Id;
            bWarehouse |= Func.FuncId == (ushort)ENPC_MENU_TYPE.WAREHOUSE;
        }
        GlobalUtill.GameObjectActive(m_ShopBtn, m_ShopId != 0);
        GlobalUtill.GameObjectActive(m_WarehouseBtn, bWarehouse);
    }

    /// <summary>The NPC's quest and the button for it: Accept for a quest to give, Reward for one to hand in, none else.</summary>
    public void UpdateQuest()
    {
        m_QuestState = Global.QuestMgr.NpcQuestState(m_NpcId, ref m_QuestId);
        SQuestDEF? quest = IGlobal.DataMgr.GetQuestDef(m_QuestId);
        m_QuestLabel.text = m_QuestState != ENPCQUEST_STATE.NONE && quest.HasValue
            ? IGlobal.DataMgr.GetGameText(quest.Value.NameId) + "\n" + IGlobal.DataMgr.GetGameText(quest.Value.QuestExplainId) : string.Empty;
        m_QuestBtnLabel.text = IGlobal.DataMgr.GetInterFaceText(m_QuestState == ENPCQUEST_STATE.ENPCQUEST_REWARDRECV ? RewardTextId : AcceptTextId);
        GlobalUtill.GameObjectActive(m_QuestBtn, m_QuestState != ENPCQUEST_STATE.NONE);
    }

    /// <summary>Interface texts of the quest button.</summary>
    public const uint AcceptTextId = 105, RewardTextId = 852;

    public void OnQuestBtn()
    {
        if (m_QuestState == ENPCQUEST_STATE.ENPCQUEST_QUESTRECV)
            Global.NetworkMgr.ReqAddQuest(m_QuestId);
        else if (m_QuestState == ENPCQUEST_STATE.ENPCQUEST_REWARDRECV)
            Global.NetworkMgr.ReqQuestReward(m_QuestId);
    }

    /// <summary>The NPC's shop: its goods are asked for, and their answer opens the store in the hero menu.</summary>
    public void OnShopBtn()
    {
        Global.NetworkMgr.ReqNpcShopItemList(m_NpcId, m_ShopId);
        Close();
    }

    /// <summary>The NPC's warehouse: the hero menu shows it beside the bag.</summary>
    public void OnWarehouseBtn()
    {
        uint NpcId = m_NpcId;
        Close();
        CHeroMenuWindow Menu = HeroMenu();
        if (Menu != null)
            Menu.OnShowWarehouse(NpcId);
    }

    /// <summary>The hero menu, opened, where the store and the warehouse are shown.</summary>
    public static CHeroMenuWindow HeroMenu()
    {
        CHeroMenuWindow Menu = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
        if (Menu != null && !Menu.IsActive())
            Menu.SetActiveWindow(true);
        return Menu;
    }

    /// <summary>Where the tutorial arrow points: the quest button, in UI root space.</summary>
    public Vector3 GetGuideUIPos()
    {
        Transform target = m_QuestBtn != null ? m_QuestBtn.transform : transform;
        return transform.root.InverseTransformPoint(target.position);
    }

    public override bool AndroidBackBtn()
    {
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.WINDOW_NPC);
        return true;
    }

    public void Close()
    {
        Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.WINDOW_NPC);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.WINDOW_NPC);
    }
}
