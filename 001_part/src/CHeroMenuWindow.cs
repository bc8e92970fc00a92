/*
 * Runs the hero menu, a hub window that switches between a main page and many sub-pages such as
 * the bag, the item workshop, the stores, the arena and dungeon entry. Each page opener follows
 * the same order: Clear tears down the previous page, PushBeforStack records the current page in
 * m_BeforeType, m_Type is set, and the page's child window is fetched from Global.WindowMgr.
 * OnBack and AndroidBackBtn pop that history and either return to the main page, close the menu,
 * or hand the popped page to the child window's OnHeroMenuBack. Alongside this the class drives
 * the 3D preview character through Global.ViewCharacter, tweens the currency counters, runs a
 * refill countdown coroutine, sets lock states and glow effects on content buttons, and hooks
 * tutorial guide steps onto its buttons. State shared across calls is m_Type, m_BeforeType,
 * m_bShowStore, m_bShowModel and isOpenPopup.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CHeroMenuWindow : CWindow
{
    /// <summary>
    /// Category tabs of the main menu; each value is used directly as an index into m_CategoryBtn
    /// and m_Category by SelectCategory, so Mission maps to element 0, Summon to 1, and so on.
    /// </summary>
    private enum ECategoryBtn : int
    {
        Mission = 0,
        Summon,
        Factory,
        Magic,
        Community,
        Blacksmith,
        MAX
    }

	/// <summary>
	/// m_MainBack and m_MainMenuBts are toggled as a pair: Clear shows the menu buttons and hides
	/// the back panel (main layout), while SetMainBack(true) on a sub-page does the reverse because
	/// its second argument defaults to false.
	/// </summary>
	public GameObject m_MainBack;
	public GameObject m_MainMenuBts;
	public GameObject m_TopLine;

	/// <summary>
	/// Preview cameras for the different page layouts; Clear turns all four off, then ShowMain
	/// enables 1, ShowBag and OnShowWing enable 2, OnShowTransform enables 3 and OnShowMake enables
	/// 4.
	/// </summary>
	public GameObject ViewCamera1;
	public GameObject ViewCamera2;
	public GameObject ViewCamera3;
	public GameObject ViewCamera4;

	/// <summary>
	/// Corner anchors of the screen rectangle the preview model is drawn into, passed to ShowModel;
	/// pair 1 frames the model on the main page and pair 2 on the bag and wing pages.
	/// </summary>
	public GameObject m_LeftTop1;
	public GameObject m_RightBottom1;
	public GameObject m_LeftTop2;
	public GameObject m_RightBottom2;
	public GameObject m_LeftTop3;
	public GameObject m_RightBottom3;
	public GameObject m_LeftTop4;
	public GameObject m_RightBottom4;

	/// <summary>
	/// Animated currency counters; SetPoint tweens each one from its shown value to a new one, and
	/// Clear leaves only the crystal and gold counters visible.
	/// </summary>
	public TweenCountPoint m_Cristal;
	public TweenCountPoint m_Gold;
	public TweenCountPoint m_SkillPoint;
	public TweenCountPoint m_IanPoint;
	public TweenCountPoint m_ActionPoint;
	public TweenCountPoint m_ArenaPoint;
	public TweenCountPoint m_ChaosPoint;
	public TweenCountPoint m_AncientCoin; 
	public TweenCountPoint m_GuildPoint; 
	public TweenCountPoint m_MileagePoint; 
	public TweenCountPoint m_TimePoint;

	/// <summary>
	/// Countdown labels beside the arena, time and action point counters, filled every half second
	/// by Coroutine_PointInitTime through SetInitTime.
	/// </summary>
	public UILabel m_ArenaInitTime;
	public UILabel m_TimePointInitTime;
	public UILabel m_ActionPointInitTime;

	public TweenCount m_GearScore;

	public UILabel m_TitleLabel;

	/// <summary>
	/// "New" badges; UpdateNewSprite sets them from the contents manager's notice flags, and some
	/// page openers clear their own badge.
	/// </summary>
	public GameObject m_AchieveNewSprite;
	public GameObject m_CollectionNewSprite;
	public GameObject m_SkillLearnNewSprite;
	public GameObject m_GuildNewSprite;
	public GameObject m_EventNewSprite;
    public GameObject m_CashShopNewSprite;
	public GameObject m_ChallengeNewSprite;
	public GameObject m_DungeonNewSprite;
	public GameObject m_ArenaNewSprite;
    public GameObject m_MissionNewSprite;
    public GameObject m_CommunityNewSprite;
    public GameObject m_MissionQuestNewSprite;
	

	/// <summary>
	/// Content buttons indexed by content-limit value minus one in CheckContentsLimit, so the array
	/// needs an entry for every value from 1 up to MAX - 1.
	/// </summary>
	public CButtonControl[] m_ContentsBtn;

    /// <summary>
    /// Parallel arrays: SelectCategory walks m_CategoryBtn by length and uses the same index into
    /// m_Category, so m_Category must be at least as long as m_CategoryBtn.
    /// </summary>
    public CButtonControl[] m_CategoryBtn;
    public GameObject[] m_Category;
    public GameObject m_BtnBack;
    private ECategoryBtn m_SelectCategory = ECategoryBtn.Mission;
            

	/// <summary>
	/// Shared builder for PointInit and SetInitTime; every user calls Clear before appending, so no
	/// text carries over between calls.
	/// </summary>
	StringBuilder SB = new StringBuilder();

    /// <summary>
    /// One glow effect object per content type, created by CreateBtnEff and destroyed by
    /// RemoveBtnEffAll; the comparer compares keys directly and hashes them by their integer value.
    /// </summary>
    private Dictionary<ECONTENTS_LIMIT_TYPE, GameObject> m_BtnEffs = new Dictionary<ECONTENTS_LIMIT_TYPE, GameObject>(new ContentsLimitComparer());

    public GameObject m_GameOptionBtn;

    /// <summary>
    /// Page currently shown; reset to MAIN on deactivation and by ShowMain, and read by the back
    /// handlers to decide which child window receives the back event.
    /// </summary>
    private EHEROMENUWIN_TYPE m_Type;
    /// <summary>
    /// True while this window has shown the preview model; ShowModel applies equipment or the
    /// select animation only on the false-to-true transition, and UpdateEquipment does nothing
    /// while it is false.
    /// </summary>
    private bool m_bShowModel = false;
    /// <summary>
    /// True while an NPC store, guild store or warehouse page is open; it switches the back
    /// handlers to their store branch and stops OnActive from replacing a store page with the main
    /// page.
    /// </summary>
    private bool m_bShowStore = false;
    /// <summary>
    /// Tracks whether this window currently has an entry on the window manager's display stack, so
    /// adds and pops stay paired.
    /// </summary>
    private bool isOpenPopup = false;

	/// <summary>
	/// History of pages to go back to; page openers push the page being left, back handlers pop it,
	/// and ShowMain or deactivation empties it.
	/// </summary>
	private System.Collections.Generic.Stack<EHEROMENUWIN_TYPE> m_BeforeType = new System.Collections.Generic.Stack<EHEROMENUWIN_TYPE>();

    /// <summary>
    /// WinType and eWinType both expose the current page type.
    /// </summary>
    public EHEROMENUWIN_TYPE WinType
    {
        get { return m_Type; }
    }

    public EHEROMENUWIN_TYPE eWinType
    {
        get { return m_Type; }
    }

    /// <summary>
    /// Equality comparer for the effect dictionary keys: equality is plain enum comparison and the
    /// hash is the enum's integer value.
    /// </summary>
    private class ContentsLimitComparer : IEqualityComparer<ECONTENTS_LIMIT_TYPE>
    {
        public bool Equals(ECONTENTS_LIMIT_TYPE x, ECONTENTS_LIMIT_TYPE y)
        {
            return x == y;
        }

        public int GetHashCode(ECONTENTS_LIMIT_TYPE obj)
        {
            return (int)obj;
        }
    }

	protected override void	InitWindow()
	{
	}

    /// <summary>
    /// Registers the window on the display stack when first activated and pops it when deactivated;
    /// isOpenPopup makes repeated calls with the same flag do nothing extra.
    /// </summary>
    public override void SetActiveWindow(bool bActive)
    {
        base.SetActiveWindow(bActive);

        if (bActive)
        {
            if (false == isOpenPopup)
            {
                isOpenPopup = true;
                Global.WindowMgr.AddDisplayWindow(EWINDOW_ID.WINDOW_HERO_MENU, this);
            }
        }
        else
        {
            if (isOpenPopup)
            {
                isOpenPopup = false;
                Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.WINDOW_HERO_MENU);
            }
        }
    }

    /// <summary>
    /// Sets up or tears down the whole menu when it becomes visible or hidden, including camera
    /// modes, other windows, the preview model and cached effects.
    /// </summary>
    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

		// The countdown is stopped in both directions; only the arena, dungeon and challenge
		// openers start it again through SetPointInitTime.
		StopCoroutine("Coroutine_PointInitTime");
        
        if (null != Global.CameraAction)
        {
            Global.CameraAction.SetMainUI(bActive);
        }

        // On activation: minimap camera off, other system windows and the notice list hidden,
        // content limits rechecked, gear score tweened and the preview character's base look reset
        // before any page is shown.
        if (bActive)
        {
            Global.MiniMap.EnableCamera(false);

            EWINDOW_ID[] IDs = new EWINDOW_ID[] { EWINDOW_ID.WINDOW_HERO_MENU, EWINDOW_ID.DIALOG, EWINDOW_ID.DungeonWindow,  EWINDOW_ID.USERLIST };

			Global.WindowMgr.HideSystemWindowbyArray(IDs);
			Global.WindowMgr.HideWindow(EWINDOW_ID.NOTICELIST);
            Global.ContentsMgr.CheckContentsLimit(false);
			UpdateGearScore();

            SetModel();

            // Skipped while m_bShowStore is set, so a store or warehouse page opened before the
            // window became active is not replaced by the main page.
            if (!m_bShowStore)
            {
               OnShowMain();
            }
		}
		else
        {
            Global.MiniMap.EnableCamera(true);

			// On deactivation the history, store flag and page type are reset, so the next
			// activation always starts from the main page.
			m_BeforeType.Clear();

            m_bShowStore = false;

			Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.EWID_INVENTORY);
			Clear();

			m_Type = EHEROMENUWIN_TYPE.MAIN;

			// While inside a dungeon the dungeon window is reactivated when the menu closes.
			if (Global.InDungeonMgr.IsInDun)
			{
				CDungeonWindow win = Global.WindowMgr.GetActiveWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
				if (null != win)
				{
					win.SetActiveWindow(true);
				}
			}

			// The notice list hidden on activation is shown again only if the notice manager still
			// has alarms to show.
			if (Global.NoticeMgr.IsShowNoticeAlarms())
			{
				Global.WindowMgr.ShowWindow(EWINDOW_ID.NOTICELIST, true);
				Global.NoticeMgr.UpdateNoticeAlarm();

			}

			// Glow effects are destroyed on close; CreateBtnEff makes them again the next time
			// CheckContentsLimit reports a content as new.
			RemoveBtnEffAll();
		}
    }

    /// <summary>
    /// Resets the preview character's base parts from the hero's gender, race, class, face and
    /// hair; the raw numbers in ObjectInfo are cast to the matching enums.
    /// </summary>
    public void SetModel()
    {
		Global.ViewCharacter.SetDefaultParts(
						(ECHARACTER_GENDER)Global.HERO.ObjectInfo.m_Gender,
						(ECHARACTER_RACE)Global.HERO.ObjectInfo.m_Race,
						(ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class,
						Global.HERO.ObjectInfo.m_Face,
						Global.HERO.ObjectInfo.m_Hair);
    }

	/// <summary>
	/// Sets every "new" badge from the contents manager. bTotal collects only the achievement and
	/// daily mission flags, so the mission category badge lights when either is set; for example
	/// achieve false and daily true gives a lit mission badge.
	/// </summary>
	public void UpdateNewSprite()
	{
        bool bTotal = false;    // Total Check Result
        bool bNotic = false;	// Check Notic Flag Result

        bNotic = Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.ACHIEVE);	// Achieve
        bTotal = bTotal || bNotic;
        GlobalUtill.GameObjectActive(m_AchieveNewSprite, bNotic);

        bNotic = Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.DAILY_MISSION);	// DailyMission
        bTotal = bTotal || bNotic;
        GlobalUtill.GameObjectActive(m_MissionQuestNewSprite, bNotic);

        GlobalUtill.GameObjectActive(m_MissionNewSprite, bTotal);


        bNotic = Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.COLLECTION);	// Collection
        GlobalUtill.GameObjectActive(m_CollectionNewSprite, bNotic);

		bNotic = Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.SKILL_LEARN);	// Skill Earn
        GlobalUtill.GameObjectActive(m_SkillLearnNewSprite, bNotic);

        bNotic = Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.GUILD);	// Guild
        GlobalUtill.GameObjectActive(m_GuildNewSprite, bNotic);
        // The guild notice flag drives both the guild button badge and the community category
        // badge.
        GlobalUtill.GameObjectActive(m_CommunityNewSprite, bNotic);

        bNotic = Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.CASH_SHOP);	// Cash Shop
        GlobalUtill.GameObjectActive(m_CashShopNewSprite, bNotic);

        bNotic = Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.EVENT);	// Event
        GlobalUtill.GameObjectActive(m_EventNewSprite, bNotic);

        bNotic = Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.WORLDCHALLENGE);	// Challenge
        GlobalUtill.GameObjectActive(m_ChallengeNewSprite, bNotic);

        bNotic = Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.INDUNWAR);	// Indun
        GlobalUtill.GameObjectActive(m_DungeonNewSprite, bNotic);

        bNotic = Global.ContentsMgr.GetNoticContents(ECONTENTS_NOTICE_TYPE.PVPARENA);	// Arena
        GlobalUtill.GameObjectActive(m_ArenaNewSprite, bNotic);
	}

	/// <summary>
	/// Places the preview model into the rectangle between the two anchors on every call, but
	/// applies equipment (UpdateEquip true) or only the class select animation (false) just once
	/// per show, when m_bShowModel flips to true. Because Clear hides the model first, each page
	/// opener gets that one-time setup.
	/// </summary>
	public void ShowModel(Transform LeftTop, Transform RightBottom, bool UpdateEquip)
	{
		Global.ViewCharacter.ShowModel(NGUITools.FindCameraForLayer(gameObject.layer), LeftTop, RightBottom);
		if(false == m_bShowModel)
		{
			m_bShowModel = true;

			if(UpdateEquip == true)
			{
				UpdateEquipment(true);
			}
			else
			{
				Global.ViewCharacter.SetSelectAni((ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class);				
			}
		}
		// Zoom is reapplied on every call, including repeat calls that skip the equipment step.
		Global.ViewCharacter.SetModelZoom(60.0f);
	}

	/// <summary>
	/// Hides the preview model and its pet model only if this window showed them, then clears the
	/// flag so the next ShowModel sets the model up again.
	/// </summary>
	public void HideModel()
	{
		if(true == m_bShowModel)
		{
			Global.ViewCharacter.HideModel();
            Global.ViewCharacter.DeletePetModel();

			m_bShowModel = false;
		}
	}

	/// <summary>
	/// Does nothing while the window is inactive. Showing uses anchor pair 1 on the main page and
	/// pair 2 on the bag and wing pages; other page types show nothing.
	/// </summary>
	public void UpdateShowModel(bool bShow)
	{
		if(false == IsActive())
		{
			return;
		}

		if(false == bShow)
		{
			HideModel();
		}
		else
		{
			if(m_Type == EHEROMENUWIN_TYPE.MAIN)
			{
				ShowModel(m_LeftTop1.transform, m_RightBottom1.transform, true);
			}

			if(m_Type == EHEROMENUWIN_TYPE.BAG ||
				m_Type == EHEROMENUWIN_TYPE.WING)
			{
				ShowModel(m_LeftTop2.transform, m_RightBottom2.transform, true);
			}
		}
	}

	/// <summary>
	/// Refreshes preview equipment only when asked and only on the pages that display the model
	/// (bag, main, wing); bWingAsync is passed through to the wing load.
	/// </summary>
	public void	UIReset(bool bUpdateViewModel, bool bWingAsync)
	{
		if(bUpdateViewModel)
		{
			if(m_Type == EHEROMENUWIN_TYPE.BAG	||
				m_Type == EHEROMENUWIN_TYPE.MAIN ||
                m_Type == EHEROMENUWIN_TYPE.WING)
			{
				UpdateEquipment(bWingAsync);
			}
		}
	}

	/// <summary>
	/// Copies the hero's character options, equipped items and wing onto the preview model, then
	/// replays the select animation. Returns early if the model is not shown or there is no hero.
	/// </summary>
	public void	UpdateEquipment(bool WingAsync)
	{
		if(m_bShowModel == false)
		{
			return;
		}

		if(Global.HERO == null)
		{
			return;
		}

		Global.ViewCharacter.SetCharacterOption(Global.HERO.ObjectState.GetCharacterOption());

		Global.ViewCharacter.ChangeItemEquip(Global.HERO.EquipItemInfo.ItemInfo);

        if (Global.HERO.Wing != null)
        {
            // Reading m_WingDef.Value needs the hero's wing to hold a definition.
            ushort WingGrade = Global.HERO.Wing.m_WingDef.Value.Grade;
            ushort WingCostumeID = Global.HERO.Wing.CostumeID;

            // An active wing in NORMAL state is re-added only if it differs from the preview: a
            // preview with no wing definition, a different grade or a different costume ID counts
            // as a change.
            if (Global.HERO.Wing.IsActive && Global.HERO.Wing.State == EWING_STATE.NORMAL)
            {
                bool bChange = false;

                if (Global.ViewCharacter.Model.Wing != null && Global.ViewCharacter.Model.Wing.m_WingDef.HasValue)
                {
                    if (WingGrade != Global.ViewCharacter.Model.Wing.m_WingDef.Value.Grade || WingCostumeID != Global.ViewCharacter.Model.Wing.CostumeID)
                    {
                        bChange = true;
                    }
                }
                else
                {
                    bChange = true;
                }

                if (bChange)
                {
                    // When the wing window exists its tab decides the look: the normal tab adds
                    // the wing with costume ID 0 and the costume tab with the hero's costume ID.
                    // If that window exists but is inactive, no wing is added at all; if it does
                    // not exist, the full wing with costume is added.
                    CWingWindow WingWin = Global.WindowMgr.GetActiveWindow<CWingWindow>(EWINDOW_ID.WINDOW_WING);
                    if (null != WingWin)
                    {
                        if (WingWin.IsActive())
                        {
                            switch (WingWin.WingTab)
                            {
                                case EWING_TAB_KIND.WING_NORMAL:
                                    Global.ViewCharacter.AddWing(Global.HERO.Wing.State, WingGrade, 0, WingAsync);
                                    break;
                                case EWING_TAB_KIND.WING_COSTUME:
                                    Global.ViewCharacter.AddWing(Global.HERO.Wing.State, WingGrade, WingCostumeID, WingAsync);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        Global.ViewCharacter.AddWing(Global.HERO.Wing.State, WingGrade, WingCostumeID, WingAsync);
                    }
                }
            }
            else if (Global.HERO.Wing.IsCostume)
            {
                Global.ViewCharacter.AddWing(EWING_STATE.NORMAL, WingGrade, WingCostumeID, WingAsync);
            }
            else
            {
                // Any other wing state, and a hero without a wing, clear the preview's wing by
                // adding NONE with grade and costume 0.
                Global.ViewCharacter.AddWing(EWING_STATE.NONE, 0, 0, WingAsync);
            }
        }
        else
        {
            Global.ViewCharacter.AddWing(EWING_STATE.NONE, 0, 0, WingAsync);
        }

        Global.ViewCharacter.SetSelectAni((ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class);
	}

    /// <summary>
    /// Shows a wing being previewed: the preview model's costume ID is dropped first, then a
    /// costume preview is added with grade 0 and the preview costume ID, or a grade preview with
    /// costume 0. Requires the preview model to already have a wing.
    /// </summary>
    public void UpdateEquipmentPreviewWing(bool Costume)
    {
        Global.ViewCharacter.Model.Wing.RemoveCostumeID();
        if (Costume)
        {
            Global.ViewCharacter.AddWing(EWING_STATE.NORMAL, 0, Global.HERO.Wing.m_PreviewCostumeID, true);
        }
        else
        {
            Global.ViewCharacter.AddWing(EWING_STATE.NORMAL, Global.HERO.Wing.m_PreviewWingGrade, 0, true);
        }
    }

    /// <summary>
    /// Loads or unloads the head piece on both the preview and the hero. With Load true and the
    /// costume-hair-off option set, only the normal head slot is used; otherwise the costume head
    /// is preferred and the normal head is the fallback. For the chosen slot, a hero model that
    /// already has PartsInfo is removed before being loaded again. With Load false both head slots
    /// are removed from the preview and from the hero.
    /// </summary>
    public void UpdateEquipmentHelmetModel(bool Load)
    {
        if(null == Global.HERO)
        {
            return;
        }

        if (null == Global.HERO.Unit)
        {
            return;
        }

        if (Load)
        {
            if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_HAIR))
            {
                if (Global.HERO.EquipItemInfo.ItemInfo[(int)EITEM_EQUIP.EQUIP_SLOT_HEAD] != null)
                {
                    Global.ViewCharacter.ItemEquip(Global.HERO.EquipItemInfo.ItemInfo[(int)EITEM_EQUIP.EQUIP_SLOT_HEAD]);
                    if (Global.HERO.EquipItemInfo.ItemInfo[(int)EITEM_EQUIP.EQUIP_SLOT_HEAD].PartsInfo != null)
                    {
                        Global.HERO.ItemRemoveEquipModel(EITEM_EQUIP.EQUIP_SLOT_HEAD);
                        Global.HERO.ItemEquipLoadModel(EITEM_EQUIP.EQUIP_SLOT_HEAD);
                    }
                    else
                    {
                        Global.HERO.ItemEquipLoadModel(EITEM_EQUIP.EQUIP_SLOT_HEAD);
                    }
                }
            }
            else
            {
                if (Global.HERO.EquipItemInfo.ItemInfo[(int)EITEM_EQUIP.EQUIP_SLOT_COS_HEAD] != null)
                {
                    Global.ViewCharacter.ItemEquip(Global.HERO.EquipItemInfo.ItemInfo[(int)EITEM_EQUIP.EQUIP_SLOT_COS_HEAD]);
                    if (Global.HERO.EquipItemInfo.ItemInfo[(int)EITEM_EQUIP.EQUIP_SLOT_COS_HEAD].PartsInfo != null)
                    {
                        Global.HERO.ItemRemoveEquipModel(EITEM_EQUIP.EQUIP_SLOT_COS_HEAD);
                        Global.HERO.ItemEquipLoadModel(EITEM_EQUIP.EQUIP_SLOT_COS_HEAD);
                    }
                    else
                    {
                        Global.HERO.ItemEquipLoadModel(EITEM_EQUIP.EQUIP_SLOT_COS_HEAD);
                    }
                }
                else if (Global.HERO.EquipItemInfo.ItemInfo[(int)EITEM_EQUIP.EQUIP_SLOT_HEAD] != null)
                {
                    Global.ViewCharacter.ItemEquip(Global.HERO.EquipItemInfo.ItemInfo[(int)EITEM_EQUIP.EQUIP_SLOT_HEAD]);
                    if (Global.HERO.EquipItemInfo.ItemInfo[(int)EITEM_EQUIP.EQUIP_SLOT_HEAD].PartsInfo != null)
                    {
                        Global.HERO.ItemRemoveEquipModel(EITEM_EQUIP.EQUIP_SLOT_HEAD);
                        Global.HERO.ItemEquipLoadModel(EITEM_EQUIP.EQUIP_SLOT_HEAD);
                    }
                    else
                    {
                        Global.HERO.ItemEquipLoadModel(EITEM_EQUIP.EQUIP_SLOT_HEAD);
                    }
                }
            }
        }
        else
        {
            if (Global.HERO.EquipItemInfo.ItemInfo[(int)EITEM_EQUIP.EQUIP_SLOT_COS_HEAD] != null)
            {
                Global.ViewCharacter.RemoveEquipmentModel(EITEM_EQUIP.EQUIP_SLOT_COS_HEAD);

                if (Global.HERO.EquipItemInfo.ItemInfo[(int)EITEM_EQUIP.EQUIP_SLOT_COS_HEAD].PartsInfo != null)
                {
                    Global.HERO.ItemRemoveEquipModel(EITEM_EQUIP.EQUIP_SLOT_COS_HEAD);
                }
            }

            if (Global.HERO.EquipItemInfo.ItemInfo[(int)EITEM_EQUIP.EQUIP_SLOT_HEAD] != null)
            {
                Global.ViewCharacter.RemoveEquipmentModel(EITEM_EQUIP.EQUIP_SLOT_HEAD);

                if (Global.HERO.EquipItemInfo.ItemInfo[(int)EITEM_EQUIP.EQUIP_SLOT_HEAD].PartsInfo != null)
                {
                    Global.HERO.ItemRemoveEquipModel(EITEM_EQUIP.EQUIP_SLOT_HEAD);
                }
            }
        }
    }

    /// <summary>
    /// Swaps one equipment slot between its costume and normal piece after a costume-visibility
    /// option changes. The option maps to a costume/normal slot pair; an unmapped option logs a
    /// warning and returns.
    /// </summary>
    public void UpdateCostumeEquipmentModel(ECHARACTER_OPTION ChangeChaOptionNoFlag)
    {
        // bLoad is true when the option flag is not set on the hero, which selects the branch that
        // shows the costume piece.
        bool bLoad = !Global.HERO.ObjectState.IsCharacterOptionFlag(ChangeChaOptionNoFlag);
        EITEM_EQUIP CostumeType; 
        EITEM_EQUIP NormalType;
        switch (ChangeChaOptionNoFlag)
        {
            case ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_HAIR:
                CostumeType = EITEM_EQUIP.EQUIP_SLOT_COS_HEAD;
                NormalType = EITEM_EQUIP.EQUIP_SLOT_HEAD;
                break;
            case ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_BODY:
                CostumeType = EITEM_EQUIP.EQUIP_SLOT_COS_BODY;
                NormalType = EITEM_EQUIP.EQUIP_SLOT_BODY;
                break;
            case ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_REAR_WEAPON:
                CostumeType = EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON;
                NormalType = EITEM_EQUIP.EQUIP_SLOT_RWEAPON;
                break;
            case ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_HAND:
                CostumeType = EITEM_EQUIP.EQUIP_SLOT_COS_HAND;
                NormalType = EITEM_EQUIP.EQUIP_SLOT_HAND;
                break;
            case ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_SHOES:
                CostumeType = EITEM_EQUIP.EQUIP_SLOT_COS_LEG;
                NormalType = EITEM_EQUIP.EQUIP_SLOT_LEG;
                break;
            default:
                UnityEngine.Debug.LogWarning("Out of Range");
                return;
        }

        if (null == Global.HERO)
        {
            return;
        }

        if (null == Global.HERO.Unit)
        {
            return;
        }

        // Example: body option cleared, costume body equipped and normal body loaded: the normal
        // body model is removed from preview and hero, then the costume body is equipped on the
        // preview and loaded on the hero. If no costume piece is equipped nothing changes.
        if (bLoad)    // Costume -> Normal
        {
            if (Global.HERO.EquipItemInfo.IsEquipment(CostumeType))
            {
                if (Global.HERO.EquipItemInfo.IsLoadModel(NormalType))
                {
                    Global.ViewCharacter.RemoveEquipmentModel(NormalType);
                    Global.HERO.ItemRemoveEquipModel(NormalType);
                }

                Global.ViewCharacter.ItemEquip(Global.HERO.EquipItemInfo.ItemInfo[(int)CostumeType]);
                Global.HERO.ItemEquipLoadModel(CostumeType);
            }
        }
        else    // Normal -> Costume
        {
            // Other direction: any loaded costume model is removed, and the normal piece is loaded
            // only if it is equipped and its PartsInfo is null.
            if (Global.HERO.EquipItemInfo.IsLoadModel(CostumeType))
            {
                Global.ViewCharacter.RemoveEquipmentModel(CostumeType);
                Global.HERO.ItemRemoveEquipModel(CostumeType);
            }

            if (Global.HERO.EquipItemInfo.IsEquipment(NormalType) && 
                Global.HERO.EquipItemInfo.ItemInfo[(int)NormalType].PartsInfo == null)
            {
                Global.ViewCharacter.ItemEquip(Global.HERO.EquipItemInfo.ItemInfo[(int)NormalType]);
                Global.HERO.ItemEquipLoadModel(NormalType);
            }     
        }
    }

    /// <summary>
    /// Syncs the preview wing with the hero's wing when the preview already has a wing definition:
    /// a costume preview wing is removed through WingRemoveEquipREF and re-added, while a normal
    /// preview wing is re-added only when its grade differs. Requires the hero's wing definition to
    /// hold a value.
    /// </summary>
    public void UpdateModelViewEquipmentREF()
    {
        ushort WingGrade = Global.HERO.Wing.m_WingDef.Value.Grade;
        ushort WingCostumeID = Global.HERO.Wing.CostumeID;

        if (Global.ViewCharacter.Model.Wing != null && Global.ViewCharacter.Model.Wing.m_WingDef.HasValue)
        {
            if (Global.ViewCharacter.Model.Wing.IsCostume)
            {
                Global.ViewCharacter.Model.WingRemoveEquipREF();
                Global.ViewCharacter.AddWing(Global.HERO.Wing.State, WingGrade, WingCostumeID, true);			    
            }
            else
            {
                if (WingGrade != Global.ViewCharacter.Model.Wing.m_WingDef.Value.Grade)
                {
                    Global.ViewCharacter.AddWing(Global.HERO.Wing.State, WingGrade, WingCostumeID, true);
                }
            }
        }  
    }

	/// <summary>
	/// Turns a horizontal drag into a rotation of the preview model on its second axis at -0.5 per
	/// unit of Delta.x; for example Delta.x = 40 gives -20. Vertical drag is ignored.
	/// </summary>
	public void OnDragChild(Vector2 Delta)
	{
		if(null != Global.ViewCharacter.Model)
		{
                CBaseModelControl ModelCtrl = Global.ViewCharacter.ModelUnit;

			    CViewModel.SetModelRotation(ref ModelCtrl,
				    0.0f,
				    -0.5f * Delta.x,
				    0.0f);
		}
	}

	/// <summary>
	/// Returns the point cap for a type: the point definition's MaxPoint, or when that is zero or
	/// less, the level-based table entry for the hero's level. Example: definition cap 0 and hero
	/// level 30 gives the table value for (type, 30). Returns 0 with no definition, no hero, or no
	/// table row.
	/// </summary>
	long GetMaxPoint(EPOINT_TYPE Type)
	{
		long MaxPoint = 0;

		SPointDEF? PointDef = IGlobal.DataMgr.GetPointDef(Type);
		if(PointDef.HasValue && null != Global.HERO)
		{
			MaxPoint = PointDef.Value.MaxPoint;
			if(MaxPoint <= 0)
			{
				SMaxPoint? Max = IGlobal.DataMgr.GetMaxPointTable((ushort)Type, Global.HERO.ObjectInfo.m_Lev);
				if(Max.HasValue)
				{
					MaxPoint = Max.Value.MaxPoint;
				}
			}
		}

		return MaxPoint;
	}


	/// <summary>
	/// Builds the display format "value/cap" for the three capped counters. Append adds "{0:n0}" as
	/// literal text and only AppendFormat's own "{0}" is filled, so a cap of 120 gives the format
	/// "{0:n0}/120", shown as "85/120" for a value of 85. Called from Clear, so the cap is
	/// recomputed on every page switch.
	/// </summary>
	public void	PointInit()
	{
		SB.Clear();
		SB.Append("{0:n0}");
		SB.AppendFormat("/{0}", GetMaxPoint(EPOINT_TYPE.ACTION_POINT));
		m_ActionPoint.strFormat = SB.ToString();

		SB.Clear();
		SB.Append("{0:n0}");
		SB.AppendFormat("/{0}", GetMaxPoint(EPOINT_TYPE.ARENA_POINT));
		m_ArenaPoint.strFormat = SB.ToString();

		SB.Clear();
		SB.Append("{0:n0}");
		SB.AppendFormat("/{0}", GetMaxPoint(EPOINT_TYPE.TIME_POINT));
		m_TimePoint.strFormat = SB.ToString();
	}

	/// <summary>
	/// Restarts the tween from the value currently displayed to the new value; for example a
	/// counter showing 100 updated to 150 counts up from 100, not from zero.
	/// </summary>
	void SetPoint(TweenCountPoint Tween, double value)
	{
		Tween.from = Tween.value;
		Tween.to = value;
		Tween.ResetToBeginning();
		Tween.PlayForward();
	}

	/// <summary>
	/// Refreshes just the counter for the given type from the hero's wallet; types without a branch
	/// do nothing, and the ancient coin is refreshed by UpdateItem instead.
	/// </summary>
	public void UpdatePoint(EPOINT_TYPE Type)
	{
		if(null == Global.HERO)
		{
			return;
		}

		if(Type == EPOINT_TYPE.CRISTAL)
		{
			SetPoint(m_Cristal, Global.HERO.Money.GetCurrency(EPOINT_TYPE.CRISTAL));
		}

		if(Type == EPOINT_TYPE.GOLD)
		{
			SetPoint(m_Gold, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));
		}

		if(Type == EPOINT_TYPE.SKILL_POINT)
		{
			SetPoint(m_SkillPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.SKILL_POINT));
		}

		if(Type == EPOINT_TYPE.IAN_POINT)
		{
			SetPoint(m_IanPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.IAN_POINT));
		}

		if(Type == EPOINT_TYPE.ACTION_POINT)
		{
			SetPoint(m_ActionPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.ACTION_POINT));
		}

		if(Type == EPOINT_TYPE.ARENA_POINT)
		{
			SetPoint(m_ArenaPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.ARENA_POINT));
		}

        if (Type == EPOINT_TYPE.TIME_POINT)
        {
            SetPoint(m_TimePoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.TIME_POINT));
        }
		
		if(Type == EPOINT_TYPE.CHAOS_DUNGEON_POINT)
		{
		    SetPoint(m_ChaosPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.CHAOS_DUNGEON_POINT));
		}

		if(Type == EPOINT_TYPE.GUILD_POINT)
		{
			// The guild point counter is hidden when GuildId is 0 and shown and updated otherwise.
			if(Global.GuildMgr.GuildId == 0)
			{
				GlobalUtill.GameObjectActive(m_GuildPoint.gameObject, false);
			}
			else
			{
				GlobalUtill.GameObjectActive(m_GuildPoint.gameObject, true);
				SetPoint(m_GuildPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GUILD_POINT));
			}
		}

        if (Type == EPOINT_TYPE.MILEAGE_POINT)
        {
            SetPoint(m_MileagePoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.MILEAGE_POINT));
        }
	}

	/// <summary>
	/// Shows or hides one counter; types without a case, such as the ancient coin, are ignored.
	/// </summary>
	public void	ShowPoint(EPOINT_TYPE Type, bool bActive)
	{
		switch(Type)
		{
		case EPOINT_TYPE.CRISTAL:
			GlobalUtill.GameObjectActive(m_Cristal.gameObject, bActive);
			break;
		case EPOINT_TYPE.GOLD:
			GlobalUtill.GameObjectActive(m_Gold.gameObject, bActive);
			break;
		case EPOINT_TYPE.SKILL_POINT:
			GlobalUtill.GameObjectActive(m_SkillPoint.gameObject, bActive);
			break;
		case EPOINT_TYPE.IAN_POINT:
			GlobalUtill.GameObjectActive(m_IanPoint.gameObject, bActive);
			break;
		case EPOINT_TYPE.ACTION_POINT:
			GlobalUtill.GameObjectActive(m_ActionPoint.gameObject, bActive);
			break;
		case EPOINT_TYPE.ARENA_POINT:
			GlobalUtill.GameObjectActive(m_ArenaPoint.gameObject, bActive);
			break;
        case EPOINT_TYPE.TIME_POINT:
            GlobalUtill.GameObjectActive(m_TimePoint.gameObject, bActive);
            break;
		case EPOINT_TYPE.CHAOS_DUNGEON_POINT:
			GlobalUtill.GameObjectActive(m_ChaosPoint.gameObject, bActive);
			break;
		case EPOINT_TYPE.GUILD_POINT:
			GlobalUtill.GameObjectActive(m_GuildPoint.gameObject, bActive);
			break;
            case EPOINT_TYPE.MILEAGE_POINT:
            GlobalUtill.GameObjectActive(m_MileagePoint.gameObject, bActive);
            break;
		}
	}

    public void UpdateItem()
    {
        if(null == Global.HERO)
        {
            return;
        }

		SetPoint(m_AncientCoin, Global.HERO.Money.GetAncientCoin());
    }
	
	/// <summary>
	/// Refreshes the counters shown on the main page; guild and mileage points are not set here and
	/// are updated through UpdatePoint.
	/// </summary>
	public void UpdatePointAll()
	{
        if (null == Global.HERO)
        {
            return;
        }

		SetPoint(m_Cristal, Global.HERO.Money.GetCurrency(EPOINT_TYPE.CRISTAL));
		SetPoint(m_Gold, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));
		SetPoint(m_SkillPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.SKILL_POINT));
		SetPoint(m_IanPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.IAN_POINT));
		SetPoint(m_ActionPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.ACTION_POINT));
		SetPoint(m_ArenaPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.ARENA_POINT));
		SetPoint(m_ChaosPoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.CHAOS_DUNGEON_POINT));
		SetPoint(m_AncientCoin, Global.HERO.Money.GetAncientCoin());
        SetPoint(m_TimePoint, Global.HERO.Money.GetCurrency(EPOINT_TYPE.TIME_POINT));
	}
	
	/// <summary>
	/// Opens the tooltip for the clicked counter; the ancient coin uses interface text 1160 through
	/// CGameToolTip, all others go through CCurrencyManager.
	/// </summary>
	public void	OnClickPoint(TweenCountPoint Tween)
	{
		if(Tween == m_Cristal)
		{
			CCurrencyManager.ShowToolTip(EPOINT_TYPE.CRISTAL);
		}
		else if(Tween == m_Gold)
		{
			CCurrencyManager.ShowToolTip(EPOINT_TYPE.GOLD);
		}
		else if(Tween == m_SkillPoint)
		{
			CCurrencyManager.ShowToolTip(EPOINT_TYPE.SKILL_POINT);
		}
		else if(Tween == m_IanPoint)
		{
			CCurrencyManager.ShowToolTip(EPOINT_TYPE.IAN_POINT);
		}
		else if(Tween == m_ActionPoint)
		{
			CCurrencyManager.ShowToolTip(EPOINT_TYPE.ACTION_POINT);
		}
		else if(Tween == m_ArenaPoint)
		{
			CCurrencyManager.ShowToolTip(EPOINT_TYPE.ARENA_POINT);
		}
		else if(Tween == m_ChaosPoint)
		{
			CCurrencyManager.ShowToolTip(EPOINT_TYPE.CHAOS_DUNGEON_POINT);
		}
		else if(Tween == m_AncientCoin)
		{
			CGameToolTip.Show(IGlobal.DataMgr.GetInterFaceText(1160), true);
		}
		else if(Tween == m_GuildPoint)
		{
			CCurrencyManager.ShowToolTip(EPOINT_TYPE.GUILD_POINT);
		}
		else if (Tween == m_MileagePoint)
		{
			CCurrencyManager.ShowToolTip(EPOINT_TYPE.MILEAGE_POINT);
		}
		else if (Tween == m_TimePoint)
		{
			CCurrencyManager.ShowToolTip(EPOINT_TYPE.TIME_POINT);
		}
	}

	/// <summary>
	/// Opens the cash shop at a category matching the clicked counter: crystal goes to featured
	/// items, action, arena, time and Ian points to the category set in GlobalLocal, mileage to the
	/// item mall; other counters do nothing.
	/// </summary>
	public void OnClickAddPoint(TweenCountPoint Tween)
	{
		if(Tween == m_Cristal)
		{
			// On the attendance page, while the attendance manager's IsRecv is true, two notices
			// are queued and the shop is not opened.
			if(m_Type == EHEROMENUWIN_TYPE.ATTENDENCE)
			{
				if(Global.AttendanceMgr.IsRecv() == true)
				{
					Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(8800));
					Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(8801));
                    return;
                }
			}

			this.OnShowCashShopbyCategory(ECASHSHOP_TYPE.SALE, ECASHSHOP_CATEGORY_TYPE.ECSCT_FEATURED_ITEMS);
		}
		else if (Tween == m_ActionPoint ||
			Tween == m_ArenaPoint ||
			Tween == m_TimePoint ||
			Tween == m_IanPoint)
		{
			this.OnShowCashShopbyCategory(ECASHSHOP_TYPE.SALE, GlobalLocal.PointCashshopCategory);
		}
        else if (Tween == m_MileagePoint)
        {
            this.OnShowCashShopbyCategory(ECASHSHOP_TYPE.SALE, ECASHSHOP_CATEGORY_TYPE.ITEM_MALL);
        }
	}

	/// <summary>
	/// Tweens the gear score up from zero to the sum of the level, skill, item, Astra and wing
	/// scores; for example 100 + 200 + 300 + 50 + 25 counts from 0 to 675. The tween is rewound
	/// before its target is set, so every call replays the full count.
	/// </summary>
	public void UpdateGearScore()
	{
		if(null == Global.HERO)
		{
			return;
		}

		uint score = 0;
		score += Global.HERO.ObjectStatus.LevScore;
		score += Global.HERO.ObjectStatus.SkillScore;
		score += Global.HERO.ObjectStatus.ItemScore;
		score += Global.HERO.ObjectStatus.AstraScore;
		score += Global.HERO.ObjectStatus.WingScore;

		m_GearScore.from = 0;
		m_GearScore.ResetToBeginning();
		m_GearScore.to = score;
		m_GearScore.PlayForward();
	}

	/// <summary>
	/// Common teardown run by every page opener: hides the model, restores the main button layout,
	/// closes the inventory, destroys all child windows, turns off cameras, resets counter
	/// visibility, clears the store flag and rebuilds point formats. It leaves m_Type and
	/// m_BeforeType alone; callers set those afterwards.
	/// </summary>
	public void Clear()
	{
		HideModel();

		GlobalUtill.GameObjectActive(m_MainBack, false);
		GlobalUtill.GameObjectActive(m_MainMenuBts, true);

		CInventoryWindow InventoryWin = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.EWID_INVENTORY);
		if(null != InventoryWin)
		{
			if(InventoryWin.IsActive())
			{
				InventoryWin.SetActiveWindow(false);
			}
		}

		// Child windows are destroyed rather than hidden, so each page opener gets its window
		// again from GetDynamicWindow.
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.WINDOW_WING);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.TerritoryWindow);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.TransformWindow);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.MAILBOX);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.WINDOW_SKILL_LEARN);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.WINDOW_ASTRA);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.AchieveWindow);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.QUEST);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.RankWindow);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.WINDOW_MONSTER_COLLECT);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.MAKING);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.EWID_ALCHEMY);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.WINDOW_DUNGEON_ENTER);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.HeroStatusWindow);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.EWID_NPC_STORE);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.TERRITORY_SKILL);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.EquipmentWindow);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.GUILD_WIN);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.GameOptionWindow);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.MessengerWindow);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ARENA);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.SHOP);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.EVENT);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.EWID_WAREHOUSE);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.PIECE_OPEN);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.PET_INVENTORY);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ITEM_MARKET);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.MISSION);

		ViewCamera1.SetActive(false);
		ViewCamera2.SetActive(false);
		ViewCamera3.SetActive(false);
		ViewCamera4.SetActive(false);


		m_Cristal.gameObject.SetActive(true);
		m_Gold.gameObject.SetActive(true);
		m_IanPoint.gameObject.SetActive(false);
		m_SkillPoint.gameObject.SetActive(false);
		m_ActionPoint.gameObject.SetActive(false);
		m_ArenaPoint.gameObject.SetActive(false);
		m_ChaosPoint.gameObject.SetActive(false);
		m_AncientCoin.gameObject.SetActive(false);
		m_GuildPoint.gameObject.SetActive(false);
		m_MileagePoint.gameObject.SetActive(false);
		m_TimePoint.gameObject.SetActive(false);
        
        Global.ItemMgr.HideToolTip();
        // Cleared here, so OnShowStore and OnShowWarehouse must set m_bShowStore after their call
        // to Clear.
        m_bShowStore = false;

		Global.ContentsMgr.CheckNoticContents();

		PointInit();
	}

	/// <summary>
	/// Shows or hides the sub-page background and the main menu buttons; with the default second
	/// argument, showing the background also hides the buttons.
	/// </summary>
	public void	SetMainBack(bool bMainBack, bool bMainMenuBts = false)
	{
		GlobalUtill.GameObjectActive(m_MainBack, bMainBack);
		GlobalUtill.GameObjectActive(m_MainMenuBts, bMainMenuBts);
	}

	/// <summary>
	/// Returns to the main page; from the skill page it first goes through the unsaved-skill
	/// confirmation.
	/// </summary>
	public void OnShowMain()
	{
		switch(m_Type)
		{
		case EHEROMENUWIN_TYPE.SKILL:
		{
			this.ShowSkillToMain();
			break;
		}
		default:
			this.ShowMain();
			break;
		}
	}

    /// <summary>
    /// If the skill window is active with its built-in panel open, a two-button box (text 1050)
    /// asks first; confirming applies the built-in change, and either answer then shows the main
    /// page. Every other case goes straight to ShowMain.
    /// </summary>
    private void ShowSkillToMain()
    {
        CSkilllearnWindow SkillLearnWin = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.WINDOW_SKILL_LEARN);

        if(null != SkillLearnWin)
        {
            if(SkillLearnWin.IsActive())
            {
                if(SkillLearnWin.m_SkillBuiltIn.activeSelf)
                {
                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(1050), EMSG_BOX_STYLE.TWO_BUTTON_NO_X, this, delegate(bool bResult)
                        {
                            if(bResult)
                            {
                                SkillLearnWin.OnBtnBuiltinOk();
                            }

                            ShowMain();
                        }
                    );
                }
                else
                {
                    ShowMain();
                }
            }
            else
            {
                ShowMain();
            }
        }
        else
        {
            ShowMain();
        }
    }

	/// <summary>
	/// Builds the main page from scratch: teardown, empty history, camera 1, model with equipment
	/// in rectangle 1, all counters, content button states, and the Ian counter only if GlobalLocal
	/// enables it.
	/// </summary>
	private void ShowMain()
	{
		Clear();

		m_BeforeType.Clear();

		m_Type = EHEROMENUWIN_TYPE.MAIN;

		ViewCamera1.SetActive(true);

		ShowModel(m_LeftTop1.transform, m_RightBottom1.transform, true);

		UpdatePointAll();
		CheckContentsLimit();

		m_IanPoint.gameObject.SetActive(GlobalLocal.UseIanPoint);

		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(801);
	}

    /// <summary>
    /// The window manager takes the menu's back-key entry off only when this returns true. Outside
    /// the store, a page that goes back to an earlier page returns false, so the menu keeps its
    /// entry for the next back key; closing from the main page returns false too, as
    /// SetActiveWindow(false) has taken the entry off already. An empty history returns true and
    /// leaves the screen as it is.
    /// </summary>
    public override bool AndroidBackBtn()
    {
        // Store branch: the popped entry only decides between closing the menu (MAIN) and letting
        // the store or warehouse window handle going back.
        if (m_bShowStore)
        {
            if (m_BeforeType.Count == 0)
            {
                return true;
            }

            EHEROMENUWIN_TYPE BeforeType = m_BeforeType.Pop();
            if (BeforeType == EHEROMENUWIN_TYPE.MAIN)
            {
                SetActiveWindow(false);

                if (null != Global.GameMgr.m_GuideData)
                {
                    Global.WindowMgr.ActiveWindow(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM, true);
                }
                return false;
            }

            // Only NPC_STORE and WAREHOUSE are routed to their windows here; GUILD_STORE falls to
            // the default and returns to the main page.
            switch (m_Type)
            {
                case EHEROMENUWIN_TYPE.NPC_STORE:
                    BackCallBack(EWINDOW_ID.EWID_NPC_STORE, BeforeType);
                    break;
                case EHEROMENUWIN_TYPE.WAREHOUSE:
                    BackCallBack(EWINDOW_ID.EWID_WAREHOUSE, BeforeType);
                    break;
                default:
                    OnShowMain();
                    break;
            }

            return true;
        }
        else
        {
            if (m_Type == EHEROMENUWIN_TYPE.MAIN)
            {
                SetActiveWindow(false);

                if (null != Global.GameMgr.m_GuideData)
                {
                    Global.WindowMgr.ActiveWindow(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM, true);
                }
                return false;
            }
            else if (m_Type == EHEROMENUWIN_TYPE.ATTENDENCE)
            {
                OnShowMain();
            }
            else
            {
                if (m_BeforeType.Count == 0)
                {
                    return true;
                }

                // The popped page is handed to the active child window for the current page; page
                // types without a case, REFORGE among them, go back to the main page.
                EHEROMENUWIN_TYPE BeforeType = m_BeforeType.Pop();
                switch (m_Type)
                {
                    case EHEROMENUWIN_TYPE.ENHANCED:
                    case EHEROMENUWIN_TYPE.CRAFT:
                    case EHEROMENUWIN_TYPE.POLISHING:
                    case EHEROMENUWIN_TYPE.DECOMPOSE:
                    case EHEROMENUWIN_TYPE.DESCENT:
                        BackCallBack(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP, BeforeType);
                        break;
                    case EHEROMENUWIN_TYPE.ARENA:
                        BackCallBack(EWINDOW_ID.ARENA, BeforeType);
                        break;
                    case EHEROMENUWIN_TYPE.DUNGEON_ENTER:
                        BackCallBack(EWINDOW_ID.WINDOW_DUNGEON_ENTER, BeforeType);
						break;
					case EHEROMENUWIN_TYPE.TERRITORY:
						BackCallBack(EWINDOW_ID.TerritoryWindow, BeforeType);
						break;
					default:
                        OnShowMain();
                        break;
                }
            }
        }
            
        // Reached after the attendance and popped-entry paths, so the menu keeps its back-key
        // entry.
        return false;
    }

	/// <summary>
	/// Back button on the window itself. It follows AndroidBackBtn but routes GUILD_STORE to the
	/// NPC store window and REFORGE to the workshop, and off the store with an empty history it
	/// pops the display stack with ID_NONE instead of changing pages.
	/// </summary>
	public void	OnBack()
	{
		if(true == m_bShowStore)
		{
			if(m_BeforeType.Count == 0)
			{
				return;
			}

			// Popping MAIN from the store closes the whole menu and, when guide data exists,
			// brings the guide window back.
			EHEROMENUWIN_TYPE BeforeType = m_BeforeType.Pop();
			if(BeforeType == EHEROMENUWIN_TYPE.MAIN)
			{
				SetActiveWindow(false);

                if (null != Global.GameMgr.m_GuideData)
                {
                    Global.WindowMgr.ActiveWindow(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM, true);
                }
			}
			else
			{
				switch(m_Type)
				{
				case EHEROMENUWIN_TYPE.NPC_STORE:
				case EHEROMENUWIN_TYPE.GUILD_STORE:
					BackCallBack(EWINDOW_ID.EWID_NPC_STORE, BeforeType);
					break;
				case EHEROMENUWIN_TYPE.WAREHOUSE:
					BackCallBack(EWINDOW_ID.EWID_WAREHOUSE, BeforeType);
					break;
				default:
					OnShowMain();
					break;
				}
			}
		}
		else
		{
			if(m_Type == EHEROMENUWIN_TYPE.MAIN)
			{
				SetActiveWindow(false);

                if (null != Global.GameMgr.m_GuideData)
                {
                    Global.WindowMgr.ActiveWindow(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM, true);
                }
			}
			else
			{
				if(m_BeforeType.Count == 0)
				{
					// Only the display-stack entry is removed here; the window itself is not
					// deactivated.
					if(isOpenPopup)
					{
						isOpenPopup = false;
						Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.ID_NONE);
					}

					return;
				}

				EHEROMENUWIN_TYPE BeforeType = m_BeforeType.Pop();
				switch(m_Type)
				{
				case EHEROMENUWIN_TYPE.ENHANCED:
				case EHEROMENUWIN_TYPE.CRAFT:
				case EHEROMENUWIN_TYPE.POLISHING:
				case EHEROMENUWIN_TYPE.DECOMPOSE:
				case EHEROMENUWIN_TYPE.REFORGE:
				case EHEROMENUWIN_TYPE.DESCENT:
					BackCallBack(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP, BeforeType);
					break;
				case EHEROMENUWIN_TYPE.ARENA:
					BackCallBack(EWINDOW_ID.ARENA, BeforeType);
					break;
				case EHEROMENUWIN_TYPE.DUNGEON_ENTER:
					BackCallBack(EWINDOW_ID.WINDOW_DUNGEON_ENTER, BeforeType);
					break;
				case EHEROMENUWIN_TYPE.TERRITORY:
					BackCallBack(EWINDOW_ID.TerritoryWindow, BeforeType);
					break;
				default:
					OnShowMain();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Passes the back event and the popped page to the given child window, but only if it exists
	/// and is active; otherwise nothing happens and the popped entry is not pushed back.
	/// </summary>
	private void BackCallBack(EWINDOW_ID ID, EHEROMENUWIN_TYPE BeforType)
	{
		CWindow win = Global.WindowMgr.GetActiveWindow<CWindow>(ID);
		if(null != win)
		{
			if(win.IsActive())
			{
				win.OnHeroMenuBack(this, BeforType);
			}
		}
	}
	
	/// <summary>
	/// Drops the most recent history entry; does nothing when the history is empty.
	/// </summary>
	public void	PopBeforeStack()
	{
		if(m_BeforeType.Count == 0)
		{
			return;
		}

		m_BeforeType.Pop();
	}

	/// <summary>
	/// Pushes the current m_Type, whatever the argument, so callers must call it before reassigning
	/// m_Type. Example: on MAIN, OnShowBag pushes MAIN then sets BAG; a back press then pops MAIN
	/// and, BAG having no case in the back handlers, shows the main page.
	/// </summary>
	public void PushBeforStack(EHEROMENUWIN_TYPE Type)
	{
		m_BeforeType.Push(m_Type);
	}

	/// <summary>
	/// Bag page: model in rectangle 2 with camera 2, equipment, inventory in ALL mode and hero
	/// status windows. ModelUpateEquip reaches ShowModel; since Clear hid the model, false means
	/// only the select animation plays and equipment is not reapplied.
	/// </summary>
	public void	ShowBag(bool ModelUpateEquip)
	{
		Clear();

		PushBeforStack(m_Type);

		m_Type = EHEROMENUWIN_TYPE.BAG;
				
		ViewCamera2.SetActive(true);

		SetMainBack(true);

        ShowModel(m_LeftTop2.transform, m_RightBottom2.transform, ModelUpateEquip);

        CEquipmentWindow EquipmentWin = Global.WindowMgr.GetDynamicWindow<CEquipmentWindow>(EWINDOW_ID.EquipmentWindow);
        // A missing child window logs an error and stops; the title and Ian counter are then left
        // as Clear set them.
        if (null == EquipmentWin)
        {
			UnityEngine.Debug.LogError("EquipmentWindow == null");
            return;
        }

		CInventoryWindow InventoryWin = Global.WindowMgr.GetDynamicWindow<CInventoryWindow>(EWINDOW_ID.EWID_INVENTORY);
		if(null == InventoryWin)
		{
			UnityEngine.Debug.LogError("InventoryWindow == null");
			return;
		}
		InventoryWin.SetActiveWindow(true, EINVENTORY_MODE.ALL);

		CHeroStatusWindow HeroStatusWin = Global.WindowMgr.GetDynamicWindow<CHeroStatusWindow>(EWINDOW_ID.HeroStatusWindow);
		if(null == HeroStatusWin)
		{
			UnityEngine.Debug.LogError("HeroStatusWindow == null");
			return;
		}

		m_IanPoint.gameObject.SetActive(GlobalLocal.UseIanPoint);

		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(911);
	}

	public void	OnShowBag()
	{
		ShowBag(true);
	}

	/// <summary>
	/// Skill page: shows the skill point counter; OnShowMain and OnClose on this page go through
	/// the built-in skill confirmation.
	/// </summary>
	public void	OnShowSkillLearn()
	{
		Clear();

        SetMainBack(true);

		PushBeforStack(m_Type);

		m_Type = EHEROMENUWIN_TYPE.SKILL;

        m_SkillPoint.gameObject.SetActive(true);

		CSkilllearnWindow SkillLearnWin = Global.WindowMgr.GetDynamicWindow<CSkilllearnWindow>(EWINDOW_ID.WINDOW_SKILL_LEARN);
		if(null == SkillLearnWin)
		{
			UnityEngine.Debug.LogError("SkilllearnWindow == null");
			return;
		}

		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(912);
	}

	/// <summary>
	/// Workshop enhance page, opened only if the content gate allows it (the true argument and this
	/// window are passed to IsActiveContents). The workshop window is activated if needed and
	/// switched to its enhance mode. The reforge, craft, polishing, decompose, descent, costume
	/// craft and extract openers follow the same steps with their own gate, mode call and title
	/// text.
	/// </summary>
	public void	OnShowEnhanced()
	{
		if(!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.ENHANCED, true, this))
		{
			return;
		}

		Clear();

        SetMainBack(true);

		PushBeforStack(m_Type);

		m_Type = EHEROMENUWIN_TYPE.ENHANCED;

		CItemWorkshopWindow ReforgeWin = Global.WindowMgr.GetDynamicWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
		if(null == ReforgeWin)
		{
			return;
		}

		if(false == ReforgeWin.IsActive())
		{
			ReforgeWin.SetActiveWindow(true);
		}

		ReforgeWin.OnSetEnhanced();

		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(929);
	}

    /// <summary>
    /// Workshop reforge page; same steps as OnShowEnhanced with the reforge gate, mode and title
    /// text 300.
    /// </summary>
    public void OnShowReforge()
    {
        if(!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.REFORGE, true, this))
        {
            return;
        }

        Clear();

        SetMainBack(true);

        PushBeforStack(m_Type);

        m_Type = EHEROMENUWIN_TYPE.REFORGE;

        CItemWorkshopWindow ReforgeWin = Global.WindowMgr.GetDynamicWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
        if (null == ReforgeWin)
        {
            return;
        }

        if (false == ReforgeWin.IsActive())
        {
            ReforgeWin.SetActiveWindow(true);
        }

        ReforgeWin.OnSetReforge();

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(300);
    }

	/// <summary>
	/// Workshop craft page; same steps as OnShowEnhanced with the craft gate, mode and title text
	/// 400.
	/// </summary>
	public void OnShowCraft()
	{
		if(!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.CRAFT, true, this)) 
		{
			return;
		}

        Clear();

        SetMainBack(true);

		PushBeforStack(m_Type);

		m_Type = EHEROMENUWIN_TYPE.CRAFT;

		CItemWorkshopWindow ReforgeWin = Global.WindowMgr.GetDynamicWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
		if(null == ReforgeWin)
		{
			return;
		}

		if(false == ReforgeWin.IsActive())
		{
			ReforgeWin.SetActiveWindow(true);
		}

		ReforgeWin.OnSetCraft();

		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(400);
	}

	/// <summary>
	/// Workshop polishing page; same steps as OnShowEnhanced with the polishing gate, mode and
	/// title text 330.
	/// </summary>
	public void	OnShowPolishing()
	{
		if(!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.POLISHING, true, this)) 
		{
			return;
		}

        Clear();

        SetMainBack(true);

		PushBeforStack(m_Type);

		m_Type = EHEROMENUWIN_TYPE.POLISHING;

		CItemWorkshopWindow ReforgeWin = Global.WindowMgr.GetDynamicWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
		if(null == ReforgeWin)
		{
			return;
		}

		if(false == ReforgeWin.IsActive())
		{
			ReforgeWin.SetActiveWindow(true);
		}

		ReforgeWin.OnSetPolishing();

		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(330);
	}
    
    /// <summary>
    /// Workshop decompose page; same steps as OnShowEnhanced with the decompose gate, mode and
    /// title text 202.
    /// </summary>
    public void OnShowDecompose()
    {
        if(!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.DECOMPOSE, true, this)) 
        {
            return;
        }

        Clear();

        SetMainBack(true);

        PushBeforStack(m_Type);

        m_Type = EHEROMENUWIN_TYPE.DECOMPOSE;

        CItemWorkshopWindow ReforgeWin = Global.WindowMgr.GetDynamicWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
        if(null == ReforgeWin)
        {
            return;
        }

        if(false == ReforgeWin.IsActive())
        {
            ReforgeWin.SetActiveWindow(true);
        }

        ReforgeWin.OnSetDecompose();

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(202);
    }

    /// <summary>
    /// Workshop descent page; same steps as OnShowEnhanced with the descent gate, mode and title
    /// text 932.
    /// </summary>
    public void OnShowDescent()
    {
        if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.DESCENT, true, this))
        {
            return;
        }

        Clear();

        SetMainBack(true);

        PushBeforStack(m_Type);

        m_Type = EHEROMENUWIN_TYPE.DESCENT;

        CItemWorkshopWindow ReforgeWin = Global.WindowMgr.GetDynamicWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
        if (null == ReforgeWin)
        {
            return;
        }

        if (!ReforgeWin.IsActive())
        {
            ReforgeWin.SetActiveWindow(true);
        }

        ReforgeWin.OnSetDescent();

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(932);
    }

	/// <summary>
	/// Quest page; no content gate, it only fetches the quest window and sets the title.
	/// </summary>
	public void	OnShowQuest()
	{
		Clear();

        PushBeforStack(m_Type);

		m_Type = EHEROMENUWIN_TYPE.QUEST;
        
        SetMainBack(true);

		CQuestWindow QuestWin = Global.WindowMgr.GetDynamicWindow<CQuestWindow>(EWINDOW_ID.QUEST);

		if(null == QuestWin)
		{
			UnityEngine.Debug.LogError("QuestWindow == null");
			return;
		}

		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(919);
	}

	/// <summary>
	/// Rank page; no content gate, it only fetches the rank window and sets the title.
	/// </summary>
	public void OnShowRank()
	{
		Clear();

		PushBeforStack(m_Type);

		m_Type = EHEROMENUWIN_TYPE.RANK;

		SetMainBack(true);

		CRankWindow RankWin = Global.WindowMgr.GetDynamicWindow<CRankWindow>(EWINDOW_ID.RankWindow);

		if (null == RankWin)
		{
			UnityEngine.Debug.LogError("QuestWindow == null");
			return;
		}

		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(935);
	}

    /// <summary>
    /// Monster collection page behind the monster trace gate; it records RANK as the page type, so
    /// the back handlers and OnShowMain treat it like the rank page.
    /// </summary>
    public void OnShowMonsterCollect()
    {
		if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.MONSTER_TRACE, true, this)) 
		{
			return;
		}

        Clear();

        PushBeforStack(m_Type);

        m_Type = EHEROMENUWIN_TYPE.RANK;

        SetMainBack(true);

		CMonsterCollectWindow QuestWin = Global.WindowMgr.GetDynamicWindow<CMonsterCollectWindow>(EWINDOW_ID.WINDOW_MONSTER_COLLECT);

        if (QuestWin == null)
        {
			UnityEngine.Debug.LogError("MonsterCollectWindow == null");
            return;
        }

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(842);
    }

    /// <summary>
    /// Guild page behind the guild gate: the guild point counter ends hidden for any GuildId, the
    /// guild and community badges are cleared, and the guild manager's NewWait is reset.
    /// </summary>
    public void OnShowGuild()
    {
        if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.GUILD, true, this))
        {
            return;
        }

		Clear();

        PushBeforStack(m_Type);

		m_Type = EHEROMENUWIN_TYPE.GUILD;

        SetMainBack(true);

		if(Global.GuildMgr.GuildId == 0)
		{
			GlobalUtill.GameObjectActive(m_GuildPoint.gameObject, false);
		}
		else
		{
			GlobalUtill.GameObjectActive(m_GuildPoint.gameObject, false);
		}

		CGuildWindow RankWin = Global.WindowMgr.GetDynamicWindow<CGuildWindow>(EWINDOW_ID.GUILD_WIN);
		if(null == RankWin)
		{
			UnityEngine.Debug.LogError("AstraWindow == null");
			return;
		}

		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(923);

		GlobalUtill.GameObjectActive(m_GuildNewSprite, false);
        GlobalUtill.GameObjectActive(m_CommunityNewSprite, false);

		Global.GuildMgr.NewWait = false;
    }

	/// <summary>
	/// Costume craft page; same steps as OnShowEnhanced with the costume craft gate, mode and title
	/// text 938.
	/// </summary>
	public void OnShowCraftCostume()
	{
		if(!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.COSTUME_CRAFT, true, this)) 
		{
			return;
		}

		Clear();

		SetMainBack(true);

		PushBeforStack(m_Type);

		m_Type = EHEROMENUWIN_TYPE.CRAFT_COSTUME;

		CItemWorkshopWindow ReforgeWin = Global.WindowMgr.GetDynamicWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
		if(null == ReforgeWin)
		{
			return;
		}

		if(false == ReforgeWin.IsActive())
		{
			ReforgeWin.SetActiveWindow(true);
		}

		ReforgeWin.OnSetCraftCostume();

		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(938);
	}

	/// <summary>
	/// Costume extract page; same steps as OnShowEnhanced with the costume extract gate, mode and
	/// title text 937.
	/// </summary>
	public void OnShowExtract()
	{
		if(!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.COSTUME_EXTRACT, true, this)) 
		{
			return;
		}
            
		Clear();

		SetMainBack(true);

		PushBeforStack(m_Type);

		m_Type = EHEROMENUWIN_TYPE.EXTRACT;

		CItemWorkshopWindow ReforgeWin = Global.WindowMgr.GetDynamicWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
		if(null == ReforgeWin)
		{
			return;
		}

		if(false == ReforgeWin.IsActive())
		{
			ReforgeWin.SetActiveWindow(true);
		}

		ReforgeWin.OnSetExtract();

		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(937);
	}

	/// <summary>
	/// Mailbox page. Both checks run before Clear: the attendance page refuses while IsRecv is
	/// true, and an already active mailbox returns at once so the history is not pushed twice.
	/// </summary>
	public void	OnShowPost()
	{
		if(m_Type == EHEROMENUWIN_TYPE.ATTENDENCE)
		{
			if(Global.AttendanceMgr.IsRecv() == true)
			{
				Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(8800));
				Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(8801));
                return;
            }
		}

		CMailBoxWindow mailwin = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MAILBOX);
		if(null != mailwin)
		{
			if(mailwin.IsActive())
			{
				return;
			}
		}

		Clear();

        PushBeforStack(m_Type);

		m_Type = EHEROMENUWIN_TYPE.POST;

        SetMainBack(true);

		CMailBoxWindow MailBoxWin = Global.WindowMgr.GetDynamicWindow<CMailBoxWindow>(EWINDOW_ID.MAILBOX);
		if(null == MailBoxWin)
		{
			UnityEngine.Debug.LogError("MailBoxWindow == null");
			return;
		}

		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(917);
	}

	public void	OnShowAchieve()
	{
		Clear();

        PushBeforStack(m_Type);

		m_Type = EHEROMENUWIN_TYPE.ACHIEVE;

        SetMainBack(true);

		CAchieveWindow AchieveWin = Global.WindowMgr.GetDynamicWindow<CAchieveWindow>(EWINDOW_ID.AchieveWindow);
		if(null == AchieveWin)
		{
			UnityEngine.Debug.LogError("AchieveWindow == null");
			return;
		}

		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(918);
	}
    
	/// <summary>
	/// Arena page. The dungeon, PvP request and matching checks each show a one-button message and
	/// stop before any teardown, so the current page stays intact.
	/// </summary>
	public void OnShowArena()
	{
		if(!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.PVP_ARENA, true, this)) 
		{
			return;
		}

		if(Global.InDungeonMgr.IsInDun)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(419), EMSG_BOX_STYLE.ONE_BUTTON_NO_X, this);
			return;
		}

		if(Global.InDungeonMgr.Pvp.IsPvpRequest == true)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(434), EMSG_BOX_STYLE.ONE_BUTTON_NO_X, this);
			return;
		}

		if(Global.InDungeonMgr.IsMatching)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(418), EMSG_BOX_STYLE.ONE_BUTTON_NO_X, this);
			return;
		}

		if(!Global.InDungeonMgr.Arena.IsActiveArena)
		{
			// Time left until the arena opens is its lifetime minus the seconds since it started;
			// for example lifetime 600, start 100 and Time.time 400 gives 300, shown in a timed
			// box. Zero or less shows message 748 instead.
			var LeftTime = Global.InDungeonMgr.Arena.ArenaLifeTime - (Time.time - Global.InDungeonMgr.Arena.ArenaLifeStartTime);
			if(LeftTime > 0)
			{
				Global.WindowMgr.CreateMsgBoxTime(IGlobal.DataMgr.GetInterFaceText(747), LeftTime, this);
			}
			else
			{
				Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(748), EMSG_BOX_STYLE.ONE_BUTTON_NO_X, this);
			}

			return;
		}

		Clear();

		PushBeforStack(m_Type);
		
		m_Type = EHEROMENUWIN_TYPE.ARENA;

		SetMainBack(true);

		CArenaWindow ArenaWin = Global.WindowMgr.GetDynamicWindow<CArenaWindow>(EWINDOW_ID.ARENA);
		if(null == ArenaWin)
		{
			UnityEngine.Debug.LogError("ArenaWindow == null");
			return;
		}

		// The arena counter is shown and the countdown started, so its refill time appears next to
		// it.
		m_ArenaPoint.gameObject.SetActive(true);
		SetPointInitTime(EPOINT_TYPE.ARENA_POINT);
		
		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(908);
	}

	/// <summary>
	/// Dungeon entry page. While matching, a queued dungeon whose type is 1, 2 or 3 lets the page
	/// open, any other type blocks it with message 417; OnShowChallenge applies the opposite test.
	/// A held INDUNGEON network lock returns with no message.
	/// </summary>
	public void OnShowDungeon()
	{
		if(!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.INDUN_WAR, true, this))
		{
			return;
		}

		if(Global.InDungeonMgr.IsInDun)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(419), EMSG_BOX_STYLE.ONE_BUTTON_NO_X, this);
			return;
		}

		if(Global.InDungeonMgr.Pvp.IsPvpRequest == true)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(434), EMSG_BOX_STYLE.ONE_BUTTON_NO_X, this);
			return;
		}

		if(Global.InDungeonMgr.IsMatching)
		{
			SIndunDEF? TheDungeonDef = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.m_MatchingInDunId);
			if(TheDungeonDef.HasValue)
			{
				if(TheDungeonDef.Value.Type != 1 && TheDungeonDef.Value.Type != 2 && TheDungeonDef.Value.Type != 3)
				{
					Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(417), EMSG_BOX_STYLE.ONE_BUTTON_NO_X, this);
					return;
				}
			}
		}

		if(Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
		{
			return;
		}

		Clear();

        PushBeforStack(m_Type);

        m_Type = EHEROMENUWIN_TYPE.DUNGEON_ENTER;

		SetMainBack(true);

		CDungeonEnterWindow DungeonEnterWin = Global.WindowMgr.GetDynamicWindow<CDungeonEnterWindow>(EWINDOW_ID.WINDOW_DUNGEON_ENTER);
		if(null == DungeonEnterWin)
		{
			UnityEngine.Debug.LogError("DungeonEnterWindow == null");
			return;
		}

		DungeonEnterWin.SetDungeonMode();

		SetPointInitTime(EPOINT_TYPE.ACTION_POINT);
		
		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(924);
	}

	/// <summary>
	/// NPC or guild store page. m_bShowStore is set after Clear, which resets it, and m_Type is
	/// assigned only after both the inventory and store windows resolve, based on the store type.
	/// </summary>
	public void OnShowStore(ENPCSTORE_TYPE eType = ENPCSTORE_TYPE.NORMAL)
	{
        Clear();

        this.PushBeforStack(this.m_Type);

        this.m_bShowStore = true;

        this.SetMainBack(true);
        
		CInventoryWindow InvenWin = Global.WindowMgr.GetDynamicWindow<CInventoryWindow>(EWINDOW_ID.EWID_INVENTORY);
		if(null == InvenWin)
		{
			UnityEngine.Debug.LogError("InventoryWindow == null");
			return;
		}
		InvenWin.SetActiveWindow(true, EINVENTORY_MODE.ALL);

		CNpcStoreWindow StoreWin = Global.WindowMgr.GetDynamicWindow<CNpcStoreWindow>(EWINDOW_ID.EWID_NPC_STORE);
		if(null == StoreWin)
		{
			UnityEngine.Debug.LogError("NpcStoreWindow == null");
			return;
		}

		StoreWin.SetNpcStoreType(eType);

		switch(eType)
		{
		// A normal store shows the Ian counter per GlobalLocal; a guild store shows the guild
		// point counter and its own title.
		case ENPCSTORE_TYPE.NORMAL:
			m_Type = EHEROMENUWIN_TYPE.NPC_STORE;
			m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(926);
			m_IanPoint.gameObject.SetActive(GlobalLocal.UseIanPoint);
			break;
		case ENPCSTORE_TYPE.GUILD:
			m_Type = EHEROMENUWIN_TYPE.GUILD_STORE;
			m_GuildPoint.gameObject.SetActive(true);
			m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(941);
			break;
		}
	}

	/// <summary>
	/// Warehouse page: sets the store flag, opens the inventory in POTION mode and gives the
	/// warehouse window the NPC id.
	/// </summary>
	public void	OnShowWarehouse(uint NpcId)
	{
        Clear();

        this.PushBeforStack(this.m_Type);

        this.m_Type = EHEROMENUWIN_TYPE.WAREHOUSE;

        this.m_bShowStore = true;

        this.SetMainBack(true);

		CInventoryWindow InvenWin = Global.WindowMgr.GetDynamicWindow<CInventoryWindow>(EWINDOW_ID.EWID_INVENTORY);
		if(null == InvenWin)
		{
			UnityEngine.Debug.LogError("InventoryWindow == null");
			return;
		}
		InvenWin.SetActiveWindow(true, EINVENTORY_MODE.POTION);

		CWarehouseWindow WarehouseWin = Global.WindowMgr.GetDynamicWindow<CWarehouseWindow>(EWINDOW_ID.EWID_WAREHOUSE);
		if(null == WarehouseWin)
		{
			UnityEngine.Debug.LogError("WarehouseWindow == null");
			return;
		}
		WarehouseWin.NpcId = NpcId;
		
		this.m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(939);
	}

	/// <summary>
	/// Transform page behind its gate, using preview camera 3.
	/// </summary>
	public void OnShowTransform()
	{
		if(!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.TRANSFORM, true, this))
		{
			return;
		}

		Clear();

		PushBeforStack(m_Type);

		m_Type = EHEROMENUWIN_TYPE.TRANSFORM;
		
		ViewCamera3.SetActive(true);

		SetMainBack(true);
		
		CTransformWindow TransformWindow = Global.WindowMgr.GetDynamicWindow<CTransformWindow>(EWINDOW_ID.TransformWindow);
		if(null == TransformWindow)
		{
			UnityEngine.Debug.LogError("TransformWindow == null");
			return;
		}

		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(915);
	}

	/// <summary>
	/// Challenge page. While matching, a queued dungeon of type 1, 2 or 3 blocks it with message
	/// 418; then the dungeon entry window opens in challenge mode on its normal tab and the time
	/// point countdown starts.
	/// </summary>
	public void OnShowChallenge()
	{
		if(!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.WORLD_FIELD, true, this))
		{
			return;
		}

		if(Global.InDungeonMgr.IsInDun)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(419), EMSG_BOX_STYLE.ONE_BUTTON_NO_X, this);
			return;
		}

		if(Global.InDungeonMgr.IsMatching)
		{
			SIndunDEF? TheDungeonDef = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.m_MatchingInDunId);
			if(TheDungeonDef.HasValue)
			{
				if(TheDungeonDef.Value.Type == 1 || TheDungeonDef.Value.Type == 2 || TheDungeonDef.Value.Type == 3)
				{
					Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(418), EMSG_BOX_STYLE.ONE_BUTTON_NO_X, this);
					return;
				}
			}
		}

		if(Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
		{
			return;
		}

		Clear();

		PushBeforStack(m_Type);
		
		m_Type = EHEROMENUWIN_TYPE.DUNGEON_ENTER;

		SetMainBack(true);

		CDungeonEnterWindow DungeonEnterWin = Global.WindowMgr.GetDynamicWindow<CDungeonEnterWindow>(EWINDOW_ID.WINDOW_DUNGEON_ENTER);
		if(null == DungeonEnterWin)
		{
			UnityEngine.Debug.LogError("DungeonEnterWindow == null");
			return;
		}

        DungeonEnterWin.SetChallengeMode();

        DungeonEnterWin.SetChallenge_NormalTab();

		SetPointInitTime(EPOINT_TYPE.TIME_POINT);
		
		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(909);
	}

    /// <summary>
    /// Close request from the window's close button; the skill page goes through the built-in skill
    /// confirmation first.
    /// </summary>
    public void OnClose()
    {
        switch(m_Type)
        {
        case EHEROMENUWIN_TYPE.SKILL:
            {
                SkillToClose();
                break;
            }
        default:
            Close();
            break;
        }
    }

    /// <summary>
    /// Closes the menu unless the event window is active and IsRecv is true, in which case only the
    /// two attendance notices are queued.
    /// </summary>
    private void AttendToClose()
    {
        CEventWindow eventWin = Global.WindowMgr.GetActiveWindow<CEventWindow>(EWINDOW_ID.EVENT);

        if (null != eventWin)
        {
            if (eventWin.IsActive())
            {
                if(Global.AttendanceMgr.IsRecv() == true)
                {
                    Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(8800));
                    Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(8801));
                }
                else
                {
                    Close();
                }
            }
            else
            {
                Close();
            }
        }
        else
        {
            Close();
        }
    }

    /// <summary>
    /// Same confirmation flow as ShowSkillToMain, but every answer ends in Close instead of the
    /// main page.
    /// </summary>
    private void SkillToClose()
    {
        CSkilllearnWindow SkillLearnWin = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.WINDOW_SKILL_LEARN);

        if (null != SkillLearnWin)
        {
            if (SkillLearnWin.IsActive())
            {
                if (SkillLearnWin.m_SkillBuiltIn.activeSelf)
                {
                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(1050), EMSG_BOX_STYLE.TWO_BUTTON_NO_X, this, delegate(bool bResult)
                        {
                            if(bResult)
                            {
                                SkillLearnWin.OnBtnBuiltinOk();
                            }

                            Close();
                        }
                    );
                }
                else
                {
                    Close();
                }
            }
            else
            {
                Close();
            }
        }
        else
        {
            Close();
        }
    }

    /// <summary>
    /// Deactivates the menu (which also pops its display-stack entry) and, when guide data exists,
    /// reactivates the guide window and refreshes its state.
    /// </summary>
    private void Close()
    {
        SetActiveWindow(false);

        if (null != Global.GameMgr.m_GuideData)
        {
            Global.WindowMgr.ActiveWindow(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM, true);
            CGuideWindow window = Global.WindowMgr.GetDynamicWindow<CGuideWindow>(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM);
            window.UpdateState();
        }
    }

	/// <summary>
	/// Wing page behind its gate; the model is shown in rectangle 2 with equipment, so
	/// UpdateEquipment's wing logic runs with async loading.
	/// </summary>
	public void	OnShowWing()
	{
		if(!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.WING, true, this))
		{
			return;
		}

		Clear();

		PushBeforStack(m_Type);

		m_Type = EHEROMENUWIN_TYPE.WING;
	
		ShowModel(m_LeftTop2.transform, m_RightBottom2.transform, true);

		ViewCamera2.SetActive(true);

        SetMainBack(true);

		CWingWindow WingWin = Global.WindowMgr.GetDynamicWindow<CWingWindow>(EWINDOW_ID.WINDOW_WING);
		if(null == WingWin)
		{
			UnityEngine.Debug.LogError("CWingWindow == null");
			return;
		}
		
		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(913);
	}

	/// <summary>
	/// Astra page behind its gate.
	/// </summary>
	public void OnShowAstra()
	{
		if(!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.ASTRA, true, this))
		{
			return;
		}

		Clear();

		PushBeforStack(m_Type);

		m_Type = EHEROMENUWIN_TYPE.ASTRA;

        SetMainBack(true);
		
		CAstraWindow AstraWin = Global.WindowMgr.GetDynamicWindow<CAstraWindow>(EWINDOW_ID.WINDOW_ASTRA);
		if(null == AstraWin)
		{
			UnityEngine.Debug.LogError("AstraWindow == null");
			return;
		}

		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(420);
	}

	/// <summary>
	/// Pet page behind its gate; SetMainBack(false) hides both the sub-page background and the main
	/// menu buttons.
	/// </summary>
	public void OnShowPet()
	{
		if(!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.PET, true, this)) 
		{
			return;
		}

		Clear();

		PushBeforStack(m_Type);

		m_Type = EHEROMENUWIN_TYPE.PET;

        SetMainBack(false);
		
		CPetWindow AstraWin = Global.WindowMgr.GetDynamicWindow<CPetWindow>(EWINDOW_ID.PET_INVENTORY);
		if(null == AstraWin)
		{
			UnityEngine.Debug.LogError("AstraWindow == null");
			return;
		}

		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(914);
	}

	/// <summary>
	/// Territory page behind its gate; opening it clears the collection badge and the territory
	/// manager's NewTerritory flag.
	/// </summary>
	public void OnShowTerritory()
	{
		if(!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.TERRITORY, true, this))
		{
			return;
		}

		Clear();

		PushBeforStack(m_Type);

		m_Type = EHEROMENUWIN_TYPE.TERRITORY;

		SetMainBack(true);

		CTerritoryWindow TerritoryWin = Global.WindowMgr.GetDynamicWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
		if(null == TerritoryWin)
		{
			UnityEngine.Debug.LogError("TerritoryWin == null");
			return;
		}

		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(925);
		
		m_CollectionNewSprite.SetActive(false);
		Global.TerritoryMgr.NewTerritory = false;
	}

	/// <summary>
	/// Making page behind the haven gate, using preview camera 4 and showing the Ian counter per
	/// GlobalLocal.
	/// </summary>
	public void OnShowMake()
	{
		if(!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.HAVEN, true, this))
		{
			return;
		}

		Clear();

		PushBeforStack(m_Type);
		
		m_Type = EHEROMENUWIN_TYPE.MAKING;
        
        SetMainBack(true);

		ViewCamera4.SetActive(true);

		CMakingWindow MakingWin = Global.WindowMgr.GetDynamicWindow<CMakingWindow>(EWINDOW_ID.MAKING);
		if(null == MakingWin)
		{
			UnityEngine.Debug.LogError("AlchemyWindow == null");
			return;
		}

		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(927);

		m_IanPoint.gameObject.SetActive(GlobalLocal.UseIanPoint);
	}

	/// <summary>
	/// Alchemy page behind its gate; the inventory opens in PART_ALCHEMY mode next to the alchemy
	/// window.
	/// </summary>
	public void	OnShowAlchemy()
	{
		if(!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.ALCHEMY, true, this))
		{
			return;
		}

		Clear();

		PushBeforStack(m_Type);

		m_Type = EHEROMENUWIN_TYPE.ALCHEMY;
		
		SetMainBack(true);

		CInventoryWindow InvenWin = Global.WindowMgr.GetDynamicWindow<CInventoryWindow>(EWINDOW_ID.EWID_INVENTORY);
		if(null == InvenWin)
		{
			UnityEngine.Debug.LogError("InventoryWindow == null");
			return;
		}
		InvenWin.SetActiveWindow(true, EINVENTORY_MODE.PART_ALCHEMY);

		CAlchemyWindow AlchemyWindow = Global.WindowMgr.GetDynamicWindow<CAlchemyWindow>(EWINDOW_ID.EWID_ALCHEMY);
		if(null == AlchemyWindow)
		{
			UnityEngine.Debug.LogError("AlchemyWindow == null");
			return;
		}

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(928);
	}

    /// <summary>
    /// Mission page; no content gate.
    /// </summary>
    public void OnShowMission()
    {
        Clear();
        PushBeforStack(m_Type);

        m_Type = EHEROMENUWIN_TYPE.MISSION;

        SetMainBack(true);

        CMissionWindow window = Global.WindowMgr.GetDynamicWindow<CMissionWindow>(EWINDOW_ID.MISSION);

        if (window == null)
        {
            UnityEngine.Debug.LogError("MissionWindow == null");
            return;
        }

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(1779);
    }

	/// <summary>
	/// Event page, recorded as ATTENDENCE, which the point, post and option openers check for the
	/// IsRecv block.
	/// </summary>
	public void OnShowEvent()
	{
		Clear();
		
		PushBeforStack(m_Type);
		
		m_Type = EHEROMENUWIN_TYPE.ATTENDENCE;
		
		SetMainBack(true);
		
		CEventWindow EventWin = Global.WindowMgr.GetDynamicWindow<CEventWindow>(EWINDOW_ID.EVENT);
		if(null == EventWin)
		{
			UnityEngine.Debug.LogError("EventWin == null");
			return;
		}

		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(920);
	}

    /// <summary>
    /// Returns at once when the event page is already open, so the history is not pushed again.
    /// </summary>
    public void OnShowEventByEventType(EEVENT_WIN_TYPE eType)
    {
        if(m_Type == EHEROMENUWIN_TYPE.ATTENDENCE)
        {
            return;
        }

        Clear();
		
        PushBeforStack(m_Type);
		
        m_Type = EHEROMENUWIN_TYPE.ATTENDENCE;
		
        SetMainBack(true);
		
        CEventWindow EventWin = Global.WindowMgr.GetDynamicWindow<CEventWindow>(EWINDOW_ID.EVENT);
        if(null == EventWin)
        {
            UnityEngine.Debug.LogError("EventWin == null");
            return;
        }

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(920);
    }

	/// <summary>
	/// Game option page; refused on the attendance page while IsRecv is true.
	/// </summary>
	public void OnShowGameOption()
	{
        if (m_Type == EHEROMENUWIN_TYPE.ATTENDENCE)
        {
            if (Global.AttendanceMgr.IsRecv() == true)
            {
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(8800));
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(8801));
                return;
            }
        }

		Clear();

		PushBeforStack(m_Type);

		m_Type = EHEROMENUWIN_TYPE.GAMEOPTION;
        
        SetMainBack(true);

		CGameOptionWindow OptionWin = Global.WindowMgr.GetDynamicWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
		if(null == OptionWin)
		{
			UnityEngine.Debug.LogError("GameOptionWindow == null");
			return;
		}
		
		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(958);
	}

    /// <summary>
    /// Same as OnShowGameOption without the attendance check; the window manager's WindowSelct is
    /// set before the option window is fetched.
    /// </summary>
    public void ShowGameOption(EWINDOW_SELECT select)
    {
        Clear();
        PushBeforStack(m_Type);
        m_Type = EHEROMENUWIN_TYPE.GAMEOPTION;
        SetMainBack(true);

        Global.WindowMgr.WindowSelct = select;
        CGameOptionWindow OptionWin = Global.WindowMgr.GetDynamicWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
        if (null == OptionWin)
        {
            UnityEngine.Debug.LogError("GameOptionWindow == null");
            return;
        }
        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(958);
    }
	
	public void OnShowMessenger()
	{	
		Clear();

		PushBeforStack(m_Type);
		
		m_Type = EHEROMENUWIN_TYPE.MESSENGER;
        
        SetMainBack(true);

		CMessengerWindow MessengerWindow = Global.WindowMgr.GetDynamicWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
		if(null == MessengerWindow)
		{
			UnityEngine.Debug.LogError("MeessengerWindow == null");
			return;
		}
		
		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(3026);
	}

    /// <summary>
    /// Cash shop page opened at featured items; the mileage counter is shown and refreshed only if
    /// the menu is active.
    /// </summary>
    public void OnShowCashShop()
    {
        Clear();

        PushBeforStack(m_Type);

        m_Type = EHEROMENUWIN_TYPE.CASHSHOP;

        SetMainBack(true);

        CShopWindow ShopWindow = Global.WindowMgr.GetDynamicWindow<CShopWindow>(EWINDOW_ID.SHOP);
        if (null == ShopWindow)
        {
            UnityEngine.Debug.LogError("CashShopWindow == null");
            return;
        }

		ShopWindow.SetShopUI(ECASHSHOP_TYPE.SALE, ECASHSHOP_CATEGORY_TYPE.ECSCT_FEATURED_ITEMS);

		if (IsActive())
		{
			m_MileagePoint.gameObject.SetActive(true);
			UpdatePoint(EPOINT_TYPE.MILEAGE_POINT);
		}

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(926);
    }

	/// <summary>
	/// Cash shop at a chosen category. An already active shop window is reused, otherwise one is
	/// fetched; if none exists OnBack undoes the page switch. Example from MAIN: MAIN is pushed, no
	/// shop is found, OnBack pops MAIN and, CASHSHOP having no case, shows the main page.
	/// </summary>
	public void OnShowCashShopbyCategory(ECASHSHOP_TYPE eType, ECASHSHOP_CATEGORY_TYPE eCategoryType)
    {
        Clear();

        PushBeforStack(m_Type);

        m_Type = EHEROMENUWIN_TYPE.CASHSHOP;

		m_MileagePoint.gameObject.SetActive(true);

        SetMainBack(true);

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(926);

        CShopWindow ShopWindow = Global.WindowMgr.GetActiveWindow<CShopWindow>(EWINDOW_ID.SHOP);
        if (null == ShopWindow)
        {
            ShopWindow = Global.WindowMgr.GetDynamicWindow<CShopWindow>(EWINDOW_ID.SHOP);
            if(null == ShopWindow)
            {                
                OnBack();
                return;
            }
        }

        if(false == ShopWindow.IsActive())
        {
            ShopWindow.SetActiveWindow(true);
        }

        ShopWindow.SetShopUI(eType, eCategoryType);

		if (IsActive())
		{
			m_MileagePoint.gameObject.SetActive(true);
			UpdatePoint(EPOINT_TYPE.MILEAGE_POINT);
		}

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(926);
    }
	/// <summary>
	/// Same as OnShowCashShopbyCategory with the shop type fixed to SALE, then scrolls the shop to
	/// the given product after its category is set.
	/// </summary>
	public void OnShowCashShopbyCategoryPosition(ECASHSHOP_CATEGORY_TYPE eCategoryType, ushort cashProductID)
	{
        ECASHSHOP_TYPE eType = ECASHSHOP_TYPE.SALE;

		Clear();
		
		PushBeforStack(m_Type);
		
		m_Type = EHEROMENUWIN_TYPE.CASHSHOP;
		
		SetMainBack(true);
		
		m_MileagePoint.gameObject.SetActive(true);
		
		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(926);
		
		CShopWindow ShopWindow = Global.WindowMgr.GetActiveWindow<CShopWindow>(EWINDOW_ID.SHOP);
		if (null == ShopWindow)
		{
			ShopWindow = Global.WindowMgr.GetDynamicWindow<CShopWindow>(EWINDOW_ID.SHOP);
			if(null == ShopWindow)
			{                
				OnBack();
                return;
			}
		}
		
		if(false == ShopWindow.IsActive())
		{
			ShopWindow.SetActiveWindow(true);
		}
		
		ShopWindow.SetShopUI(eType, eCategoryType);
		
        ShopWindow.SetShopUIPosition(cashProductID);

		if (IsActive())
		{
			m_MileagePoint.gameObject.SetActive(true);
			UpdatePoint(EPOINT_TYPE.MILEAGE_POINT);
		}
		
		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(926);
	}

	/// <summary>
	/// Item market page behind the market gate; the market window is activated if it is not
	/// already.
	/// </summary>
	public void OnShowItemMaket()
	{
		if(!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.MARKET, true, this)) 
		{
			return;
		}

		Clear();

		PushBeforStack(m_Type);
		
		m_Type = EHEROMENUWIN_TYPE.ITEM_MARKET;
		
		SetMainBack(true);
		
		CItemMarketWindow ItemMarketWin = Global.WindowMgr.GetDynamicWindow<CItemMarketWindow>(EWINDOW_ID.ITEM_MARKET);
		if(null == ItemMarketWin)
		{
			UnityEngine.Debug.LogError("ItemMarketWindow == null");
			return;
		}
		if(false == ItemMarketWin.IsActive())
		{
			ItemMarketWin.SetActiveWindow(true);
		}

		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(1700);
	}

	/// <summary>
	/// Reapplies content button states only while the main page is shown, since the buttons belong
	/// to it.
	/// </summary>
	public void UpdateContentsLimit()
	{
		if(m_Type == EHEROMENUWIN_TYPE.MAIN)
		{
			CheckContentsLimit();
		}
	}

	/// <summary>
	/// Sets every content button from its limit state: NONE shows it unlocked, adding a glow effect
	/// and calling SetNew when it is flagged new; LIMIT shows it locked with an 80 by 80 lock
	/// sprite and disabled color; OPEN hides it. Other states leave the button unchanged. Value i
	/// uses button i - 1, so value 3 drives m_ContentsBtn[2]; the byte counter reaches at most 254.
	/// </summary>
	private void CheckContentsLimit()
	{
		for(byte i = 1; i < (byte)ECONTENTS_LIMIT_TYPE.MAX; ++i)
		{
			bool bNew = false;
			switch(Global.ContentsMgr.GetContentsLimtType((ECONTENTS_LIMIT_TYPE)i, out bNew))
			{
			case ECONTENTS_LIMIT_SUB_TYPE.NONE:
				if(false == m_ContentsBtn[i - 1].gameObject.activeSelf)
				{
					m_ContentsBtn[i - 1].gameObject.SetActive(true);
				}
				m_ContentsBtn[i - 1].SetLock(false);
				m_ContentsBtn[i - 1].SetDisabledColor(false);

				if(bNew)
				{
					CreateBtnEff((ECONTENTS_LIMIT_TYPE)i, m_ContentsBtn[i - 1]);
					Global.ContentsMgr.SetNew((ECONTENTS_LIMIT_TYPE)i);
				}
				break;
			case ECONTENTS_LIMIT_SUB_TYPE.LIMIT:
				if(false == m_ContentsBtn[i - 1].gameObject.activeSelf)
				{
					m_ContentsBtn[i - 1].gameObject.SetActive(true);
				}
				m_ContentsBtn[i - 1].SetLockSprite(80, 80);
				m_ContentsBtn[i - 1].SetLock(true);
				m_ContentsBtn[i - 1].SetDisabledColor(true);
				break;
			case ECONTENTS_LIMIT_SUB_TYPE.OPEN:
				if(true == m_ContentsBtn[i - 1].gameObject.activeSelf)
				{
					m_ContentsBtn[i - 1].gameObject.SetActive(false);
				}
				m_ContentsBtn[i - 1].SetLock(false);
				break;
			}
		}
	}

	/// <summary>
	/// Reactivates the stored effect for a type, or loads the effect prefab, instantiates it under
	/// the button at unit scale and zero local position, and stores it. If the resource fails to
	/// load nothing is stored and the next call tries again.
	/// </summary>
	private void CreateBtnEff(ECONTENTS_LIMIT_TYPE Type, CButtonControl Btn)
	{
		if(true == m_BtnEffs.ContainsKey(Type))
		{
			if(false == m_BtnEffs[Type].activeSelf)
			{
				m_BtnEffs[Type].gameObject.SetActive(true);
			}
		}
		else
		{
			Object Res = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS, "FX_Light_MainBtn");
			if(Res != null)
			{
				GameObject obj = GameObject.Instantiate(Res) as GameObject;
				if(obj != null)
				{
					obj.transform.parent = Btn.transform;
					obj.transform.localScale = Vector3.one;
					obj.transform.localPosition = Vector3.zero;
				}

				m_BtnEffs.Add(Type, obj);
			}
		}
	}

	/// <summary>
	/// Destroys every stored effect object and empties the dictionary, so later CreateBtnEff calls
	/// rebuild them.
	/// </summary>
	private void RemoveBtnEffAll()
	{
		var Enum = m_BtnEffs.GetEnumerator();
		while(Enum.MoveNext())
		{
			NGUITools.Destroy(Enum.Current.Value);
		}

		m_BtnEffs.Clear();
	}

	/// <summary>
	/// Clears the preview's transformation by equipping id 0 at level 0.
	/// </summary>
	public void RemoveTransformViewModel()
	{
        Global.ViewCharacter.TransformEquip(0, 0);
	}

    /// <summary>
    /// Applies the hero's current transformation id and level to the preview; requires TransformDef
    /// to hold a value.
    /// </summary>
    public void AddTransformViewModel()
    {
        Global.ViewCharacter.TransformEquip(Global.HERO.TransformMgr.TransformDef.Value.Id, Global.HERO.TransformMgr.TransformDef.Value.Lev);
    }

	/// <summary>
	/// Starts the countdown coroutine for the arena, time and action point types; other types are
	/// ignored. It is started by name, and OnActive's StopCoroutine by that name stops it.
	/// </summary>
	public void SetPointInitTime(EPOINT_TYPE eType)
	{
		switch(eType)
		{
		case EPOINT_TYPE.ARENA_POINT:
		case EPOINT_TYPE.TIME_POINT:
		case EPOINT_TYPE.ACTION_POINT:
			{
				StartCoroutine("Coroutine_PointInitTime");
			}
			break;
		}
	}

	/// <summary>
	/// Every half second refreshes all three countdown labels, whichever type started it; it runs
	/// until stopped by OnActive.
	/// </summary>
	private IEnumerator	Coroutine_PointInitTime()
	{
		WaitForSeconds Wait = new WaitForSeconds(0.5f);

		while(true)
		{
			yield return Wait;

			SetInitTime(EPOINT_TYPE.ARENA_POINT, m_ArenaPoint, m_ArenaInitTime);
			SetInitTime(EPOINT_TYPE.TIME_POINT, m_TimePoint, m_TimePointInitTime);
			SetInitTime(EPOINT_TYPE.ACTION_POINT, m_ActionPoint, m_ActionPointInitTime);
		}
	}

	/// <summary>
	/// Writes the time left until the next refill into a countdown label, or hides it. Nothing
	/// happens while the counter is hidden, there is no hero, or the currency data or point
	/// definition is missing.
	/// </summary>
	private void SetInitTime(EPOINT_TYPE Type, TweenCountPoint Tween, UILabel InitLabel)
	{
		if(false == Tween.gameObject.activeSelf)
		{
			return;
		}

		if(null == Global.HERO)
		{
			return;
		}

		var Data = Global.HERO.Money.GetCurrencyData(Type);
		SPointDEF? PointDef = IGlobal.DataMgr.GetPointDef(Type);

		if(Data == null)
		{
			return;
		}
		if(false == PointDef.HasValue)
		{
			return;
		}

		// If the point is already at the cap, the level table is read again, which can raise a
		// positive definition cap; for example cap 100, point 100 and a table value 150 for the
		// hero's level means refilling continues.
		long MaxPoint = GetMaxPoint(Type);
		if(MaxPoint <= Data.m_Point)
		{
			SMaxPoint? Max = IGlobal.DataMgr.GetMaxPointTable((ushort)Type, Global.HERO.ObjectInfo.m_Lev);
			if(Max.HasValue)
			{
				MaxPoint = Max.Value.MaxPoint;
			}
		}

		if(MaxPoint <= Data.m_Point)
		{
			if(true == InitLabel.gameObject.activeSelf)
			{
				InitLabel.gameObject.SetActive(false);
			}

			return;
		}

		// m_EndTime is compared with Time.time, so it is kept on the same clock; a refill time
		// that has passed hides the label.
		float LeftTime = Data.m_EndTime - Time.time;
		if(LeftTime <= 0.0f)
		{
			if(true == InitLabel.gameObject.activeSelf)
			{
				InitLabel.gameObject.SetActive(false);
			}

			return;
		}

		// The largest non-zero unit picks the format: 3725 s is 1 h 2 m 5 s and shows "01h 02m";
		// 59.7 s shows "59s"; under one second all parts are zero and the label is hidden.
		System.TimeSpan Span = System.TimeSpan.FromSeconds(LeftTime);

		int D = Span.Days;
		int H = Span.Hours;
		int M = Span.Minutes;
		int S = Span.Seconds;

		SB.Clear();

		if(D > 0)
		{
			SB.AppendFormat("{0:00}d {1:00}h", D, H);
			InitLabel.text = SB.ToString();
		}
		else if(H > 0)
		{
			SB.AppendFormat("{0:00}h {1:00}m", H, M);
			InitLabel.text = SB.ToString();
		}
		else if(M > 0)
		{
			SB.AppendFormat("{0:00}m {1:00}s", M, S);
			InitLabel.text = SB.ToString();
		}
		else if(S > 0)
		{
			SB.AppendFormat("{0:00}s", S);
			InitLabel.text = SB.ToString();
		}
		else
		{
			if(true == InitLabel.gameObject.activeSelf)
			{
				InitLabel.gameObject.SetActive(false);
			}

			return;
		}

		if(false == InitLabel.gameObject.activeSelf)
		{
			InitLabel.gameObject.SetActive(true);
		}
	}


    /// <summary>
    /// Shows the chosen category panel with a highlighted tab and hides the others; the back button
    /// is shown only if the chosen index fell inside the tab array. Example: Magic is 3, so with
    /// six tabs element 3 is shown.
    /// </summary>
    private void SelectCategory(ECategoryBtn Type)
    {
        bool bSelect = false;

        m_SelectCategory = Type;
        for (int i = 0; i < m_CategoryBtn.Length; ++i)
        {
            if (i == (int)m_SelectCategory)
            {
                GlobalUtill.GameObjectActive(m_Category[i], true);
                m_CategoryBtn[i].SetHighlight(true);
                bSelect = true;
            }
            else
            {
                GlobalUtill.GameObjectActive(m_Category[i], false);
                m_CategoryBtn[i].SetHighlight(false);
            }
        }
        GlobalUtill.GameObjectActive(m_BtnBack, bSelect);
    }

    public void OnMissionButton()
    {
        SelectCategory(ECategoryBtn.Mission);
    }

    public void OnSummonButton()
    {
        SelectCategory(ECategoryBtn.Summon);
    }

    public void OnFactoryButton()
    {
        SelectCategory(ECategoryBtn.Factory);
    }

    public void OnMagicButton()
    {
        SelectCategory(ECategoryBtn.Magic);
    }

    public void OnCommunityButton()
    {
        SelectCategory(ECategoryBtn.Community);
    }

    public void OnBlacksmithButton()
    {
        SelectCategory(ECategoryBtn.Blacksmith);
    }

	#region Guide
	/// <summary>
	/// Finds a child by path relative to this window and returns its UIButton; a missing child logs
	/// an error and returns null.
	/// </summary>
	private UIButton FindButton(string childName)
	{
		Transform target = this.transform.Find(childName);
		if(target == null)
		{
			UnityEngine.Debug.LogError("FindChild() == null");
			return null;
		}

		return target.GetComponent<UIButton>();
	}
	/// <summary>
	/// Same lookup, also returning the UIWidget of the button's "Background" child, which the guide
	/// uses along with the button; a missing background returns null with widget left null.
	/// </summary>
	private UIButton FindButton(string childName, out UIWidget widget)
	{
		widget = null;

		Transform target = this.transform.Find(childName);
		if(target == null)
		{
			UnityEngine.Debug.LogError("FindChild() == null");
			return null;
		}

		UIButton button = target.GetComponent<UIButton>();
		Transform bKGTE = button.transform.Find("Background");
		if(bKGTE == null)
		{
			UnityEngine.Debug.LogError("FindChild() == null");
			return null;
		}
		widget = bKGTE.GetComponent<UIWidget>();

		return button;
	}

	/// <summary>
	/// Hooks a tutorial step onto a menu button: the category panel holding the button (Summon,
	/// Blacksmith or Mission) is opened first, then target.FunctionName is appended to the button's
	/// onClick and the button object is returned. A missing button returns false; an unknown step
	/// logs an error and returns true.
	/// </summary>
	public bool EnableGuide(EGUIDE_STEP step, MonoBehaviour target, string FunctionName, out GameObject go, out UIWidget widget)
	{
		widget = null;
		go = null;

		switch(step)
		{
		case EGUIDE_STEP.FIRST_COMPLETE_4:
		case EGUIDE_STEP.SECOND_COMPLETE_4:
        {
			UIButton button = FindButton("WindowBack/MainMenuBtns/Btns/BagButton", out widget);
			if(button != null)
			{
				EventDelegate evd = new EventDelegate(target, FunctionName);
				button.onClick.Add(evd);
				go = button.gameObject;
				return true;
			}
			
			return false;
		}
        case EGUIDE_STEP.FIRST_COMPLETE_7:
        case EGUIDE_STEP.SECOND_COMPLETE_7:
        case EGUIDE_STEP.THIRD_COMPLETE_12:
        case EGUIDE_STEP.FOURTH_COMPLETE_10:
        case EGUIDE_STEP.FIFTH_COMPLETE_9:
		{
			UIButton button = FindButton("WindowBack/Top/CloseButton", out widget);
			if(button != null)
			{
				EventDelegate evd = new EventDelegate(target, FunctionName);
				button.onClick.Add(evd);
				go = button.gameObject;
				return true;
			}
			
			return false;
		}
		case EGUIDE_STEP.THIRD_COMPLETE_4:
		{
			UIButton button = FindButton("WindowBack/MainMenuBtns/Btns/SkillButton", out widget);
			if(button != null)
			{
				EventDelegate evd = new EventDelegate(target, FunctionName);
				button.onClick.Add(evd);
				go = button.gameObject;
				return true;
			}
			
			return false;
		}
		case EGUIDE_STEP.EIGHTH_COMPLETE_4:
		{
			UIButton button = FindButton("WindowBack/MainMenuBtns/Btns/ChallengeButton", out widget);
			if(button != null)
			{
				EventDelegate evd = new EventDelegate(target, FunctionName);
				button.onClick.Add(evd);
				go = button.gameObject;
				return true;
			}
			
			return false;
		}
		case EGUIDE_STEP.SEVENTH_COMPLETE_4:
		{
			UIButton button = FindButton("WindowBack/MainMenuBtns/Btns/DungeonButton", out widget);
			if(button != null)
			{
				EventDelegate evd = new EventDelegate(target, FunctionName);
				button.onClick.Add(evd);
				go = button.gameObject;
				return true;
			}
			
			return false;
		}
		case EGUIDE_STEP.UITUTORIAL_4:
		{
			OnSummonButton();
			UIButton button = FindButton("WindowBack/MainMenuBtns/Btns/Summon/WingButton", out widget);
			if(button != null)
			{
				EventDelegate evd = new EventDelegate(target, FunctionName);
				button.onClick.Add(evd);
				go = button.gameObject;
				return true;
			}
			
			return false;
		}
		case EGUIDE_STEP.NINTH_COMPLETE_4:
		{
			OnSummonButton();
			UIButton button = FindButton("WindowBack/MainMenuBtns/Btns/Summon/AstraButton", out widget);
			if(button != null)
			{
				EventDelegate evd = new EventDelegate(target, FunctionName);
				button.onClick.Add(evd);
				go = button.gameObject;
				return true;
			}
			
			return false;
		}
		case EGUIDE_STEP.SIXTH_COMPLETE_4:
		{
			UIButton button = FindButton("WindowBack/MainMenuBtns/Btns/CollectionButton", out widget);
			if(button != null)
			{
				EventDelegate evd = new EventDelegate(target, FunctionName);
				button.onClick.Add(evd);
				go = button.gameObject;
				return true;
			}
			
			return false;
		}
		case EGUIDE_STEP.FOURTH_COMPLETE_4:
		{
			OnBlacksmithButton();
			UIButton button = FindButton("WindowBack/MainMenuBtns/Btns/Blacksmith/EnhancedButton", out widget);
			if(button != null)
			{
				EventDelegate evd = new EventDelegate(target, FunctionName);
				button.onClick.Add(evd);
				go = button.gameObject;
				return true;
			}
			return false;
		}
		case EGUIDE_STEP.FIFTH_COMPLETE_4:
		{
			OnBlacksmithButton();
			UIButton button = FindButton("WindowBack/MainMenuBtns/Btns/Blacksmith/DecomposeButton", out widget);
			if(button != null)
			{
				EventDelegate evd = new EventDelegate(target, FunctionName);
				button.onClick.Add(evd);
				go = button.gameObject;
				return true;
			}
			return false;
		}
		case EGUIDE_STEP.TENTH_COMPLETE_4:
		{
			OnBlacksmithButton();
			UIButton button = FindButton("WindowBack/MainMenuBtns/Btns/Blacksmith/CraftButton", out widget);
			if(button != null)
			{
				EventDelegate evd = new EventDelegate(target, FunctionName);
				button.onClick.Add(evd);
				go = button.gameObject;
				return true;
			}
			return false;
		}
        case EGUIDE_STEP.THIRTEENTH_COMPLETE_4:
        {
            OnMissionButton();
            UIButton button = FindButton("WindowBack/MainMenuBtns/Btns/Mission/MonsterCollectButton", out widget);
            if (button != null)
            {
                EventDelegate evd = new EventDelegate(target, FunctionName);
                button.onClick.Add(evd);
                go = button.gameObject;
                return true;
            }

            return false;
        }
        case EGUIDE_STEP.FOURTEENTH_COMPLETE_4:
        {
            OnSummonButton();
            UIButton button = FindButton("WindowBack/MainMenuBtns/Btns/Summon/PetButton", out widget);
            if (button != null)
            {
                EventDelegate evd = new EventDelegate(target, FunctionName);
                button.onClick.Add(evd);
                go = button.gameObject;
                return true;
            }

            return false;
        }
		case EGUIDE_STEP.FIFTEENTH_COMPLETE_4:
		{
			OnBlacksmithButton();
			UIButton button = FindButton("WindowBack/MainMenuBtns/Btns/Blacksmith/DescentButton", out widget);
			if (button != null)
			{
				EventDelegate evd = new EventDelegate(target, FunctionName);
				button.onClick.Add(evd);
				go = button.gameObject;
				return true;
			}

			return false;
		}
		default:
			UnityEngine.Debug.LogError("Out of Range... step: " + step);
			return true;
		}
	}

	/// <summary>
	/// Unhooks the guide delegate for a later tutorial step that maps to the same button
	/// EnableGuide used; an unknown step logs an error and returns.
	/// </summary>
	public void	DisableGuide(EGUIDE_STEP step)
	{
		UIButton button = null;

		switch(step)
		{
        case EGUIDE_STEP.FIRST_COMPLETE_5:
        case EGUIDE_STEP.SECOND_COMPLETE_5:
            button = FindButton("WindowBack/MainMenuBtns/Btns/BagButton");
			break;
		case EGUIDE_STEP.FIRST_COMPLETE_8:
		case EGUIDE_STEP.SECOND_COMPLETE_8:
		case EGUIDE_STEP.THIRD_COMPLETE_13:
		case EGUIDE_STEP.FOURTH_COMPLETE_11:
		case EGUIDE_STEP.FIFTH_COMPLETE_10:
		case EGUIDE_STEP.SIXTH_COMPLETE_6:
            button = FindButton("WindowBack/Top/CloseButton");
			break;
		case EGUIDE_STEP.THIRD_COMPLETE_5:
            button = FindButton("WindowBack/MainMenuBtns/Btns/SkillButton");
			break;
        case EGUIDE_STEP.EIGHTH_COMPLETE_5:
            button = FindButton("WindowBack/MainMenuBtns/Btns/ChallengeButton");
			break;
		case EGUIDE_STEP.SEVENTH_COMPLETE_5:
            button = FindButton("WindowBack/MainMenuBtns/Btns/DungeonButton");
			break;
		case EGUIDE_STEP.NINTH_COMPLETE_5:
            button = FindButton("WindowBack/MainMenuBtns/Btns/Summon/AstraButton");
			break;
		case EGUIDE_STEP.UITUTORIAL_5:
            button = FindButton("WindowBack/MainMenuBtns/Btns/Summon/WingButton");
			break;
		case EGUIDE_STEP.FOURTH_COMPLETE_6:
            button = FindButton("WindowBack/MainMenuBtns/Btns/Blacksmith/EnhancedButton");
			break;
		case EGUIDE_STEP.FIFTH_COMPLETE_5:
            button = FindButton("WindowBack/MainMenuBtns/Btns/Blacksmith/DecomposeButton");
			break;
		case EGUIDE_STEP.TENTH_COMPLETE_5:
            button = FindButton("WindowBack/MainMenuBtns/Btns/Blacksmith/CraftButton");
			break;
		case EGUIDE_STEP.SIXTH_COMPLETE_5:
            button = FindButton("WindowBack/MainMenuBtns/Btns/CollectionButton");
			break;
        case EGUIDE_STEP.THIRTEENTH_COMPLETE_5:
            button = FindButton("WindowBack/MainMenuBtns/Btns/Mission/MonsterCollectButton");
            break;
        case EGUIDE_STEP.FOURTEENTH_COMPLETE_5:
            button = FindButton("WindowBack/MainMenuBtns/Btns/Summon/PetButton");
            break;
		case EGUIDE_STEP.FIFTEENTH_COMPLETE_5:
			button = FindButton("WindowBack/MainMenuBtns/Btns/Blacksmith/DescentButton");
			break;
		default:
			UnityEngine.Debug.LogError("Out of Range... step: " + step);
			return;
		}

		// Only the delegate at index 1 is removed, which is where EnableGuide's Add lands when the
		// button carries exactly one handler of its own; a button with one handler or none is left
		// alone.
		if(button != null &&  button.onClick.Count > 1)
		{
			button.onClick.RemoveAt(1);
		}
	}
	#endregion
}
