/*
 * Runs a step-by-step tutorial overlay on top of the game's other windows. It picks the next guide
 * definition from saved progress and the hero's main quests, waits for that guide's start or end
 * quest, and then walks numbered EGUIDE_STEP values through one Step_* handler per guide type.
 * Progress lives in Global.GameMgr.m_GuideData: a step plus guide id is saved while a guide
 * starts, and a completed guide id is saved when it ends, so StartGuide and RecoveryGuideDef can
 * resume after a restart. Between guides, a 0.1-second coroutine watches the NPC and left quest
 * windows and moves the arrow to the next main-quest target. During a guide, most steps ask a
 * target window to enable its guide hook with OnNextStep as the callback name, copy the returned
 * widget over a dimmed block area and centre the arrow on it, so each click advances m_CurStep by
 * one.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CGuideWindow : CWindow
{
    /// <summary>
    /// Root object of the arrow overlay; IsActive reports its activeSelf, and SetActiveWindow,
    /// CompleteGuide and SetGuidArrowEnd decide when it shows.
    /// </summary>
    public GameObject m_Guid;
    public UILabel m_GuidText;
    /// <summary>
    /// Every SetPosArrow variant writes this sprite's localPosition, and SetActiveArrow toggles its
    /// GameObject rather than the root.
    /// </summary>
    public UISprite m_GuidArrow;

    /// <summary>
    /// Group holding the guide-open button; SetActiveGuideBtn toggles it, and ARROW_GUIDE_OPEN_BTN
    /// points at m_GuidOpenBtn inside it.
    /// </summary>
    public GameObject m_Top;
    public UIButton m_GuidOpenBtn;
    public UIButton m_NextBtn;
    public UILabel m_NextBtnLabel;
    /// <summary>
    /// Shown by StartGuide only while GuideDefComplteID is 0, and hidden on the first page turn of
    /// the NPC dialog.
    /// </summary>
    public GameObject m_SkipBtn;

    /// <summary>
    /// Dialog panel whose activeSelf SetActiveNPCTalk compares against, so a request for the state
    /// it already has does nothing.
    /// </summary>
    public GameObject m_NpcTalk;
    public UILabel m_NpcTalkLabel;
    /// <summary>
    /// Atlas id used to load the NPC portrait, and only when m_NpcSprite has no sprite yet.
    /// </summary>
    public int m_NPCAtlasID;
    public UI2DSprite m_NpcSprite;

    /// <summary>
    /// Visibility is set through CheckGuideCircle, which keeps it hidden while certain popups are
    /// open.
    /// </summary>
    public GameObject m_Circle;

    /// <summary>
    /// Built at runtime from m_BlockAreaPrefab in InitWindow, so it is hidden from the inspector.
    /// Arrow positions for main-screen targets are measured in its transform space.
    /// </summary>
    [HideInInspector]
    public CBlockArea m_BlockArea = null;
    /// <summary>
    /// Second block area used for popup targets; widget copies made during steps are placed on it
    /// and removed with DestroyCopyGameObject.
    /// </summary>
    public CBlockArea m_PopupBlockArea;

    /// <summary>
    /// Only read once by InitWindow, which then drops the reference.
    /// </summary>
    public GameObject m_BlockAreaPrefab;


    /// <summary>
    /// False until the first UpdateState call; that call runs StartGuide, and later calls only
    /// refresh the quest cache. Reset clears it again.
    /// </summary>
    bool m_IsStart;

    // 가이드 수행
    bool m_IsActiveGuide;
    /// <summary>
    /// Set by StartGuideType once no blocking popup delays the start, and cleared by NextGuide;
    /// exposed as IsGuide. m_IsActiveGuide above is set by StartGuideProssess and cleared by
    /// CompleteGuide.
    /// </summary>
    bool m_IsGuide;

    // 이벤트 대기 중이다!
    bool m_IsWaitGuide;

    // Game 처음부터 한가이드가 끝까지 진행 되어서 화살표가 등장하지 않콤하기 위하서 플레이 중 가이드 버퍼(flag)
    bool m_IsGuidArrowEnd;

    /// <summary>
    /// Looked up lazily from WindowMgr and looked up again only while still null.
    /// </summary>
    CNpcWindow m_NpcWindow;
    /// <summary>
    /// Cached like m_NpcWindow; DetectQuestProcess and SetGuideUIQuest fill it on first use.
    /// </summary>
    CLeftQuestWindow m_LeftQuestWindow = null;

    /// <summary>
    /// Set by CheckQuest to the first held main quest. When none is held, this is null and
    /// m_CurWillRecvMainQuest holds the first main-type entry of the will-receive list instead.
    /// </summary>
    CQuest m_CurMainQuest = null;
    SQuestDEF? m_CurWillRecvMainQuest = null;
    /// <summary>
    /// NextStep increments this as an integer, so the enum's numeric layout must keep each guide's
    /// steps contiguous and inside the ranges NextStep checks.
    /// </summary>
    EGUIDE_STEP m_CurStep = EGUIDE_STEP.NONE;
    /// <summary>
    /// The guide being waited for or run. NextGuide replaces it with the definition whose id is one
    /// higher, so completion must be saved before that call.
    /// </summary>
    SGuideDef? m_NextGuideDef = null;

    /// <summary>
    /// State of the between-guides arrow machine in DetectQuestProcess, kept apart from m_CurStep;
    /// click handlers and CheckQuest also move it.
    /// </summary>
    EGUIDE_STEP m_CurQuestStep = EGUIDE_STEP.NONE;

    /// <summary>
    /// Next linked text id of the NPC dialog; UInt32.MaxValue marks the last page, after which the
    /// Next button calls NextStep.
    /// </summary>
    uint m_NextGameTextId;
    /// <summary>
    /// Panel depth saved before THIRD_COMPLETE_7 raises this window above a message box, and
    /// restored in THIRD_COMPLETE_8.
    /// </summary>
    int m_OldDepth;

    /// <summary>
    /// Filled through CInventoryWindow.EnableGuide's out parameter and handed back by ref to
    /// DisableGuide on the following step.
    /// </summary>
    UIButton m_BackupInventorySlotButton = null;

    public bool IsGuide { get { return m_IsGuide; } }
    public bool IsWaitGuide { get { return m_IsWaitGuide; } }

    override protected void InitWindow()
    {
        // The block area is created through WindowMgr from the prefab, then only its CBlockArea
        // component is kept.
        GameObject copyBlockArea = Global.WindowMgr.CreateBlackScreen(m_BlockAreaPrefab);
        m_BlockArea = copyBlockArea.GetComponent<CBlockArea>();

        // Starts hidden; steps turn it on through SetActiveBlockArea when they need the dimmed
        // cut-out.
        m_BlockArea.gameObject.SetActive(false);

        m_BlockAreaPrefab = null;
    }

    void OnDestroy()
    {
        // Null checks let this run after EndGuide or the skip confirmation have already removed
        // m_BlockArea.
        if (m_BlockArea != null)
        {
            UnityEngine.GameObject.Destroy(m_BlockArea.gameObject);
            m_BlockArea = null;
        }

        if (m_PopupBlockArea != null)
        {
            UnityEngine.GameObject.Destroy(m_PopupBlockArea.gameObject);
            m_PopupBlockArea = null;
        }
    }

    /// <summary>
    /// Ends the active-guide state without touching m_CurStep or saved data. The root stays visible
    /// after a guide unless the arrow-end flag is set, so the quest-detection arrow can keep using
    /// it.
    /// </summary>
    void CompleteGuide()
    {
        m_IsActiveGuide = false;

        if (m_IsGuidArrowEnd == true)
        {
            m_Guid.SetActive(false);
        }        
    }

    // 가이드 회살표 보여준다
    override public bool IsActive()
    {
        // Reports the arrow root, not the window itself; SetGuidArrowEnd uses this to decide
        // whether detection may be running.
        return m_Guid.activeSelf;
    }

    /// <summary>
    /// When no guide is active, the root follows bActive unless the arrow-end flag forces it off.
    /// While a guide is active, a false argument leaves the root visible, so outside callers cannot
    /// hide it mid-guide.
    /// </summary>
    override public void SetActiveWindow(bool bActive)
    {
        if (m_IsActiveGuide == false)
        {
            if (m_IsGuidArrowEnd == false)
            {
                m_Guid.SetActive(bActive);
            }
            else
            {
                m_Guid.SetActive(false);
            }
        }
        else
        {
            if (bActive == true)
            {
                m_Guid.SetActive(bActive);
            }
        }

        // The circle is updated on every call, independent of the arrow root branches above.
        CheckGuideCircle(bActive);

        // Numeric values 1 through 16 lie below the 17–143 blocks that NextStep routes to Step_*
        // handlers. So the quest-arrow state resets to OPENED or CLOSED only outside those guide
        // blocks, including after NextGuide sets m_CurStep to NONE.
        if (m_CurStep == EGUIDE_STEP.NONE ||
            ((int)m_CurStep >= 1 && (int)m_CurStep <= 16))
        {
            if (bActive == true)
            {
                m_CurQuestStep = EGUIDE_STEP.MAIN_QUEST_DETECT_OPENED;
            }
            else
            {
                m_CurQuestStep = EGUIDE_STEP.MAIN_QUEST_DETECT_CLOSED;
            }
        }        
    }

    /// <summary>
    /// Any of the rest-exp, system notice or update popup windows being open hides the circle,
    /// whatever bActive says.
    /// </summary>
    void CheckGuideCircle(bool bActive)
    {
        if (Global.WindowMgr.IsActiveWindow(EWINDOW_ID.WINDOW_RESTEXP) ||
            Global.WindowMgr.IsActiveWindow(EWINDOW_ID.WINDOW_SYSTEM_NOTICE_POPUP) ||
            Global.WindowMgr.IsActiveWindow(EWINDOW_ID.WINDOW_UPDATE_POPUP))
        {
            m_Circle.SetActive(false);
        }
        else
        {
            m_Circle.SetActive(bActive);
        }
    }

    public void Reset()
    {
        // Clearing m_IsStart makes the next UpdateState run StartGuide again instead of
        // CheckQuest.
        m_IsStart = false;
        Close();
    }

    /// <summary>
    /// Drops the cached quests and stops the detection, waiting and deferred-start coroutines.
    /// m_CurStep and m_NextGuideDef are kept. StopCoroutine by name only stops coroutines started
    /// by name, which is how all of these are started.
    /// </summary>
    public void Close()
    {
        m_CurMainQuest = null;
        m_CurWillRecvMainQuest = null;
        
        m_CurQuestStep = EGUIDE_STEP.NONE;

        StopDectectQuestProcess();
        StopCoroutine("Co_StepWaiting");
        StopCoroutine("Co_WaitingAttend");
    }

    public EGUIDE_STEP GetCurStep { get { return m_CurStep; } }

    /// <summary>
    /// Starts the pending guide, saving its first step, when the given quest id equals its
    /// StartQuestId; does nothing when no guide is pending.
    /// </summary>
    public void CheckStartGuide(ushort QuestID)
    {
        if (m_NextGuideDef != null)
        {
            if (m_NextGuideDef.Value.StartQuestId == QuestID)
            {
                StartGuideType(true);
            }
        }
    }

    /// <summary>
    /// Ends the whole guide system: detaches the left quest hooks, records a completion, destroys
    /// this dynamic window and sets GameMgr.m_GuideData to null. Code in this class reads
    /// m_GuideData freely, so nothing here may run through that data after this.
    /// </summary>
    void EndGuide()
    {
        if (m_BlockArea != null)
        {
            UnityEngine.GameObject.Destroy(m_BlockArea);
            m_BlockArea = null;
        }

        SetGuideUIQuest(false);
        CompleteGuide();

        if (m_NextGuideDef != null)
        {
            Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
        }
        else
        {
            // With no pending guide left, the guide whose id is GetGuideMax() is recorded as
            // completed instead.
            SGuideDef? guide = IGlobal.DataMgr.GetGuideDef((ushort)IGlobal.DataMgr.GetGuideMax());
            Global.GameMgr.m_GuideData.SaveCompleteGuide(guide.Value.Id);
        }

        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM );
        Global.GameMgr.m_GuideData = null;
    }
    /// <summary>
    /// Two level thresholds are checked independently. For example, with GuideLimitLevelMAX 30,
    /// level 12 only stops the arrow, while level 30 both stops the arrow and ends the guide.
    /// </summary>
    public void CheckEndGuideLevel()
    {
        if (10 <= Global.HERO.ObjectInfo.m_Lev)
        {
            SetGuidArrowEnd();
        }
        if (IGlobal.DataMgr.GuideLimitLevelMAX <= Global.HERO.ObjectInfo.m_Lev)
        {
            EndGuide();
        }
    }

    /// <summary>
    /// A matching EndQuestId also starts the pending guide, so a guide can begin either when its
    /// start quest arrives or when its end quest is reported. The level check then runs on every
    /// call.
    /// </summary>
    public void CheckEndGuide(ushort QuestID)
    {
        if (m_NextGuideDef != null)
        {
            if (m_NextGuideDef.Value.EndQuestId == QuestID)
            {
                StartGuideType(true);
            }
        }
        CheckEndGuideLevel();
    }

    /// <summary>
    /// Meant to be called repeatedly: the first call starts the guide flow, and later calls only
    /// refresh m_CurMainQuest and m_CurWillRecvMainQuest.
    /// </summary>
    public void UpdateState()
    {
        if (m_IsStart == true)
        {
            CheckQuest();
        }
        else
        {
            m_IsStart = true;

            //가이드 시작
            StartGuide();
        }
    }

    /// <summary>
    /// Loads the guide from the saved GuideID and sets m_CurStep to that type's first step. This is
    /// the same mapping StartGuideType uses, so a resumed guide starts again at its first step.
    /// Types not listed leave m_CurStep unchanged.
    /// </summary>
    void RecoveryGuideDef()
    {
        ushort GuideID = (ushort)Global.GameMgr.m_GuideData.GuideID;
        m_NextGuideDef = IGlobal.DataMgr.GetGuideDef(GuideID);

        switch ((EGUIDE_TYPE)m_NextGuideDef.Value.Type)
        {
            case EGUIDE_TYPE.NORMAL_FIRST: m_CurStep = EGUIDE_STEP.ENHANCE_1; break;
            case EGUIDE_TYPE.ITEM_NORMAL_BACKPACK: m_CurStep = EGUIDE_STEP.FIRST_COMPLETE_1; break;
            case EGUIDE_TYPE.ITEM_QUICKSLOT: m_CurStep = EGUIDE_STEP.SECOND_COMPLETE_1; break;
            case EGUIDE_TYPE.NORMAL_SKILL: m_CurStep = EGUIDE_STEP.THIRD_COMPLETE_1; break;
            case EGUIDE_TYPE.ITEM_ENHANCED: m_CurStep = EGUIDE_STEP.FOURTH_COMPLETE_1; break;
            case EGUIDE_TYPE.ITEM_DECOMPOSE: m_CurStep = EGUIDE_STEP.FIFTH_COMPLETE_1; break;
            case EGUIDE_TYPE.WING_EQUIP_TUTORIAL: m_CurStep = EGUIDE_STEP.UITUTORIAL_1; break;
            case EGUIDE_TYPE.TERRITORY_TUTORIAL: m_CurStep = EGUIDE_STEP.SIXTH_COMPLETE_1; break;
            case EGUIDE_TYPE.DUNGEON_ENTER_TUTORIAL: m_CurStep = EGUIDE_STEP.SEVENTH_COMPLETE_1; break;
            case EGUIDE_TYPE.EVENT_DUNGEON_TUTORIAL: m_CurStep = EGUIDE_STEP.EIGHTH_COMPLETE_1; break;
            case EGUIDE_TYPE.ASTRA_WINDOW_TUTORIAL: m_CurStep = EGUIDE_STEP.NINTH_COMPLETE_1; break;
            case EGUIDE_TYPE.NPCSHOP_CRAFT_TUTORIAL: m_CurStep = EGUIDE_STEP.TENTH_COMPLETE_1; break;
            case EGUIDE_TYPE.QUEST_NAVIGATION: m_CurStep = EGUIDE_STEP.SIXTEENTH_COMPLETE_1; break;
            case EGUIDE_TYPE.LINK_TRANS_BUTTON: m_CurStep = EGUIDE_STEP.ELEVENTH_COMPLETE_1; break;
            case EGUIDE_TYPE.LINK_LINK_BUTTON: m_CurStep = EGUIDE_STEP.TWELFTH_COMPLETE_1; break;
            case EGUIDE_TYPE.LINK_MONSTER_COLLECT: m_CurStep = EGUIDE_STEP.THIRTEENTH_COMPLETE_1; break;
            case EGUIDE_TYPE.LINK_PET: m_CurStep = EGUIDE_STEP.FOURTEENTH_COMPLETE_1; break;
            case EGUIDE_TYPE.LINK_DESCENT: m_CurStep = EGUIDE_STEP.FIFTEENTH_COMPLETE_1; break;
        }
    }

    void StartGuide()
    {
        // Becomes false when a saved in-progress guide is recovered, so StartGuideType does not
        // save the same step again.
        bool bCheck = true;

        // GuideDefComplteID 0 means no guide has been recorded as completed yet.
        if (Global.GameMgr.m_GuideData.GuideDefComplteID == 0)
        {
            // A saved step and guide id mean a guide was in progress, so it is recovered instead
            // of searched for.
            if (Global.GameMgr.m_GuideData.GuideStep != EGUIDE_STEP.NONE && Global.GameMgr.m_GuideData.GuideID != 0)
            {
                bCheck = false;

                RecoveryGuideDef();
            }
            else
            {
                // Nothing saved: the next guide is chosen from the hero's current main quests.
                List<CQuest> kQuestList = Global.QuestMgr.GetQuestList(EQUEST_TYPE.EQUEST_TYPE_MAIN);

                if (kQuestList.Count != 0)
                {
                    // Guide 1 applies when its start quest is among the held main quests.
                    ushort id = IGlobal.DataMgr.GetGuideDef(1).Value.StartQuestId;

                    bool bCheckID = false;

                    for (int i = 0; i < kQuestList.Count; ++i)
                    {
                        if (id == kQuestList[i].m_QuestID)
                        {
                            bCheckID = true;
                            break;
                        }
                    }

                    if (bCheckID)
                    {
                        m_NextGuideDef = IGlobal.DataMgr.GetGuideDef(1);
                    }
                    else
                    {
                        //이미 NPC와 대화한 경우

                        ushort maxID = 0;
                        // Otherwise the highest held main quest id becomes the reference point for
                        // scanning the guide table.
                        for (int i = 0; i < kQuestList.Count; ++i)
                        {
                            if (maxID < kQuestList[i].m_QuestID)
                            {
                                maxID = kQuestList[i].m_QuestID;
                            }
                        }

                        // The first entry in GetGuideDef() enumeration order wins if its start
                        // quest lies beyond maxID, its end quest is at or after maxID, or it is
                        // type 1 with both quest ids 0. Example: maxID 120 skips (start 100, end
                        // 110) and picks (start 130).
                        foreach (KeyValuePair<ushort, SGuideDef> item in IGlobal.DataMgr.GetGuideDef())
                        {
                            if (item.Value.StartQuestId > maxID)
                            {
                                m_NextGuideDef = item.Value;
                                break;
                            }
                            else if (item.Value.EndQuestId >= maxID)
                            {            
                                m_NextGuideDef = item.Value;
                                break;
                            }
                            else if (item.Value.StartQuestId == 0)
                            {
                                if (item.Value.EndQuestId == 0)
                                {
                                    if (item.Value.Type == 1)
                                    {
                                        m_NextGuideDef = item.Value;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    //모든 Quest를 완료했을때
                    List<SCompleteQuest> kList = Global.QuestMgr.GetWillRecvList();

                    // With no main quest held, only the first main-type entry of the will-receive
                    // list is used, and the outer break ends the loop after that one scan.
                    for (int i = 0; i < kList.Count; ++i)
                    {
                        if (kList[i].QuestDef.Value.Type == (byte)EQUEST_TYPE.EQUEST_TYPE_MAIN)
                        {
                            foreach (KeyValuePair<ushort, SGuideDef> item in IGlobal.DataMgr.GetGuideDef())
                            {
                                // Picks the first guide whose end quest is at or after that
                                // quest's id, or the first type 1 guide with end quest 0.
                                if (item.Value.EndQuestId >= kList[i].QuestId)
                                {
                                    m_NextGuideDef = item.Value;
                                    break;
                                }
                                else if (item.Value.EndQuestId == 0)
                                {
                                    if (item.Value.Type == 1)
                                    {
                                        m_NextGuideDef = item.Value;
                                        break;
                                    }
                                }
                            }
                            break;
                        }
                    }
                }
            }            
        }
        else
        {
            if (Global.GameMgr.m_GuideData.GuideStep != EGUIDE_STEP.NONE && Global.GameMgr.m_GuideData.GuideID != 0)
            {
                bCheck = false;

                RecoveryGuideDef();
            }
            else
            {
                // Without a saved in-progress guide, the next guide is the completed id plus one;
                // for example, completed guide 4 leads to guide 5.
                ushort GuideID = (ushort)(Global.GameMgr.m_GuideData.GuideDefComplteID + 1);
                m_NextGuideDef = IGlobal.DataMgr.GetGuideDef(GuideID);
            }            
        }
        
        // The quest hooks and CheckQuest must run before the switch below, because it reads
        // m_CurMainQuest.
        m_CurQuestStep = EGUIDE_STEP.MAIN_QUEST_DETECT_OPENED;

        SetGuideUIQuest(true);
        CheckQuest();

        // The skip button belongs only to the run before any guide has been completed.
        if (Global.GameMgr.m_GuideData.GuideDefComplteID == 0)
        {
            m_SkipBtn.SetActive(true);
        }
        else if(m_SkipBtn.activeSelf == true)
        {
            m_SkipBtn.SetActive(false);
        }

        // Each *_COMPLETE_1 value is a saved first step. When the guide's start quest is the
        // current main quest, the guide resumes right away. Otherwise quest detection begins. If
        // m_CurMainQuest is null at this point, quest detection begins as well.
        switch (Global.GameMgr.m_GuideData.GuideStep)
        {
            case EGUIDE_STEP.ENHANCE_1:
            case EGUIDE_STEP.UITUTORIAL_1:
            case EGUIDE_STEP.FIRST_COMPLETE_1:
            case EGUIDE_STEP.SECOND_COMPLETE_1:
            case EGUIDE_STEP.THIRD_COMPLETE_1:
            case EGUIDE_STEP.FOURTH_COMPLETE_1:
            case EGUIDE_STEP.FIFTH_COMPLETE_1:
            case EGUIDE_STEP.SIXTH_COMPLETE_1:
            case EGUIDE_STEP.SEVENTH_COMPLETE_1:
            case EGUIDE_STEP.EIGHTH_COMPLETE_1:
            case EGUIDE_STEP.NINTH_COMPLETE_1:
            case EGUIDE_STEP.TENTH_COMPLETE_1:
            case EGUIDE_STEP.ELEVENTH_COMPLETE_1:
            case EGUIDE_STEP.TWELFTH_COMPLETE_1:
            case EGUIDE_STEP.THIRTEENTH_COMPLETE_1:
            case EGUIDE_STEP.FOURTEENTH_COMPLETE_1:
            case EGUIDE_STEP.FIFTEENTH_COMPLETE_1:
            case EGUIDE_STEP.SIXTEENTH_COMPLETE_1:
                {
                    if (m_NextGuideDef.Value.StartQuestId != 0)
                    {
                        // bCheck is false after recovery, so a guide resumed here is not saved a
                        // second time.
                        if (m_CurMainQuest != null && m_NextGuideDef.Value.StartQuestId == m_CurMainQuest.m_QuestID)
                        {
                            StartGuideType(bCheck);

                            break;
                        }
                    }

                    //체크 Queset
                    StartDectectQuestProcess();
                }
                break;
            // A NONE step, and any saved step not listed above, only starts quest detection; the
            // guide itself starts later through CheckStartGuide or CheckEndGuide.
            default: 
                {
                    //체크 Queset
                    StartDectectQuestProcess();
                }
                break;            
        }
    }

    /// <summary>
    /// Refreshes the quest cache: the first held main quest, or else the first main-type entry of
    /// the will-receive list; at most one of the two ends up non-null.
    /// </summary>
    void CheckQuest()
    {
        List<CQuest> kQuestList = Global.QuestMgr.GetQuestList(EQUEST_TYPE.EQUEST_TYPE_MAIN);

        if (kQuestList.Count != 0)
        {
            m_CurMainQuest = kQuestList[0];
            m_CurWillRecvMainQuest = null;

            // A level-locked wait is released once a main quest is actually held, so
            // DetectQuestProcess points at the quest row again.
            if (m_CurQuestStep == EGUIDE_STEP.MAIN_QUEST_DETECT_NPC_QUEST_BTN_WAIT)
            {
                m_CurQuestStep = EGUIDE_STEP.MAIN_QUEST_DETECT_OPENED;
            }
        }
        else
        {
            m_CurMainQuest = null;
            m_CurWillRecvMainQuest = null;

            List<SCompleteQuest> kList = Global.QuestMgr.GetWillRecvList();
                        
            for (int i = 0; i < kList.Count; ++i)
            {
                if (kList[i].QuestDef.Value.Type == (byte)EQUEST_TYPE.EQUEST_TYPE_MAIN)
                {
                    m_CurWillRecvMainQuest = kList[i].QuestDef;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// With isOk true, it sets the first step, optionally saves it, and shows the open button with
    /// the arrow on it. With isOk false, the guide's precondition failed, so it is recorded as
    /// completed and skipped. NextGuide then only selects the following guide; it waits for its own
    /// start or end quest.
    /// </summary>
    void StartGuideProssess(bool Save, bool isOk, EGUIDE_STEP CurStep)
    {
        if (isOk == true)
        {
            m_CurStep = CurStep;

            if (Save == true)
            {
                Global.GameMgr.m_GuideData.SaveGuideStep(m_CurStep, m_NextGuideDef.Value.Id);
            }

            // Marking the guide active keeps SetActiveWindow(false) from hiding the root while
            // this guide runs.
            m_IsActiveGuide = true;
            SetActiveWindow(true);

            SetActiveGuideBtn(true);
            SetPosArrow(EARROW_TYPE.ARROW_GUIDE_OPEN_BTN);
        }
        else
        {
            //그만!
            SetActiveNPCTalkBase(false);
            SetActiveBlockArea(false);

            StartDectectQuestProcess();
            CompleteGuide();

            // Saved before NextGuide, because NextGuide replaces m_NextGuideDef with the next id.
            Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);

            NextGuide();
        }
    }

    /// <summary>
    /// True when the inventory holds an item with the guide's ItemId.
    /// </summary>
    bool CheackStartGuide_Item()
    {
        CItem item = Global.ItemMgr.Find_Inven_DefID(m_NextGuideDef.Value.ItemId);

        if (item != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Fails once GetSetQuickSlotCnt() reports three or more slots. Otherwise it passes when gold
    /// covers CheckLearnSkillMoney. For example, 2 slots, a cost of 500 and 800 gold give true.
    /// With fewer than three type-0 skills listed, the cost is 0, so any gold passes.
    /// </summary>
    bool CheackStartGuide_Skill()
    {
        CBottomWindow bottom = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.WINDOW_BOTTOM);

        int SlotCount = bottom.GetSetQuickSlotCnt();

        if (SlotCount >= 3) { return false; }

        long Gold = CheckLearnSkillMoney();

        if (Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD) >= Gold)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Requires the guide item in the inventory and an upgradable weapon: the equipped right-hand
    /// weapon, or else the first inventory weapon. That weapon's next enhance level must have a
    /// table row, and the row's gold cost must be affordable.
    /// </summary>
    bool CheackStartGuid_Enhance()
    {
        CItem item = Global.ItemMgr.Find_Inven_DefID(m_NextGuideDef.Value.ItemId);

        if (item != null)
        {
            CEquipItemInfo.CItemInfo equip_item = Global.HERO.EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_RWEAPON];            

            if (equip_item != null)
            {
                CItem EquipItem = Global.ItemMgr.Find_Equip_DefID(equip_item.Def.Value.Id);

                // The next enhance level is looked up; for example, a +3 weapon reads the row for
                // level 4. A missing row makes the check fail.
                SItemEnhance? ItemEnhance = IGlobal.DataMgr.GetItemEnhance(EquipItem.ItemDef.Value.EnhanceId, (byte)(EquipItem.GetEnhanced() + 1));

                if (ItemEnhance != null)
                {
                    long Gold = CheckEnhanceMoney(ItemEnhance);

                    if (Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD) >= Gold)
                    {
                        return true;
                    }
                }
            }
            else
            {
                CItem con_item = Global.ItemMgr.Find_Inven_ItemEquipType(EITEM_TYPE.ITEM_TYPE_WEAPON);

                if (con_item != null)
                {
                    SItemEnhance? NextItemEnhance = IGlobal.DataMgr.GetItemEnhance(con_item.ItemDef.Value.EnhanceId, (byte)(con_item.GetEnhanced() + 1));

                    if (NextItemEnhance != null)
                    {
                        long Gold = CheckEnhanceMoney(NextItemEnhance);

                        if (Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD) >= Gold)
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    public void StartGuideType(bool Save)
    {
        // Stops quest detection and any pending waits first, so only one start path can be
        // running.
        StopDectectQuestProcess();

        // ESC stays locked from here until NextGuide releases it.
        Global.GameMgr.GuideLockESC = true;

        StopCoroutine("Co_StepWaiting");

        StopCoroutine("Co_WaitingAttend");

        // While a rest-exp reward is pending or a notice or update popup is up, Co_WaitingAttend
        // retries later. m_IsWaitGuide tells outside callers the start is deferred, and m_IsGuide
        // is not yet set.
        if (Global.RestExpMgr.IsWillRecv() ||
           Global.NoticePopupMgr.IsShowSystemNoticePopup() ||
           Global.WindowMgr.IsActiveWindow(EWINDOW_ID.WINDOW_SYSTEM_NOTICE_POPUP) ||
           Global.WindowMgr.IsActiveWindow(EWINDOW_ID.WINDOW_UPDATE_POPUP))
        {
            StartCoroutine( "Co_WaitingAttend", Save );
            m_IsWaitGuide = true;
            
            return;
        }
        
        m_IsGuide = true;

        m_IsWaitGuide = false;

        // The guide type decides its first step and which precondition check, if any, runs before
        // the guide is shown.
        switch ((EGUIDE_TYPE)m_NextGuideDef.Value.Type)
        {
            // The first guide has no precondition; like every other type it begins at its first
            // step (the one RecoveryGuideDef restores), so the guide-open button goes on to the
            // NPC talk.
            case EGUIDE_TYPE.NORMAL_FIRST:
                // Unlike StartGuideProssess, this path leaves m_IsActiveGuide unchanged, so
                // SetActiveWindow(false) can still hide the root during this guide.
                m_CurStep = EGUIDE_STEP.ENHANCE_1;
                if (Save == true)
                {
                    Global.GameMgr.m_GuideData.SaveGuideStep(m_CurStep, m_NextGuideDef.Value.Id);
                }

                SetActiveWindow(true);

                SetActiveGuideBtn(true);
                SetPosArrow(EARROW_TYPE.ARROW_GUIDE_OPEN_BTN);
                break;
            case EGUIDE_TYPE.ITEM_NORMAL_BACKPACK:
                {
                    bool isOk = CheackStartGuide_Item();
                    StartGuideProssess(Save, isOk, EGUIDE_STEP.FIRST_COMPLETE_1);
                }
                break;
            case EGUIDE_TYPE.ITEM_QUICKSLOT:
                {
                    bool isOk = CheackStartGuide_Item();

                    //이미 퀵슬롯 5번에 아이템이 등록되어있다면 false
                    if (Global.SlotMgr.IsQuitSlotItem(EQUICK_SLOT.ARTIFACT, m_NextGuideDef.Value.ItemId) == true)
                    {
                        isOk = false;
                    }
                    else
                    {
                        isOk = true;
                    }                    

                    StartGuideProssess(Save, isOk, EGUIDE_STEP.SECOND_COMPLETE_1);
                }
                break;
            case EGUIDE_TYPE.NORMAL_SKILL:
                {
                    bool isOk = CheackStartGuide_Skill();

                    StartGuideProssess(Save, isOk, EGUIDE_STEP.THIRD_COMPLETE_1);
                }
                break;
            case EGUIDE_TYPE.ITEM_ENHANCED:
                {
                    bool isOk = CheackStartGuid_Enhance();

                    StartGuideProssess(Save, isOk, EGUIDE_STEP.FOURTH_COMPLETE_1);
                }
                break;
            case EGUIDE_TYPE.ITEM_DECOMPOSE:
                {
                    bool isOk = CheackStartGuide_Item();

                    StartGuideProssess(Save, isOk, EGUIDE_STEP.FIFTH_COMPLETE_1);
                }
                break;
            // Tutorial types from here on have no precondition and always pass true.
            case EGUIDE_TYPE.WING_EQUIP_TUTORIAL: StartGuideProssess(Save, true, EGUIDE_STEP.UITUTORIAL_1); break;
            case EGUIDE_TYPE.TERRITORY_TUTORIAL: StartGuideProssess(Save, true, EGUIDE_STEP.SIXTH_COMPLETE_1); break;
            case EGUIDE_TYPE.DUNGEON_ENTER_TUTORIAL: StartGuideProssess(Save, true, EGUIDE_STEP.SEVENTH_COMPLETE_1); break;
            case EGUIDE_TYPE.EVENT_DUNGEON_TUTORIAL: StartGuideProssess(Save, true, EGUIDE_STEP.EIGHTH_COMPLETE_1); break;
            case EGUIDE_TYPE.ASTRA_WINDOW_TUTORIAL: StartGuideProssess(Save, true, EGUIDE_STEP.NINTH_COMPLETE_1); break;
            case EGUIDE_TYPE.NPCSHOP_CRAFT_TUTORIAL: StartGuideProssess(Save, true, EGUIDE_STEP.TENTH_COMPLETE_1); break;
            case EGUIDE_TYPE.QUEST_NAVIGATION: StartGuideProssess(Save, true, EGUIDE_STEP.SIXTEENTH_COMPLETE_1); break;
            case EGUIDE_TYPE.LINK_TRANS_BUTTON: StartGuideProssess(Save, true, EGUIDE_STEP.ELEVENTH_COMPLETE_1); break;
            case EGUIDE_TYPE.LINK_LINK_BUTTON: StartGuideProssess(Save, true, EGUIDE_STEP.TWELFTH_COMPLETE_1); break;
            case EGUIDE_TYPE.LINK_MONSTER_COLLECT: StartGuideProssess(Save, true, EGUIDE_STEP.THIRTEENTH_COMPLETE_1); break;
            case EGUIDE_TYPE.LINK_PET: StartGuideProssess(Save, true, EGUIDE_STEP.FOURTEENTH_COMPLETE_1); break;
            case EGUIDE_TYPE.LINK_DESCENT: StartGuideProssess(Save, true, EGUIDE_STEP.FIFTEENTH_COMPLETE_1); break;
        }

    }

    // Left Quest Event
    void OnClickLeftWindowOnOff()
    {
        // When OnOff is true at click time, the arrow hides while the window tweens and
        // Co_LeftTweenEnd brings it back. When it is false, the state is marked as tween-closed
        // and the arrow points at the toggle.
        if (m_LeftQuestWindow.OnOff == true)
        {
            StopCoroutine("Co_LeftTweenEnd");
            StartCoroutine("Co_LeftTweenEnd");

            SetActiveArrow(false);
        }
        else
        {
            m_CurQuestStep = EGUIDE_STEP.MAIN_QUEST_OPENED_DETECT_TWEEN_CLOSED;

            SetPosArrow(EARROW_TYPE.ARROW_RIGHT);
        }
    }

    //화살표 깜빡거림 방지
    IEnumerator Co_LeftTweenEnd()
    {
        // Waits for the m_WindowBack tween duration before resetting the state, so detection does
        // not re-point at a moving row.
        yield return new WaitForSeconds(m_LeftQuestWindow.m_WindowBack.duration);

        m_CurQuestStep = EGUIDE_STEP.MAIN_QUEST_DETECT_OPENED;

        //휠 버튼이 딜레이가 있음
        yield return new WaitForSeconds(0.1f);

        SetActiveArrow(true);
    }

    /// <summary>
    /// Clicking the current main quest's row resets the arrow state to OPENED, and the next
    /// detection tick points at the row again.
    /// </summary>
    void OnClickLeftWindowItem(CLeftQuestCell cell)
    {
        if (null != m_CurMainQuest)
        {
            if (m_CurMainQuest.m_QuestID == cell.m_QuestIdx)
            {
                m_CurQuestStep = EGUIDE_STEP.MAIN_QUEST_DETECT_OPENED;
            }
        }
    }

    public void OnClickLeftWinodw(CLeftQuestCell cell)
    {
        // The id the click is compared with comes from the held main quest first, then from the
        // will-receive quest.
        ushort QuestID = 0;

        if (null != m_CurMainQuest)
        {
            QuestID = m_CurMainQuest.m_QuestID;
        }
        else if (null != m_CurWillRecvMainQuest)
        {
            QuestID = m_CurWillRecvMainQuest.Value.Id;
        }
        else
        {
            // Neither cache is filled: the click is logged and ignored.
            Debug.LogError("Error");
            return;
        }

        if (null != cell)
        {
            if (cell.m_QuestIdx == QuestID)
            {
                // A level-locked will-receive quest ignores the click and leaves the state
                // unchanged.
                if (IsQuestStart(QuestID) == false)
                {
                    return;
                }

                // An ongoing quest map move takes priority; the MAP_MOVE case in detection waits
                // for it to end.
                if (Global.HERO.AutoManager.QuestMapMove == true)
                {
                    m_CurQuestStep = EGUIDE_STEP.MAIN_QUEST_DETECT_CLICK_MAP_MOVE;
                }
                else if (m_CurMainQuest != null)
                {
                    //처지가 의뢰라면..!
                    if (m_CurMainQuest.m_QuestProcess.Value.SubjectType == 7)
                    {
                        // For subject type 7, a completed quest goes to CLICK_NONE and any other
                        // state goes to CLICK_AGENT, which detection later turns into the
                        // agent-button arrow.
                        if (m_CurMainQuest.m_QuestInfo.Value.State == (byte)EQUEST_STATE.QUEST_STATE_COMPLETE)
                        {
                            //보상을 받아야 해!
                            m_CurQuestStep = EGUIDE_STEP.MAIN_QUEST_DETECT_CLICK_NONE;
                        }
                        else
                        {
                            m_CurQuestStep = EGUIDE_STEP.MAIN_QUEST_DETECT_CLICK_AGENT;
                        }
                    }
                    else
                    {
                        //어떤 조건이든!,. 완료 안됨
                        m_CurQuestStep = EGUIDE_STEP.MAIN_QUEST_DETECT_CLICK_NONE;
                    }
                }
                else
                {
                    //다음 목표를 위해서 이동
                    m_CurQuestStep = EGUIDE_STEP.MAIN_QUEST_DETECT_CLICK_NONE;
                }

                // The arrow hides after any click on the tracked quest; the next state change in
                // DetectQuestProcess shows it again.
                SetActiveArrow(false);
            }
        }
    }

    /// <summary>
    /// Returns false only when the id is the cached will-receive quest and the hero's level is
    /// outside MinLev..MaxLev inclusive. For example, with range 20–40, level 18 gives false and
    /// level 40 gives true; any other id gives true.
    /// </summary>
    bool IsQuestStart(ushort QuestID)
    {
        if (m_CurWillRecvMainQuest != null)
        {
            if (m_CurWillRecvMainQuest.Value.Id == QuestID)
            {
                SQuestDEF? QuestDef = IGlobal.DataMgr.GetQuestDef(QuestID);

                if (QuestDef.Value.MinLev > Global.HERO.ObjectInfo.m_Lev || QuestDef.Value.MaxLev < Global.HERO.ObjectInfo.m_Lev)
                {
                    //레벨 제한
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Detection is not started once the arrow-end flag is set, so after SetGuidArrowEnd no quest
    /// arrow appears between guides.
    /// </summary>
    void StartDectectQuestProcess()
    {
        if (m_IsGuidArrowEnd == false)
        {
            StartCoroutine("Co_DetectQuestProcess");
        }
    }

    void StopDectectQuestProcess()
    {
        StopCoroutine("Co_DetectQuestProcess");
    }

    /// <summary>
    /// Detection is stopped only when the root is visible. The flag is then set for good, and the
    /// root is hidden unless a guide is currently active.
    /// </summary>
    public void SetGuidArrowEnd()
    {
        if (IsActive() == true)
        {
            StopDectectQuestProcess();
        }

        m_IsGuidArrowEnd = true;

        if (m_IsActiveGuide == false)
        {
            m_Guid.SetActive(false);
        }
    }

    IEnumerator Co_DetectQuestProcess()
    {
        // One WaitForSeconds instance is reused; the loop runs until StopCoroutine by name ends
        // it.
        WaitForSeconds WFS = new WaitForSeconds(0.1f);

        while (true)
        {
            DetectQuestProcess();

            yield return WFS;
        }
    }

    /// <summary>
    /// One tick of the between-guides arrow machine, which moves m_CurQuestStep and the arrow from
    /// the open windows and the cached quest state.
    /// </summary>
    void DetectQuestProcess()
    {
        // Ticks can arrive before the hero exists; nothing is evaluated then.
        if (Global.HERO == null)
        {
            return;
        }

        // The circle is shown on every tick unless one of the blocking popups is open.
        CheckGuideCircle(true);

        if (null == m_NpcWindow)
        {
            m_NpcWindow = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.WINDOW_NPC);
        }

        // An open NPC window of these two types takes priority. The arrow moves there once,
        // guarded by CLICK_NPC. Other NPC window types do nothing this tick, and the left quest
        // branch is skipped too.
        if (null != m_NpcWindow && m_NpcWindow.IsActive() == true)
        {
            switch (m_NpcWindow.NpcWinType)
            {
                case ENPC_WIN_TYPE.NORMAL_TRADEMARK:
                case ENPC_WIN_TYPE.ITEM_EMBLEM:
                    if (m_CurQuestStep != EGUIDE_STEP.MAIN_QUEST_DETECT_CLICK_NPC)
                    {
                        m_CurQuestStep = EGUIDE_STEP.MAIN_QUEST_DETECT_CLICK_NPC;

                        SetActiveBlockArea(false);
                        SetPosArrow(EARROW_TYPE.ARROW_NPC_WINDOW);
                    }
                    break;
                default: break;
            }
            
        }
        else
        {
            if (null == m_LeftQuestWindow)
            {
                m_LeftQuestWindow = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.WINDOW_LEFT_QUEST);
            }

            // Without an active left quest window, nothing changes this tick.
            if (null != m_LeftQuestWindow && m_LeftQuestWindow.IsActive() == true)
            {
                // A held main quest is handled by its state; states other than DOING, AGENT and
                // COMPLETE leave everything unchanged.
                if (m_CurMainQuest != null)
                {
                    EQUEST_STATE State = (EQUEST_STATE)m_CurMainQuest.m_QuestInfo.Value.State;

                    switch (State)
                    {
                        case EQUEST_STATE.QUEST_STATE_DOING:
                        case EQUEST_STATE.QUEST_STATE_AGENT:
                        case EQUEST_STATE.QUEST_STATE_COMPLETE:
                            {
                                switch (m_CurQuestStep)
                                {
                                    // TWEEN_PLAY is the steady state after the arrow has pointed
                                    // at the quest row, and it is re-evaluated on every tick. For
                                    // a completed quest, the arrow hides during auto move, quest
                                    // map move or a dungeon. Otherwise it re-shows a hidden arrow
                                    // unless the hero is auto-hunting or in a dungeon.
                                    case EGUIDE_STEP.MAIN_QUEST_OPENED_DETECT_TWEEN_PLAY:
                                        {
                                            if (State == EQUEST_STATE.QUEST_STATE_COMPLETE)
                                            {
                                                if (m_CurQuestStep == EGUIDE_STEP.MAIN_QUEST_OPENED_DETECT_TWEEN_PLAY)
                                                {
                                                    m_CurQuestStep = EGUIDE_STEP.MAIN_QUEST_OPENED_DETECT_TWEEN_PLAY;

                                                    SetActiveBlockArea(false);

                                                    if (m_LeftQuestWindow.OnOff == true)
                                                    {
                                                        if (Global.HERO.ObjectState.IsAutoMove == true ||
                                                            Global.HERO.AutoManager.QuestMapMove == true ||
                                                            Global.InDungeonMgr.IsInDun == true)
                                                        {
                                                            if (m_GuidArrow.gameObject.activeSelf == true)
                                                            {
                                                                SetActiveArrow(false);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            //NPC 클릭 화살표
                                                            SetPosArrow(EARROW_TYPE.ARROW_LEFT_QUEST_WINDOW);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        SetPosArrow(EARROW_TYPE.ARROW_RIGHT);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (Global.HERO.ObjectState.IsAutoHunting == true ||
                                                    Global.InDungeonMgr.IsInDun == true)
                                                {
                                                    if (m_GuidArrow.gameObject.activeSelf == true)
                                                    {
                                                        SetActiveArrow(false);
                                                    }
                                                }
                                                else if (m_GuidArrow.gameObject.activeSelf == false)
                                                {
                                                    SetActiveArrow(true);

                                                    if (m_LeftQuestWindow.OnOff == true)
                                                    {
                                                        SetPosArrow(EARROW_TYPE.ARROW_LEFT_QUEST_WINDOW);
                                                    }
                                                    else
                                                    {
                                                        SetPosArrow(EARROW_TYPE.ARROW_RIGHT);
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                    // After the player clicked the quest row, nothing happens
                                    // until auto move stops; the state then returns to pointing at
                                    // the row.
                                    case EGUIDE_STEP.MAIN_QUEST_DETECT_CLICK_NONE:
                                        {
                                            if (Global.HERO.ObjectState.IsAutoMove == false)
                                            {
                                                if (State != EQUEST_STATE.QUEST_STATE_DOING)
                                                {
                                                    SQuestProcess process = m_CurMainQuest.m_QuestProcess.Value;
                                                    // For kill quests in AGENT or COMPLETE state,
                                                    // auto-hunting keeps the state unless the quest is
                                                    // complete. For example, AGENT while auto-hunting
                                                    // stays in CLICK_NONE.
                                                    switch ((EQUEST_SUBJECTTYPE)process.SubjectType)
                                                    {
                                                        case EQUEST_SUBJECTTYPE.QUEST_SUBJECTTYPE_KILL:
                                                            {
                                                                //몹 자동사냥에 의한 도착, 빠른길 찾기 객체 찾기 이동임으로 몹을 사냥하는 중
                                                                if (Global.HERO.ObjectState.IsAutoHunting == false)
                                                                {
                                                                    m_CurQuestStep = EGUIDE_STEP.MAIN_QUEST_OPENED_DETECT_TWEEN_PLAY;
                                                                    SetActiveBlockArea(false);

                                                                    SetPosArrow(EARROW_TYPE.ARROW_LEFT_QUEST_WINDOW);
                                                                }
                                                                else
                                                                {
                                                                    if (State == EQUEST_STATE.QUEST_STATE_COMPLETE)
                                                                    {
                                                                        m_CurQuestStep = EGUIDE_STEP.MAIN_QUEST_OPENED_DETECT_TWEEN_PLAY;
                                                                        SetActiveBlockArea(false);
                                                                        SetPosArrow(EARROW_TYPE.ARROW_LEFT_QUEST_WINDOW);
                                                                    }
                                                                }
                                                            }
                                                            break;
                                                        default:
                                                            {
                                                                m_CurQuestStep = EGUIDE_STEP.MAIN_QUEST_OPENED_DETECT_TWEEN_PLAY;

                                                                SetActiveBlockArea(false);
                                                                SetPosArrow(EARROW_TYPE.ARROW_LEFT_QUEST_WINDOW);
                                                            }
                                                            break;
                                                    }                                                   
                                                }
                                                else
                                                {
                                                    // A quest still DOING returns to the row arrow as
                                                    // soon as auto move stops.
                                                    m_CurQuestStep = EGUIDE_STEP.MAIN_QUEST_OPENED_DETECT_TWEEN_PLAY;

                                                    SetActiveBlockArea(false);
                                                    SetPosArrow(EARROW_TYPE.ARROW_LEFT_QUEST_WINDOW);
                                                }
                                            }
                                        }
                                        break;
                                    case EGUIDE_STEP.MAIN_QUEST_DETECT_CLICK_MAP_MOVE:
                                        {
                                            // Both the quest map move and plain auto move must
                                            // have ended before the arrow returns.
                                            if (Global.HERO.AutoManager.QuestMapMove == false &&
                                                Global.HERO.ObjectState.IsAutoMove == false)
                                            {
                                                m_CurQuestStep = EGUIDE_STEP.MAIN_QUEST_OPENED_DETECT_TWEEN_PLAY;
                                                SetActiveBlockArea(false);
                                                SetPosArrow(EARROW_TYPE.ARROW_LEFT_QUEST_WINDOW);
                                            }
                                        }
                                        break;
                                    case EGUIDE_STEP.MAIN_QUEST_DETECT_CLICK_AGENT:
                                        {
                                            // After auto move ends, the arrow moves to the agent
                                            // button; GetGuideUIPos with true returns that
                                            // position.
                                            if (Global.HERO.ObjectState.IsAutoMove == false)
                                            {
                                                m_CurQuestStep = EGUIDE_STEP.MAIN_QUEST_DETECT_CLICK_ALARM;

                                                SetActiveBlockArea(false);
                                                SetPosArrow(EARROW_TYPE.ARROW_AGENT_CLICK);
                                            }
                                        }
                                        break;
                                    case EGUIDE_STEP.MAIN_QUEST_DETECT_CLICK_ALARM:
                                        {
                                            // The ALARM state waits for the quest to become
                                            // COMPLETE, then points at the row or, while the
                                            // window is toggled off, at the toggle.
                                            if (State == EQUEST_STATE.QUEST_STATE_COMPLETE)
                                            {
                                                //Re Open
                                                m_CurQuestStep = EGUIDE_STEP.MAIN_QUEST_OPENED_DETECT_TWEEN_PLAY;

                                                SetActiveBlockArea(false);

                                                if (m_LeftQuestWindow.OnOff == true)
                                                {
                                                    SetPosArrow(EARROW_TYPE.ARROW_LEFT_QUEST_WINDOW);
                                                }
                                                else
                                                {
                                                    SetPosArrow(EARROW_TYPE.ARROW_RIGHT);
                                                }
                                            }
                                        }
                                        break;
                                    case EGUIDE_STEP.MAIN_QUEST_DETECT_OPENED:
                                    case EGUIDE_STEP.MAIN_QUEST_DETECT_CLICK_NPC:
                                        {
                                            // OPENED and CLICK_NPC are entry states; the first
                                            // tick here switches to TWEEN_PLAY and points at the
                                            // quest row.
                                            if (m_CurQuestStep != EGUIDE_STEP.MAIN_QUEST_OPENED_DETECT_TWEEN_PLAY)
                                            {
                                                m_CurQuestStep = EGUIDE_STEP.MAIN_QUEST_OPENED_DETECT_TWEEN_PLAY;

                                                SetActiveBlockArea(false);
                                                SetPosArrow(EARROW_TYPE.ARROW_LEFT_QUEST_WINDOW);
                                            }
                                        }
                                        break;
                                    default: break;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // No held main quest: the will-receive quest either waits behind its level
                    // limit with the arrow hidden, or activates with the arrow on its row.
                    // BTN_WAIT is released by CheckQuest once a main quest is held.
                    switch (m_CurQuestStep)
                    {
                        case EGUIDE_STEP.MAIN_QUEST_DETECT_OPENED:
                        case EGUIDE_STEP.MAIN_QUEST_DETECT_CLICK_NPC:
                            {
                                if (null != m_CurWillRecvMainQuest)
                                {
                                    if (IsQuestStart(m_CurWillRecvMainQuest.Value.Id) == false)
                                    {
                                        m_CurQuestStep = EGUIDE_STEP.MAIN_QUEST_DETECT_NPC_QUEST_BTN_WAIT;

                                        SetActiveBlockArea(false);

                                        //레벨 제한으로 시작을 할수가 없음
                                        SetActiveArrow(false);
                                    }
                                    else
                                    {
                                        m_CurQuestStep = EGUIDE_STEP.MAIN_QUEST_DETECT_NPC_QUEST_BTN_ACTIVE;

                                        SetActiveBlockArea(false);
                                        SetPosArrow(EARROW_TYPE.ARROW_SECOND);
                                    }
                                }
                                else
                                {
                                    m_CurQuestStep = EGUIDE_STEP.MAIN_QUEST_DETECT_NPC_QUEST_BTN_ACTIVE;

                                    SetActiveBlockArea(false);
                                    SetPosArrow(EARROW_TYPE.ARROW_SECOND);
                                }
                            }
                            break;
                        // Once in BTN_ACTIVE or BTN_WAIT, only click handlers or CheckQuest move
                        // the state on.
                        case EGUIDE_STEP.MAIN_QUEST_DETECT_NPC_QUEST_BTN_ACTIVE: break;
                        case EGUIDE_STEP.MAIN_QUEST_DETECT_NPC_QUEST_BTN_WAIT: break;
                        default: break;
                    }                    
                }
            }
        }
    }

    /// <summary>
    /// Enabling passes this object and three handler names to the left quest window, so the strings
    /// must stay equal to the method names in this class. Disabling detaches them.
    /// </summary>
    void SetGuideUIQuest(bool enable)
    {
        if (enable == true)
        {
            if (null == m_NpcWindow)
            {
                m_NpcWindow = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.WINDOW_NPC);
            }

            if (null == m_LeftQuestWindow)
            {
                m_LeftQuestWindow = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.WINDOW_LEFT_QUEST);
            }

            if (m_LeftQuestWindow != null)
            {
                m_LeftQuestWindow.EnableGuide(this,
                    "OnClickLeftWinodw",
                    "OnClickLeftWindowItem",
                    "OnClickLeftWindowOnOff");
            }
        }
        else
        {
            if (m_LeftQuestWindow != null)
            {
                m_LeftQuestWindow.DisableGuide();
            }   
        }
    }

    /// <summary>
    /// Skips the call when the group is missing or already in the requested state.
    /// </summary>
    void SetActiveGuideBtn(bool active)
    {
        if (null == m_Top)
        {
            return;
        }

        if (m_Top.activeSelf == active)
        {
            return;
        }

        m_Top.gameObject.SetActive(active);
    }

    void SetActiveNPCTalkBase(bool active)
    {
        // The guide's first text id is used, or 0 when no guide is pending. A 0 only logs a
        // warning; the panel is still toggled.
        uint GameTextId = (m_NextGuideDef != null ? m_NextGuideDef.Value.GameTextId0 : 0);

        if (GameTextId == 0)
        {
            Debug.LogWarning("!!!!!!!!!! SetActiveNPCTalkBase");
        }

        SetActiveNPCTalk(active, GameTextId);
    }

    /// <summary>
    /// Returns early when the panel already has the requested state, so opening an open panel does
    /// not replace its text. The steps that show a second text (GameTextId1) run after
    /// OpenGuideHome or a dialog-closing step has hidden it.
    /// </summary>
    void SetActiveNPCTalk(bool active, uint GameTextId)
    {
        if (null == m_NpcTalk)
        {
            return;
        }

        if (active == m_NpcTalk.activeSelf)
        {
            return;
        }

        m_NpcTalk.SetActive(active);
        // Full-screen blocking goes on and off together with the panel.
        SetActiveBlockAreaAll(active);

        if (active == true)
        {
            if (m_NpcSprite != null)
            {
                // The portrait is loaded once and reused on later openings.
                if (null == m_NpcSprite.sprite2D )
                {
                    IGlobal.DataMgr.SetAtlasSprite2D((uint)m_NPCAtlasID, m_NpcSprite, true);
                }
            }

            // A text id of 0 shows the panel with whatever text the label already holds.
            if (GameTextId == 0)
            {
                return;
            }

            STextList? TL = IGlobal.DataMgr.GetGameTextList(GameTextId);

            if (TL == null)
            {
                Debug.LogError(string.Format("TL == null {0}", GameTextId ));
                return;
            }

            m_NpcTalkLabel.text = TL.Value.Text;

            // LinkId 0 ends the chain, marked with the UInt32.MaxValue sentinel that OnNPCNextBtn
            // checks.
            if (TL.Value.LinkId == 0)
            {
                m_NextGameTextId = UInt32.MaxValue;
            }
            else
            {
                m_NextGameTextId = TL.Value.LinkId;
            }

            uint NextId = 0; 

            // The button label uses one of two interface text ids, chosen by whether more pages
            // follow.
            if(m_NextGameTextId != UInt32.MaxValue)
            {
                NextId = 602;
            }
            else
            {
                NextId = 7116;
            }
    
            m_NextBtnLabel.text = IGlobal.DataMgr.GetInterFaceText(NextId);

        }
    }

    /// <summary>
    /// Asks for confirmation first. On OK it tears down like EndGuide: the block area, the quest
    /// hooks, the active state, detection and this dynamic window. Recording the skip is left to
    /// GameMgr.SkipGuide, and m_GuideData is not nulled here.
    /// </summary>
    public void OnSkipGuide()
    {
        Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12157), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OKCANCEL, this,
            delegate(bool bResult)
            {
                if (bResult == true)
                {
                    if (m_BlockArea != null)
                    {
                        UnityEngine.GameObject.Destroy(m_BlockArea.gameObject);
                        m_BlockArea = null;
                    }

                    SetGuideUIQuest(false);
                    CompleteGuide();

                    StopDectectQuestProcess();

                    Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM );

                    Global.GameMgr.SkipGuide();
                }
            });
    }

    /// <summary>
    /// On the last page the Next button advances the guide step. Otherwise it shows the linked
    /// page. Example: text A links to B, and B has LinkId 0. The first click shows B and sets the
    /// sentinel, and the second click calls NextStep.
    /// </summary>
    public void OnNPCNextBtn()
    {
        if (m_NextGameTextId == UInt32.MaxValue)
        {
            NextStep();
        }
        else
        {
            // The skip button disappears on the first page turn.
            if (m_SkipBtn.activeSelf == true)
            {
                m_SkipBtn.SetActive(false);
            }

            STextList? TL = IGlobal.DataMgr.GetGameTextList(m_NextGameTextId);

            if (TL == null)
            {
                Debug.LogError("TL == null");
                return;
            }

            m_NpcTalkLabel.text = TL.Value.Text;

            if (TL.Value.LinkId == 0)
            {
                m_NextGameTextId = UInt32.MaxValue;
            }
            else
            {
                m_NextGameTextId = TL.Value.LinkId;
            }

            uint NextId = 0;

            if (m_NextGameTextId != UInt32.MaxValue)
            {
                NextId = 602;
            }
            else
            {
                NextId = 7116;
            }

            m_NextBtnLabel.text = IGlobal.DataMgr.GetInterFaceText(NextId);

        }        
    }

    /// <summary>
    /// Moves to the guide whose id is one higher, resets m_CurStep to NONE, clears m_IsGuide and
    /// releases ESC. For example, after guide 3 the pending guide is 4, which waits for its own
    /// start or end quest.
    /// </summary>
    void NextGuide()
    {
        m_CurStep = EGUIDE_STEP.NONE;

        ushort NextGuideID = (ushort)(m_NextGuideDef.Value.Id + 1);

        m_NextGuideDef = IGlobal.DataMgr.GetGuideDef(NextGuideID);

        m_IsGuide = false;

        Global.GameMgr.GuideLockESC = false;
    }

    /// <summary>
    /// Used as the second step of each guide type: it hides the open button, shows the first dialog
    /// page and points the arrow at the Next button.
    /// </summary>
    void OpenGuideNPCTalkOpenButton()
    {
        SetActiveGuideBtn(false);
        SetActiveNPCTalkBase(true);
        SetPosArrow(EARROW_TYPE.ARROW_MAIN_NPC);
    }

    /// <summary>
    /// Closes the dialog and asks the right-top menu for a copy of its target widget. The copy is
    /// placed on the popup block area with OnNextStep as its callback name, and the arrow is
    /// centred on it only when m_BlockArea exists.
    /// </summary>
    void OpenGuideHome()
    {
        SetActiveNPCTalkBase(false);
        SetActiveGuideBtn(false);

        CRightTopWIndow RightTopWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.WINDOW_ID_RIGHTTOPMENU);

        GameObject CopyGameObject;
        UIWidget CopyWidget;
        RightTopWindow.EnableGuide( this, "OnNextStep", out CopyGameObject, out CopyWidget);

        if(CopyWidget != null)
        {
            m_PopupBlockArea.CalcBoxCorners(CopyWidget, true);
            m_PopupBlockArea.SetCopyGameObject(CopyGameObject, CopyWidget);

            if (m_BlockArea != null)
            {
                UIWidget widget = CopyWidget;

                Vector3 center = widget.CalculateBounds(m_BlockArea.transform).center;

                m_GuidArrow.transform.localPosition = center;
            }
        }
    }

    /// <summary>
    /// Undoes OpenGuideHome; the menu-based guides call it at the start of their fourth step, after
    /// the player clicked the copy.
    /// </summary>
    void CloseGuideHome()
    {
        m_PopupBlockArea.DestroyCopyGameObject();

        CRightTopWIndow RightTopWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.WINDOW_ID_RIGHTTOPMENU);
        RightTopWindow.DisableGuide();
    }

    /// <summary>
    /// Cuts the dimmed area around the widget on m_BlockArea and centres the arrow on it. Bounds
    /// are measured in m_BlockArea's local space and written straight into the arrow's
    /// localPosition. A null widget or block area leaves everything unchanged.
    /// </summary>
    void SetPosArrow( UIWidget widget, bool activeBlackScreen)
    {
        if(widget != null)
        {
            if( m_BlockArea != null)
            {
                m_BlockArea.CalcBoxCorners(widget, activeBlackScreen);

                Vector3 center = widget.CalculateBounds(m_BlockArea.transform).center;

                m_GuidArrow.transform.localPosition = center;
            }
        }
    }

    /// <summary>
    /// Same as SetPosArrow, but measured and cut on the popup block area, without placing a copy.
    /// </summary>
    void SetPosArrowFromPopupBlockArea(UIWidget widget, bool activeBlackScreen)
    {
        if (widget != null)
        {
            m_PopupBlockArea.CalcBoxCorners(widget, activeBlackScreen);
            Vector3 center = widget.CalculateBounds(m_PopupBlockArea.transform).center;

            m_GuidArrow.transform.localPosition = center;
        }
    }

    /// <summary>
    /// Also places a copy of the target object on m_BlockArea so the copy, not the original,
    /// receives the click.
    /// </summary>
    void SetPosArrowAndCopyGameObject( GameObject go, UIWidget widget, bool activeBlackScreen)
    {
        if (widget != null)
        {
            if (m_BlockArea != null)
            {
                m_BlockArea.CalcBoxCorners(widget, activeBlackScreen);
                m_BlockArea.SetCopyGameObject(go, widget);

                Vector3 center = widget.CalculateBounds(m_BlockArea.transform).center;

                m_GuidArrow.transform.localPosition = center;
            }
        }
    }

    /// <summary>
    /// Popup-area version of SetPosArrowAndCopyGameObject, used by most window steps.
    /// </summary>
    void SetPosArrowAndCopyGameObjectFromPopup(GameObject go, UIWidget widget, bool activeBlackScreen)
    {
        if (widget != null)
        {
            m_PopupBlockArea.CalcBoxCorners(widget, activeBlackScreen);
            m_PopupBlockArea.SetCopyGameObject(go, widget);

            Vector3 center = widget.CalculateBounds(m_PopupBlockArea.transform).center; ;

            m_GuidArrow.transform.localPosition = center;
        }
    }

    /// <summary>
    /// Returns the overlay copy so callers can bind an item icon or add a click handler; it returns
    /// null when the widget is null.
    /// </summary>
    GameObject SetPosArrowAndCopyGameObjectFromPopupOverlay(GameObject go, UIWidget widget, bool activeBlackScreen)
    {
        GameObject newObject = null;
        if (widget != null)
        {
            m_PopupBlockArea.CalcBoxCorners(widget, activeBlackScreen);
            newObject = m_PopupBlockArea.SetCopyGameObjectOverLay(go);

            Vector3 center = widget.CalculateBounds(m_PopupBlockArea.transform).center; ;

            m_GuidArrow.transform.localPosition = center;
        }

        return newObject;
    }

    /// <summary>
    /// Enables the inventory guide for the guide's item and overlays a copy of its slot. If
    /// enabling fails, RestartStep replays the step. SetPosArrow still runs with whatever
    /// CopyWidget came back and does nothing when it is null.
    /// </summary>
    void SetGuideItem()
    {
        UIWidget CopyWidget;
        GameObject CopyGameObject;

        CInventoryWindow InventoryWindow = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.EWID_INVENTORY);
        if (InventoryWindow.EnableGuide(m_CurStep, m_NextGuideDef.Value.ItemId, this, "OnNextStep", out CopyGameObject, out CopyWidget, out m_BackupInventorySlotButton) == true)
        {
            GameObject newObject = SetPosArrowAndCopyGameObjectFromPopupOverlay(CopyGameObject, CopyWidget, true);
            if (null != newObject)
            { 
		        CItemIcon2D icon = newObject.GetComponentInChildren<CItemIcon2D>();        
		        // The copied icon can arrive without an item, so the matching real item is bound
		        // to it.
		        if (null != icon && icon.m_Item == null)
		        {
                    CItem kCopyItem = null;
			        switch (m_CurStep)
			        {
			        case EGUIDE_STEP.FOURTH_COMPLETE_8:
				        {
                            CEquipItemInfo.CItemInfo equip_item = Global.HERO.EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_RWEAPON];            

                            if (equip_item != null)
                            {
                                kCopyItem = Global.ItemMgr.Find_Equip_DefID(equip_item.Def.Value.Id);
                            }
                            else
                            {
                                kCopyItem = Global.ItemMgr.Find_Inven_ItemEquipType(EITEM_TYPE.ITEM_TYPE_WEAPON);

                                // No weapon anywhere: the method leaves before binding or
                                // positioning the arrow.
                                if (kCopyItem == null)
                                {
                                    Debug.LogWarning("Item == null");
                                    return;
                                }
                                else
                                {
                                    kCopyItem = Global.ItemMgr.Find_Inven_DefID(m_NextGuideDef.Value.ItemId);
                                }
                            }			        			        
				        }
				        break;
			        default:
				        {
                            kCopyItem = Global.ItemMgr.Find_Inven_DefID(m_NextGuideDef.Value.ItemId);					
				        }
				        break;
			        }

			        icon.BindItem(kCopyItem, true);
		        }
            }
        }
        else
        {
            RestartStep();
        }

        SetPosArrow(CopyWidget, true);
    }

    /// <summary>
    /// Returns the item id the inventory should click for. Item-based guides use the guide's
    /// ItemId. Enhancing uses the equipped right-hand weapon, or else the first inventory weapon.
    /// It returns 0 for other types or when no weapon is found.
    /// </summary>
    ushort GetNeedItemId()
    {
        switch ((EGUIDE_TYPE)m_NextGuideDef.Value.Type)
        {
            case EGUIDE_TYPE.ITEM_NORMAL_BACKPACK:
            case EGUIDE_TYPE.ITEM_QUICKSLOT:
            case EGUIDE_TYPE.ITEM_DECOMPOSE:
            case EGUIDE_TYPE.NPCSHOP_CRAFT_TUTORIAL:
                if (m_NextGuideDef != null)
                {
                    return m_NextGuideDef.Value.ItemId;
                }
                else
                {
                    return 0;
                }               
            case EGUIDE_TYPE.ITEM_ENHANCED:
                CEquipItemInfo.CItemInfo equip_item = Global.HERO.EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_RWEAPON];

                if (equip_item != null)
                {
                    return equip_item.Def.Value.Id;
                }
                else
                {
                    CItem con_item = Global.ItemMgr.Find_Inven_ItemEquipType(EITEM_TYPE.ITEM_TYPE_WEAPON);

                    if (con_item == null)
                    {
                        return 0;
                    }

                    return con_item.m_ItemDefID;
                }                
        }

        return 0;
    }

    /// <summary>
    /// Moves one step forward, or repeats the current step when Next is false, then dispatches by
    /// numeric range. For example, value 52 falls in 50–60 and goes to Step_Enhanced. The ranges do
    /// not overlap, so their order does not matter.
    /// </summary>
    void NextStep(bool Next = true)
    {
        int curStep = (int)m_CurStep;
        // RestartStep passes false to replay the current step after a failed window lookup.
        if (Next == true) { curStep++; }        
        m_CurStep = (EGUIDE_STEP)curStep;

        if ((int)m_CurStep >= 21 && (int)m_CurStep <= 28) 
        {
            Step_Equipment();
        }
        else if ((int)m_CurStep >= 29 && (int)m_CurStep <= 36)
        {
            Step_QuickSlot();
        }
        else if ((int)m_CurStep >= 37 && (int)m_CurStep <= 49)
        {
            Step_LearnSkill();
        }
        else if ((int)m_CurStep >= 50 && (int)m_CurStep <= 60)
        {
            Step_Enhanced();
        }
        else if ((int)m_CurStep >= 61 && (int)m_CurStep <= 70)
        {
            Step_Decompose();
        }
        else if ((int)m_CurStep >= 71 && (int)m_CurStep <= 77)
        {
            Step_Wing();
        }
        else if ((int)m_CurStep >= 78 && (int)m_CurStep <= 83)
        {
            Step_Territory();
        }
        else if ((int)m_CurStep >= 84 && (int)m_CurStep <= 90)
        {
            Step_Dungeon();
        }
        else if ((int)m_CurStep >= 91 && (int)m_CurStep <= 97)
        {
            Step_EventDungeon();
        }
        else if ((int)m_CurStep >= 98 && (int)m_CurStep <= 104)
        {
            Step_Astra();
        }
        else if ((int)m_CurStep >= 105 && (int)m_CurStep <= 111)
        {
            Step_Craft();
        }
        else if ((int)m_CurStep >= 17 && (int)m_CurStep <= 20)
        {
            Step_QuestNavigation();
        }
        else if ((int)m_CurStep >= 112 && (int)m_CurStep <= 117)
        {
            Step_TransButton();
        }
        else if ((int)m_CurStep >= 118 && (int)m_CurStep <= 123)
        {
            Step_LinkButton();
        }
        else if ((int)m_CurStep >= 124 && (int)m_CurStep <= 130)
        {
            Step_Monster_Collect(); 
        }
        else if ((int)m_CurStep >= 131 && (int)m_CurStep <= 136)
        {
            Step_Pet();
        }
        else if ((int)m_CurStep >= 137 && (int)m_CurStep <= 143)
        {
            Step_Descent();
        }
        else
        {
            switch (m_CurStep)
            {
                // The first guide type has only these two follow-up steps, handled here instead of
                // in a Step_* method.
                case EGUIDE_STEP.ENHANCE_2:
                    {
                        OpenGuideNPCTalkOpenButton();
                    }
                    break;
                // The first guide finishes with the same completion sequence the other guides use
                // at their last step.
                case EGUIDE_STEP.ENHANCE_3:
                    {
                        SetActiveNPCTalkBase(false);
                        SetActiveBlockArea(false);
                        SetActivePopupBlockArea(false);

                        if (m_NextGuideDef != null)
                        {
                            //체크 Queset
                            StartDectectQuestProcess();
                            CompleteGuide();

                            Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);

                            NextGuide();
                        }
                    }
                    break;
                // An unknown step value only logs, and m_CurStep keeps the incremented value.
                default:
                    {
                        Debug.LogWarning("Out of Rane... " + m_CurStep);
                        return;
                    }
            }
        }                
    }

    /// <summary>
    /// Quest navigation: dialog, then the left quest window's target row, then an automatic click
    /// on the guide's start quest before finishing.
    /// </summary>
    void Step_QuestNavigation()
    {
        switch (m_CurStep)
        {            
            // The first step has no work here; StartGuideProssess already placed the arrow on the
            // open button.
            case EGUIDE_STEP.SIXTEENTH_COMPLETE_1: break;
            case EGUIDE_STEP.SIXTEENTH_COMPLETE_2:
                {
                    OpenGuideNPCTalkOpenButton();

                    // Restores the quest list's scroll position before the next step points at a
                    // row in it.
                    if (m_LeftQuestWindow != null)
                    {
                        m_LeftQuestWindow.RecoveryQuestGridPos();
                    }
                }
                break;
            case EGUIDE_STEP.SIXTEENTH_COMPLETE_3:
                {
                    SetActiveNPCTalkBase(false);

                    SetActiveGuideBtn(false);

                    if( null != m_LeftQuestWindow && m_LeftQuestWindow.IsActive() == true )
                    {
                        SetActiveArrow(true);
                        SetActivePopupBlockArea(true);

                        // A collapsed quest window only gets the arrow on its toggle, without a
                        // copy or callback.
                        if (m_LeftQuestWindow.OnOff == false)
                        {
                            m_GuidArrow.transform.localPosition = m_LeftQuestWindow.GetGuideUIPosOnOff();
                        }
                        else
                        {
                            GameObject go;
                            UIWidget widget;
                            // The returned overlay copy gets OnNextStep added to its click, so
                            // pressing it advances to the final step.
                            if (m_LeftQuestWindow.EnableGuide(m_CurStep, m_NextGuideDef.Value.StartQuestId, this, out go, out widget) == true)
                            {
                                GameObject newObject = SetPosArrowAndCopyGameObjectFromPopupOverlay(go, widget, true);

                                UIButton AccButton = newObject.GetComponent<UIButton>();

                                if (AccButton != null)
                                {
                                    EventDelegate CloseDel = new EventDelegate(this, "OnNextStep");
                                    AccButton.onClick.Add(CloseDel);
                                }
                            }
                            else
                            {
                                RestartStep();
                            }
                        }
                    }
                }
                break;
            case EGUIDE_STEP.SIXTEENTH_COMPLETE_4:
                {
                    if (null != m_LeftQuestWindow && m_LeftQuestWindow.IsActive() == true)
                    {
                        // The quest is clicked on the player's behalf before the guide is recorded
                        // as completed.
                        m_LeftQuestWindow.GuideClickQuest(m_NextGuideDef.Value.StartQuestId);
                    }


                    m_PopupBlockArea.DestroyCopyGameObject();

                    SetActiveBlockArea(false);
                    SetActivePopupBlockArea(false);

                    //체크 Queset
                    StartDectectQuestProcess();
                    CompleteGuide();

                    Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);

                    NextGuide();                    
                }
                break;
        }
    }

    /// <summary>
    /// Equipment guide: dialog, home button, hero menu entry, inventory item, item info button,
    /// hero menu again, then completion. Each step undoes the previous step's hook and copy before
    /// enabling the next.
    /// </summary>
    void Step_Equipment()
    {
        switch (m_CurStep)
        {
            case EGUIDE_STEP.FIRST_COMPLETE_2:
                {
                    OpenGuideNPCTalkOpenButton();
                }
                break;
            case EGUIDE_STEP.FIRST_COMPLETE_3:
                {
                    OpenGuideHome();
                }
                break;
            case EGUIDE_STEP.FIRST_COMPLETE_4:
                {
                    // The home copy must be removed before the hero menu copy is placed on the
                    // same popup block area.
                    CloseGuideHome();

                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

                    // Without an open hero menu window, this step places nothing and the guide
                    // waits here.
                    if (HeroMeneWindow != null)
                    {
                        SetActiveArrow(true);
                        SetActivePopupBlockArea(true);

                        GameObject CopyGameObject;
                        UIWidget CopyWidget;
                        if (HeroMeneWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget) == true)
                        {
                            SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                        }
                        else
                        {
                            RestartStep();
                        }
                    }                   
                }                
                break;
            case EGUIDE_STEP.FIRST_COMPLETE_5:
                {
                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                    if (HeroMeneWindow != null)
                    {
                        HeroMeneWindow.DisableGuide(m_CurStep);
                    }                    

                    m_PopupBlockArea.DestroyCopyGameObject();                    

                    // The inventory slot copy and its callback come from SetGuideItem.
                    SetGuideItem();                    
                }                
                break;
            case EGUIDE_STEP.FIRST_COMPLETE_6:
                {
                    CInventoryWindow InventoryWindow = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.EWID_INVENTORY);
                    // Hands the saved slot button back, then clicks the guide item for the player
                    // so the item info window opens.
                    InventoryWindow.DisableGuide(m_CurStep, ref m_BackupInventorySlotButton);
                    InventoryWindow.GuideClickItem(m_NextGuideDef.Value.ItemId);

                    m_PopupBlockArea.DestroyCopyGameObject();

                    CItemInfoWindow ItemInfoWindow = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.WINDOW_ITEM_INFO);

                    UIWidget CopyWidget;
                    ItemInfoWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyWidget);

                    // The info window's target is pointed at without dimming (false).
                    SetPosArrowFromPopupBlockArea(CopyWidget, false);
                }
                break;
            case EGUIDE_STEP.FIRST_COMPLETE_7:
                {                    
                    CItemInfoWindow ItemInfoWindow = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.WINDOW_ITEM_INFO);
                    ItemInfoWindow.DisableGuide();

                    m_PopupBlockArea.DestroyCopyGameObject();

                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

                    UIWidget CopyWidget;
                    GameObject CopyGameObject;

                    if (HeroMeneWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget) == true)
                    {
                        // The copy goes on the popup block area, then m_BlockArea's cut-out is
                        // recomputed around the same widget.
                        SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, false);

                        SetPosArrow(CopyWidget, false);
                    }
                    else
                    {
                        RestartStep();
                    }
                }
                break;
            case EGUIDE_STEP.FIRST_COMPLETE_8:
                {
                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                    if (HeroMeneWindow != null)
                    {
                        HeroMeneWindow.DisableGuide(m_CurStep);
                    }
                    
                    // Final teardown of this guide type; completion is saved before NextGuide
                    // replaces m_NextGuideDef.
                    SetActiveBlockArea(false);
                    SetActiveBlockAreaAll(false);
                    SetActivePopupBlockArea(false);
                    m_PopupBlockArea.DestroyCopyGameObject();

                    StartDectectQuestProcess();
                    CompleteGuide();

                    Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);

                    NextGuide();
                }
                break;
        }        
    }

    /// <summary>
    /// Quick-slot guide: the same step sequence as the equipment guide, but it also enables
    /// m_BlockArea when the hero menu target appears.
    /// </summary>
    void Step_QuickSlot()
    {
        switch (m_CurStep)
        {
            case EGUIDE_STEP.SECOND_COMPLETE_2:
                {
                    OpenGuideNPCTalkOpenButton();
                }
                break;
            case EGUIDE_STEP.SECOND_COMPLETE_3:
                {
                    OpenGuideHome();
                }
                break;
            case EGUIDE_STEP.SECOND_COMPLETE_4:
                {
                    CloseGuideHome();

                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

                    if (HeroMeneWindow != null)
                    {
                        SetActiveArrow(true);

                        SetActiveBlockArea(true);
                        SetActivePopupBlockArea(true);

                        GameObject CopyGameObject;
                        UIWidget CopyWidget;
                        if (HeroMeneWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget) == true)
                        {
                            SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                        }
                        else
                        {
                            RestartStep();
                        }
                    }
                }
                break;
            case EGUIDE_STEP.SECOND_COMPLETE_5:
                {
                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                    if (HeroMeneWindow != null)
                    {
                        HeroMeneWindow.DisableGuide(m_CurStep);
                    }

                    m_PopupBlockArea.DestroyCopyGameObject();

                    // The item slot copy again comes from SetGuideItem, keyed by the current step.
                    SetGuideItem();
                }
                break;
            case EGUIDE_STEP.SECOND_COMPLETE_6:
                {
                    CInventoryWindow InventoryWindow = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.EWID_INVENTORY);
                    InventoryWindow.DisableGuide(m_CurStep, ref m_BackupInventorySlotButton);
                    InventoryWindow.GuideClickItem(m_NextGuideDef.Value.ItemId);

                    m_PopupBlockArea.DestroyCopyGameObject();

                    CItemInfoWindow ItemInfoWindow = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.WINDOW_ITEM_INFO);

                    UIWidget CopyWidget;
                    ItemInfoWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyWidget);

                    SetPosArrowFromPopupBlockArea(CopyWidget, false);
                }
                break;
            case EGUIDE_STEP.SECOND_COMPLETE_7:
                {
                    CItemInfoWindow ItemInfoWindow = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.WINDOW_ITEM_INFO);
                    ItemInfoWindow.DisableGuide();

                    m_PopupBlockArea.DestroyCopyGameObject();

                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

                    UIWidget CopyWidget;
                    GameObject CopyGameObject;

                    if (HeroMeneWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget) == true)
                    {
                        SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, false);

                        SetPosArrow(CopyWidget, false);
                    }
                    else
                    {
                        RestartStep();
                    }                    
                }
                break;
            case EGUIDE_STEP.SECOND_COMPLETE_8:
                {
                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                    if (HeroMeneWindow != null)
                    {
                        HeroMeneWindow.DisableGuide(m_CurStep);
                    }
                    m_PopupBlockArea.DestroyCopyGameObject();

                    // Full blocking was switched on with the dialog, so it is cleared explicitly
                    // before completion.
                    SetActiveBlockAreaAll(false);
                    SetActivePopupBlockArea(false);
                    SetActiveBlockArea(false);

                    StartDectectQuestProcess();
                    CompleteGuide();

                    Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);

                    NextGuide();
                }
                break;
        }
    }

    /// <summary>
    /// Skill-learning guide: after the hero menu it points at the skill learn window. Optional
    /// steps are skipped when three or more type-0 skills are already learned.
    /// </summary>
    void Step_LearnSkill()
    {       
        switch (m_CurStep)
        {
            case EGUIDE_STEP.THIRD_COMPLETE_2:
                {
                    OpenGuideNPCTalkOpenButton();
                }
                break;
            case EGUIDE_STEP.THIRD_COMPLETE_3:
                {
                    OpenGuideHome();
                }
                break;
            case EGUIDE_STEP.THIRD_COMPLETE_4:
                {
                    CloseGuideHome();

                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

                    if (HeroMeneWindow != null)
                    {
                        SetActiveArrow(true);

                        SetActiveBlockArea(true);
                        SetActivePopupBlockArea(true);

                        GameObject CopyGameObject;
                        UIWidget CopyWidget;
                        if (HeroMeneWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget) == true)
                        {
                            SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                        }
                        else
                        {
                            RestartStep();
                        }
                    }
                }
                break;
            case EGUIDE_STEP.THIRD_COMPLETE_5:
                {
                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                    if (HeroMeneWindow != null)
                    {
                        HeroMeneWindow.DisableGuide(m_CurStep);
                    }

                    m_PopupBlockArea.DestroyCopyGameObject();

                    // The popup block area is hidden before deciding whether the learning steps
                    // apply.
                    SetActivePopupBlockArea(false);

                    // When CheckLearnSkill is false, the method jumps to THIRD_COMPLETE_7 and
                    // calls NextStep, landing on THIRD_COMPLETE_8. That step restores the panel
                    // depth, so the current depth is saved first.
                    if (CheckLearnSkill() == true)
                    {
                        SetActiveArrow(true);

                        SetActiveBlockArea(true);
                        SetActivePopupBlockArea(true);

                        CSkilllearnWindow SkilllearnWindow = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.WINDOW_SKILL_LEARN);

                        UIWidget CopyWidget;
                        GameObject CopyGameObject;
                        // This window's EnableGuide returns the widget before the object, the
                        // reverse of the other windows.
                        SkilllearnWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyWidget, out CopyGameObject);

                        SetPosArrowAndCopyGameObjectFromPopupOverlay(CopyGameObject, CopyWidget, true);
                        // The m_BlockArea cut-out is also computed, so both block areas frame the
                        // same target.
                        SetPosArrow(CopyWidget, true);
                    }
                    else
                    {
                        m_OldDepth = GetComponent<UIPanel>().depth;
                        m_CurStep = EGUIDE_STEP.THIRD_COMPLETE_7;
                        NextStep(true);
                    }
                }
                break;
            case EGUIDE_STEP.THIRD_COMPLETE_6:
                {
                    UIWidget CopyWidget;
                    GameObject CopyGameObject;

                    CSkilllearnWindow SkilllearnWindow = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.WINDOW_SKILL_LEARN);

                    m_PopupBlockArea.DestroyCopyGameObject();
                    SkilllearnWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyWidget, out CopyGameObject);

                    SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                }
                break;
            case EGUIDE_STEP.THIRD_COMPLETE_7:
                {
                    m_PopupBlockArea.DestroyCopyGameObject();

                    SetActivePopupBlockArea(false);

                    // The message box is found under the popup root. When it is missing, the step
                    // logs and stops here with no target.
                    CMsgBox MsgBoxWindow = Global.WindowMgr.PopUp_Root.GetComponentInChildren<CMsgBox>();
                    if(MsgBoxWindow == null)
                    {
                        Debug.LogError("msgbox == null");
                        return;
                    }

                    UIWidget Widget;
                    MsgBoxWindow.EnableGuide(m_CurStep, this, "OnNextStep", out Widget);

                    SetPosArrow(Widget, true);

                    UIPanel panel = GetComponent<UIPanel>();
                    m_OldDepth = panel.depth;
                    // Raises this panel one above the message box so the arrow draws over it; for
                    // example, box depth 50 gives 51. THIRD_COMPLETE_8 restores m_OldDepth.
                    panel.depth = MsgBoxWindow.GetComponent<UIPanel>().depth + 1;
                }
                break;
            case EGUIDE_STEP.THIRD_COMPLETE_8:
                {
                    SetActivePopupBlockArea(true);

                    UIPanel panel = GetComponent<UIPanel>();
                    // Restoring the depth saved in the previous step, or in the skip branch of
                    // THIRD_COMPLETE_5.
                    panel.depth = m_OldDepth;

                    UIWidget CopyWidget;
                    GameObject CopyGameObject;

                    CSkilllearnWindow SkilllearnWindow = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.WINDOW_SKILL_LEARN);

                    SkilllearnWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyWidget, out CopyGameObject);

                    SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                }
                break;
            case EGUIDE_STEP.THIRD_COMPLETE_9:
                {
                    m_PopupBlockArea.DestroyCopyGameObject();

                    UIWidget CopyWidget;
                    GameObject CopyGameObject;

                    CSkilllearnWindow SkilllearnWindow = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.WINDOW_SKILL_LEARN);

                    SkilllearnWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyWidget, out CopyGameObject);

                    // Uses the overlay copy here; most other steps use
                    // SetPosArrowAndCopyGameObjectFromPopup.
                    SetPosArrowAndCopyGameObjectFromPopupOverlay(CopyGameObject, CopyWidget, true);                    
                }
                break;
            // Two consecutive steps are handled identically, with the window deciding the target
            // from m_CurStep.
            case EGUIDE_STEP.THIRD_COMPLETE_10:
            case EGUIDE_STEP.THIRD_COMPLETE_11:
                {
                    m_PopupBlockArea.DestroyCopyGameObject();                    

                    UIWidget CopyWidget;
                    GameObject CopyGameObject;

                    CSkilllearnWindow SkilllearnWindow = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.WINDOW_SKILL_LEARN);

                    SkilllearnWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyWidget, out CopyGameObject);

                    SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                }
                break;
            case EGUIDE_STEP.THIRD_COMPLETE_12:
                {
                    m_PopupBlockArea.DestroyCopyGameObject();

                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                    UIWidget CopyWidget;
                    GameObject CopyGameObject;
                    if (HeroMeneWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget) == true)
                    {
                        SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                    }
                    else
                    {
                        RestartStep();
                    }
                }
                break;
            // Closing step of the skill guide, followed by the shared completion sequence.
            case EGUIDE_STEP.THIRD_COMPLETE_13:
                {
                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                    if (HeroMeneWindow != null)
                    {
                        HeroMeneWindow.DisableGuide(m_CurStep);
                    }
                    
                    m_PopupBlockArea.DestroyCopyGameObject();                    

                    SetActiveBlockArea(false);
                    SetActivePopupBlockArea(false);

                    StartDectectQuestProcess();
                    CompleteGuide();

                    Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);

                    NextGuide();
                }
                break;
        }
    }

    /// <summary>
    /// Enhance guide: the hero menu leads into the inventory. Two steps check and advance by
    /// themselves, then the weapon slot, the workshop's enhance target and the hero menu follow.
    /// </summary>
    void Step_Enhanced()
    {
        switch (m_CurStep)
        {
            case EGUIDE_STEP.FOURTH_COMPLETE_2:
                {
                    OpenGuideNPCTalkOpenButton();
                }
                break;
            case EGUIDE_STEP.FOURTH_COMPLETE_3:
                {
                    OpenGuideHome();
                }
                break;
            case EGUIDE_STEP.FOURTH_COMPLETE_4:
                {
                    CloseGuideHome();
                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

                    if (HeroMeneWindow != null)
                    {
                        SetActiveArrow(true);

                        SetActiveBlockArea(true);
                        SetActivePopupBlockArea(true);

                        GameObject CopyGameObject;
                        UIWidget CopyWidget;
                        if (HeroMeneWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget) == true)
                        {
                            SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                        }
                        else
                        {
                            RestartStep();
                        }
                    }
                }
                break;
            case EGUIDE_STEP.FOURTH_COMPLETE_5:
                {
                    // Only the hero menu copy is removed; nothing new is targeted, so a further
                    // OnNextStep call is needed to reach the next step.
                    m_PopupBlockArea.DestroyCopyGameObject();     
                }
                break;
            // Cleans up and advances immediately, so this step never waits for a click.
            case EGUIDE_STEP.FOURTH_COMPLETE_6:
                {
                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                    if (HeroMeneWindow != null)
                    {
                        HeroMeneWindow.DisableGuide(m_CurStep);
                    }                    

                    m_PopupBlockArea.DestroyCopyGameObject();
                    SetActivePopupBlockArea(false);

                    NextStep(true);
                }
                break;
            case EGUIDE_STEP.FOURTH_COMPLETE_7:
                {
                    UIWidget CopyWidget;
                    GameObject CopyGameObject;

                    CInventoryWindow InvenWin = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.EWID_INVENTORY);
                    // Only checks that the inventory guide can be enabled for the guide item, then
                    // advances straight to the weapon step without placing a copy.
                    if (InvenWin.EnableGuide(m_CurStep, m_NextGuideDef.Value.ItemId, this, "OnNextStep", out CopyGameObject, out CopyWidget, out m_BackupInventorySlotButton) == true)
                    {
                        NextStep(true);
                    }
                    else
                    {
                        RestartStep();
                    }
                }
                break;
            case EGUIDE_STEP.FOURTH_COMPLETE_8:
                {
                    m_PopupBlockArea.DestroyCopyGameObject();

                    SetActiveArrow(true);
                    SetActiveBlockArea(true);

                    SetActivePopupBlockArea(true);

                    UIWidget CopyWidget;
                    GameObject CopyGameObject;

                    CItem Temp_item = null;
                    // The weapon to enhance is the equipped right-hand one, or else the first
                    // inventory weapon, the same choice GetNeedItemId makes.
                    CEquipItemInfo.CItemInfo equip_item = Global.HERO.EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_RWEAPON];

                    if (equip_item != null)
                    {
                        Temp_item = Global.ItemMgr.Find_Equip_DefID(equip_item.Def.Value.Id); 
                    }
                    else
                    {
                        Temp_item = Global.ItemMgr.Find_Inven_ItemEquipType(EITEM_TYPE.ITEM_TYPE_WEAPON);
                    }
                    
                    CInventoryWindow InvenWin = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.EWID_INVENTORY);
                    if (InvenWin.EnableGuide(m_CurStep, Temp_item.ItemDef.Value.Id, this, "OnNextStep", out CopyGameObject, out CopyWidget, out m_BackupInventorySlotButton) == true)
                    {
                        GameObject newObject = SetPosArrowAndCopyGameObjectFromPopupOverlay(CopyGameObject, CopyWidget, true);
                        if (null != newObject)
                        {
                            CItemIcon2D icon = newObject.GetComponentInChildren<CItemIcon2D>();

                            // Binds the weapon only when the copied icon came without an item.
                            if (null != icon && icon.m_Item == null)
                            {
                                icon.BindItem(Temp_item, true);
                            }
                        }
                    }
                    else
                    {
                        RestartStep();
                    }

                    SetPosArrow(CopyWidget, true);
                }
                break;
            case EGUIDE_STEP.FOURTH_COMPLETE_9:
                {
                    CInventoryWindow InvenWin = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.EWID_INVENTORY);
                    InvenWin.DisableGuide(m_CurStep, ref m_BackupInventorySlotButton );
                    // GetNeedItemId returns the weapon's id for this guide type, so the click
                    // opens that weapon's info.
                    InvenWin.GuideClickItem(GetNeedItemId());

                    m_PopupBlockArea.DestroyCopyGameObject();

                    CItemInfoWindow ItemInfoWindow = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.WINDOW_ITEM_INFO);
                    UIWidget CopyWidget;
                    // The info window's guide is enabled without a callback; its widget is
                    // discarded, and the arrow goes to the workshop's target instead.
                    ItemInfoWindow.EnableGuide(m_CurStep, null, null, out CopyWidget);

                    CItemWorkshopWindow ItemWorkshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);

                    CopyWidget = null;
                    GameObject CopyGameObject;
                    ItemWorkshopWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget);

                    SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                    SetPosArrow(CopyWidget, true);
                }                
                break;
            case EGUIDE_STEP.FOURTH_COMPLETE_10:
                {
                    CItemInfoWindow ItemInfoWindow = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.WINDOW_ITEM_INFO);
                    ItemInfoWindow.DisableGuide();

                    m_PopupBlockArea.DestroyCopyGameObject();

                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

                    UIWidget CopyWidget;
                    GameObject CopyGameObject;

                    if (HeroMeneWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget) == true)
                    {
                        SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                        SetPosArrow(CopyWidget, true);
                    }
                    else
                    {
                        RestartStep();
                    }                    
                }
                break;
            // Last enhance step: it hides everything, including the arrow, before the shared
            // completion.
            case EGUIDE_STEP.FOURTH_COMPLETE_11:
                {
                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                    if (HeroMeneWindow != null)
                    {
                        HeroMeneWindow.DisableGuide(m_CurStep);
                    }                    
                    
                    m_PopupBlockArea.DestroyCopyGameObject();
                    SetActiveArrow(false);
                    SetActiveBlockArea(false);
                    SetActivePopupBlockArea(false);

                    StartDectectQuestProcess();
                    CompleteGuide();

                    Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);

                    NextGuide();
                }
                break;
        }
    }

    /// <summary>
    /// Decompose guide: the same opening as the enhance guide. A check step then advances by
    /// itself, followed by the inventory slot, the workshop target and the hero menu.
    /// </summary>
    void Step_Decompose()
    {
        switch (m_CurStep)
        {
            case EGUIDE_STEP.FIFTH_COMPLETE_2:
                {
                    OpenGuideNPCTalkOpenButton();
                }
                break;
            case EGUIDE_STEP.FIFTH_COMPLETE_3:
                {
                    OpenGuideHome();
                }
                break;
            case EGUIDE_STEP.FIFTH_COMPLETE_4:
                {
                    CloseGuideHome();
                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

                    if (HeroMeneWindow != null)
                    {
                        SetActiveArrow(true);

                        SetActiveBlockArea(true);
                        SetActivePopupBlockArea(true);

                        GameObject CopyGameObject;
                        UIWidget CopyWidget;
                        if (HeroMeneWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget) == true)
                        {
                            SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                        }
                        else
                        {
                            RestartStep();
                        }
                    }
                }
                break;
            // Only cleans up the hero menu copy; the next step is reached by another OnNextStep
            // call.
            case EGUIDE_STEP.FIFTH_COMPLETE_5:
                {
                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                    if (HeroMeneWindow != null)
                    {
                        HeroMeneWindow.DisableGuide(m_CurStep);
                    }                    

                    m_PopupBlockArea.DestroyCopyGameObject();
                    SetActivePopupBlockArea(false);
                }
                break;
            case EGUIDE_STEP.FIFTH_COMPLETE_6:
                {
                    UIWidget CopyWidget;
                    GameObject CopyGameObject;

                    CInventoryWindow InvenWin = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.EWID_INVENTORY);
                    // Checks that the inventory guide can be enabled for the guide item, then
                    // advances to the slot step without waiting.
                    if (InvenWin.EnableGuide(m_CurStep, m_NextGuideDef.Value.ItemId, this, "OnNextStep", out CopyGameObject, out CopyWidget, out m_BackupInventorySlotButton) == true)
                    {
                        NextStep(true);
                    }
                    else
                    {
                        RestartStep();
                    }
                }
                break;
            case EGUIDE_STEP.FIFTH_COMPLETE_7:
                {
                    m_PopupBlockArea.DestroyCopyGameObject();

                    SetActiveArrow(true);
                    SetActiveBlockArea(true);

                    SetActivePopupBlockArea(true);
                    
                    // SetGuideItem places the slot copy and binds the guide item when the copied
                    // icon has none.
                    SetGuideItem();
                }
                break;
            case EGUIDE_STEP.FIFTH_COMPLETE_8:
                {
                    CInventoryWindow InvenWin = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.EWID_INVENTORY);
                    InvenWin.DisableGuide(m_CurStep, ref m_BackupInventorySlotButton );
                    // For this guide type GetNeedItemId returns the guide's ItemId.
                    InvenWin.GuideClickItem(GetNeedItemId());


                    CItemInfoWindow ItemInfoWindow = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.WINDOW_ITEM_INFO);
                    UIWidget CopyWidget;
                    ItemInfoWindow.EnableGuide(m_CurStep, null, null, out CopyWidget);

                    CItemWorkshopWindow ItemWorkshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);

                    CopyWidget = null;
                    GameObject CopyGameObject;
                    ItemWorkshopWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget);

                    SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                    SetPosArrow(CopyWidget, true);
                }
                break;
            case EGUIDE_STEP.FIFTH_COMPLETE_9:
                {
                    CItemInfoWindow ItemInfoWindow = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.WINDOW_ITEM_INFO);
                    ItemInfoWindow.DisableGuide();

                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                    UIWidget CopyWidget;
                    GameObject CopyGameObject;

                    if (HeroMeneWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget) == true)
                    {
                        SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                        SetPosArrow(CopyWidget, true);                        
                    }
                    else
                    {
                        RestartStep();
                    }
                }
                break;
            case EGUIDE_STEP.FIFTH_COMPLETE_10:
                {
                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                    if (HeroMeneWindow != null)
                    {
                        HeroMeneWindow.DisableGuide(m_CurStep);
                    }

                    SetActiveArrow(false);
                    SetActiveBlockArea(false);
                    SetActivePopupBlockArea(false);

                    m_PopupBlockArea.DestroyCopyGameObject();

                    StartDectectQuestProcess();
                    CompleteGuide();

                    Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);

                    NextGuide();
                }
                break;
        }
    }

    /// <summary>
    /// Wing guide: hero menu target, a second dialog text, the wing window's target, then
    /// completion with the window hidden.
    /// </summary>
    void Step_Wing()
    {
        switch (m_CurStep)
        {
            case EGUIDE_STEP.UITUTORIAL_2:
                {
                    OpenGuideNPCTalkOpenButton();
                }
                break;
            case EGUIDE_STEP.UITUTORIAL_3:
                {
                    OpenGuideHome();
                }
                break;
            case EGUIDE_STEP.UITUTORIAL_4:
                {
                    CloseGuideHome();

                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(  EWINDOW_ID.WINDOW_HERO_MENU );

                    if (HeroMeneWindow != null)
                    {
                        SetActiveArrow(true);

                        SetActiveBlockArea(true);
                        SetActivePopupBlockArea(true);

                        GameObject CopyGameObject;
                        UIWidget CopyWidget;
                        if (HeroMeneWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget) == true)
                        {
                            SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                        }
                        else
                        {
                            RestartStep();
                        }
                    }
                }
                break;
            case EGUIDE_STEP.UITUTORIAL_5:
                {
                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                    HeroMeneWindow.DisableGuide(m_CurStep);

                    m_PopupBlockArea.DestroyCopyGameObject();

                    // The dialog was closed by OpenGuideHome, so this opens it again with the
                    // guide's second text chain. Its last Next click leads to the wing window
                    // step.
                    SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
                    SetPosArrow(EARROW_TYPE.ARROW_MAIN_NPC);
                }
                break;
            case EGUIDE_STEP.UITUTORIAL_6:
                {
                    SetActiveNPCTalkBase(false);

                    // Without an open wing window, no target is placed and the guide waits here.
                    CWingWindow WingWindow = Global.WindowMgr.GetActiveWindow<CWingWindow>(  EWINDOW_ID.WINDOW_WING );
                    if (WingWindow != null)
                    {
                        UIWidget CopyWidget;
                        GameObject CopyGameObject;
                        WingWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget);
                        SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                    }
                }
                break;
            case EGUIDE_STEP.UITUTORIAL_7:
                {
                    CWingWindow WingWindow = Global.WindowMgr.GetActiveWindow<CWingWindow>(EWINDOW_ID.WINDOW_WING);
                    if (WingWindow != null)
                    {
                        WingWindow.DisableGuide(m_CurStep);
                    }

                    m_PopupBlockArea.DestroyCopyGameObject();

                    SetActiveBlockArea(false);
                    SetActivePopupBlockArea(false);

                    StartDectectQuestProcess();
                    CompleteGuide();

                    Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);

                    NextGuide();

                    // Runs after CompleteGuide cleared m_IsActiveGuide, so the root is actually
                    // hidden. Because NextGuide set m_CurStep to NONE, this also sets the
                    // quest-arrow state to DETECT_CLOSED.
                    SetActiveWindow(false);
                }
                break;
        }
    }

    /// <summary>
    /// Territory guide: hero menu target, then a second dialog text whose last page completes the
    /// guide.
    /// </summary>
    void Step_Territory()
    {
        switch (m_CurStep)
        {
            case EGUIDE_STEP.SIXTH_COMPLETE_2:
                {
                    OpenGuideNPCTalkOpenButton();
                }
                break;
            case EGUIDE_STEP.SIXTH_COMPLETE_3:
                {
                    OpenGuideHome();
                }
                break;
            case EGUIDE_STEP.SIXTH_COMPLETE_4:
                {
                    CloseGuideHome();

                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

                    if (HeroMeneWindow != null)
                    {
                        SetActiveArrow(true);

                        SetActiveBlockArea(true);
                        SetActivePopupBlockArea(true);

                        GameObject CopyGameObject;
                        UIWidget CopyWidget;
                        if (HeroMeneWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget) == true)
                        {
                            SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                        }
                        else
                        {
                            RestartStep();
                        }
                    }
                }                
                break;
            case EGUIDE_STEP.SIXTH_COMPLETE_5:
                {
                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

                    if( null != HeroMeneWindow )
                    {
                        HeroMeneWindow.DisableGuide(m_CurStep);
                    }                   
                    
                    m_PopupBlockArea.DestroyCopyGameObject();

                    SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
                    SetPosArrow(EARROW_TYPE.ARROW_MAIN_NPC);
                }
                break;
            case EGUIDE_STEP.SIXTH_COMPLETE_6:
                {
                    SetActiveNPCTalkBase(false);


                    // Popup box settings are cleared before the popup block area is hidden.
                    m_PopupBlockArea.ClearCalcInBoxSetting();

                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
                    if (HeroMeneWindow != null)
                    {
                        HeroMeneWindow.DisableGuide(m_CurStep);
                    }
                    
                    SetActiveArrow(false);
                    SetActiveBlockArea(false);
                    SetActivePopupBlockArea(false);

                    StartDectectQuestProcess();
                    CompleteGuide();

                    Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);
                    
                    NextGuide();

                    SetActiveWindow(false);
                }
                break;
        }
    }

    /// <summary>
    /// Dungeon guide: hero menu target, second dialog text, the dungeon enter window's target, then
    /// completion.
    /// </summary>
    void Step_Dungeon()
    {
        switch (m_CurStep)
        {
            case EGUIDE_STEP.SEVENTH_COMPLETE_2:
                {
                    OpenGuideNPCTalkOpenButton();
                }
                break;
            case EGUIDE_STEP.SEVENTH_COMPLETE_3:
                {
                    OpenGuideHome();
                }
                break;
            case EGUIDE_STEP.SEVENTH_COMPLETE_4:
                {
                    CloseGuideHome();

                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

                    if (HeroMeneWindow != null)
                    {
                        SetActiveArrow(true);

                        SetActiveBlockArea(true);
                        SetActivePopupBlockArea(true);

                        GameObject CopyGameObject;
                        UIWidget CopyWidget;
                        if (HeroMeneWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget) == true)
                        {
                            SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                        }
                        else
                        {
                            RestartStep();
                        }
                    }
                }
                break;
            case EGUIDE_STEP.SEVENTH_COMPLETE_5:
                {
                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

                    HeroMeneWindow.DisableGuide(m_CurStep);
                    
                    m_PopupBlockArea.DestroyCopyGameObject();

                    SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
                    SetPosArrow(EARROW_TYPE.ARROW_MAIN_NPC);
                }
                break;
            case EGUIDE_STEP.SEVENTH_COMPLETE_6:
                {
                    SetActiveNPCTalkBase(false);

                    // A missing dungeon enter window leaves this step without a target.
                    CDungeonEnterWindow DungeonEnterWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.WINDOW_DUNGEON_ENTER);
                    if (DungeonEnterWindow != null)
                    {
                        UIWidget CopyWidget;
                        GameObject CopyGameObject;
                        DungeonEnterWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget);
                        SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                    }
                }
                break;
            case EGUIDE_STEP.SEVENTH_COMPLETE_7:
                {
                    m_PopupBlockArea.DestroyCopyGameObject();

                    CDungeonEnterWindow DungeonEnterWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.WINDOW_DUNGEON_ENTER);
                    if (DungeonEnterWindow != null)
                    {
                        DungeonEnterWindow.DisableGuide(m_CurStep);
                    }
                    
                    SetActiveArrow(false);
                    SetActiveBlockArea(false);
                    SetActivePopupBlockArea(false);

                    StartDectectQuestProcess();
                    CompleteGuide();

                    Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);

                    NextGuide();

                    SetActiveWindow(false);
                }
                break;
        }
    }

    /// <summary>
    /// Event dungeon guide: after the second dialog text it advances straight to completion, with
    /// no window target.
    /// </summary>
    void Step_EventDungeon()
    {
        switch (m_CurStep)
        {
            case EGUIDE_STEP.EIGHTH_COMPLETE_2:
                {
                    OpenGuideNPCTalkOpenButton();
                }
                break;
            case EGUIDE_STEP.EIGHTH_COMPLETE_3:
                {
                    OpenGuideHome();
                }
                break;
            case EGUIDE_STEP.EIGHTH_COMPLETE_4:
                {
                    CloseGuideHome();

                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

                    if (HeroMeneWindow != null)
                    {
                        SetActiveArrow(true);

                        SetActiveBlockArea(true);
                        SetActivePopupBlockArea(true);                        

                        GameObject CopyGameObject;
                        UIWidget CopyWidget;
                        if (HeroMeneWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget) == true)
                        {
                            SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                        }
                        else
                        {
                            RestartStep();
                        }
                    }
                }
                break;
            case EGUIDE_STEP.EIGHTH_COMPLETE_5:
                {
                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

                    HeroMeneWindow.DisableGuide(m_CurStep);

                    m_PopupBlockArea.DestroyCopyGameObject();

                    SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
                    SetPosArrow(EARROW_TYPE.ARROW_MAIN_NPC);
                }
                break;
            case EGUIDE_STEP.EIGHTH_COMPLETE_6:
                {
                    SetActiveNPCTalkBase(false);
                    
                    // Closes the dialog and advances at once, so the final step runs on the same
                    // click.
                    NextStep(true);
                }
                break;
            case EGUIDE_STEP.EIGHTH_COMPLETE_7:
                {
                    SetActiveArrow(false);
                    SetActiveBlockArea(false);
                    SetActivePopupBlockArea(false);

                    StartDectectQuestProcess();
                    CompleteGuide();

                    Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);

                    NextGuide();

                    SetActiveWindow(false);
                }
                break;
        }
    }

    /// <summary>
    /// Astra guide: hero menu target, second dialog text, the Astra window's target, then
    /// completion.
    /// </summary>
    void Step_Astra()
    {
        switch (m_CurStep)
        {
            case EGUIDE_STEP.NINTH_COMPLETE_2:
                {
                    OpenGuideNPCTalkOpenButton();
                }
                break;
            case EGUIDE_STEP.NINTH_COMPLETE_3:
                {
                    OpenGuideHome();
                }
                break;
            case EGUIDE_STEP.NINTH_COMPLETE_4:
                {
                    CloseGuideHome();

                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

                    if (HeroMeneWindow != null)
                    {
                        SetActiveArrow(true);

                        SetActiveBlockArea(true);
                        SetActivePopupBlockArea(true);

                        GameObject CopyGameObject;
                        UIWidget CopyWidget;
                        if (HeroMeneWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget) == true)
                        {
                            SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                        }
                        else
                        {
                            RestartStep();
                        }
                    }
                }
                break;
            case EGUIDE_STEP.NINTH_COMPLETE_5:
                {
                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

                    HeroMeneWindow.DisableGuide(m_CurStep);

                    m_PopupBlockArea.DestroyCopyGameObject();

                    SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
                    SetPosArrow(EARROW_TYPE.ARROW_MAIN_NPC);
                }
                break;
            case EGUIDE_STEP.NINTH_COMPLETE_6:
                {
                    SetActiveNPCTalkBase(false);

                    CAstraWindow AstraWindow = Global.WindowMgr.GetActiveWindow<CAstraWindow>(  EWINDOW_ID.WINDOW_ASTRA );
                    if (AstraWindow != null)
                    {
                        UIWidget CopyWidget;
                        GameObject CopyGameObject;
                        AstraWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget);
                        SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                    }
                }
                break;
            case EGUIDE_STEP.NINTH_COMPLETE_7:
                {
                    m_PopupBlockArea.DestroyCopyGameObject();

                    CAstraWindow AstraWindow = Global.WindowMgr.GetActiveWindow<CAstraWindow>(  EWINDOW_ID.WINDOW_ASTRA );
                    if (AstraWindow != null)
                    {
                        AstraWindow.DisableGuide(m_CurStep);
                    }
                    
                    SetActiveArrow(false);
                    SetActiveBlockArea(false);
                    SetActivePopupBlockArea(false);

                    StartDectectQuestProcess();
                    CompleteGuide();

                    Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);

                    NextGuide();

                    SetActiveWindow(false);
                }
                break;
        }
    }

    /// <summary>
    /// Craft guide: hero menu target, second dialog text, the item workshop's target, then
    /// completion.
    /// </summary>
    void Step_Craft()
    {
        switch (m_CurStep)
        {
            case EGUIDE_STEP.TENTH_COMPLETE_2:
                {
                    OpenGuideNPCTalkOpenButton();
                }
                break;
            case EGUIDE_STEP.TENTH_COMPLETE_3:
                {
                    OpenGuideHome();
                }
                break;
            case EGUIDE_STEP.TENTH_COMPLETE_4:
                {
                    CloseGuideHome();

                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

                    if (HeroMeneWindow != null)
                    {
                        SetActiveArrow(true);

                        SetActiveBlockArea(true);
                        SetActivePopupBlockArea(true);

                        GameObject CopyGameObject;
                        UIWidget CopyWidget;
                        if (HeroMeneWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget) == true)
                        {
                            SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                        }
                        else
                        {
                            RestartStep();
                        }
                    }
                }
                break;
            case EGUIDE_STEP.TENTH_COMPLETE_5:
                {
                    CHeroMenuWindow HeroMeneWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

                    HeroMeneWindow.DisableGuide(m_CurStep);

                    m_PopupBlockArea.DestroyCopyGameObject();

                    SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
                    SetPosArrow(EARROW_TYPE.ARROW_MAIN_NPC);
                }
                break;
            case EGUIDE_STEP.TENTH_COMPLETE_6:
                {
                    SetActiveNPCTalkBase(false);

                    CItemWorkshopWindow ItemWorkshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(  EWINDOW_ID.WINDOW_ITEM_WORK_SHOP );
                    if (ItemWorkshopWindow != null)
                    {
                        UIWidget CopyWidget;
                        GameObject CopyGameObject;
                        ItemWorkshopWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget);
                        SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                    }
                }
                break;
            case EGUIDE_STEP.TENTH_COMPLETE_7:
                {
                    m_PopupBlockArea.DestroyCopyGameObject();

                    CItemWorkshopWindow ItemWorkshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(  EWINDOW_ID.WINDOW_ITEM_WORK_SHOP );
                    if (ItemWorkshopWindow != null)
                    {
                        ItemWorkshopWindow.DisableGuide(m_CurStep);
                    }
                    
                    SetActiveArrow(false);
                    SetActiveBlockArea(false);
                    SetActivePopupBlockArea(false);

                    StartDectectQuestProcess();
                    CompleteGuide();

                    Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);

                    NextGuide();

                    SetActiveWindow(false);
                }
                break;
        }
    }

    /// <summary>
    /// Trans button guide: the target is on the bottom window, reached directly after the dialog
    /// without the home button.
    /// </summary>
    void Step_TransButton()
    {
        switch (m_CurStep)
        {
            case EGUIDE_STEP.ELEVENTH_COMPLETE_1:
                break;
            case EGUIDE_STEP.ELEVENTH_COMPLETE_2:
                {
                    OpenGuideNPCTalkOpenButton();
                }
                break;
            case EGUIDE_STEP.ELEVENTH_COMPLETE_3:
                {
                    SetActiveNPCTalkBase(false);
                    SetActiveGuideBtn(false);

                    CBottomWindow BottomWindow = Global.WindowMgr.GetActiveWindow<CBottomWindow>( EWINDOW_ID.WINDOW_BOTTOM );
                    // With the bottom window missing or inactive, nothing is targeted and the step
                    // waits.
                    if( null != BottomWindow && BottomWindow.IsActive() == true)
                    {
                        SetActiveArrow( true );
                        SetActivePopupBlockArea(true);

                        UIWidget CopyWidget;
                        GameObject CopyGameObject;
                        if( BottomWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget) == true )
                        {
                            SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                        }
                        else
                        {
                            RestartStep();
                        }
                    }
                }
                break;
            case EGUIDE_STEP.ELEVENTH_COMPLETE_4:
                {
                    CBottomWindow BottomWindow = Global.WindowMgr.GetActiveWindow<CBottomWindow>( EWINDOW_ID.WINDOW_BOTTOM );
                    BottomWindow.DisableGuide(m_CurStep);
                    
                    m_PopupBlockArea.DestroyCopyGameObject();

                    // The dialog was closed in the previous step, so the second text chain opens
                    // freshly here.
                    SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
                    SetPosArrow(EARROW_TYPE.ARROW_MAIN_NPC);
                    
                }
                break;
            // Closes the dialog and moves straight on to completion.
            case EGUIDE_STEP.ELEVENTH_COMPLETE_5:
                {
                    SetActiveNPCTalkBase(false);

                    NextStep(true);
                }
                break;
            case EGUIDE_STEP.ELEVENTH_COMPLETE_6:
                {
                    SetActiveArrow(false);
                    SetActiveBlockArea(false);
                    SetActivePopupBlockArea(false);

                    StartDectectQuestProcess();
                    CompleteGuide();

                    Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);

                    NextGuide();

                    SetActiveWindow(false);
                }
                break;
        }
    }

    /// <summary>
    /// Link button guide: the target is on the hero state window, reached directly after the
    /// dialog.
    /// </summary>
    void Step_LinkButton()
    {
        switch (m_CurStep)
        {
            case EGUIDE_STEP.TWELFTH_COMPLETE_1:
                break;
            case EGUIDE_STEP.TWELFTH_COMPLETE_2:
                {
                    OpenGuideNPCTalkOpenButton();
                }
                break;
            case EGUIDE_STEP.TWELFTH_COMPLETE_3:
                {
                    SetActiveNPCTalkBase(false);
                    SetActiveGuideBtn(false);

                    CHeroStateWindow HeroStateWindow = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>( EWINDOW_ID.WINDOW_HERO_STATE );

                    if (null != HeroStateWindow)
                    {
                        // An inactive hero state window triggers RestartStep, which retries this
                        // step every 0.1 seconds until it is active; a missing window places
                        // nothing.
                        if( HeroStateWindow.IsActive() == true)
                        {
                            SetActiveArrow( true );
                            SetActivePopupBlockArea(true);

                            UIWidget CopyWidget;
                            GameObject CopyGameObject;
                            if( HeroStateWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget) == true )
                            {
                                SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                            }
                            else
                            {
                                RestartStep();
                            }
                        }
                        else
                        {
                            RestartStep();
                        }
                    }
                }
                break;
            case EGUIDE_STEP.TWELFTH_COMPLETE_4:
                {
                    CHeroStateWindow HeroStateWindow = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>( EWINDOW_ID.WINDOW_HERO_STATE );
                    HeroStateWindow.DisableGuide(m_CurStep);
                    
                    m_PopupBlockArea.DestroyCopyGameObject();

                    SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
                    SetPosArrow(EARROW_TYPE.ARROW_MAIN_NPC);                    
                }
                break;
            // Closes the dialog and goes straight to completion.
            case EGUIDE_STEP.TWELFTH_COMPLETE_5:
                {
                    SetActiveNPCTalkBase(false);

                    NextStep(true);
                }
                break;
            case EGUIDE_STEP.TWELFTH_COMPLETE_6:
                {
                    SetActiveArrow(false);
                    SetActiveBlockArea(false);
                    SetActivePopupBlockArea(false);

                    StartDectectQuestProcess();
                    CompleteGuide();

                    Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);

                    NextGuide();

                    SetActiveWindow(false);
                }
                break;
        }
    }

    /// <summary>
    /// Monster collection guide: hero menu target, second dialog text, the collection window's
    /// target, then completion.
    /// </summary>
    void Step_Monster_Collect()
    {
        switch (m_CurStep)
        {
            case EGUIDE_STEP.THIRTEENTH_COMPLETE_2:
                {
                    OpenGuideNPCTalkOpenButton();
                }
                break;
            case EGUIDE_STEP.THIRTEENTH_COMPLETE_3:
                {
                    OpenGuideHome();
                }
                break;
            case EGUIDE_STEP.THIRTEENTH_COMPLETE_4:
                {
                    CloseGuideHome();

                    CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

                    if (HeroMenuWindow != null)
                    {
                        SetActiveArrow(true);

                        SetActiveBlockArea(true);
                        SetActivePopupBlockArea(true);

                        GameObject CopyGameObject;
                        UIWidget CopyWidget;
                        if (HeroMenuWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget) == true)
                        {
                            SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                        }
                        else
                        {
                            RestartStep();
                        }
                    }
                }
                break;
            case EGUIDE_STEP.THIRTEENTH_COMPLETE_5:
                {
                    CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

                    HeroMenuWindow.DisableGuide(m_CurStep);

                    m_PopupBlockArea.DestroyCopyGameObject();

                    SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
                    SetPosArrow(EARROW_TYPE.ARROW_MAIN_NPC);
                }
                break;
            case EGUIDE_STEP.THIRTEENTH_COMPLETE_6:
                {
                    SetActiveNPCTalkBase(false);

                    CMonsterCollectWindow MonsterCollectWindow = Global.WindowMgr.GetActiveWindow<CMonsterCollectWindow>(EWINDOW_ID.WINDOW_MONSTER_COLLECT);
                    if (MonsterCollectWindow != null)
                    {
                        UIWidget CopyWidget;
                        GameObject CopyGameObject;
                        MonsterCollectWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget);
                        SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                    }
                }
                break;
            case EGUIDE_STEP.THIRTEENTH_COMPLETE_7:
                {
                    m_PopupBlockArea.DestroyCopyGameObject();

                    CMonsterCollectWindow MonsterCollectWindow = Global.WindowMgr.GetActiveWindow<CMonsterCollectWindow>(EWINDOW_ID.WINDOW_MONSTER_COLLECT);

                    if (null != MonsterCollectWindow)
                    {
                        MonsterCollectWindow.DisableGuide(m_CurStep);
                    }

                    SetActiveArrow(false);
                    SetActiveBlockArea(false);
                    SetActivePopupBlockArea(false);

                    StartDectectQuestProcess();
                    CompleteGuide();

                    Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);

                    NextGuide();

                    SetActiveWindow(false);
                }
                break;
        }
    }

    /// <summary>
    /// Pet guide: hero menu target, then a second dialog text whose last page completes the guide.
    /// </summary>
    void Step_Pet()
    {
        switch (m_CurStep)
        {
            case EGUIDE_STEP.FOURTEENTH_COMPLETE_2:
                {
                    OpenGuideNPCTalkOpenButton();
                }
                break;
            case EGUIDE_STEP.FOURTEENTH_COMPLETE_3:
                {
                    OpenGuideHome();
                }
                break;
            case EGUIDE_STEP.FOURTEENTH_COMPLETE_4:
                {
                    CloseGuideHome();

                    CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

                    if (HeroMenuWindow != null)
                    {
                        SetActiveArrow(true);

                        SetActiveBlockArea(true);
                        SetActivePopupBlockArea(true);

                        GameObject CopyGameObject;
                        UIWidget CopyWidget;
                        if (HeroMenuWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget) == true)
                        {
                            SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                        }
                        else
                        {
                            RestartStep();
                        }
                    }
                }
                break;
            case EGUIDE_STEP.FOURTEENTH_COMPLETE_5:
                {
                    CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

                    HeroMenuWindow.DisableGuide(m_CurStep);
                    
                    m_PopupBlockArea.DestroyCopyGameObject();

                    SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
                    SetPosArrow(EARROW_TYPE.ARROW_MAIN_NPC);
                }
                break;
            case EGUIDE_STEP.FOURTEENTH_COMPLETE_6:
                {
                    SetActiveNPCTalkBase(false);

                    m_PopupBlockArea.DestroyCopyGameObject();

                    SetActiveArrow(false);
                    SetActiveBlockArea(false);
                    SetActivePopupBlockArea(false);

                    StartDectectQuestProcess();
                    CompleteGuide();

                    Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);

                    NextGuide();

                    SetActiveWindow(false);
                }
                break;
        }
    }

    /// <summary>
    /// Descent guide: hero menu target, second dialog text, the item workshop's target, then
    /// completion.
    /// </summary>
    void Step_Descent()
    {
        switch (m_CurStep)
        {
            case EGUIDE_STEP.FIFTEENTH_COMPLETE_2:
                {
                    OpenGuideNPCTalkOpenButton();
                }
                break;
            case EGUIDE_STEP.FIFTEENTH_COMPLETE_3:
                {
                    OpenGuideHome();
                }
                break;
            case EGUIDE_STEP.FIFTEENTH_COMPLETE_4:
                {
                    CloseGuideHome();

                    CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

                    if (HeroMenuWindow != null)
                    {
                        SetActiveArrow(true);
                        
                        SetActiveBlockArea(true);
                        SetActivePopupBlockArea(true);
                        
                        GameObject CopyGameObject;
                        UIWidget CopyWidget;
                        if (HeroMenuWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget) == true)
                        {
                            SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                        }
                        else
                        {
                            RestartStep();
                        }
                    }
                }
                break;
            case EGUIDE_STEP.FIFTEENTH_COMPLETE_5:
                {
                    CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

                    HeroMenuWindow.DisableGuide(m_CurStep);
                    
                    m_PopupBlockArea.DestroyCopyGameObject();

                    SetActiveNPCTalk(true, m_NextGuideDef.Value.GameTextId1);
                    SetPosArrow(EARROW_TYPE.ARROW_MAIN_NPC);
                }
                break;
            case EGUIDE_STEP.FIFTEENTH_COMPLETE_6:
                {
                    SetActiveNPCTalkBase(false);

                    CItemWorkshopWindow ItemWorkshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
                    if (ItemWorkshopWindow != null)
                    {
                        UIWidget CopyWidget;
                        GameObject CopyGameObject;
                        ItemWorkshopWindow.EnableGuide(m_CurStep, this, "OnNextStep", out CopyGameObject, out CopyWidget);
                        SetPosArrowAndCopyGameObjectFromPopup(CopyGameObject, CopyWidget, true);
                    }
                }
                break;
            case EGUIDE_STEP.FIFTEENTH_COMPLETE_7:
                {
                    CItemWorkshopWindow ItemWorkshopWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.WINDOW_ITEM_WORK_SHOP);
                    if (ItemWorkshopWindow != null)
                    {
                        ItemWorkshopWindow.DisableGuide(m_CurStep);
                    }

                    m_PopupBlockArea.DestroyCopyGameObject();

                    SetActiveArrow(false);
                    SetActiveBlockArea(false);
                    SetActivePopupBlockArea(false);

                    StartDectectQuestProcess();
                    CompleteGuide();

                    Global.GameMgr.m_GuideData.SaveCompleteGuide(m_NextGuideDef.Value.Id);

                    NextGuide();

                    SetActiveWindow(false);
                }
                break;
        }
    }

    /// <summary>
    /// Toggles the arrow GameObject only when its state differs; the root m_Guid is left alone.
    /// </summary>
    void SetActiveArrow(bool active)
    {
        if( null != m_GuidArrow )
        {
            if( m_GuidArrow.gameObject.activeSelf != active )
            {
                m_GuidArrow.gameObject.SetActive( active );
            }
        }
    }

    /// <summary>
    /// Public overload that shows the arrow exactly when the guide has been started by UpdateState.
    /// </summary>
    public void SetActiveArrow()
	{
		if (null != m_GuidArrow) 
		{
			m_GuidArrow.gameObject.SetActive( m_IsStart );
		}
    }

    /// <summary>
    /// Shows the arrow first; cases without the needed quest or button hide it again or return
    /// early.
    /// </summary>
    void SetPosArrow(EARROW_TYPE type)
    {
        SetActiveArrow(true);

        switch (type)
        {
            case EARROW_TYPE.ARROW_LEFT_QUEST_WINDOW:
                {
                    if (m_CurMainQuest != null)
                    {
                        Vector3 pos = m_LeftQuestWindow.GetGuideUIPos(m_CurMainQuest.m_QuestID, false);
                        // The arrow sits offset by (100, 10) from the quest row position.
                        pos.x += 100.0f;
                        pos.y += 10.0f;
                        m_GuidArrow.transform.localPosition = pos;
                    }
                    else
                    {
                        SetActiveArrow(false);
                    }
                }
                break;
            case EARROW_TYPE.ARROW_RIGHT:
                {
                    // Points at the left quest window's on/off toggle.
                    m_GuidArrow.transform.localPosition = m_LeftQuestWindow.GetGuideUIPosOnOff();
                }
                break;
            case EARROW_TYPE.ARROW_SECOND:
                {
                    if (m_CurWillRecvMainQuest != null)
                    {
                        Vector3 pos = m_LeftQuestWindow.GetGuideUIPos(m_CurWillRecvMainQuest.Value.Id, false);
                        pos.x += 100.0f;
                        pos.y += 10.0f;
                        m_GuidArrow.transform.localPosition = pos;
                    }
                    else
                    {
                        SetActiveArrow(false);
                    }
                }
                break;
            case EARROW_TYPE.ARROW_AGENT_CLICK:
                {
                    if (m_CurMainQuest != null)
                    {
                        // The true argument asks the quest window for the agent-button position,
                        // used without an offset.
                        Vector3 pos = m_LeftQuestWindow.GetGuideUIPos(m_CurMainQuest.m_QuestID, true);                        
                        m_GuidArrow.transform.localPosition = pos;
                    }
                    else
                    {
                        SetActiveArrow(false);
                    }
                }
                break;
            case EARROW_TYPE.ARROW_NPC_WINDOW:
                {
                    // Re-shows the root, since the arrow can be requested here while no guide is
                    // active.
                    SetActiveWindow(true);

                    Vector3 pos = m_NpcWindow.GetGuideUIPos();
                    m_GuidArrow.transform.localPosition = pos;
                }
                break;
            case EARROW_TYPE.ARROW_GUIDE_OPEN_BTN:
                {
                    if (null == m_GuidOpenBtn)
                    {
                        return;
                    }

                    UIWidget UIObject = m_GuidOpenBtn.GetComponent<UIWidget>();

                    if (UIObject != null)
                    {
                        // Bounds are taken in m_BlockArea's space, both block areas are enabled,
                        // and the cut-out frames the open button.
                        Vector3 center = UIObject.CalculateBounds(m_BlockArea.transform).center;
                        m_GuidArrow.transform.localPosition = center;
                        
                        SetActiveBlockArea(true);
                        SetActivePopupBlockArea(true);

                        m_BlockArea.CalcBoxCorners(UIObject, true);

                    }
                }
                break;
            case EARROW_TYPE.ARROW_MAIN_NPC:
                {
                    if (null == m_NextBtn)
                    {
                        return;
                    }

                    UIWidget UIObject = m_NextBtn.GetComponent<UIWidget>() ;

                    if (UIObject != null)
                    {
                        // The arrow sits 50 units right of the Next button's centre.
                        Vector3 center = UIObject.CalculateBounds(m_BlockArea.transform).center;
                        center.x += 50.0f;
                        m_GuidArrow.transform.localPosition = center;
                    }
                }
                break;
        }
    }

    //Btn Event Function
    public void OnHomeBtn()
    {
        // The right-top menu hook is disabled before advancing, so the home copy no longer
        // triggers a step.
        CRightTopWIndow RightTopWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.WINDOW_ID_RIGHTTOPMENU);
        RightTopWindow.DisableGuide();

        NextStep();
    }

    /// <summary>
    /// Callback name passed to every window's EnableGuide; each call advances exactly one step.
    /// </summary>
    public void OnNextStep()
    {
        NextStep();
    }

    /// <summary>
    /// Re-attempts a deferred start. While a blocking popup or pending rest-exp reward remains, it
    /// waits 0.2 seconds. After that it waits in 0.1-second steps while the hero menu window is
    /// open. It then calls StartGuideType with the same save flag, which checks the popups again.
    /// </summary>
    IEnumerator Co_WaitingAttend( bool bSave )
    {
        WaitForSeconds rtn1 = new WaitForSeconds( 0.1f );
        WaitForSeconds rtn2 = new WaitForSeconds( 0.2f );

        while ( true )
        {
            CHeroMenuWindow MenuWin = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);

            // 이벤트 처리 중이다
            if(Global.RestExpMgr.IsWillRecv() ||
               Global.NoticePopupMgr.IsShowSystemNoticePopup() ||
               Global.WindowMgr.IsActiveWindow(EWINDOW_ID.WINDOW_SYSTEM_NOTICE_POPUP) ||
               Global.WindowMgr.IsActiveWindow(EWINDOW_ID.WINDOW_UPDATE_POPUP))
            {
                CheckGuideCircle(true);

                yield return rtn2;
            }
            else
            {
                if( null == MenuWin )
                {
                    CheckGuideCircle(true);
                    StartGuideType( bSave );

                    yield break;
                }

                if(  MenuWin.IsActive() == false )
                {
                    CheckGuideCircle(true);
                    StartGuideType( bSave );

                    yield break;
                }

                CheckGuideCircle(true);

                yield return rtn1;
            }
        }
    }

    /// <summary>
    /// Shows the waiting overlay and replays the current step after 0.1 seconds; a step that keeps
    /// failing repeats this cycle.
    /// </summary>
    void RestartStep()
    {
        Global.WindowMgr.WaitingWindow.Play( true, true, false, null );
        StartCoroutine("Co_StepRestartStep");                
    }

    IEnumerator Co_StepRestartStep()
    {
        yield return new WaitForSeconds(0.1f);

        Global.WindowMgr.WaitingWindow.Stop(0.0f);
        // Replays rather than advances: false keeps m_CurStep unchanged.
        NextStep(false);
    }

    /// <summary>
    /// Skips the call when the block area is gone or already in the requested state.
    /// </summary>
    public void SetActiveBlockArea(bool active)
    {
        if (null == m_BlockArea)
        {
            return;
        }

        if (m_BlockArea.gameObject.activeSelf == active)
        {
            return;
        }

        m_BlockArea.gameObject.SetActive(active);
    }

    /// <summary>
    /// Unlike the other toggles, this one calls m_BlockArea without a null check; SetActiveNPCTalk
    /// calls it with the dialog.
    /// </summary>
    public void SetActiveBlockAreaAll(bool active)
    {
        m_BlockArea.SetBlockAll(active);
    }

    /// <summary>
    /// Same guarded toggle as SetActiveBlockArea, for the popup block area.
    /// </summary>
    public void SetActivePopupBlockArea(bool active)
    {
        if (null == m_PopupBlockArea)
        {
            return;
        }

        if (m_PopupBlockArea.gameObject.activeSelf == active)
        {
            return;
        }

        m_PopupBlockArea.gameObject.SetActive(active);
    }

    /// <summary>
    /// Returns the learn cost of the third type-0 skill in learn-list order, or 0 when fewer than
    /// three exist. For example, with type-0 skills A, B, C and D, C's cost is returned.
    /// </summary>
    public long CheckLearnSkillMoney()
    {
        List<SSkillLearnList> kList;
        Global.SkillMgr.GetSkillLearnList(out kList);

        int SlotCnt = 0;

        if (kList.Count > 0)
        {
            for (int i = 0; i < kList.Count; ++i)
            {
                if (kList[i].m_SkillDef.Value.Type == 0)
                {
                    SlotCnt++;

                    if (SlotCnt == 3)
                    {
                        return IGlobal.DataMgr.GetSkillLearnBySkillId(kList[i].m_SkillDef.Value.Id).Value.Money;
                    }
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Counts learned type-0 skills and returns true while fewer than three are learned. For
    /// example, 2 learned gives true and 3 gives false.
    /// </summary>
    public bool CheckLearnSkill()
    {
        List<SSkillLearnList> kList;
        Global.SkillMgr.GetSkillLearnList(out kList);

        int SlotCnt = 0;

        if (kList.Count > 0)
        {
            for (int i = 0; i < kList.Count; ++i)
            {
                if (kList[i].m_SkillDef.Value.Type == 0)
                {
                    if (kList[i].m_LearnState == ESKILLLEARN_STATE.LEARN)
                    {
                        SlotCnt++;
                    }
                }
            }
        }

        if (SlotCnt >= 3)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the amount of the first gold material for the given enhance row, or 0 when the list
    /// is null or has no gold entry.
    /// </summary>
    long  CheckEnhanceMoney(SItemEnhance? NextItemEnhanceDef)
    {
        // 다음단계 강화 요구 비용인지 확인하려면
        // 다음단계 강화에 필요로 하는 강화의 정보가 필요하다

        List<SItemEnhanceMaterial> kList = IGlobal.DataMgr.GetItemEnhanceMaterial(NextItemEnhanceDef.Value.MaterialListId);

        if (kList != null)
        {
            for (int i = 0; i < kList.Count; ++i)
            {
                if (kList[i].Type != (byte)EPOINT_TYPE.GOLD)
                {
                    continue;
                }

                return kList[i].Amount ;
            }
        }

        return 0;
    }
}
