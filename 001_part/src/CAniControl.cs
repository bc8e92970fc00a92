/*
 * Wraps a Unity Animation component so callers can play, cross-fade and query clips by numeric ID
 * or by ECommonAnimationID instead of by clip name. Numeric IDs are turned into clip names through
 * IGlobal.DataMgr.GetAnimationDef. The definition's EndEvent and ReturnEventTime fields attach
 * Unity AnimationEvents to the clip, at most once per ID until Clear, and those events reach
 * CallBackAniEnd, CallBackAniReturn and CallBackMultiAniReturn by method name. Most play and
 * cross-fade paths call SetAniEndEvent, which sends Cancel to the previous delegates before the
 * current ID and name are replaced, and timed coroutines built from clip length and speed deliver
 * the other end notices. Init must supply the model before any path that reads m_Model runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//! 새로운 애니메이션 프로세스
public class CAniControl : MonoBehaviour
{
    //! 로직에서 툴에서 Play시 해당 애니메이션에E 대한 값을 넘겨줄시 문자열 에러로 많은 이터를 가지고 있음으로 ID로 Play및 여러 처리를 통합
    //! 노티를 가능토록 하도록 한다.
    private uint                        m_CurPlayAnimationID;

	/// <summary>
	/// Every notification delegate receives this name along with the ID, and GetAnimationState uses
	/// it to index the Animation component.
	/// </summary>
	private string                      m_CurAniName;           //!< 현재 Play중인 애니메이션 이름			
    /// <summary>
    /// Fires once per registration: CallBackAniEnd and Co_WaitingAniEndEvent null it before
    /// invoking it, and SetAniEndEvent calls the replaced delegate with Cancel.
    /// </summary>
    private AniEndEvent                 m_AniEndEvent;          //!< 일반 Play시 End 노티먼트 이벤트
    /// <summary>
    /// Handled the same single-shot way as m_AniEndEvent, but fired by the clip's return event with
    /// EAniEventType.Return.
    /// </summary>
    private AniReturnEvent              m_AniReturnEvent;       //!< 일반 Play시 Return 노티먼트 이벤트
    /// <summary>
    /// Only SetUnconditionalEndAniamtionCallBack sets it and only Co_UnconditionalEndAnimation
    /// fires it. SetAniEndEvent never touches it, so new plays do not cancel it; Clear drops it.
    /// </summary>
    private AniEndEvent                 m_AniUnconditionalEndEvent;
    [HideInInspector]
    public Animation                    m_Animation;            //!< Cash Animation file	

    private CBaseModelControl           m_Model;                //!< Model BaseObject
    /// <summary>
    /// Cycle counter for GetAnimation_Npc. It runs from 1 to 8 and returns to 0 after the eighth
    /// idle request.
    /// </summary>
    private int                         m_NcpIdleCount;
    /// <summary>
    /// Queue consumed front-first by CallBackMultiAniReturn, one delegate per multi event fired.
    /// Any delegates still queued receive Cancel in SetAniEndEvent.
    /// </summary>
    private List<AniReturnEvent>        m_ListAniReturnEvent = new List<AniReturnEvent>();

    /// <summary>
    /// IDs whose clips already carry a CallBackAniEnd event. AddEndEvent checks it so replaying the
    /// same ID does not stack events; Clear empties it.
    /// </summary>
    private List<uint>                  m_EndEventClips = new List<uint>();
    /// <summary>
    /// The same guard for CallBackAniReturn events added by AddReturnEvent.
    /// </summary>
    private List<uint>                  m_ReturnEventClips = new List<uint>();

    /// <summary>
    /// ID captured when Co_WaitingAniEndEvent is started, reset to 0 when that coroutine fires the
    /// end delegate. SetAniEndEvent treats a non-zero value as a pending timed wait.
    /// </summary>
    private uint                        m_WaitingAniID;
    private string                      m_WaitingAniName;
    /// <summary>
    /// True while Co_WaitingAnimation is running. Both numeric CrossFade overloads check it and
    /// stop that coroutine so its idle or stun fallback does not override the requested clip.
    /// </summary>
    private bool                        m_bStartWaitingAnimation;

    public ECommonAnimationID this[EAnimationType Type]
    {
        // Lets callers write ctrl[EAnimationType.Idle] for the model-specific common ID.
        get { return GetCommonAnimationID(Type); }
    }

    public void AddMulitAniReturnEvent(AniReturnEvent aniReturnEvent)
    {
        // Call after SetMulitAnimationEvent, which begins with SetAniEndEvent and therefore
        // cancels and empties this queue.
        m_ListAniReturnEvent.Add(aniReturnEvent);
    }

    public void Awake()
    {
		// The Animation component must be on the same GameObject, because Stop is called on it
		// immediately.
		m_Animation = GetComponent<Animation>();
        
        m_CurPlayAnimationID = 0;
        // Stops anything the component began on its own so that playback agrees with the current
        // ID of 0.
        m_Animation.Stop();

        m_CurAniName = string.Empty;
    }

    //! Idle Play여부 체크
    public bool IsIdle(bool Player)
    {
        if (Player)
        {
            // For players, IDs 65552 through 65555 count as idle; any other value, including 0,
            // does not.
            if (m_CurPlayAnimationID >= 65552 && m_CurPlayAnimationID <= 65555)
                return true;
            else
                return false;
        }
        else
        {
            // For non-players only IDs 65538 and 65539 count as idle.
            if (m_CurPlayAnimationID >= 65538 && m_CurPlayAnimationID <= 65539)
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// Uses separate range tables for players and others. The attack ranges also read the playback
    /// position of m_CurAniName, so that name must exist on the component while an attack ID is
    /// current.
    /// </summary>
    public EAnimationState GetAnimationState(bool Player)
    {
        if (Player)
        {
            if (m_CurPlayAnimationID >= 10000 && m_CurPlayAnimationID <= 19999)
            {
                // The threshold is 80% of the clip length: for a 1.5 s clip, a time of 1.2 s or
                // more returns AttackAnimation80_Over and anything earlier returns Attack.
                float animetionTime = m_Animation[m_CurAniName].length * 0.8f;

                if (m_Animation[m_CurAniName].time >= animetionTime)
                {
                    return EAnimationState.AttackAnimation80_Over;
                }

                return EAnimationState.Attack;
            }
            else if (m_CurPlayAnimationID >= 65556 && m_CurPlayAnimationID <= 65563)
                return EAnimationState.Move;
            else if (m_CurPlayAnimationID >= 65548 && m_CurPlayAnimationID <= 65551)
                return EAnimationState.Hit;
            else
                return EAnimationState.Other;
        }
        else
        {
            // The non-player attack range starts at 9, so hit ID 1 and the 65538-range IDs are
            // outside it; an ID of 0 falls through to Other.
            if (m_CurPlayAnimationID >= 9 && m_CurPlayAnimationID <= 9999)
            {
                float animetionTime = m_Animation[m_CurAniName].length * 0.8f;

                if (m_Animation[m_CurAniName].time >= animetionTime)
                {
                    return EAnimationState.AttackAnimation80_Over;
                }

                return EAnimationState.Attack;
            }
            else if (m_CurPlayAnimationID == 65542)
                return EAnimationState.Move;
            else if (m_CurPlayAnimationID == 1)
                return EAnimationState.Hit;
            else
                return EAnimationState.Other;
        }
    }

    /// <summary>
    /// Uses the same ranges as the Move branch of GetAnimationState.
    /// </summary>
    public bool IsMove(bool Player)
    {
        if (Player)
        {
            if (m_CurPlayAnimationID >= 65556 && m_CurPlayAnimationID <= 65563)
                return true;
            else
                return false;
        }
        else
        {
            if (m_CurPlayAnimationID == 65542)
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// Uses the same ranges as the Hit branch of GetAnimationState: players 65548 to 65551, others
    /// exactly 1.
    /// </summary>
    public bool IsHit(bool Player)
    {
        if (Player)
        {
            if (m_CurPlayAnimationID >= 65548 && m_CurPlayAnimationID <= 65551)
                return true;
            else
                return false;
        }
        else
        {
            if (m_CurPlayAnimationID == 1)
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// Checks the same ranges as IsMove, so both give the same answer for every ID.
    /// </summary>
    public bool IsRun(bool Player)
    {
        if (Player)
        {
            if (m_CurPlayAnimationID >= 65556 && m_CurPlayAnimationID <= 65563)
                return true;
            else
                return false;
        }
        else
        {
            if (m_CurPlayAnimationID == 65542)
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// Dispatches on the model type. Any type other than player, monster or NPC yields None, which
    /// all four ECommonAnimationID Play and CrossFade overloads ignore.
    /// </summary>
    public ECommonAnimationID GetCommonAnimationID(EAnimationType Type)
    {
        switch (m_Model.m_Model_TYPE)
        {
            case EMODEL_TYPE.MODEL_PLAYER:
                return GetAnimation_Character(Type);

            case EMODEL_TYPE.MODEL_MONSTER:
                return GetAnimation_Monster(Type);

            case EMODEL_TYPE.MODEL_NPC:
                return GetAnimation_Npc(Type);
        }

        return ECommonAnimationID.None;
    }

    /// <summary>
    /// Picks a class variant only when a weapon or costume weapon is equipped and the class is
    /// fighter, ranger or magician; every other case falls back to the 14 variant. For example, a
    /// ranger with a weapon gets Run12, or Run22 while IsTransform is set, and any class without a
    /// weapon gets Run14.
    /// </summary>
    ECommonAnimationID GetAnimation_Character(EAnimationType Type)
    {
        switch (Type)
        {
            case EAnimationType.Idle:
                if (Global.ItemMgr.IsEquipWeapon(m_Model.BaseObject) || Global.ItemMgr.IsEquipCostumeWeapon(m_Model.BaseObject))
                {
                    if (m_Model.BaseObject != null)
                    {
                        switch ((ECHARACTER_CLASS)m_Model.BaseObject.ObjectInfo.m_Class)
                        {
                            case ECHARACTER_CLASS.ECHARACTER_CLASS_FIGHTER: return ECommonAnimationID.Idle11;
                            case ECHARACTER_CLASS.ECHARACTER_CLASS_RANGER: return ECommonAnimationID.Idle12;
                            case ECHARACTER_CLASS.ECHARACTER_CLASS_MAGICIAN: return ECommonAnimationID.Idle13;
                        }
                    }
                }
                return ECommonAnimationID.Idle14;

            case EAnimationType.Run:
                if (Global.ItemMgr.IsEquipWeapon(m_Model.BaseObject) || Global.ItemMgr.IsEquipCostumeWeapon(m_Model.BaseObject))
                {
                    if (m_Model.BaseObject != null)
                    {
                        switch ((ECHARACTER_CLASS)m_Model.BaseObject.ObjectInfo.m_Class)
                        {
                            case ECHARACTER_CLASS.ECHARACTER_CLASS_FIGHTER:
                                {
                                    if (m_Model.BaseObject.ObjectState.IsTransform)
                                        return ECommonAnimationID.Run21;
                                    else
                                        return ECommonAnimationID.Run11;
                                }
                            case ECHARACTER_CLASS.ECHARACTER_CLASS_RANGER:
                                {
                                    if (m_Model.BaseObject.ObjectState.IsTransform)
                                        return ECommonAnimationID.Run22;
                                    else
                                        return ECommonAnimationID.Run12;
                                }
                            case ECHARACTER_CLASS.ECHARACTER_CLASS_MAGICIAN:
                                {
                                    if (m_Model.BaseObject.ObjectState.IsTransform)
                                        return ECommonAnimationID.Run23;
                                    else
                                        return ECommonAnimationID.Run13;
                                }
                        }
                    }
                }
                return ECommonAnimationID.Run14;

            case EAnimationType.Die:
                if (Global.ItemMgr.IsEquipWeapon(m_Model.BaseObject) || Global.ItemMgr.IsEquipCostumeWeapon(m_Model.BaseObject))	// 무기 유무
                {
                    if (m_Model.BaseObject != null)
                    {
                        switch ((ECHARACTER_CLASS)m_Model.BaseObject.ObjectInfo.m_Class)
                        {
                            case ECHARACTER_CLASS.ECHARACTER_CLASS_FIGHTER: return ECommonAnimationID.Die11;
                            case ECHARACTER_CLASS.ECHARACTER_CLASS_RANGER: return ECommonAnimationID.Die12;
                            case ECHARACTER_CLASS.ECHARACTER_CLASS_MAGICIAN: return ECommonAnimationID.Die13;
                        }
                    }
                }
                return ECommonAnimationID.Die14;

            case EAnimationType.Hit:
            // Critical hits reuse the ordinary hit clips.
            case EAnimationType.CritcalHit:
                if (Global.ItemMgr.IsEquipWeapon(m_Model.BaseObject) || Global.ItemMgr.IsEquipCostumeWeapon(m_Model.BaseObject))
                {
                    if (m_Model.BaseObject != null)
                    {
                        switch ((ECHARACTER_CLASS)m_Model.BaseObject.ObjectInfo.m_Class)
                        {
                            case ECHARACTER_CLASS.ECHARACTER_CLASS_FIGHTER: return ECommonAnimationID.Hit11;
                            case ECHARACTER_CLASS.ECHARACTER_CLASS_RANGER: return ECommonAnimationID.Hit12;
                            case ECHARACTER_CLASS.ECHARACTER_CLASS_MAGICIAN: return ECommonAnimationID.Hit13;
                        }
                    }
                }
                return ECommonAnimationID.Hit14;
        }
        return ECommonAnimationID.None;
    }

    /// <summary>
    /// Monsters use the plain clips, and a critical hit also maps to Hit; any type not listed gives
    /// None.
    /// </summary>
    ECommonAnimationID GetAnimation_Monster(EAnimationType Type)
    {
        switch (Type)
        {
            case EAnimationType.Idle: return ECommonAnimationID.Idle;
            case EAnimationType.Run: return ECommonAnimationID.Run;
            case EAnimationType.Die: return ECommonAnimationID.Die;

            case EAnimationType.Hit: return ECommonAnimationID.Hit;
            case EAnimationType.CritcalHit: return ECommonAnimationID.Hit;
        }

        return ECommonAnimationID.None;
    }

    /// <summary>
    /// Each idle request advances m_NcpIdleCount and picks by the new value. Calls 1 to 8 yield
    /// Idle1, Idle2, Idle1, Idle3, Idle1, Idle1, Idle1, Idle4; the count then returns to 0 and the
    /// pattern repeats. Only Idle is handled, and every other type gives None.
    /// </summary>
    ECommonAnimationID GetAnimation_Npc(EAnimationType Type)
    {
        switch (Type)
        {
            case EAnimationType.Idle:
                {
                    m_NcpIdleCount++;
                    ECommonAnimationID aniId = ECommonAnimationID.Idle1;
                    if (m_NcpIdleCount == 2)
                    {
                        aniId = ECommonAnimationID.Idle2;
                    }
                    else if (m_NcpIdleCount == 4)
                    {
                        aniId = ECommonAnimationID.Idle3;
                    }
                    else if (m_NcpIdleCount == 8)
                    {
                        aniId = ECommonAnimationID.Idle4;
                    }

                    if (m_NcpIdleCount == 8)
                        m_NcpIdleCount = 0;

                    return aniId;
                }
        }

        return ECommonAnimationID.None;
    }

    public void Init(CBaseModelControl Model)
    {
        // Must run before GetCommonAnimationID, CrossFade(ECommonAnimationID) or
        // Co_WaitingAnimation, all of which read m_Model.
        m_Model = Model;

        m_bStartWaitingAnimation = false;
    }

    //! 애니메이션이 모디파이 되어입으나... disable갈수 있음으로 저장 처리한다.......
    public void SetAniEndEvent(uint AniID, AniEndEvent AniEndEvent, AniReturnEvent AniReturnEvent)
    {
        // Installs the new delegates first, then sends Cancel to the replaced ones. Every Play
        // overload and the numeric CrossFade overloads call this before updating
        // m_CurPlayAnimationID, so the Cancel carries the outgoing ID and name. Because the old
        // delegates are copied out first, a cancel handler that registers again is not overwritten
        // afterwards.
        AniEndEvent tempAniEndEvnet = m_AniEndEvent;
        AniReturnEvent tempAniReturnEvent = m_AniReturnEvent;

        m_AniEndEvent = AniEndEvent;
        m_AniReturnEvent = AniReturnEvent;

        if (tempAniEndEvnet != null)
        {
            // A non-zero m_WaitingAniID means a timed end wait has not fired yet. If the new ID is
            // in 9 to 9999 or 10000 to 19999, the wait is stopped and the old end delegate is
            // dropped without a Cancel. Any other ID cancels the old delegate and leaves the wait
            // running; when it fires, it finds whichever delegate is registered by then.
            if (m_WaitingAniID != 0)
            {
                if ((AniID >= 9 && AniID <= 9999) || (AniID >= 10000 && AniID <= 19999))
                    StopCoroutine("Co_WaitingAniEndEvent");
                else
                    tempAniEndEvnet(m_CurPlayAnimationID, m_CurAniName, EAniEventType.Cancel);
            }
            else
                tempAniEndEvnet(m_CurPlayAnimationID, m_CurAniName, EAniEventType.Cancel);
        }

        // Cancelling a return delegate also stops any pending timed end wait.
        if (tempAniReturnEvent != null)
        {
            tempAniReturnEvent(m_CurPlayAnimationID, m_CurAniName, EAniEventType.Cancel);
            StopCoroutine("Co_WaitingAniEndEvent");
        }

        // Every queued multi-return delegate receives Cancel, then the queue is emptied, so
        // delegates from an earlier setup never see a later Return.
        if (m_ListAniReturnEvent.Count != 0)
        {
            for (int i = 0; i < m_ListAniReturnEvent.Count; ++i)
                m_ListAniReturnEvent[i](m_CurPlayAnimationID, m_CurAniName, EAniEventType.Cancel);

            m_ListAniReturnEvent.Clear();
        }
    }

    public void Clear()
    {
        // Returns to the state after Awake. Unlike Stop, it drops all delegates without any Cancel
        // callbacks and stops every coroutine on this behaviour, including the timed end,
        // unconditional end and waiting-animation ones.
        m_CurPlayAnimationID = 0;

        m_CurAniName = string.Empty;

        // Uses Unity object truthiness, so this step is skipped when the Animation component was
        // never found or has been destroyed.
        if (m_Animation)
            m_Animation.Stop();

        m_AniEndEvent = null;

        m_AniReturnEvent = null;

        m_AniUnconditionalEndEvent = null;

        m_ListAniReturnEvent.Clear();

        m_EndEventClips.Clear();

        m_ReturnEventClips.Clear();

        m_bStartWaitingAnimation = false;

        StopAllCoroutines();
    }

    public void AniEndEventClaer()
    {
        m_AniEndEvent = null;
    }

    public void AniEndEventClaer(AniEndEvent AniEndEvent)
    {
        // Clears only when the caller's delegate is still the one registered, so a caller that has
        // been replaced cannot remove a newer registration.
        if (AniEndEvent == m_AniEndEvent)
        {
            m_AniEndEvent = null;
        }
    }

    public void AniReturnEventClaer()
    {
        m_AniReturnEvent = null;
    }

    public void Stop()
    {
        // Stops playback, then cancels all current delegates with ID 0, which takes the non-attack
        // path in SetAniEndEvent, before resetting the current ID and name.
        m_Animation.Stop();
        SetAniEndEvent(0, null, null);
        m_CurPlayAnimationID = 0;
        m_CurAniName = string.Empty;
    }

    //! Play의 CrossFade는 애니메이션이 처리되지 않으면 바로 처리되지 않고 무시 됨으로 처리하지 못할 조건이면 등특 강제 처리함..
    public string GetAnimationDefNameAndSetEvent(uint AniID)
    {
        // Returns the clip name, or null when the ID is unknown, after attaching the end and
        // return events the definition requests. The AddEndEvent and AddReturnEvent guards make
        // repeat plays of the same ID add nothing.
        SAnimationDEF? Def = IGlobal.DataMgr.GetAnimationDef(AniID);
        if (Def != null)
        {
            // A zero EndEvent or a zero ReturnEventTime means no event of that kind.
            if (Def.Value.EndEvent != 0)
                AddEndEvent(Def.Value.AniName, AniID);

            if (Def.Value.ReturnEventTime != 0.0f)
                AddReturnEvent(Def.Value.AniName, AniID, Def.Value.ReturnEventTime);
        }
        else
        {
            Debug.Log("Err: " + AniID);
            return null;
        }

        return Def.Value.AniName;
    }

    public SAnimationDEF? GetAnimationDefAndSetRetrunEvent(uint AniID)
    {
        // Like GetAnimationDefNameAndSetEvent, but attaches only the return event and returns the
        // whole definition. The numeric CrossFade overloads use it and deliver EndEvent through
        // Co_WaitingAniEndEvent instead of a clip event.
        SAnimationDEF? Def = IGlobal.DataMgr.GetAnimationDef(AniID);

        if (Def != null)
        {
            if (Def.Value.ReturnEventTime != 0.0f)
                AddReturnEvent(Def.Value.AniName, AniID, Def.Value.ReturnEventTime);
        }
        else
        {
            Debug.Log("Err... ID:" + AniID);
            return null;
        }

        return Def;
    }

    public bool IsReturnEventClips(uint AniID)
    {
        return m_ReturnEventClips.Contains(AniID);
    }

    public void SetMulitAnimationEvent(uint AniID, float CastingTime, uint Count, float CountDelayTime)
    {
        // Runs first so earlier delegates and the multi-return queue are cancelled before the new
        // events are set up.
        SetAniEndEvent(AniID, null, null);

        SAnimationDEF? Def = IGlobal.DataMgr.GetAnimationDef(AniID);
        if (Def != null)
        {
            if (Def.Value.EndEvent != 0)
                AddEndEvent(Def.Value.AniName, AniID);

            if (Def.Value.ReturnEventTime != 0.0f)
                AddReturnEvent(Def.Value.AniName, AniID, Def.Value.ReturnEventTime);

            float DelayTime = CastingTime;
            // Count - 1 extra events are added, spaced by CountDelayTime in milliseconds. For
            // example, CastingTime 200, Count 3 and delay 100 gives events at 0.3 s and 0.4 s.
            // Multi events left on the clip by an earlier call are removed first.
            AnimationClip Clip = m_Animation[Def.Value.AniName].clip;
            List<AnimationEvent> KeptEvents = new List<AnimationEvent>();
            // Without this filter, each call would stack another set of multi events on the same
            // clip, and the queue would be drained by events from earlier calls.
            foreach (AnimationEvent OldEvent in Clip.events)
            {
                if (OldEvent.functionName != "CallBackMultiAniReturn")
                    KeptEvents.Add(OldEvent);
            }
            Clip.events = KeptEvents.ToArray();

            // The loop starts at 1, so a Count of 0 or 1 adds no multi events.
            for (uint Array = 1; Array < Count; ++Array)
            {
                DelayTime += CountDelayTime;

                AnimationEvent Event = new AnimationEvent();
                Event.functionName = "CallBackMultiAniReturn";
                Event.time = DelayTime * 0.001f;

                m_Animation[Def.Value.AniName].clip.AddEvent(Event);
            }
        }
    }

    public void Play(uint AniID)
    {
        // Events are attached before SetAniEndEvent cancels the old delegates. An unknown ID
        // returns here and leaves the current clip, ID and delegates untouched.
        string AniName = GetAnimationDefNameAndSetEvent(AniID);

        if (AniName == null)
            return;

        // 등록
        SetAniEndEvent(AniID, null, null);

        // 출력
        m_CurPlayAnimationID = AniID;

        m_CurAniName = AniName;

        // Animation.Play starts at once with no blend. End and return notices for this path come
        // only from clip events, not from a timed coroutine.
        m_Animation.Play(m_CurAniName);
    }

    public void PlayNotEvent(uint AniID, WrapMode WrapMode)
    {
        // Plays by ID without changing delegates, events, or the current ID and name, so queries
        // and notifications still describe the previous animation.
        SAnimationDEF? Def = IGlobal.DataMgr.GetAnimationDef(AniID);
        if (Def == null)
            return;

        // A clip that is already playing is left alone, and the requested wrap mode is then not
        // applied either.
        if (m_Animation.IsPlaying(Def.Value.AniName))
            return;

        m_Animation[Def.Value.AniName].wrapMode = WrapMode;
        m_Animation.Play(Def.Value.AniName);
    }

    public void Play(uint AniID, WrapMode WrapMode)
    {
        string AniName = GetAnimationDefNameAndSetEvent(AniID);

        if (AniName == null)
            return;

        // Does not replay the current ID while its clip is already set to Loop. The check reads
        // the clip's existing wrap mode, not the requested one.
        if (m_Animation[AniName].wrapMode == WrapMode.Loop && m_CurPlayAnimationID == AniID) return;

        // 등록
        SetAniEndEvent(AniID, null, null);

        // 출력
        m_CurPlayAnimationID = AniID;

        m_CurAniName = AniName;

        m_Animation[m_CurAniName].wrapMode = WrapMode;

        m_Animation.Play(m_CurAniName);
    }

    /// <summary>
    /// Plays by name from s_rgAniName and bypasses the definition table, so this path attaches no
    /// end or return clip events.
    /// </summary>
    public void Play(ECommonAnimationID AniID)
    {
        if (AniID == ECommonAnimationID.None)
            return;

        // 등록
        SetAniEndEvent((uint)AniID, null, null);

        // 출력
        m_CurPlayAnimationID = (uint)AniID;

        m_CurAniName = ConvertToAnimationName(AniID);

        m_Animation.Play(m_CurAniName);
    }

    public void Play(ECommonAnimationID AniID, WrapMode WrapMode, bool bCoroutineCall = false)
    {
        if (AniID == ECommonAnimationID.None)
            return;

        string AniName = ConvertToAnimationName(AniID);

        // Skips a clip whose current wrap mode is Loop while Unity still reports it playing,
        // whatever m_CurPlayAnimationID holds.
        if (m_Animation[AniName].wrapMode == WrapMode.Loop && m_Animation.IsPlaying(AniName)) return;

        // 등록
        SetAniEndEvent((uint)AniID, null, null);

        // 출력
        m_CurPlayAnimationID = (uint)AniID;

        m_CurAniName = AniName;

        m_Animation[m_CurAniName].wrapMode = WrapMode;

        m_Animation.Play(m_CurAniName);

        if (bCoroutineCall)
        {
            // The wait is length divided by speed: a 1.2 s clip at speed 2 gives 0.6 s, and at
            // speed 1 the division is skipped.
            float wait = m_Animation[m_CurAniName].length;
            if (m_Animation[m_CurAniName].speed != 1.0f)	// 특수한경우 속도 변경을 한경우 고려..  (hit애니 할시 실행...)
                wait = wait / m_Animation[m_CurAniName].speed;

            m_WaitingAniID = (uint)AniID;
            m_WaitingAniName = m_CurAniName;

            // Stopping first keeps a single pending wait. StopCoroutine by name only affects
            // coroutines started with the same name string.
            StopCoroutine("Co_WaitingAniEndEvent");
            StartCoroutine("Co_WaitingAniEndEvent", wait);
        }
    }

    // Idle 및 Run시에는 라운딩 되지 한으되 무조건 보간되도록 처리..
    public void CrossFade(uint AniID)
    {
        // Blends into the clip with Animation.CrossFade. When the definition has an EndEvent, the
        // end notice comes from a wait timed on length and speed. An unknown ID returns without
        // changing anything.
        SAnimationDEF? Def = GetAnimationDefAndSetRetrunEvent(AniID);
        if (Def == null)
            return;

        // 등록
        SetAniEndEvent(AniID, null, null);

        // Animation.Stop rewinds, so a repeated cross-fade to the current ID starts the clip over
        // instead of continuing it; it stops every clip on the component.
        if (m_Animation.isPlaying && m_CurPlayAnimationID == AniID)
        {
            m_Animation.Stop();
        }

        // 출력
        m_CurPlayAnimationID = AniID;

        m_CurAniName = Def.Value.AniName;

        m_Animation.CrossFade(m_CurAniName);

        if (Def.Value.EndEvent != 0)
        {
            float wait = m_Animation[Def.Value.AniName].length;
            if (m_Animation[Def.Value.AniName].speed != 1.0f)	// 특수한경우 속도 변경을 한경우 고려..  (hit애니 할시 실행...)
                wait = wait / m_Animation[Def.Value.AniName].speed;

            m_WaitingAniID = AniID;
            m_WaitingAniName = m_CurAniName;

            // As in the Play overload, an earlier wait is stopped first, so only one end wait is
            // pending at a time.
            StopCoroutine("Co_WaitingAniEndEvent");
            StartCoroutine("Co_WaitingAniEndEvent", wait);
        }

        // The requested clip takes over from the pending fallback, so Co_WaitingAnimation is
        // stopped and its flag is cleared.
        if (m_bStartWaitingAnimation)
        {
            StopWaitingAnimation();
        }
    }

    public void CrossFade(uint AniID, WrapMode WrapMode)
    {
        SAnimationDEF? Def = GetAnimationDefAndSetRetrunEvent(AniID);
        if (Def == null)
            return;

        // Unlike CrossFade(uint), this returns early when the current ID is already set to Loop,
        // so a repeated looping request neither rewinds nor reschedules anything.
        if (m_Animation[Def.Value.AniName].wrapMode == WrapMode.Loop && m_CurPlayAnimationID == AniID) return;

        // 등록
        SetAniEndEvent(AniID, null, null);

        if (m_Animation.isPlaying && m_CurPlayAnimationID == AniID)
        {
            m_Animation.Stop();
        }

        // 출력
        m_CurPlayAnimationID = AniID;

        m_CurAniName = Def.Value.AniName;

        m_Animation[m_CurAniName].wrapMode = WrapMode;

        m_Animation.CrossFade(m_CurAniName);

        if (Def.Value.EndEvent != 0)
        {
            // Same duration rule as in Play: length divided by speed unless speed is 1.
            float wait = m_Animation[m_CurAniName].length;
            if (m_Animation[m_CurAniName].speed != 1.0f)	// 특수한경우 속도 변경을 한경우 고려..  (hit애니 할시 실행...)
                wait = wait / m_Animation[m_CurAniName].speed;

            m_WaitingAniID = AniID;
            m_WaitingAniName = m_CurAniName;

            StopCoroutine("Co_WaitingAniEndEvent");
            StartCoroutine("Co_WaitingAniEndEvent", wait);
        }

        if (m_bStartWaitingAnimation)
        {
            StopWaitingAnimation();
        }
    }

    // AnimtionEvent에 Delegate 연결처리가 안됨으로 코루틴화하여 처리...
    IEnumerator Co_WaitingAniEndEvent(float WaitTime)
    {
        // After the wait, fires the end delegate registered at that moment, once, with the ID and
        // name captured when the wait began rather than the current ones.
        yield return new WaitForSeconds(WaitTime);

        if (m_AniEndEvent != null)
        {
            // The delegate and the waiting ID are cleared before the call, so a handler that
            // starts another animation with its own wait is not wiped afterwards.
            AniEndEvent Temp = m_AniEndEvent;

            m_AniEndEvent = null;

            uint WaitingID = m_WaitingAniID;
            m_WaitingAniID = 0;

            Temp(WaitingID, m_WaitingAniName, EAniEventType.Complete);
        }
    }

    public void CrossFade(ECommonAnimationID AniID)
    {
        if (AniID == ECommonAnimationID.None)
            return;

        // 출력
        m_CurPlayAnimationID = (uint)AniID;

        m_CurAniName = ConvertToAnimationName(AniID);

        bool IsPlayer = true;
        // Only monsters use the non-player ranges; heroes, characters and NPCs are checked with
        // the player ranges.
        if (m_Model.BaseObject.ObjectIdentity.m_Type == EOBJECT_TYPE.OBJECT_MONSTER) IsPlayer = false;
        // IsHit reads the newly set ID, so cross-fading into a hit clip keeps the existing
        // delegates registered.
        if (!IsHit(IsPlayer)) SetAniEndEvent((uint)AniID, null, null);

        m_Animation.CrossFade(m_CurAniName);
    }

    public void CrossFade(ECommonAnimationID AniID, WrapMode WrapMode)
    {
        if (AniID == ECommonAnimationID.None)
            return;

        string AniName = ConvertToAnimationName(AniID);

        // The Animation indexer returns null for a name the component lacks; this overload returns
        // early in that case.
        if (m_Animation[AniName] == null)
            return;

        // A current looping ID is left alone. The cancel that follows passes ID 0, not AniID, so
        // it never takes the attack path that stops a pending timed wait.
        if (m_Animation[AniName].wrapMode == WrapMode.Loop && m_CurPlayAnimationID == (uint)AniID) return;

        // 등록
        SetAniEndEvent(0, null, null);

        // 출력
        m_CurPlayAnimationID = (uint)AniID;

        m_CurAniName = AniName;

        m_Animation[m_CurAniName].wrapMode = WrapMode;

        m_Animation.CrossFade(m_CurAniName);
    }

    // 애니메이션 등록 함수..
    public void SetUnconditionalEndAniamtionCallBack(AniEndEvent AniEndEvent)
    {
        // Calling again replaces the delegate and restarts the timer from whichever clip is
        // current at that moment.
        m_AniUnconditionalEndEvent = AniEndEvent;

        StopCoroutine("Co_UnconditionalEndAnimation");
        StartCoroutine("Co_UnconditionalEndAnimation");
    }

    //! Callback 호출및 초기화..
    private IEnumerator Co_UnconditionalEndAnimation()
    {
        // The ID and name are captured at start, so the callback reports the clip current at
        // registration even if another clip has played since. The wait is the clip length in
        // seconds with no speed adjustment.
        string AniName = m_CurAniName;
        uint AniID = m_CurPlayAnimationID;

        yield return new WaitForSeconds(m_Animation[AniName].length);

        if (m_AniUnconditionalEndEvent != null)
        {
            m_AniUnconditionalEndEvent(AniID, AniName, EAniEventType.Complete);

            m_AniUnconditionalEndEvent = null;
        }
    }

    public void SetWrapMode(ushort AniID, WrapMode WrapMode)
    {
        SAnimationDEF? Def = IGlobal.DataMgr.GetAnimationDef(AniID);
        if (Def == null)
            return;

        m_Animation[Def.Value.AniName].wrapMode = WrapMode;
    }

    public WrapMode GetWrapMode(uint AniID)
    {
        // WrapMode.Default doubles as the not-found result, so it cannot be told apart from a clip
        // actually set to Default.
        SAnimationDEF? Def = IGlobal.DataMgr.GetAnimationDef(AniID);
        if (Def == null)
            return WrapMode.Default;

        return m_Animation[Def.Value.AniName].wrapMode;
    }

    public bool IsPlaying(uint AniID)
    {
        SAnimationDEF? Def = IGlobal.DataMgr.GetAnimationDef(AniID);
        if (Def == null)
            return false;

        return m_Animation.IsPlaying(Def.Value.AniName);
    }

    public uint PlayAnimationID { get { return m_CurPlayAnimationID; } }

    public void SetAnimationSpeed(uint AniID, float Speed)
    {
        // An unknown ID or a clip missing from the component leaves speeds unchanged.
        SAnimationDEF? Def = IGlobal.DataMgr.GetAnimationDef(AniID);
        if (Def == null)
            return;

        if (m_Animation[Def.Value.AniName] != null)
            m_Animation[Def.Value.AniName].speed = Speed;
    }

    public float GetAnimationSpeed(uint AniID)
    {
        SAnimationDEF? Def = IGlobal.DataMgr.GetAnimationDef(AniID);
        // -1 signals an unknown ID, a null clip name, or a clip the component lacks.
        if (Def == null || Def.Value.AniName == null) return -1.0f;

        if (m_Animation[Def.Value.AniName] != null)
            return m_Animation[Def.Value.AniName].speed;

        return -1.0f;
    }

    public void AddAnimationSpeed(uint AniID, float AddSpeed)
    {
        // Speed changes add up: two calls of 0.5 on a clip at speed 1 leave it at 2. Timed end
        // waits read the speed when they start, so a later change does not move them.
        SAnimationDEF? Def = IGlobal.DataMgr.GetAnimationDef(AniID);
        if (Def == null)
            return;

        if (m_Animation[Def.Value.AniName] != null)
            m_Animation[Def.Value.AniName].speed += AddSpeed;
    }

    public void SetAnimationSpeed(string AniName, float Speed)
    {
        if (AniName == null)
            return;

        if (m_Animation[AniName] != null)
            m_Animation[AniName].speed = Speed;
    }

    public float GetAnimationSpeed(string AniName)
    {
        if (AniName == null) return -1.0f;

        if (m_Animation[AniName] != null)
            return m_Animation[AniName].speed;

        return -1.0f;
    }

    public void AddAnimationSpeed(string AniName, float AddSpeed)
    {
        if (m_Animation[AniName] != null)
            m_Animation[AniName].speed += AddSpeed;
    }

    public void AddEndEvent(string AniName, uint AniID)
    {
        if (m_EndEventClips.Contains(AniID))
            return;

        AnimationEvent Event = new AnimationEvent();
        Event.functionName = "CallBackAniEnd";
        Event.time = m_Animation[AniName].clip.length;

        m_Animation[AniName].clip.AddEvent(Event);

        m_EndEventClips.Add(AniID);
    }

    public void AddReturnEvent(string AniName, uint AniID, float AniTime)
    {
        if (m_ReturnEventClips.Contains(AniID))
            return;

        AnimationEvent Event = new AnimationEvent();
        Event.functionName = "CallBackAniReturn";
        Event.time = AniTime;

        m_Animation[AniName].clip.AddEvent(Event);

        m_ReturnEventClips.Add(AniID);
    }

    void CallBackAniEnd()
    {
        // Reached from the clip's end event. It fires the end delegate once with Complete and the
        // current ID and name; with no delegate registered, nothing happens.
        if (m_AniEndEvent != null)
        {
            AniEndEvent Temp = m_AniEndEvent;
            m_AniEndEvent = null;

            Temp(m_CurPlayAnimationID, m_CurAniName, EAniEventType.Complete);
        }
    }

    void CallBackAniReturn()
    {
        // Reached from the clip's return event; same single-shot handling, with
        // EAniEventType.Return.
        if (m_AniReturnEvent != null)
        {
            AniReturnEvent Temp = m_AniReturnEvent;
            m_AniReturnEvent = null;

            Temp(m_CurPlayAnimationID, m_CurAniName, EAniEventType.Return);
        }
    }

    void CallBackMultiAniReturn()
    {
        // Each multi event pops the front delegate. With Count 3, two multi events fire and
        // consume two queued delegates in order; any extras wait until SetAniEndEvent cancels
        // them, and an empty queue only logs a warning.
        if (m_ListAniReturnEvent.Count == 0)
        {
            Debug.LogWarning("Check... Call");
            return;
        }

        m_ListAniReturnEvent[0](m_CurPlayAnimationID, m_CurAniName, EAniEventType.Return);
        m_ListAniReturnEvent.RemoveAt(0);
    }

    public void StartWaitingAnimation()
    {
        // Restarts the coroutine if it is already running, so only one instance watches the
        // current clip.
        if (m_bStartWaitingAnimation)
        {
            StopCoroutine("Co_WaitingAnimation");
        }
        else
        {
            m_bStartWaitingAnimation = true;
        }

        StartCoroutine("Co_WaitingAnimation");
    }

    private void StopWaitingAnimation()
    {
        m_bStartWaitingAnimation = false;
        StopCoroutine("Co_WaitingAnimation");
    }

    private IEnumerator Co_WaitingAnimation()
    {
        // Polls once per frame until the clip that was current at start stops playing. If no other
        // clip name has become current since, it falls back to a stun or idle animation.
        string AniName = m_CurAniName;

        while (m_Animation.IsPlaying(AniName))
        {
            yield return 0;
        }

        if (m_CurAniName == AniName)
        {
            // Heroes and characters cross-fade to Stun11, monsters loop Idle through the model's
            // m_AniContorl reference, and other object types get nothing.
            if (m_Model.BaseObject.ObjectState.IsStun)
            {
                switch (m_Model.BaseObject.ObjectIdentity.m_Type)
                {
                    case EOBJECT_TYPE.OBJECT_HERO:
                    case EOBJECT_TYPE.OBJECT_TYPE_CHARACTER:
                        CrossFade(ECommonAnimationID.Stun11);
                        break;
                    case EOBJECT_TYPE.OBJECT_MONSTER:
                        if (m_Model.m_AniContorl)
                            m_Model.m_AniContorl.Play(ECommonAnimationID.Idle, WrapMode.Loop);
                        break;
                }
            }
            else
            {
                // For NPCs this advances the idle cycle, so each fallback picks the next idle
                // variant.
                ECommonAnimationID AniID = GetCommonAnimationID(EAnimationType.Idle);

                CrossFade(AniID);
            }
        }

        // 종류시 실행...//
        m_bStartWaitingAnimation = false;
    }

    //! 공용 애니메이션 ID를 애니메이션 이름으로 변환
    public static string ConvertToAnimationName(ECommonAnimationID AniID)
    {
        // Maps each enum value to a fixed index in s_rgAniName, so the cases and the array order
        // must stay aligned; inserting a name shifts every later mapping. Unhandled values, None
        // included, log an error and return null.
        switch (AniID)
        {
            case ECommonAnimationID.Idle: return s_rgAniName[0];
            case ECommonAnimationID.Idle1: return s_rgAniName[1];
            case ECommonAnimationID.Idle2: return s_rgAniName[2];
            case ECommonAnimationID.Idle3: return s_rgAniName[3];
            case ECommonAnimationID.Idle4: return s_rgAniName[4];
            case ECommonAnimationID.Run: return s_rgAniName[5];

            case ECommonAnimationID.Die: return s_rgAniName[6];
            case ECommonAnimationID.Die11: return s_rgAniName[7];
            case ECommonAnimationID.Die12: return s_rgAniName[8];
            case ECommonAnimationID.Die13: return s_rgAniName[9];
            case ECommonAnimationID.Die14: return s_rgAniName[10];

            case ECommonAnimationID.Hit11: return s_rgAniName[11];
            case ECommonAnimationID.Hit12: return s_rgAniName[12];
            case ECommonAnimationID.Hit13: return s_rgAniName[13];
            case ECommonAnimationID.Hit14: return s_rgAniName[14];

            case ECommonAnimationID.Idle11: return s_rgAniName[15];
            case ECommonAnimationID.Idle12: return s_rgAniName[16];
            case ECommonAnimationID.Idle13: return s_rgAniName[17];
            case ECommonAnimationID.Idle14: return s_rgAniName[18];
            case ECommonAnimationID.Run11: return s_rgAniName[19];
            case ECommonAnimationID.Run12: return s_rgAniName[20];
            case ECommonAnimationID.Run13: return s_rgAniName[21];
            case ECommonAnimationID.Run14: return s_rgAniName[22];
            case ECommonAnimationID.Run21: return s_rgAniName[23];
            case ECommonAnimationID.Run22: return s_rgAniName[24];
            case ECommonAnimationID.Run23: return s_rgAniName[25];
            case ECommonAnimationID.Run24: return s_rgAniName[26];

            case ECommonAnimationID.Stun11: return s_rgAniName[27];

            case ECommonAnimationID.Select11: return s_rgAniName[28];
            case ECommonAnimationID.Select12: return s_rgAniName[29];
            case ECommonAnimationID.Select13: return s_rgAniName[30];
            case ECommonAnimationID.Select11_Choose: return s_rgAniName[31];
            case ECommonAnimationID.Select12_Choose: return s_rgAniName[32];
            case ECommonAnimationID.Select13_Choose: return s_rgAniName[33];

            case ECommonAnimationID.fishing_attack: return s_rgAniName[34];
            case ECommonAnimationID.fishing_die: return s_rgAniName[35];
            case ECommonAnimationID.fishing_hit: return s_rgAniName[36];
            case ECommonAnimationID.fishing_idle: return s_rgAniName[37];
            case ECommonAnimationID.fishing_run: return s_rgAniName[38];
            case ECommonAnimationID.fishing_skill00: return s_rgAniName[39];
            case ECommonAnimationID.fishing_skill01: return s_rgAniName[40];
            case ECommonAnimationID.fishing_skill02: return s_rgAniName[41];
            case ECommonAnimationID.fishing_skill03: return s_rgAniName[42];

            case ECommonAnimationID.Hit: return s_rgAniName[43];

            default:
                Debug.LogError("Out of Range");
                return null;
        }
    }

    /// <summary>
    /// Holds 44 clip names at indices 0 to 43, in the order ConvertToAnimationName uses. The
    /// strings must match clip names on the Animation component for Play and CrossFade to find
    /// them.
    /// </summary>
    private static readonly string[] s_rgAniName =
    {
        "Idle",													// 특수 하기를 원하는(Npc)만 이넘으로 사용할 대상
        "Idle1",												// 특수 하기를 원하는(Npc)만 이넘으로 사용할 대상
		"Idle2",												// 특수 하기를 원하는(Npc)만 이넘으로 사용할 대상
		"Idle3",												// 특수 하기를 원하는(Npc)만 이넘으로 사용할 대상
		"Idle4",												// 특수 하기를 원하는(Npc)만 이넘으로 사용할 대상
        "Run",													// Idle과 동일한 처리방식으로 처리

        "Die",													// 몬스터 전용 죽는 애니 (강제적으로 Death모션 재생)
        "Die11",												// 전사 전용 죽는 애니 (강제적으로 Death모션 재생)
        "Die12",												// 궁수 전용 죽는 애니 (강제적으로 Death모션 재생)
        "Die13",												// 법사 전용 죽는 애니 (강제적으로 Death모션 재생)
        "Die14",												// 보조사제 전용 죽는 애니 (강제적으로 Death모션 재생)

        "Hit11",												// Hit 11
		"Hit12",												// Hit 12
		"Hit13",												// Hit 13
		"Hit14",												// Hit 14

		"Idle11",												// 전사 전용 Idle	
		"Idle12",												// 궁수 전용 Idle
		"Idle13",												// 법사 전용 Idle
		"Idle14",												// 보조사제 전용 Idle
		"Run11",												// 전사 전용 Run	
		"Run12",												// 궁수 전용 Run
		"Run13",												// 법사 전용 Run
		"Run14",												// 보조사제 전용 Run
		"Run21",												// 전사 전용 Run	Transform
		"Run22",												// 궁수 전용 Run	Transform
		"Run23",												// 법사 전용 Run	Transform
		"Run24",												// 보조사제 전용 Run	Transform
		
		"Stun11",												// Stun 11

        "Select11",
        "Select12",
        "Select13",
        "Select11_Choose",
        "Select12_Choose",
        "Select13_Choose",

        //Fishing
        "fishing_attack",
        "fishing_die",
        "fishing_hit",
        "fishing_idle",
        "fishing_run",
        "fishing_skill00",
        "fishing_skill01",
        "fishing_skill02",
        "fishing_skill03",

        "Hit"
	};
}
