/*
 * Implements the locally controlled player character, which every frame turns clicks, drags and
 * joystick input into pathfinder moves, target selection, NPC following and network requests. Init
 * registers the instance as Global.HERO and caches layers, and CreateModelCompleteV2 attaches the
 * skill and auto-hunting components, equips items and restores any transform once the model
 * exists. Update runs in a fixed order: scene and input gates, arena auto hunting, ClickTarget,
 * TargetUpdate, Move, the riding-state timer and then FollowTargetUpdate. All movement funnels
 * through MoveToPosition, MoveToLineofSightPosition or MoveStop, which check CheckStateMove, drive
 * the base pathfinder and then report the path to the server. The move flags, the pending skill id
 * m_SkillId and the follow fields are shared between these paths, and ModelDestroy clears them and
 * resets Global.HERO to null.
 */
using UnityEngine;

using System;



public class CHero : CCharacter
{
    /// <summary>
    /// Throttle interval in seconds. Move() ignores input until Time.time has passed
    /// m_MoveDelayTime by more than this, and FollowTargetUpdate re-evaluates the follow path at
    /// the same rate.
    /// </summary>
    public const float MOVE_DELAY = 0.25f;

    /// <summary>
    /// Bounds for the random countdown stored in m_AutoMoveDelayTime. Move() rerolls it in this
    /// range whenever no manual move flag is set and the hero is not auto-moving, or when the
    /// countdown reaches zero.
    /// </summary>
    public const float MIN_AUTOMOVE_DELAY	    = 0.75f;
    public const float MAX_AUTOMOVE_DELAY	    = 1.45f;

    /// <summary>
    /// Scales the hero's own radius when FollowTarget builds its arrival circle. For example, a
    /// hero radius of 0.5 and a target radius of 1 give 0.45 + 1 = 1.45.
    /// </summary>
    public const float FOLLOW_RADIUS_RANGE      = 0.9f;

    #region 플레이어 이동 정보
    /// <summary>
    /// Last destination picked or computed. In the drag branch of Move() it briefly holds an offset
    /// from the pathfinder position, and Move(X, Y, Z, Distance) turns that offset back into a
    /// point.
    /// </summary>
    Vector3 m_MovePos;
    Vector3 m_Direction;
    /// <summary>
    /// Set for as long as mouse button 0 is held after a non-UI press. While it is set, Move()
    /// re-picks the cursor each MOVE_DELAY and steers toward it.
    /// </summary>
    bool m_bTryMove;
    /// <summary>
    /// Set after a directional move succeeds, so the first Move() pass with neither click flag set
    /// calls MoveStop and ends the drag.
    /// </summary>
    bool m_bTryMoveStop;
    /// <summary>
    /// One-shot click-to-move request. It is set on mouse down and consumed by the next Move() pass
    /// that gets past the delay and state checks.
    /// </summary>
    bool m_bMove;
    /// <summary>
    /// Timestamp gate for Move(). ReqMove and any failed move attempt set it to Time.time. A
    /// successful click move then adds MOVE_DELAY, so the next input waits about 0.5 s.
    /// </summary>
    float m_MoveDelayTime;
    float m_AutoMoveDelayTime;
    #endregion

    #region 타겟 정보
    /// <summary>
    /// Ground marker under the current target. It is created once through effect 50, then
    /// re-parented and rescaled for each new target, and hidden rather than destroyed when the
    /// target is cleared.
    /// </summary>
    CEffect m_TargetEffect = null;
    #endregion

    #region 스킬 정보
    /// <summary>
    /// Absolute time, in CSyncTimer SystemTime units, before which IsSkillDelay reports that skills
    /// are blocked.
    /// </summary>
    uint m_SkillDelayTime;
    /// <summary>
    /// Skill waiting to be retried once the state allows it. A value of 0 means none. It is cleared
    /// by any successful move, any SetTarget call and mouse down.
    /// </summary>
    ushort m_SkillId;
    #endregion

    #region 추적 정보
    /// <summary>
    /// Object being walked toward. While m_bFollowTarget is set, FollowTargetUpdate steers toward
    /// it every MOVE_DELAY until the hero is inside its circle.
    /// </summary>
    CBaseObject m_FollowTarget;
    bool m_bFollowTarget;
    /// <summary>
    /// Marks that the current follow was started by clicking an NPC. Manual movement then clears
    /// the follow and may resume auto hunting.
    /// </summary>
    bool m_bNpcFollowTarget;
    float m_FollowTime;
    #endregion

    #region 고정 타켓 정보
    /// <summary>
    /// Target that RecoveryFixedTarget re-selects. SetTarget(null) clears it when no target is
    /// held, so it survives only while some target stays selected.
    /// </summary>
    CBaseObject m_FixedTarget;
    #endregion

    #region 자동 매크로 정보
    /// <summary>
    /// Component on the unit's GameObject. It is attached in CreateModelCompleteV2 and destroyed in
    /// ModelDestroy.
    /// </summary>
    CAutoManager	m_AutoManager;
    #endregion

    #region 입력 정보
    /// <summary>
    /// When true, Move() returns false at once and leaves every move flag untouched.
    /// </summary>
    bool m_bInputMoveStop;
    #endregion

    #region 캐릭터 고유 정보
    CCurrencyManager m_CurrencyManager = new CCurrencyManager();
    /// <summary>
    /// Set when auto hunting is paused so the hero can walk to an NPC. The next manual move after
    /// that NPC follow clears it and restarts AutoHunting.
    /// </summary>
    bool m_FixedAuto = false;
    #endregion

    #region 레이어 정보
    int m_LayerDropBox;
    int m_LayerQuestPlace;
    int m_LayerFishing;
    int m_LayerMine;
    /// <summary>
    /// Bit mask of the fishing and mine layers, built in Init and used for the fallback sphere cast
    /// in ClickTarget.
    /// </summary>
    int m_LayerObjcet;
    #endregion

    /// <summary>
    /// Stored and exposed through ReviveTime; nothing in this class reads it.
    /// </summary>
    float m_ReviveTime = 0f;
    /// <summary>
    /// Time at which movement that qualifies for riding began. A value of 0 means no count is
    /// running. Update resets it whenever the riding conditions fail.
    /// </summary>
    float m_MoveStartTime = 0f;

    public bool InputMoveStop
    {
        get { return m_bInputMoveStop; }
        set { m_bInputMoveStop = value; }
    }

    public bool FixedAuto
    {
        get { return m_FixedAuto; }
        set { m_FixedAuto = value; }
    }

    public CCurrencyManager Money
    {
        get { return m_CurrencyManager; }
    }

    public CAutoManager AutoManager
    {
        get { return m_AutoManager; }
    }

    public float ReviveTime
    {
        get { return m_ReviveTime; }
        set { m_ReviveTime = value; }
    }

    /// <summary>
    /// Fills the identity from the model data and resets move and skill state. It runs before the
    /// model exists, so component setup is left to CreateModelCompleteV2.
    /// </summary>
    public override void Init(ref CreateModelData ModelData)
    {
        // Hands this object back to the model creation data so the loaded model can find its
        // owner.
        ModelData.m_BaseObject = this;

        m_ObjectIdentity.m_Id = ModelData.m_Id;
        m_ObjectIdentity.m_Name = ModelData.m_Name;
        m_ObjectIdentity.m_Type = EOBJECT_TYPE.OBJECT_HERO;

        // Publishes the singleton. CalcLoadModelCnt, EquipItems and Move read Global.HERO rather
        // than this, so they depend on Init having run first.
        Global.HERO = this;

        // 이동 정보
        m_MoveDelayTime = Time.time;
        m_bMove = false;
        m_bTryMove = false;
        m_bTryMoveStop = false;

        // 스킬 정보
        m_SkillId = 0;

        // 처형자
        m_TransformMgr = new CTransformManager(this);

        // 아이템 정보
        m_EquipItemInfo = new CEquipItemInfo();

        // Layer numbers are resolved once here. ClickTarget and the trigger handlers then compare
        // GameObject.layer against these cached ints.
        m_LayerDropBox = LayerMask.NameToLayer(ELayerName.DropBox.ToString());
        m_LayerQuestPlace = LayerMask.NameToLayer(ELayerName.QuestPlace.ToString());
        m_LayerFishing = LayerMask.NameToLayer(ELayerName.Fishing.ToString());
        m_LayerMine = LayerMask.NameToLayer(ELayerName.Mine.ToString());

        // Each layer number becomes one bit. For example, layers 8 and 9 give 256 | 512 = 768.
        m_LayerObjcet |= 1 << m_LayerFishing;
        m_LayerObjcet |= 1 << m_LayerMine;
    }

    /// <summary>
    /// Tears down in reverse of setup: influences, vehicle, skill data, auto manager, target
    /// marker, follow state and transform. Global.HERO is cleared last, so code running after this
    /// sees no hero.
    /// </summary>
    public override void ModelDestroy()
    {
        Global.InfluenceMgr.ClearInfluence(this);

        // 캐릭터 라이딩 제거
        if (m_Vehicle != null)
        {
            m_Vehicle.RemoveVehicle(true);
        }
        
        // 스킬 정보 초기화
        if (m_SkillAction != null)
        {
            m_SkillAction.ClearData();
        }

        // 자동 매크로 제거
        if (m_AutoManager != null)
        {
            // The auto manager is a Unity component, so it is destroyed through GameObject.Destroy
            // and the field is nulled so later null checks skip it.
            GameObject.Destroy(m_AutoManager);
            m_AutoManager = null;
        }

        if(m_TargetEffect != null)
        {
            m_TargetEffect.EffectEnd(false);
            m_TargetEffect = null;
        }

        // Drops any follow so FollowTargetUpdate cannot touch a target after the model is gone.
        FollowTargetClear();

        // 처형 해제
        if (ObjectState.IsTransform)
        {
            TransformMgr.UnTransform();
        }

        // Resets the inherited load-timing field for the next model load.
        m_fSetCheckLoadModelTime = 0f;

        // The transform manager is recreated by Init, so nulling it here ties its lifetime to one
        // model.
        m_TransformMgr = null;
        m_LivingContentsMgr = null;
        Global.HERO = null;
    }

    /// <summary>
    /// Runs once the model has loaded. Speed, components, influences, equipment, wing, transform
    /// and the mouse marker are applied in that order, because the later steps use the Unit and the
    /// components attached earlier.
    /// </summary>
    public override void CreateModelCompleteV2(bool Unload)
    {
        // 그림자를 킨다.
        Unit.SetShadow(true);

        // 이동 속도 설정
        SetMoveSpeed(m_ObjectInfo.m_MoveSpeed);

        // 스킬 액션 클래스 정보를 얻는다.
        SkillAct = Unit.gameObject.GetComponent<CSkillAction>();
        // GetComponent is tried first so a reused unit keeps its existing CSkillAction instead of
        // getting a second one. Init is called either way.
        if (SkillAct == null)
        {
            SkillAct = Unit.gameObject.AddComponent<CSkillAction>();
        }
        if (SkillAct != null)
        {
            SkillAct.Init(this);
        }

        // Same get-or-add pattern as the skill action. Init binds the auto manager to this hero
        // each time a model completes.
        m_AutoManager = Unit.gameObject.GetComponent<CAutoManager>();
        if (m_AutoManager == null)
        {
            m_AutoManager = Unit.gameObject.AddComponent<CAutoManager>();
        }
        if (m_AutoManager != null)
        {
            m_AutoManager.Init(this);
        }

        ObjectInfluence.Init();

        EquipItems();
        EquipWing();

        // A non-zero transform id restores the transform saved in ObjectInfo. The definition is
        // looked up by id and level, and a missing definition leaves the hero untransformed.
        if(ObjectInfo.m_TransformId != 0)
        {
            STransformDEF? pTransformDef = Global.DataMgr.GetTransformDef(ObjectInfo.m_TransformId, (byte)ObjectInfo.m_TransformLev);
            if (pTransformDef != null)
            {
                TransformMgr.SetTransform(pTransformDef);
            }
        }

        // Creates the shared click marker. The static flag in InitMouseTarget means this does work
        // only once per process.
        InitMouseTarget();
    }

    public override void CalcLoadModelCnt()
    {
        // Walks equip slots from 21 down to EQUIP_SLOT_COS_HEAD, counting how many equipment models will load. A
        // slot with no model, or one the option flag hides, falls back to its base slot at i - 16
        // (for example, slot 21 falls back to slot 5).
        for (int i = 21; i >= (int)EITEM_EQUIP.EQUIP_SLOT_COS_HEAD; i--)
        {
            // With CHARACTER_OPTION_OFF_ONLY_COSTUME_HAIR set, the costume head slot adds nothing to the count, matching
            // EquipItems, which also skips EQUIP_SLOT_COS_HEAD under that flag.
            if (i == (int)EITEM_EQUIP.EQUIP_SLOT_COS_HEAD && Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_ONLY_COSTUME_HAIR))
            {
                continue;
            }

            // A costume slot with a model is counted directly, unless its option flag hides it. In
            // that case the matching base slot's model is counted instead, and only if it has one.
            CItem pItem = Global.ItemMgr.FindItem((ushort)i);
            if (pItem != null)
            {
                if (pItem.ItemDef.Value.ModelId != 0)
                {
                    ECHARACTER_OPTION eOption = GlobalUtill.ConvertToCharacterOption((EITEM_EQUIP)i);
                    if (Global.HERO.ObjectState.IsCharacterOptionFlag(eOption) == true)
                    {
                        ushort Slot = (ushort)(i - 16);
                        pItem = Global.ItemMgr.FindItem(Slot);
                        if (pItem != null)
                        {
                            if (pItem.ItemDef.Value.ModelId != 0)
                            {
                                ++Unit.LoadModelCnt;
                            }
                        }
                    }
                    else
                    {
                        ++Unit.LoadModelCnt;
                    }
                    // A counted or substituted costume slot skips the base-slot check below, so
                    // each slot pair adds at most one.
                    continue;
                }
            }

            // Reached when the costume slot is empty or its item has model id 0. For example, an
            // empty slot 21 with a model in slot 5 adds 1.
            ushort BaseSlot = (ushort)(i - 16);
            pItem = Global.ItemMgr.FindItem(BaseSlot);
            if (pItem != null)
            {
                if (pItem.ItemDef.Value.ModelId != 0)
                {
                    ++Unit.LoadModelCnt;
                }
            }
        }
    }

    /// <summary>
    /// ItemRemove is passed straight through to ItemMgr.EquipItem for every slot that is equipped.
    /// </summary>
    public override void EquipItems(bool ItemRemove = false)
    {
        // Walks slots from 31 down to EQUIP_SLOT_HEAD. Inside the switch, "continue" moves on to the next
        // slot of the for loop, so the slot is left unequipped. "break" leaves only the switch and
        // goes on to equip.
        for (int i = 31; i >= (int)EITEM_EQUIP.EQUIP_SLOT_HEAD; i--)
        {
            switch ((EITEM_EQUIP)i)
            {
                case EITEM_EQUIP.EQUIP_SLOT_HEAD:
                    {
                        // With CHARACTER_OPTION_OFF_ONLY_COSTUME_HAIR set, both the base head slot
                        // and the costume head slot are skipped, so neither head model is
                        // equipped.
                        if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_ONLY_COSTUME_HAIR))
                        {
                            continue;
                        }
                    }
                    break;
                case EITEM_EQUIP.EQUIP_SLOT_COS_HEAD:
                    {
                        if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_ONLY_COSTUME_HAIR))
                        {
                            continue;
                        }
                        // The costume head also stays off when only
                        // CHARACTER_OPTION_OFF_COSTUME_HAIR is set. Either of the two flags is
                        // enough to skip it.
                        if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_HAIR))
                        {
                            continue;
                        }
                    }
                    break;
                case EITEM_EQUIP.EQUIP_SLOT_COS_BODY:
                    {
                        if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_BODY))
                        {
                            continue;
                        }
                    }
                    break;
                case EITEM_EQUIP.EQUIP_SLOT_COS_LEG:
                    {
                        if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_SHOES))
                        {
                            continue;
                        }
                    }
                    break;
                case EITEM_EQUIP.EQUIP_SLOT_COS_HAND:
                    {
                        if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_HAND))
                        {
                            continue;
                        }
                    }
                    break;
                case EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON:
                    {
                        if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_REAR_WEAPON))
                        {
                            continue;
                        }
                    }
                    break;
            }

            // Slots not named in the switch are always equipped when they hold an item. Empty
            // slots are skipped.
            CItem pItem = Global.ItemMgr.FindItem((ushort)i);
            if (pItem != null)
            {
                Global.ItemMgr.EquipItem(this, pItem.GetEnhanced(), pItem.ItemDef, true, true, ItemRemove, false);
            }
        }
    }

    public override void EquipWing()
    {
        if (Wing != null)
        {
            Wing.SetEquip(true, false);   
        }
    }

    /// <summary>
    /// Per-frame driver. Each early return below skips every later step for that frame, including
    /// target checks, movement and the follow update.
    /// </summary>
    public override void Update()
    {
		if(Global.SceneMgr.IsSelectScene())
		{
			return;
		}

        // 입력이 블록 되었을시, 처리 안함.
        if(Global.InputMgr.IsInputStop)
        {
            return;
        }

        // When an arena has started and the hero is not yet auto hunting, this switches auto
        // hunting on and skips the rest of the frame. Manual control waits until the next frame.
        if (Global.InDungeonMgr.Arena.IsArenaStart && !ObjectState.IsAutoHunting)
        {
            AutoManager.AutoHunting();
            return;
        }

        // PVP 일경우, 입력 체크
        if (Global.InDungeonMgr.Pvp.IsPvp)
        {
            Global.InDungeonMgr.Pvp.CheckPvpInput();
        }

        // A click that ClickTarget consumes ends the frame, so Move never sees the same mouse-down
        // and does not also start a click move.
        if (!ObjectState.IsAutoHunting && ClickTarget())
        {
            return;
        }

        // 타겟 처리
        TargetUpdate();

        // 이동 처리
        if (!ObjectState.IsAutoHunting)
            Move();

        // 패킷 보내기
        if (IsMove() && Vehicle.IsSetVehicle && Vehicle.IsVehicle == false && !ObjectState.IsMoveStop && !ObjectState.IsAttack && !ObjectState.IsAttackStop && !ObjectState.IsItemStop &&
            !ObjectState.IsMapchange && !ObjectState.IsDie && !ObjectState.IsTransform && !ObjectState.IsPlayerView)
        {
            // The timer starts on the first qualifying frame. After 3 s of continuous qualifying
            // movement, the riding state is requested on every frame in which the STATE network
            // lock is free.
            if(m_MoveStartTime == 0f)
            {
                m_MoveStartTime = Time.time;
            }
            else
            {
                if(Time.time - m_MoveStartTime >= 3f)
                {
                    if(!Global.NetworkMgr.IsNetLock(ENET_LOCK.STATE))
                        Global.NetworkMgr.ReqChangeState(EOBJECT_STATE.STATE_RIDING);
                }
            }
        }
        else
        {
            // Any frame that fails a riding condition restarts the 3 s count from zero.
            m_MoveStartTime = 0f;
        }

        // Runs last so follow steering can override the move issued earlier in the frame. Its
        // result does not change anything here because the method ends.
        if (FollowTargetUpdate())
        {
            return;
        }
    }

    // 이동 처리 블록 상태
    public bool CheckStateMove()
    {
        // 죽었을 경우
        if (ObjectState.IsDie)
            return false;

        // 이동 가능한 상태가 아닐경우
        if (ObjectState.IsMoveStop)
            return false;

        // 기절 상태 일때
        if (ObjectState.IsStun)
            return false;

        // 맵 변경중일때
        if (ObjectState.IsMapchange)
            return false;

        // 이동중 일때는 목표위치 연산시 툭툭 끊기기때문에... 이동중에는 스킬 사용안할경우 입력 막음
        if (Unit.IsMoveState())
            return false;

		// 스킬 딜레이 중일 경우
		if (IsSkillDelay(m_SkillId))
            return false;

        // Reached only when every check passed. The pathfinder update is paused as a side effect,
        // so callers treat a true result as permission to issue a new path. The IsSkillDelay check
        // above may also store m_SkillId.
        if(Unit != null)
        {
            Unit.PathFinderUpdatePause();
        }
		return true;
    }

    // 스킬 사용 가능 상태 체크
    public bool CheckStateSkill(ushort SkillId)
    {
        // 죽었을 경우
        if (ObjectState.IsDie)
            return false;

        // 공격 불가 상태일 경우, 사용하려던 스킬 보관
        if (ObjectState.IsAttackStop)
        {
            // A blocked skill is remembered only under manual control. Move() retries it later
            // through CheckStateSkill, while the auto manager issues its own skills.
            if (!ObjectState.IsAutoHunting)
            {
                m_SkillId = SkillId;
            }

            return false;
        }

        // 이동 중일 때
        if (Unit.IsMoveState())
            return false;

        // 스킬 딜레이 중일 경우
        if (IsSkillDelay(SkillId))
            return false;

        // Passing every gate means the skill may be cast now. A false result may have stored
        // SkillId through the attack-stop or delay checks.
        return true;
    }

    // 이동 중
    public bool Move(float X, float Y, float Z, float Distance)
    {
        // 길찾기 위치
        Vector3 Pos = m_UnitControl.GetPathFinderPos();

        // A positive Distance means X/Z is a direction and the destination is that many units
        // along it, as used by the joystick and drag. Zero or less means X/Y/Z is the absolute
        // point to walk to.
        if(Distance > 0f)
        {
            Vector3 Temp = m_UnitControl.GetPathFinderMovePos();
            float Dist = Vector3.Distance(Temp, Pos);
            Vector3 MoveTemp;

            MoveTemp.x = X;
            MoveTemp.y = Y;
            MoveTemp.z = Z;

            // A pathfinder goal within the threshold of the current position means the hero is
            // idle, so a full path is searched. A goal further away means a path is under way, so
            // the cheaper line-of-sight move is used. A gap exactly equal to the threshold takes
            // neither branch.
            if (Dist < Navigation.CPathFinder._MOVEMENT_THRESHOLD)
            {
                // Example: a direction of (3, 0, 4) with Distance 16 normalizes to (0.6, 0, 0.8),
                // so the goal is Pos + (9.6, 0, 12.8).
                m_Direction = Vector3.Normalize(MoveTemp);
                m_MovePos = Pos + (m_Direction * Distance);

                if (MoveToPosition(m_MovePos))
                {
                    // Directional moves keep going until stopped, so this arms the MoveStop that
                    // Move() issues once the drag ends.
                    m_bTryMoveStop = true;

                    // 이동시 원래 발동 하려던 스킬 클리어
                    m_SkillId = 0;

                    return true;
                }
            }
            else if(Dist > Navigation.CPathFinder._MOVEMENT_THRESHOLD)
            {
                m_Direction = Vector3.Normalize(MoveTemp);
                m_MovePos = Pos + (m_Direction * Distance);

                if (MoveToLineofSightPosition(m_MovePos))
                {
                    m_bTryMoveStop = true;

                    // 이동시 원래 발동 하려던 스킬 클리어
                    m_SkillId = 0;

                    return true;
                }
            }
        }
        else
        {
            Vector3	MovePos;

            MovePos.x = X;
            MovePos.y = Y;
            MovePos.z = Z;

            // Points within the hero's own radius are ignored, so a click on the hero's feet sends
            // no move.
            if (Vector3.Distance(MovePos, Pos) > ObjectRadius())
            {
                m_MovePos = MovePos;

                if (MoveToPosition(m_MovePos))
                {
                    // A click move ends on its own, so no stop is armed.
                    m_bTryMoveStop = false;

                    // 이동시 원래 발동 하려던 스킬 클리어
                    m_SkillId = 0;

                    // ReqMove has just set m_MoveDelayTime to Time.time. Adding MOVE_DELAY pushes
                    // the next accepted input to about 0.5 s after this click.
                    m_MoveDelayTime += MOVE_DELAY;

                    // The marker goes to the pathfinder's resolved goal, which can differ from the
                    // clicked point.
                    if (MouseTarget != null)
                        MouseTarget.SetPos(Unit.GetPathFinderMovePos());

                    return true;
                }
            }
        }

        // Every path that did not return true lands here and restarts the MOVE_DELAY wait from
        // now.
        m_MoveDelayTime = Time.time;

        return false;
    }

    /// <summary>
    /// The Vector2's y is world Z, and height is always passed as 0.
    /// </summary>
    public bool Move(Vector2 MovePos, float Distance)
    {
        return Move(MovePos.x, 0f, MovePos.y, Distance);
    }

    /// <summary>
    /// Only X and Z are used. The height of MovePos is dropped.
    /// </summary>
    public bool Move(Vector3 MovePos, float Distance)
    {
        return Move(MovePos.x, 0f, MovePos.z, Distance);
    }

    /// <summary>
    /// Called once per frame by Update when not auto hunting. It processes buffered input first and
    /// samples mouse buttons afterwards, so a press acts on a later pass. It returns whether any
    /// manual move is active.
    /// </summary>
    public bool Move()
    {
        // 오토 매크로 사용중일때도 이동은 가능해야함. 다른 제한으로 막혀 있으면 스테이트가 옳바르지 않음.
        if (m_bInputMoveStop)
            return false;

        // Movement only runs when more than MOVE_DELAY has passed since m_MoveDelayTime. For
        // example, with the stamp at 10.0, nothing happens until Time.time passes 10.25.
        float Temp = Time.time;

        // 연속 클릭 방지.
        if (Temp - m_MoveDelayTime > MOVE_DELAY)
        {
            // 이동패턴이 가능한 상태인지 체크
            if (CheckStateMove())
            {
                // 3D조이스틱 입력 체크
                if (Global.InputMgr.IsJoystick())
                {
                    // Any movement input while living content is active ends that content instead
                    // of moving. The joystick, click and drag branches all repeat this rule.
                    if (m_ObjectState.IsLivingContents)
                    {
                        //풍등 놓아주기.
                        LivingContentsMgr.ReqEndLivingContents(true);
                        return false;
                    }

                    if (ObjectState.IsAttackFollow)
                    {
                        ObjectState.IsAttackFollow = false;
                    }
                    // NPC 와 대화 후에 다시 이동할때
                    if (m_bNpcFollowTarget)
                    {
                        // Leaving an NPC follow by hand clears the follow. If auto hunting was
                        // paused for that NPC, it restarts and FixedAuto is cleared so it restarts
                        // only once.
                        FollowTargetClear();

                        // 오토였으면 오토로 돌아가기
                        if (FixedAuto == true)
                        {
                            FixedAuto = false;
                            Global.HERO.AutoManager.AutoHunting();
                        }
                    }
                    // 이동 상태가 아님				
                    if (ObjectState.IsAttackFollow)
                    {
                        ObjectState.IsAttackFollow = false;
                        FollowTargetClear();
                    }
                    // The joystick direction is stepped 16 units ahead on each accepted pass, so
                    // the hero keeps moving while the stick is held.
                    Move(Global.InputMgr.GetUIJoystickPos(), 16f);
                }
                else
                {
                    // 마우스 패드 입력 체크
                    if (m_bMove)
                    {
                        // The click request is consumed even if the map pick fails, so a failed
                        // pick is not retried.
                        m_bMove = false;
                        if (Global.GameMgr.m_Option.EnableMapTouchMove && !Global.InputMgr.IsUIHover() && Global.InputMgr.GetMousePickPos(ref m_MovePos))
                        {
                            if (m_ObjectState.IsLivingContents)
                            {
                                //풍등 놓아주기.
                                LivingContentsMgr.ReqEndLivingContents(true);
                                return false;
                            }

                            if (ObjectState.IsAttackFollow)
                            {
                                ObjectState.IsAttackFollow = false;
                            }
                            // NPC 와 대화 후에 다시 이동할때
                            if (m_bNpcFollowTarget)
                            {
                                FollowTargetClear();
                                // 오토였으면 오토로 돌아가기
                                if (FixedAuto == true)
                                {
                                    FixedAuto = false;
                                    Global.HERO.AutoManager.AutoHunting();
                                }
                            }

                            // Distance 0 selects the absolute-point branch of Move.
                            Move(m_MovePos, 0f);
                        }
                    }
                    else if (m_bTryMove)
                    {
                        // Drag steering: while the button stays down, each accepted pass re-picks
                        // the cursor and heads 128 units in its direction.
                        if (Global.GameMgr.m_Option.EnableMapTouchMove && !Global.InputMgr.IsUIHover() && Global.InputMgr.GetMousePickPos(ref m_MovePos))
                        {
                            Vector3 Pos = m_UnitControl.GetPathFinderPos();
                            // Turns the picked point into a direction from the pathfinder
                            // position. Y is left as picked because the overload used below drops
                            // it.
                            m_MovePos[0] -= Pos[0];
                            m_MovePos[2] -= Pos[2];
                       
                            if (m_ObjectState.IsLivingContents)
                            {
                                //풍등 놓아주기.
                                m_bTryMoveStop = false;
                                m_bTryMove = false;
                                LivingContentsMgr.ReqEndLivingContents(true);
                                return false;
                            }

                            if (ObjectState.IsAttackFollow)
                            {
                                ObjectState.IsAttackFollow = false;
                            }
                            // NPC 와 대화 후에 다시 이동할때
                            if (m_bNpcFollowTarget)
                            {
                                FollowTargetClear();
                                // 오토였으면 오토로 돌아가기
                                if (FixedAuto == true)
                                {
                                    FixedAuto = false;
                                    Global.HERO.AutoManager.AutoHunting();
                                }
                            }
                            Move(m_MovePos, 128f);
                        }
                    }
                    else if (m_bTryMoveStop)
                    {
                        // 이동 정지
                        m_bTryMoveStop = false;
                        // Runs once after a directional move when neither click flag is set any
                        // more, for example after the button was released.
                        MoveStop();
                    }
                }

                // After input is handled, a skill that was blocked earlier is retried. It is
                // cleared only if ExecuteSkill succeeds, so a failure retries on the next accepted
                // pass.
                if (m_SkillId > 0 && !ObjectState.IsAutoHunting && CheckStateSkill(m_SkillId))
                {
                    if (Global.SkillMgr.ExecuteSkill(Global.HERO, m_SkillId))
                        m_SkillId = 0;
                }
            }
        }

        // The press is only recorded here. A UI-hovered press is ignored, and the press also
        // cancels any pending skill.
        if (Input.GetMouseButtonDown(0) && !Global.InputMgr.IsUIHover())
        {
            m_bTryMove = true;
            m_bMove = true;
            m_SkillId = 0;
        }
        // Releasing the button ends the drag. m_bTryMoveStop stays set so the next pass can stop
        // the hero.
        if (Input.GetMouseButtonUp(0))
        {
            m_bTryMove = false;
        }

        // 3D조이스틱 입력중일 경우에 추가 이동 조작 무시
        /* 이동중 스킬사용 옵션 추가로 인해서 조이스틱이면 무조건 이동중으로 함. )*/
        if (Global.InputMgr.IsJoystick())
        {
            // With the joystick active the hero always counts as moving, whatever the flags hold.
            return true;
        }

        // Any of the three flags means manual movement is still in progress.
        bool IsMove = m_bMove || m_bTryMove || m_bTryMoveStop;

        if(IsMove == false)
        {
            // While auto-moving without manual input, the countdown drops by deltaTime each frame
            // and rerolls once it reaches zero. For example, a roll of 1.0 lasts about 60 frames
            // at 60 fps.
            if (m_ObjectState.IsAutoMove)
            {
                if (m_AutoMoveDelayTime > 0f)
                {
                    m_AutoMoveDelayTime -= Time.deltaTime;
                }
                else
                {
                    m_AutoMoveDelayTime = UnityEngine.Random.Range(MIN_AUTOMOVE_DELAY, MAX_AUTOMOVE_DELAY);
                }
            }
            else
            {
                m_AutoMoveDelayTime = UnityEngine.Random.Range(MIN_AUTOMOVE_DELAY, MAX_AUTOMOVE_DELAY);
            }
        }

        return IsMove;
    }

    /// <summary>
    /// Reports the current path to the server. It sends the start and goal X/Z, both navigation
    /// cell indices and the move speed, and stamps m_MoveDelayTime. It returns false without
    /// sending when the pathfinder has no goal cell.
    /// </summary>
    protected bool ReqMove()
    {
        Navigation.CNaviCell CurCell = m_UnitControl.GetPathFinderMoveCell();

        // Casting to object makes this a plain reference check, skipping any == overload on
        // CNaviCell.
        if ((object)CurCell != null)
        {
            float Temp = Time.time;
            m_MoveDelayTime = Temp;

            Vector3	StartPos = m_UnitControl.GetPathFinderPos();
            Vector3	EndPos = m_UnitControl.GetPathFinderMovePos();

            Global.NetworkMgr.ReqMoveCharacter(StartPos.x, StartPos.z, EndPos.x, EndPos.z, m_UnitControl.GetPathFinderCell().Index(), CurCell.Index(), MoveSpeed());

            return true;
        }

        return false;
    }

    // 지점 이동
    public override bool MoveToPosition(Vector3 MovePos, System.Action<bool> MoveToPositionCallBack = null)
    {
        // 네비게이션 이동 불가 체크
        if (CheckStateMove() == false)
        {
            return false;
        }

        if (base.TryMoveToPosition(MovePos, Navigation.CPathFinder._MOVEMENT_THRESHOLD))
        {
			// 이동 체크 후 갈수 있다면 길찾기 후 패킷 보내기.
			if (base.MoveToPosition(MovePos, MoveToPositionCallBack))
			{
				// The base move has already started by this point. A false result from ReqMove
				// makes this method return false even though the pathfinder is moving.
				return ReqMove();
			}
        }

        return false;
    }

    // 시선 이동
    public override bool MoveToLineofSightPosition(Vector3 MovePos, System.Action<bool> MoveToPositionCallBack = null)
    {
        // 네비게이션 이동 불가 체크
        if (CheckStateMove() == false)
        {
            return false;
        }

        if (base.TryMoveToPosition(MovePos, Navigation.CPathFinder._MOVEMENT_THRESHOLD))
        {
            // 이동 체크 후 갈수 있다면 길찾기 후 패킷 보내기.
            if (base.MoveToLineofSightPosition(MovePos, MoveToPositionCallBack))
            {
                return ReqMove();
            }
        }

        return false;
    }

    // 이동 중지
    public override bool MoveStop()
    {
        // 네비게이션 이동 불가 체크
        if (CheckStateMove() == false)
        {
            return false;
        }

        // 이동 중지 후 목적지 알아내어 위치 조절.
        if (base.MoveStop())
        {
            // With no goal cell nothing is sent and the flags are kept, but the method still
            // returns true because the base stop succeeded.
            Navigation.CNaviCell CurCell = m_UnitControl.GetPathFinderMoveCell();
            if ((object)CurCell != null)
            {
                Vector3 StartPos = m_UnitControl.GetPathFinderPos();
                Vector3 EndPos = m_UnitControl.GetPathFinderMovePos();

                Global.NetworkMgr.ReqMoveCharacter(StartPos.x, StartPos.z, EndPos.x, EndPos.z, m_UnitControl.GetPathFinderCell().Index(), CurCell.Index(), MoveSpeed());

                // 이동시 원래 발동 하려던 스킬 클리어
                m_bTryMove = false;
                // A stop also ends any click or drag request and drops the pending skill.
                m_bMove = false;
                m_SkillId = 0;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Attaches or detaches the pathfinder callback. With AutoMove set, the end of the path clears
    /// IsAutoMove through MoveCallBack.
    /// </summary>
    public void ClearMovePotionCallBack(bool AutoMove)
    {
        if(AutoMove)
        {
            m_UnitControl.AttachPathFinderMoveCallBack(MoveCallBack);
        }
        else
        {
            m_UnitControl.AttachPathFinderMoveCallBack(null);
        }
    }

    /// <summary>
    /// The Move argument is ignored, so IsAutoMove is cleared on any callback from the pathfinder.
    /// </summary>
    void MoveCallBack(bool Move)
    {
        if(m_ObjectState.IsAutoMove)
        {
            m_ObjectState.IsAutoMove = false;
        }
    }

    // 타겟 설정
    public void CheckTarget(uint Id)
    {
        // Clears the selection only when the given id matches the current target.
        if (m_Target != null && Id == m_Target.GetId())
        {
            SetTarget(null);
        }
    }

    /// <summary>
    /// Selecting or clearing a target updates the marker and the target window before the base
    /// class stores it, because SetTargetEffect compares against the old m_Target.
    /// </summary>
    public override void SetTarget(CBaseObject BaseObject)
    {
        // Clearing with nothing selected only drops the fixed target and leaves the marker and
        // window alone. TargetUpdate hits this branch every frame while no target is held.
        if (m_Target == null && BaseObject == null)
        {
            if(m_FixedTarget != null)
            {
                m_FixedTarget = null;
            }

            return;
        }

        SetTargetEffect(BaseObject);
        SetTatgetWindow(BaseObject);

        // Any change of target drops the pending skill so it cannot fire at the new target.
        m_SkillId = 0;

        base.SetTarget(BaseObject);
    }

    protected void SetTargetEffect(CBaseObject BaseObject)
    {
        // The previous target gets its shadow back when the selection moves away from it.
        if (BaseObject != m_Target && m_Target != null && m_Target.Unit != null)
        {
            m_Target.Unit.SetShadow(true);
        }

        if (BaseObject == null)
        {
            if (m_TargetEffect != null)
            {
                m_TargetEffect.gameObject.SetActive(false);
            }

            return;
        }

        // The marker replaces the target's own shadow for heroes, characters and monsters. Other
        // object types keep their shadow but still get the marker.
        if (BaseObject.Unit != null)
        {
            switch(BaseObject.ObjectIdentity.m_Type)
            {
                case EOBJECT_TYPE.OBJECT_HERO:
                case EOBJECT_TYPE.OBJECT_TYPE_CHARACTER:
                    {
                        BaseObject.Unit.SetShadow(false);
                    }
                    break;
                case EOBJECT_TYPE.OBJECT_MONSTER:
                    {
                        CMonster Monster = BaseObject as CMonster;
                        switch(Monster.GetClass())
                        {
                            // Monsters of these drop classes get no marker at all, and the method
                            // returns before any effect work.
                            case EMONSTER_CLASS.DROP_EXP:
                            case EMONSTER_CLASS.DROP_ZENNY:
                                return;
                        }

                        BaseObject.Unit.SetShadow(false);
                    }
                    break;
            }

            Transform Target = BaseObject.Unit.UnitTransform;

            // The first target creates effect 50 asynchronously. The callback re-checks that the
            // target still has a Unit before attaching, and only this first creation calls Play.
            if (m_TargetEffect == null)
            {
                Global.EffectMgr.CreateEffect(50, (CEffect eff) =>
                {
                    if (eff == null)
                    {
                        return;
                    }

                    if (BaseObject == null || BaseObject.Unit == null)
                    {
                        return;
                    }

                    m_TargetEffect = eff;

                    m_TargetEffect.transform.parent = Target;
                    m_TargetEffect.transform.localPosition = new Vector3(0f, 0.01f, 0f);

                    Vector3 Scale = BaseObject.Unit.GetDefultScale();

                    // Transformed heroes and characters are sized from this hero's m_CharacterDef
                    // size, not from the target's.
                    if(BaseObject.ObjectState.IsTransform && (BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO || BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_TYPE_CHARACTER))
                    {
                        // Default scale 2 and size 1 give 1 / 2 = 0.5, and adding 80% gives 0.9. Y
                        // is forced to 1 so the marker stays flat.
                        Scale.x = m_CharacterDef.Value.Size / Scale.x;
                        Scale.x = Scale.x + (Scale.x * 0.8f);
                        Scale.y = 1f;
                        Scale.z = m_CharacterDef.Value.Size / Scale.z;
                        Scale.z = Scale.z + (Scale.z * 0.8f);
                    }
                    else
                    {
                        // This shadow attach type gets a smaller 30% margin. For example, radius 1
                        // over default scale 1 gives 1.3 instead of 1.8.
                        if (BaseObject.Unit.ShadowAttachType == ESHADOW_ATTACH_TYPE.FootStep_TargetEffScaleType3)
                        {
                            Scale.x = BaseObject.ObjectRadius() / Scale.x;
                            Scale.x = Scale.x + (Scale.x * 0.3f);
                            Scale.y = 1f;
                            Scale.z = BaseObject.ObjectRadius() / Scale.z;
                            Scale.z = Scale.z + (Scale.z * 0.3f);
                        }
                        else
                        {
                            Scale.x = BaseObject.ObjectRadius() / Scale.x;
                            Scale.x = Scale.x + (Scale.x * 0.8f);
                            Scale.y = 1f;
                            Scale.z = BaseObject.ObjectRadius() / Scale.z;
                            Scale.z = Scale.z + (Scale.z * 0.8f);
                        }
                    }

                    m_TargetEffect.transform.localScale = Scale;

                    if (!m_TargetEffect.gameObject.activeSelf)        // 꺼져있을때만 On
                    {
                        m_TargetEffect.gameObject.SetActive(true);
                    }

                    eff.Play();
                });
            }
            else
            {
                // Reuse path: the existing marker is re-parented and rescaled with the same rules,
                // then shown if hidden, without calling Play again.
                m_TargetEffect.transform.parent = Target;
                m_TargetEffect.transform.localPosition = new Vector3(0f, 0.01f, 0f);

                Vector3 Scale = BaseObject.Unit.GetDefultScale();

                if (BaseObject.ObjectState.IsTransform && (BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO || BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_TYPE_CHARACTER))
                {
                    Scale.x = m_CharacterDef.Value.Size / Scale.x;
                    Scale.x = Scale.x + (Scale.x * 0.8f);
                    Scale.y = 1f;
                    Scale.z = m_CharacterDef.Value.Size / Scale.z;
                    Scale.z = Scale.z + (Scale.z * 0.8f);
                }
                else
                {
                    if (BaseObject.Unit.ShadowAttachType == ESHADOW_ATTACH_TYPE.FootStep_TargetEffScaleType3)
                    {
                        Scale.x = BaseObject.ObjectRadius() / Scale.x;
                        Scale.x = Scale.x + (Scale.x * 0.3f);
                        Scale.y = 1f;
                        Scale.z = BaseObject.ObjectRadius() / Scale.z;
                        Scale.z = Scale.z + (Scale.z * 0.3f);
                    }
                    else
                    {
                        Scale.x = BaseObject.ObjectRadius() / Scale.x;
                        Scale.x = Scale.x + (Scale.x * 0.8f);
                        Scale.y = 1f;
                        Scale.z = BaseObject.ObjectRadius() / Scale.z;
                        Scale.z = Scale.z + (Scale.z * 0.8f);
                    }
                }

                m_TargetEffect.transform.localScale = Scale;

                if (!m_TargetEffect.gameObject.activeSelf)        // 꺼져있을때만 On
                {
                    m_TargetEffect.gameObject.SetActive(true);
                }
            }
        }
    }

    public override CBaseObject FixedTarget
    {
        get { return m_FixedTarget; }
        set { m_FixedTarget = value; }
    }

    /// <summary>
    /// Re-selects the fixed target if it is alive and passes the PvP checks. Monsters are always
    /// checked, characters only on PvP maps. A false result leaves the current target unchanged.
    /// </summary>
    public override bool RecoveryFixedTarget()
    {
        if (m_FixedTarget != null && m_FixedTarget.ObjectState.IsDie == false)
        {
            if (m_FixedTarget.GetObjectType() == EOBJECT_TYPE.OBJECT_MONSTER)
            {
                CMonster FixedMonster = m_FixedTarget as CMonster;
                if (Global.SkillMgr.CheckPvpStateMonster(this, FixedMonster) == false)
                {
                    return false;
                }
            }

            if (Global.SceneMgr.IsPvpMap())
            {
                if (m_FixedTarget.GetObjectType() == EOBJECT_TYPE.OBJECT_TYPE_CHARACTER)
                {
                    if (Global.SkillMgr.CheckPvpState(this, m_FixedTarget) == false)
                    {
                        return false;
                    }
                }
            }

            SetTarget(m_FixedTarget);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Opens the target window if needed and points it at the new selection, including null when
    /// the target is cleared.
    /// </summary>
    protected void SetTatgetWindow(CBaseObject BaseObject)
    {
        // 타겟 윈도우 설정
        CTargetWindow pkTargetWindow = Global.WindowMgr.GetDynamicWindow<CTargetWindow>(EWINDOW_ID.TARGET);
        if (pkTargetWindow != null)
        {
            if (!pkTargetWindow.IsActive())
            {
                pkTargetWindow.SetActiveWindow(true);
            }
            pkTargetWindow.SetTarget(BaseObject);
        }
    }

    /// <summary>
    /// Handles a mouse-down on world objects. A true result tells Update the click was consumed, so
    /// no movement starts that frame.
    /// </summary>
    public bool ClickTarget()
    {
        // 타겟을 마우스 클릭했을 때
        if (Input.GetMouseButtonDown(0))
        {
            // Picks a model under the cursor with a sphere cast. Only models whose control has a
            // BaseObject count as targets.
            CBaseModelControl BaseModelControl = Global.InputMgr.GetMouseSphereCastPickBaseModelControl();
            if (BaseModelControl != null && BaseModelControl.BaseObject != null)
            {
                // 죽었을때는 처리 안함
                if (BaseModelControl.BaseObject.ObjectState.IsDie)
                {
                    // Clicks on dead objects are not consumed, so Update goes on and Move treats
                    // the click as a move.
                    return false;
                }

                if (m_ObjectState.IsLivingContents)
                {
                    //풍등 놓아주기.
                    LivingContentsMgr.ReqEndLivingContents(true);
                    return true;
                }

                // 더블 클릭 처리
                if (GetTarget() != null && GetTarget().GetId() == BaseModelControl.BaseObject.GetId())
                {
                    if (DoubleClickTarget(BaseModelControl.BaseObject))
                    {
                        return true;
                    }
                }
                // 일반 클릭 처리
                else
                {
                    if (OneClickTarget(BaseModelControl.BaseObject))
                    {
                        return true;
                    }
                }
            }
            else
            {
                // 타겟이 없을 경우에 레이어를 이용한 체크
                Vector3 Pos;

                // With no model hit, the cast is retried against the fishing and mine layers only.
                GameObject Go = Global.InputMgr.GetMouseSphereCastPick(m_LayerObjcet, out Pos);
                if (Go != null)
                {
                    // 생활컨텐츠.
                    if (m_ObjectState.IsLivingContents)
                    {
                        LivingContentsMgr.ReqEndLivingContents(true);
                        return true;
                    }

                    // 낚시 컨텐츠
                    if (FishingTriggerClick(Go, Pos))
                    {
                        return true;
                    }

                    // 채광 컨텐츠
                    if (MineTriggerClick(Go, Pos))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Characters and monsters become the selection. NPCs are selected and followed, with auto
    /// hunting paused through FixedAuto. Clicking a hero consumes the click and does nothing else,
    /// and other types return false.
    /// </summary>
    protected bool OneClickTarget(CBaseObject BaseObject)
    {
        if (BaseObject != null)
        {
            if (BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_TYPE_CHARACTER ||
                BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_MONSTER)
            {
                FollowTargetClear();
                SetTarget(BaseObject);

                return true;
            }
            else if (BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_NPC)
            {
                // 오토였으면 오토로 돌아가기
                if (ObjectState.IsAutoHunting)
                {
                    FixedAuto = true;
                    m_AutoManager.StopAutoHunting();
                }

                // The follow is cleared first so SetFollowTarget's same-id shortcut cannot skip a
                // fresh follow of the same NPC.
                FollowTargetClear();
                SetTarget(BaseObject);
                SetFollowTarget(BaseObject);
                m_bNpcFollowTarget = true;

                return true;
            }
            else if (BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A repeat click starts a follow only for an NPC that is not already being followed. Every
    /// other case returns false.
    /// </summary>
    protected bool DoubleClickTarget(CBaseObject BaseObject)
    {
        if (BaseObject != null)
        {
            switch (BaseObject.GetObjectType())
            {
                case EOBJECT_TYPE.OBJECT_NPC:
                    {
                        if (!m_bFollowTarget)
                        {
                            // 오토였으면 오토로 돌아가기
                            if (ObjectState.IsAutoHunting)
                            {
                                FixedAuto = true;
                                m_AutoManager.StopAutoHunting();
                            }

                            SetFollowTarget(BaseObject);
                            m_bNpcFollowTarget = true;

                            return true;
                        }
                    }
                    break;
            }
        }

        return false;
    }

    /// <summary>
    /// Walks the hero to the edge of a box-collided object nearest the hero. With the hero already
    /// close, the arrival callback is called at once. Without a BoxCollider it does nothing and
    /// returns false.
    /// </summary>
    bool MoveObjcet(GameObject GO, Vector3 POS, System.Action<bool> MoveToPositionCallBack)
    {
        BoxCollider col = GO.GetComponent<BoxCollider>();

        if (col == null)
        {
            return false;
        }

        Vector3 tansPos = GO.transform.position;

        Vector2 nearestPos, pos;
        pos.x = tansPos[0];
        pos.y = tansPos[2];
        nearestPos = pos;
        
        // Corners of the collider's XZ footprint around the object's position, in the order shown
        // below.
        Vector2[] v = new Vector2[] { pos, pos, pos, pos };

        // 0 --- 1
        // |  p  |
        // 3 --- 2

        v[0].x -= col.bounds.extents.x;
        v[0].y -= col.bounds.extents.z;

        v[1].x += col.bounds.extents.x;
        v[1].y -= col.bounds.extents.z;

        v[2].x += col.bounds.extents.x;
        v[2].y += col.bounds.extents.z;

        v[3].x -= col.bounds.extents.x;
        v[3].y += col.bounds.extents.z;

        // A click inside the footprint becomes the start of the approach line. Otherwise the
        // object's centre is used.
        if (v[0].x <= POS[0] && POS[0] <= v[1].x && v[1].y <= POS[2] && POS[2] <= v[3].y)
        {
            nearestPos.x = POS[0];
            nearestPos.y = POS[2];
        }

        Vector3 heroPosTemp = Unit.UnitTransform.position;

        Vector2 heroPos;
        heroPos.x = heroPosTemp[0];
        heroPos.y = heroPosTemp[2];

        // The hero end of the line is passed through GetRandPos before the edge tests.
        heroPos = GetRandPos(heroPos);

        Navigation.SLine2 KeyPosLine = new Navigation.SLine2(nearestPos, heroPos);

        float CollisionDist = Vector2.Distance(nearestPos, heroPos);

        // Each of the four edges is tested against the line, and the crossing closest to the hero
        // becomes the goal. For example, a 4x4 box at the origin and a hero at (10, 0) give (2, 0)
        // at distance 8.
        for (int i = 0; i < 4; i++)
        {
            Navigation.SLine2 ObjectLine = new Navigation.SLine2(v[i], v[(i + 1) % 4]);

            Navigation.SLine2.ELINE_CLASSIFICATION result = KeyPosLine.Intersection(ObjectLine, ref nearestPos, Navigation.CPathFinder._MOVEMENT_THRESHOLD);
            if (result == Navigation.SLine2.ELINE_CLASSIFICATION.INTERSECT)
            {
                float tempDist = Vector2.Distance(nearestPos, heroPos);
                if (tempDist < CollisionDist)
                {
                    tansPos[0] = nearestPos.x;
                    tansPos[2] = nearestPos.y;

                    CollisionDist = tempDist;
                }
            }
        }

        // Already within the hero's radius of the goal: the callback is called with true at once
        // and no move is issued.
        if (Vector3.Distance(heroPosTemp, tansPos) < ObjectRadius())
        {
            SetRandPos();

            if (MoveToPositionCallBack != null)
            {
                MoveToPositionCallBack.Invoke(true);
                MoveToPositionCallBack = null;
            }

            return true;
        }

        // Otherwise the callback is handed to the pathfinder move and runs when that move reports
        // back.
        MoveToPosition(tansPos, MoveToPositionCallBack);

        return false;
    }


    /// <summary>
    /// Handles a click on the fishing layer. The click is consumed even if the walk fails, and
    /// fishing starts at the clicked point only when the move callback reports true.
    /// </summary>
    bool FishingTriggerClick(GameObject GO, Vector3 Pos)
    {   
        if (GO.layer == m_LayerFishing)
        {
            MoveObjcet(GO, Pos, (b) =>
            {
                if (b != false)
                {
                    LivingContentsMgr.SetLivingContents(Pos, CLivingContentsManager.EType.Fishing);
                }                
            });

            return true;
        }

        return false;
    }

    /// <summary>
    /// Same flow as FishingTriggerClick for the mine layer, starting mining content on arrival.
    /// </summary>
    bool MineTriggerClick(GameObject GO, Vector3 Pos)
    {        
        if (GO.layer == m_LayerMine)
        {
            MoveObjcet(GO, Pos, (b) =>
            {
                if (b != false)
                {
                    LivingContentsMgr.SetLivingContents(Pos, CLivingContentsManager.EType.Mine);
                }
            });
            
            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs every frame and drops the target if it is missing, dead or too far away.
    /// </summary>
    protected void TargetUpdate()
    {
        if (m_Target != null && m_Target.Unit != null)
        {
            // 타겟이 죽었을 경우, 타겟몬스터에게 공격 입력이 블럭되서 공격이 안됨. 타겟 없음처리.
            if (m_Target.ObjectState.IsDie)
            {
                Global.HERO.SetTarget(null);
            }
            else
            {
                // 타겟의 위치가 순간이동 to 클라에만 있으므로, 서버에서 확인해야 하는 시간을 줄이기 위해 여기서 체크.
                if ((Unit.UnitTransform.position - m_Target.Unit.UnitTransform.position).sqrMagnitude > 900)
                {
                    SetTarget(null);
                }
            }
        }
        else
        {
            // Also runs when no target is held, which sends SetTarget into its both-null branch
            // and clears m_FixedTarget.
            SetTarget(null);
        }
    }

    // 따라가기 설정
    public void SetFollowTarget(CBaseObject Targer)
    {
        if (Targer == null)
        {
            Debug.LogWarning("check");
            return;
        }

        if (m_FollowTarget != null && m_FollowTarget.GetId() == Targer.GetId())
        {
            return;
        }

        m_FollowTarget = Targer;
        m_bFollowTarget = true;
        m_FollowTime = Time.time;

        // 따라가기에 바로 적용 됐을 경우는 따라가기 이펙트를 적용하고 끔
        if (FollowTarget())
        {
            FollowTargetComplete();
            FollowTargetClear();
        }
    }

    // 추적
    bool FollowTarget()
    {
        // Without a target unit or the hero's own unit there is nothing to steer toward.
        if ((m_FollowTarget != null && m_FollowTarget.Unit == null) || Unit == null)
        {
            return false;
        }

        Vector3 HeroPos = Unit.UnitTransform.position;
        Vector3 TargetPos = m_FollowTarget.Unit.UnitTransform.position;

        // 원의 반지름 = (내 캐릭터의 넓이*0.9)+타겟몬스터 넓이
        float Radius = (ObjectRadius() * FOLLOW_RADIUS_RANGE) + m_FollowTarget.ObjectRadius();

        // 높이 차이에 따른 X/Z 크기 보정
        Radius -= Math.Abs(TargetPos[1] - HeroPos[1]);

        Navigation.SCircle2 Circle = new Navigation.SCircle2(TargetPos[0], TargetPos[2], Radius);

        // Hero inside the circle: stop and report arrival so the caller completes the follow.
        if (Circle.PointIn(HeroPos, Navigation.CPathFinder._MOVEMENT_THRESHOLD))
        {
            MoveStop();

            // 랜덤 시간 적용
            SetRandPos();

            // 적용이 되면 Follow 처리
            return true;
        }

        // 보간 중이면 잠시 대기
        if (Circle.PointIn(Unit.GetPathFinderMovePos(), Navigation.CPathFinder._MOVEMENT_THRESHOLD))
        {
            return false;
        }

        // 원 반지름 보간 처리
        Vector2 HeroPos2d;
        HeroPos2d.x = HeroPos[0];
        HeroPos2d.y = HeroPos[2];

        HeroPos2d = GetRandPos(HeroPos2d);

        Vector3 revHeroPos = HeroPos;
        revHeroPos.x = HeroPos2d.x;
        revHeroPos.z = HeroPos2d.y;

        float OriDist = Vector3.Distance(HeroPos, TargetPos);
        float tempDist = Vector3.Distance(revHeroPos, TargetPos);
        // If the GetRandPos offset lands farther from the target than the hero, the circle shrinks
        // by the difference. For example, 5.3 against 5 turns a radius of 1.25 into 0.95.
        if (tempDist > OriDist)
        {
            Circle.SetRadius(Radius - (tempDist - OriDist));
        }

        // 원의 외점 잡기
        if (Circle.Intersection(HeroPos2d, Navigation.CPathFinder._MOVEMENT_THRESHOLD, ref HeroPos2d))
        {
            TargetPos[0] = HeroPos2d[0];
            TargetPos[2] = HeroPos2d[1];
        }

        // If the edge point cannot be reached, the target's own position is tried instead. The
        // method still returns false because the hero has not arrived.
        if (!MoveToPosition(TargetPos))
        {
            // 이동시킬 수 없다면 치료 몬스터 이동
            TargetPos = m_FollowTarget.Unit.UnitTransform.position;
            MoveToPosition(TargetPos);
        }

        // 따라가기에 적용이 안됐을 경우.
        return false;
    }

    // 따라가기 딜레이 후 적용
    bool FollowTargetUpdate()
    {
        if (m_bFollowTarget)
        {
            float Temp = Time.time;
            if (Temp - m_FollowTime > MOVE_DELAY)
            {
                m_FollowTime = Temp;
                if (FollowTarget())
                {
                    FollowTargetComplete();
                    FollowTargetClear();
                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Arrival action. Only an NPC follow sends a talk request, and only when no map change is
    /// running and the NPC is friendly.
    /// </summary>
    void FollowTargetComplete()
    {
        if (m_FollowTarget == null)
        {
            return;
        }

        switch (m_FollowTarget.GetObjectType())
        {
            case EOBJECT_TYPE.OBJECT_NPC:
                {
                    if (!ObjectState.IsMapchange && Global.SkillMgr.CheckObjectFriendlyState(m_FollowTarget))
                    {
                        Global.NetworkMgr.ReqNpcTalk(m_FollowTarget.GetId());
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Resets all follow fields at once so FollowTargetUpdate stops and the next SetFollowTarget is
    /// not skipped.
    /// </summary>
    void FollowTargetClear()
    {
        m_bFollowTarget = false;
        m_bNpcFollowTarget = false;
        m_FollowTarget = null;
    }

    /// <summary>
    /// Contact handlers run in order: NPC, drop box, quest place. The first one that returns true
    /// stops the chain.
    /// </summary>
    public override void OnTriggerEnter(Collider other)
    {
        if(ObjectTrigger(other))
        {
            return;
        }

        if(DropItemTrigger(other))
        {
            return;
        }

        if (QuestPosTrigger(other))
        {
            return;
        }
    }

    bool ObjectTrigger(Collider other)
    {
        CBaseModelControl BaseModel = other.gameObject.GetComponent<CBaseModelControl>();

        if (BaseModel != null && BaseModel.BaseObject != null) {

            // Only NPC colliders take part. Other object types return false and fall through to
            // the layer checks.
            EOBJECT_TYPE eObjectType = BaseModel.BaseObject.GetObjectType();

            switch (eObjectType)
            {
                case EOBJECT_TYPE.OBJECT_NPC:
                    {
                        CNpc Npc = BaseModel.BaseObject as CNpc;
                        if (Npc != null)
                        {
                            // Only NPCs with a FuncTrigger start a talk on contact. Any NPC
                            // collider still ends the trigger chain. The NPC the hero follows
                            // is talked to on arrival (FollowTargetComplete), not twice.
                            if (Npc.m_NpcDef.Value.FuncTrigger != 0 && Npc != m_FollowTarget && !ObjectState.IsMapchange && Global.SkillMgr.CheckObjectFriendlyState(Npc))
                            {
                                Global.NetworkMgr.ReqNpcTalk(BaseModel.BaseObject.GetId());
                            }
                        }

                        return true;
                    }
            }
        }

        return false;
    }

    /// <summary>
    /// Picks up a drop box on contact. The effect's callback value is used as the drop id, and a
    /// missing drop returns false.
    /// </summary>
    bool DropItemTrigger(Collider other)
    {
        if (other.gameObject.layer == m_LayerDropBox)
        {
            CEffect pDropBoxEffect = other.gameObject.GetComponent<CEffect>();
            if (pDropBoxEffect != null)
            {
                SDropItem? pDropItem = Global.ItemMgr.GetDropItem((uint)pDropBoxEffect.GetCallBackRtn());
                if (pDropItem == null)
                {
                    return false;
                }

                // Drops of type 0 need a free inventory slot. Without one, a notice is shown and
                // true is returned, so the drop stays on the ground.
                if (pDropItem.Value.Type == 0)
                {
                    ushort EmptySlot;
                    if (Global.ItemMgr.EmptySlot_Inven(pDropItem.Value.ItemId, (uint)pDropItem.Value.Amount, out EmptySlot) == false)
                    {
                        Global.NoticeMgr.AddPopUpNotice(Global.DataMgr.GetErrorText((short)EResultCode.RESULT_ERROR_NOT_ENOUGH_INVENTORY));
                        return true;
                    }
                }

                // The pickup is requested and the drop is deleted locally straight away, so
                // touching the box again does not request it twice.
                Global.NetworkMgr.ReqPickItem(pDropItem.Value.Id);
                Global.ItemMgr.DeleteDropItem(pDropItem.Value.Id);
            }
        }

        return false;
    }

    /// <summary>
    /// Reports reaching a quest place. bPick marks it as sent so repeated contact sends one
    /// request. It always returns false.
    /// </summary>
    bool QuestPosTrigger(Collider other)
    {
        if (other.gameObject.layer == m_LayerQuestPlace)
        {
            CEffect pQuestIcon = other.gameObject.GetComponent<CEffect>();
            if (pQuestIcon != null)
            {
                CQuestPos pQuestPos = Global.QuestMgr.GetQuestPos((ushort)pQuestIcon.GetCallBackRtn());
                if (pQuestPos == null)
                {
                    return false;
                }

                if (pQuestPos.bPick)
                {
                    return false;
                }

                pQuestPos.bPick = true;

                Global.NetworkMgr.ReqQuestProcess(pQuestPos.Id);
            }
        }

        return false;
    }

    // 맵 로드 후, 실행해야 할 클리어
    public void LoadLevelClear()
    {
        if (Unit != null && Unit.m_AniContorl != null)
        {
            Unit.m_AniContorl.CrossFade(Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
        }

        FollowTargetClear();
        SetTarget(null);

        FixedTarget = null;

        m_AutoManager.StopAutoUseItem();

        // 이동 정보
        m_bTryMove = false;
        m_bTryMoveStop = false;
        m_MovePos = Vector3.zero;
        m_Direction = Vector3.zero;
        // Restarting the gate now makes the first input on the new map wait a full MOVE_DELAY.
        m_MoveDelayTime = Time.time;
        m_bMove = false;

        // 스킬 정보
        m_SkillId = 0;
    }

    /// <summary>
    /// A positive DelayTime sets the block end to now plus the delay, truncated to whole units. For
    /// example, 10000 + 1500.7 gives 11500. Zero or less leaves any earlier delay in place.
    /// </summary>
    public void SetSkillDelay(float DelayTime, float CastingTime)
    {
        if (DelayTime > 0f)
        {
            uint CurTime = CSyncTimer.g_Instance.SystemTime;
            m_SkillDelayTime = CurTime + (uint)DelayTime;
        }
    }

    /// <summary>
    /// Reports whether skills are still blocked and, under manual control, stores the requested
    /// skill as a side effect. For example, an end time of 11500 at time 11200 returns true.
    /// </summary>
    public bool IsSkillDelay(ushort SkillId)
    {
        uint CurTime = CSyncTimer.g_Instance.SystemTime;

        if (m_SkillDelayTime > CurTime)
        {
            if (!ObjectState.IsAutoHunting)
            {
                m_SkillId = SkillId;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// After the base death handling, the hero's teleport effect, target and animation are updated.
    /// Then either the revival window keeps the auto-hunting flag, or PvP and battle modes are told
    /// of the death.
    /// </summary>
    public override void Die()
    {
        base.Die();
        DelTeleportEff();

        SetTarget(null);

        if (Unit != null && Unit.m_AniContorl != null)
        {
            Unit.m_AniContorl.Play(Unit.m_AniContorl[EAnimationType.Die]);
        }

        if (Global.InDungeonMgr.IsInDun)
            Global.InDungeonMgr.IsDieNotice = true;

        // An open revival window takes the auto-hunting state so it can be kept. In that case the
        // PvP and battle notices are skipped.
        if (CRevivalWindow.IsOpen())
        {
            // 오토유지
            CRevivalWindow RevivalWindow = Global.WindowMgr.GetDynamicWindow<CRevivalWindow>(EWINDOW_ID.RevivalWindow);
            if (RevivalWindow != null)
            {
                RevivalWindow.IsAutoHero = ObjectState.IsAutoHunting;
            }
        }
        else
        {
            // PVP 관련 처리
            if (Global.InDungeonMgr.Pvp.IsPvp)
            {
                Global.InDungeonMgr.Pvp.SetHeroDie();
            }

            // 대전 관련 처리
            if (Global.InDungeonMgr.Battle.IsBattle)
            {
                Global.InDungeonMgr.Battle.SetHeroDie();
            }
        }
    }

    public void SetPathFinder()
    {
        if (Unit != null)
        {
            Unit.SetPathFinder();
        }
    }

    /// <summary>
    /// The hero's HP also drives the low-HP screen filter (CFilterWindow, the base window EWINDOW_16):
    /// on under its m_fLowHPRate, off above.
    /// </summary>
    public override void UpdateHp(int Hp, byte Rtn)
    {
        base.UpdateHp(Hp, Rtn);
        CFilterWindow Filter = Global.WindowMgr.GetDynamicWindow<CFilterWindow>(EWINDOW_ID.EWINDOW_16, false);
        // No filter window, or a max HP of zero or less, skips the check so no ratio is taken.
        if (Filter == null || ObjectStatus.m_MaxHP <= 0)
            return;
        // Example: 200 HP of 1000 is 0.2, which is below a rate of 0.3, so the filter turns on.
        // The filter is started again on every HP update while HP stays low.
        if ((float)ObjectStatus.m_HP / ObjectStatus.m_MaxHP < Filter.m_fLowHPRate)
        {
            Filter.SetActiveWindow(true);
            Filter.FilerStart(EFILTER_ID.LOW_HP);
        }
        else if (Filter.IsActive())
        {
            Filter.FilterAllOff();
            Filter.SetActiveWindow(false);
        }
    }

    /// <summary>
    /// Mirrors the new speed into the extended status so stat displays match the base value.
    /// </summary>
    public override void SetMoveSpeed(float Speed)
    {
        base.SetMoveSpeed(Speed);
        ObjectStatusEx.SetStatus(ESTATUS_TYPE.CS_STAT_MOVE_SPEED, Speed);
    }

    /// <summary>
    /// Same mirroring as SetMoveSpeed, for attack speed.
    /// </summary>
    public override void SetAttackSpeed(float Speed)
    {
        base.SetAttackSpeed(Speed);
        ObjectStatusEx.SetStatus(ESTATUS_TYPE.CS_STAT_ATTACK_SPEED, Speed);
    }

    /// <summary>
    /// Static, so every CHero shares one marker and it outlives ModelDestroy. The flag is set only
    /// once the effect has actually been created.
    /// </summary>
    static bool m_InitMouseTarget = false;
    private static CEffectMousePos m_MouseTarget = null;

    public CEffectMousePos MouseTarget
    {
        get { return m_MouseTarget; }
    }

    /// <summary>
    /// Creates effect 59 once. If the callback never delivers an effect, the flag stays false and a
    /// later call tries again.
    /// </summary>
    public void InitMouseTarget()
    {
        if (m_InitMouseTarget == true)
        {
            return;
        }

        Global.EffectMgr.CreateEffect(59, (CEffect eff) =>
        {
            if (eff != null)
            {
                m_InitMouseTarget = true;
                m_MouseTarget = eff.GetComponent<CEffectMousePos>();
                if (m_MouseTarget != null)
                {
                    // Unparenting keeps the marker at its world position instead of following
                    // whatever held it.
                    m_MouseTarget.transform.parent = null;
                }

                // The effect is already instantiated, so its asset bundle is unloaded at once.
                IGlobal.AssetBundleMgr.UnloadBundle(IGlobal.DataMgr.GetFileListPath((uint)59));
            }
        }); 
    }

    /// <summary>
    /// After the base restriction update, the bottom window re-checks its state, but only when it
    /// is active.
    /// </summary>
    public override void SetRestric(uint Restric)
    {
        base.SetRestric(Restric);

        CBottomWindow pkBottomWindow = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.WINDOW_BOTTOM);

        if(pkBottomWindow != null)
        {
            pkBottomWindow.CheckState();
        }
    }

    /// <summary>
    /// Caches the stored name in DataMgr so other code can read the hero name without the object.
    /// </summary>
    public override void SetName(string Name)
    {
        base.SetName(Name);
        Global.DataMgr.m_HeroName = m_ObjectIdentity.m_Name;
    }
}
