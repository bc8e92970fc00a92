using System.Collections.Generic;
using UnityEngine;
using PacketDataDef;

/// <summary>A skill the hero has learned: its definition, level and when it is ready again.</summary>
public class CSkill
{
    public ushort m_SkillId;
    public byte m_Lev;
    public SSkillDEF? m_SkillDef;
    public float m_CoolTimeEnd;         // Time.time at which the skill can be used again

    public bool IsCoolTime { get { return Time.time < m_CoolTimeEnd; } }
}

public enum ESKILLLEARN_STATE
{
    NOT_LEARN = 0,
    LEARN,
}

/// <summary>A skill of the hero's class and whether the hero has learned it.</summary>
public struct SSkillLearnList
{
    public SSkillDEF? m_SkillDef;
    public ESKILLLEARN_STATE m_LearnState;
}

/// <summary>
/// The skill runner on a unit: plays the action of the unit's current skill (skilldef ActionId:
/// the skillaction row and the animationdef clip of that id) through the unit's CAniControl, with
/// its effects and sounds by file id: the start and run effects on the unit, the target's start
/// and run effects on the target, and at the clip's return event the hit effect and sound. The
/// clip's end event (or another clip taking over) ends the attack; a skill without a clip ends at
/// once. Stopping ends the effects (a stun cuts the skill); clearing also forgets the skill.
/// </summary>
public class CSkillAction : MonoBehaviour
{
    CBaseObject m_Owner;
    readonly List<CEffect> m_Effects = new List<CEffect>();
    ushort m_SkillId;
    CBaseObject m_Target;
    SSkillAction? m_Action;
    int m_PlayNo;                       // the play that the clip's events and the effects loading belong to

    public CBaseObject Owner { get { return m_Owner; } }
    public ushort SkillId { get { return m_SkillId; } }

    public void Init(CBaseObject Owner)
    {
        m_Owner = Owner;
        ClearData();
    }

    /// <summary>A skill started on Target (null: none): its clip, effects and sounds play, and the unit attacks until the clip ends.</summary>
    public void StartSkill(ushort SkillId, CBaseObject Target = null)
    {
        StopEffect();
        m_SkillId = SkillId;
        m_Target = Target;
        int PlayNo = ++m_PlayNo;
        m_Owner.ObjectState.IsAttack = true;

        SSkillDEF? Def = IGlobal.DataMgr.GetSkillDef(SkillId);
        ushort ActionId = Def.HasValue ? Def.Value.ActionId : (ushort)0;
        m_Action = ActionId != 0 ? IGlobal.DataMgr.GetSkillAction(ActionId) : null;
        CAniControl Ani = m_Owner.Unit != null ? m_Owner.Unit.m_AniContorl : null;
        string AniName = ActionId != 0 ? IGlobal.DataMgr.GetAnimationName(ActionId) : null;
        if (Ani != null && AniName != null)
            Debug.Log("skill " + SkillId + " of " + m_Owner.Unit.name + " plays clip " + ActionId + " " + AniName);
        if (m_Action.HasValue)
        {
            PlayEffect(m_Action.Value.StartEffectId, m_Owner);
            PlayEffect(m_Action.Value.RunEffectId, m_Owner);
            PlayEffect(m_Action.Value.TargetStartEffectId, m_Target);
            PlayEffect(m_Action.Value.TargetRunEffectId, m_Target);
            PlaySound(m_Action.Value.StartSoundId);
        }
        if (Ani == null || AniName == null)
        {
            EndSkill(false);
            return;
        }
        Ani.Play(ActionId, WrapMode.Once);
        // its callbacks are set after Play; a later play of this unit makes them stale
        Ani.SetAniEndEvent(ActionId,
            (uint Id, string Name, EAniEventType Type) => { if (PlayNo == m_PlayNo) EndSkill(Type == EAniEventType.Complete); },
            (uint Id, string Name, EAniEventType Type) => { if (PlayNo == m_PlayNo && Type == EAniEventType.Return) Hit(); });
    }

    /// <summary>The clip reached its hit: the target's hit effect and the hit sound.</summary>
    void Hit()
    {
        if (!m_Action.HasValue)
            return;
        PlayEffect(m_Action.Value.TargetHitEffectId, m_Target);
        PlaySound(m_Action.Value.HitSoundId);
    }

    /// <summary>The attack is over; a clip that ran to its end goes back to running or standing.</summary>
    void EndSkill(bool BackToIdle)
    {
        ClearData();
        if (!BackToIdle || m_Owner == null || m_Owner.Unit == null || m_Owner.Unit.m_AniContorl == null || m_Owner.ObjectState.IsDie)
            return;
        CAniControl Ani = m_Owner.Unit.m_AniContorl;
        Ani.CrossFade(Ani[m_Owner.IsMove() ? EAnimationType.Run : EAnimationType.Idle], WrapMode.Loop);
    }

    /// <summary>Effect FileId of this play hung on On's model; kept until the skill ends.</summary>
    void PlayEffect(uint FileId, CBaseObject On)
    {
        if (FileId == 0 || On == null || On.Unit == null)
            return;
        int PlayNo = m_PlayNo;
        ushort SkillId = m_SkillId;
        Global.EffectMgr.CreateEffect(FileId, On.Unit.AttachTransform, (CEffect Eff) =>
        {
            if (Eff == null)
                return;
            if (this == null || PlayNo != m_PlayNo || On.Unit == null)
            {
                Eff.EffectEnd();
                return;
            }
            Eff.transform.localRotation = On.Unit.GetModelLocalRotation();
            Eff.Play();
            AddEffect(Eff);
            Debug.Log("skill " + SkillId + " effect " + FileId + " " + Eff.name + " on " + On.Unit.name);
        });
    }

    /// <summary>A sound of the skill: the hero's always, another unit's while its sounds are on.</summary>
    void PlaySound(uint FileId)
    {
        if (FileId != 0 && (m_Owner == Global.HERO || Global.GameMgr.m_Option.SEOtherUser))
            IGlobal.SoundAction.PlaySFXFromSkill(FileId);
    }

    public void AddEffect(CEffect Effect)
    {
        if (Effect != null)
            m_Effects.Add(Effect);
    }

    public void StopEffect()
    {
        for (int i = 0; i < m_Effects.Count; ++i)
            if (m_Effects[i] != null)
                m_Effects[i].EffectEnd();
        m_Effects.Clear();
    }

    public void ClearData()
    {
        StopEffect();
        m_SkillId = 0;
        m_Target = null;
        m_Action = null;
        if (m_Owner != null)
            m_Owner.ObjectState.IsAttack = false;
    }
}

/// <summary>
/// The hero's skills (Global.SkillMgr): learned list with cool times, the checks before a skill
/// is used (state, friend or foe, PvP rules), target search and the HP/MP/damage pushes.
/// </summary>
public class CSkillManager
{
    readonly Dictionary<ushort, CSkill> m_HeroSkill = new Dictionary<ushort, CSkill>();

    /// <summary>The learned skills from ANS_CHARACTERINFO (null: none).</summary>
    public void SetHeroSkill(SKILL_INFO[] Skills)
    {
        m_HeroSkill.Clear();
        if (Skills == null)
            return;
        for (int i = 0; i < Skills.Length; i++)
        {
            CSkill Skill = new CSkill();
            Skill.m_SkillId = Skills[i].SkillId;
            Skill.m_Lev = Skills[i].Lev;
            Skill.m_SkillDef = IGlobal.DataMgr.GetSkillDef(Skills[i].SkillId);
            Skill.m_CoolTimeEnd = Skills[i].CoolTime > 0f ? Time.time + Skills[i].CoolTime * 0.001f : 0f;
            m_HeroSkill[Skill.m_SkillId] = Skill;
        }
    }

    public CSkill GetHeroSkillLearnList(ushort SkillId)
    {
        CSkill Skill;
        m_HeroSkill.TryGetValue(SkillId, out Skill);
        return Skill;
    }

    /// <summary>The skills the hero has learned.</summary>
    public List<CSkill> GetHeroSkills()
    {
        List<CSkill> List = new List<CSkill>(m_HeroSkill.Values);
        List.Sort((a, b) => a.m_SkillId.CompareTo(b.m_SkillId));
        return List;
    }

    /// <summary>Every skill of the hero's class, marked learned or not.</summary>
    public void GetSkillLearnList(out List<SSkillLearnList> List)
    {
        List = new List<SSkillLearnList>();
        if (Global.HERO == null)
            return;
        foreach (SSkillLearn Learn in IGlobal.DataMgr.GetSkillLearnOfClass(Global.HERO.ObjectInfo.m_Class))
        {
            SSkillDEF? Def = IGlobal.DataMgr.GetSkillDef(Learn.SkillId);
            if (!Def.HasValue)
                continue;
            SSkillLearnList Entry = new SSkillLearnList();
            Entry.m_SkillDef = Def;
            Entry.m_LearnState = m_HeroSkill.ContainsKey(Learn.SkillId) ? ESKILLLEARN_STATE.LEARN : ESKILLLEARN_STATE.NOT_LEARN;
            List.Add(Entry);
        }
    }

    /// <summary>The hero learnt a skill (or a higher level of it): ANS_LEARN_SKILL.</summary>
    public void LearnSkill(SKILL_INFO Info)
    {
        CSkill Skill = GetHeroSkillLearnList(Info.SkillId);
        if (Skill == null)
        {
            Skill = new CSkill();
            Skill.m_SkillId = Info.SkillId;
            Skill.m_SkillDef = IGlobal.DataMgr.GetSkillDef(Info.SkillId);
            m_HeroSkill[Info.SkillId] = Skill;
        }
        Skill.m_Lev = Info.Lev;
        Skill.m_CoolTimeEnd = Info.CoolTime > 0f ? Time.time + Info.CoolTime * 0.001f : 0f;
    }

    /// <summary>
    /// Another object (a character or a monster) uses SkillId on Target, or at Pos without one:
    /// it stops, turns toward it, and the skill's action plays on it (SYN_*_USE_SKILL).
    /// </summary>
    public void Net_SynUseSkill(CBaseObject Caster, ushort SkillId, CBaseObject Target, Vector3 Pos)
    {
        if (Caster == null || Caster.Unit == null || Caster.ObjectState.IsDie)
            return;
        if (Caster.IsMove())
            Caster.MoveStop();
        Vector3 At = Target != null && Target.Unit != null ? Target.Unit.GetPathFinderPos() : Pos;
        Caster.Unit.LookAt(At - Caster.Unit.GetPathFinderPos());
        if (Target != null && Caster != Global.HERO)
            Caster.SetTarget(Target);
        if (Caster.SkillAct != null)
            Caster.SkillAct.StartSkill(SkillId, Target);
    }

    /// <summary>True when the skill is ready (not cooling down).</summary>
    public bool CheckHeroSkillCoolTime(CSkill Skill)
    {
        return Skill != null && !Skill.IsCoolTime;
    }

    public void SetSkillCoolTime(ushort SkillId, float CoolTimeSec)
    {
        CSkill Skill = GetHeroSkillLearnList(SkillId);
        if (Skill != null)
            Skill.m_CoolTimeEnd = Time.time + CoolTimeSec;
    }

    /// <summary>
    /// Uses SkillId of Caster on its target: refused when the skill is unknown or cooling down,
    /// the caster cannot act, or the target is not a foe. The server answers ANS_USE_SKILL.
    /// </summary>
    public bool ExecuteSkill(CBaseObject Caster, ushort SkillId)
    {
        if (Caster == null || Caster.Unit == null)
            return false;
        if (Caster.ObjectState.IsDie || Caster.ObjectState.IsAttackStop)
            return false;
        CSkill Skill = GetHeroSkillLearnList(SkillId);
        if (Caster == Global.HERO && (Skill == null || !CheckHeroSkillCoolTime(Skill)))
            return false;
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.SKILL))
            return false;

        CBaseObject Target = Caster.GetTarget();
        if (Target != null && (Target.ObjectState.IsDie || CheckObjectFriendlyState(Target)))
            Target = null;

        Vector3 Pos = Target != null && Target.Unit != null ? Target.Unit.GetPathFinderPos() : Caster.Unit.GetPathFinderPos();
        if (!Global.NetworkMgr.ReqUseSkill(SkillId, Target != null ? Target.GetObjectType() : EOBJECT_TYPE.OBJECT_NONE, Target != null ? Target.GetId() : 0, Pos.x, Pos.z))
            return false;

        if (Caster.SkillAct != null)
            Caster.SkillAct.StartSkill(SkillId, Target);
        return true;
    }

    /// <summary>True for objects the hero does not fight: NPCs, and players outside PvP rules.</summary>
    public bool CheckObjectFriendlyState(CBaseObject Obj)
    {
        if (Obj == null)
            return true;
        switch (Obj.GetObjectType())
        {
            case EOBJECT_TYPE.OBJECT_NPC:
            case EOBJECT_TYPE.OBJECT_HERO:
                return true;
            case EOBJECT_TYPE.OBJECT_MONSTER:
                return Global.HERO != null && !CheckPvpStateMonster(Global.HERO, Obj as CMonster);
            case EOBJECT_TYPE.OBJECT_TYPE_CHARACTER:
                return Global.HERO == null || !CheckPvpState(Global.HERO, Obj);
        }
        return true;
    }

    /// <summary>May Hero attack the other player Other? Only on PvP maps or in PvP states, and never a team mate.</summary>
    public bool CheckPvpState(CHero Hero, CBaseObject Other)
    {
        if (Hero == null || Other == null || Other == Hero)
            return false;
        if (Global.InDungeonMgr.Pvp.IsPvp)
            return !Global.InDungeonMgr.Pvp.IsTeamMember(Other);
        if (Global.InDungeonMgr.GuildWar.IsGuildWar || Global.InDungeonMgr.SiegeWar.IsSiegeWar || Global.InDungeonMgr.Battle.IsBattle)
            return Other.ObjectIdentity.m_GuildId == 0 || Other.ObjectIdentity.m_GuildId != Hero.ObjectIdentity.m_GuildId;
        if (Global.SceneMgr.IsPvpMap())
            return Hero.ObjectState.PVPState != EOBJECT_PVPSTATE.PEACE && Other.ObjectState.PVPState != EOBJECT_PVPSTATE.PEACE;
        return false;
    }

    /// <summary>May Hero attack Monster? Not the hero's own summons.</summary>
    public bool CheckPvpStateMonster(CHero Hero, CMonster Monster)
    {
        if (Hero == null || Monster == null || Monster.ObjectState.IsDie)
            return false;
        return !Monster.IsParent(Hero.ObjectIdentity.m_Idx);
    }

    /// <summary>Targets the nearest foe in reach; false when none is near.</summary>
    public bool NextTargetSearch_Distance(CHero Hero)
    {
        CBaseObject Best = null;
        float BestDist = float.MaxValue;
        foreach (CBaseObject Obj in Global.ObjectMgr.GetObjects(EOBJECT_TYPE.OBJECT_MONSTER))
            Consider(Hero, Obj, Hero.GetTarget(), ref Best, ref BestDist);
        foreach (CBaseObject Obj in Global.ObjectMgr.GetObjects(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER))
            Consider(Hero, Obj, Hero.GetTarget(), ref Best, ref BestDist);
        if (Best == null)
            return false;
        Hero.SetTarget(Best);
        return true;
    }

    /// <summary>Targets the nearest object of a kind (e.g. the nearest NPC).</summary>
    public CBaseObject TargetSearch_Type(CHero Hero, EOBJECT_TYPE Type)
    {
        CBaseObject Best = null;
        float BestDist = float.MaxValue;
        foreach (CBaseObject Obj in Global.ObjectMgr.GetObjects(Type))
        {
            if (Obj.Unit == null || Obj.ObjectState.IsDie || Hero.Unit == null)
                continue;
            float d = (Obj.Unit.GetPathFinderPos() - Hero.Unit.GetPathFinderPos()).sqrMagnitude;
            if (d < BestDist)
            {
                BestDist = d;
                Best = Obj;
            }
        }
        if (Best != null)
            Hero.SetTarget(Best);
        return Best;
    }

    const float TARGET_SEARCH_RANGE = 30f;

    void Consider(CHero Hero, CBaseObject Obj, CBaseObject Current, ref CBaseObject Best, ref float BestDist)
    {
        if (Obj == Current || Obj.Unit == null || Hero.Unit == null || Obj.ObjectState.IsDie || CheckObjectFriendlyState(Obj))
            return;
        float d = (Obj.Unit.GetPathFinderPos() - Hero.Unit.GetPathFinderPos()).magnitude;
        if (d <= TARGET_SEARCH_RANGE && d < BestDist)
        {
            BestDist = d;
            Best = Obj;
        }
    }

    // ------------------------------------------------------------------
    // Pushes
    static CBaseObject FindCharacter(uint Id)
    {
        if (Global.HERO != null && Global.HERO.GetId() == Id)
            return Global.HERO;
        return Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, Id);
    }

    public void Net_SynCharacterHp(PacketDef.SYN_CHARACTERHP Packet)
    {
        CBaseObject Obj = FindCharacter(Packet.Id);
        if (Obj == null)
            return;
        Obj.ObjectStatus.m_MaxHP = Packet.MaxHp;
        Obj.UpdateHp(Packet.CurHp, 0);
    }

    public void Net_SynCharacterMp(PacketDef.SYN_CHARACTERMP Packet)
    {
        CBaseObject Obj = FindCharacter(Packet.Id);
        if (Obj == null)
            return;
        Obj.ObjectStatus.m_MP = Packet.CurMp;
        Obj.ObjectStatus.m_MaxMP = Packet.MaxMp;
    }

    /// <summary>
    /// A character was hit: HP drops, the hit clip plays, and at 0 it dies. The hero falling
    /// outside PvP and the battle gets the revival window first, so that its death hands the window
    /// the auto hunting state (PvP and the battle handle their own deaths).
    /// </summary>
    public void Net_SynCharacterDamage(PacketDef.SYN_CHARACTERDAMAGE Packet)
    {
        CBaseObject Obj = FindCharacter(Packet.Id);
        if (Obj == null)
            return;
        Obj.UpdateHp(Packet.CurHp, Packet.DamageType);
        if (Packet.CurHp <= 0)
        {
            if (Obj.ObjectState.IsDie)
                return;
            if (Obj == Global.HERO && !Global.InDungeonMgr.Pvp.IsPvp && !Global.InDungeonMgr.Battle.IsBattle)
            {
                CRevivalWindow Revival = Global.WindowMgr.GetDynamicWindow<CRevivalWindow>(EWINDOW_ID.RevivalWindow);
                if (Revival != null)
                    Revival.SetActiveWindow(true);
            }
            Obj.Die();
        }
        else
        {
            Obj.PlayHitAnimation();
        }
    }

    /// <summary>The skill-learn badge: on when a skill of the hero's class can be learned now.</summary>
    public void UpdateSkillNoticeAlarm(bool bNotice)
    {
        m_bNewSkill = bNotice && Global.HERO != null;
    }

    bool m_bNewSkill;
}

/// <summary>A skill slot of the bottom bar: the bound skill, its cool time and lock.</summary>
public class CSkillIcon : CBaseIcon
{
    public CSkill m_Skill;
    bool m_bLock;

    public bool IsLock { get { return m_bLock; } }

    public void BindSkill(CSkill Skill)
    {
        m_Skill = Skill;
        GlobalUtill.GameObjectActive(gameObject, Skill != null);
        if (Skill != null && Skill.IsCoolTime)
            SetCoolTime(Skill.m_CoolTimeEnd - Time.time);
    }

    /// <summary>Empties the slot; with bAll its cool time and look are reset as well.</summary>
    public void UnBindSkill(bool bAll = true)
    {
        m_Skill = null;
        // An empty slot is hidden, as BindSkill(null) leaves it: the bottom bar reads the skill of
        // every shown slot.
        GlobalUtill.GameObjectActive(gameObject, false);
        if (bAll)
            Reset(true);
    }

    /// <summary>Locks the slot (restricted state); Change also dims the icon.</summary>
    public void SetLock(bool Enable, bool Change)
    {
        m_bLock = Enable;
        if (m_Button != null)
            m_Button.isEnabled = !Enable;
        if (Change && m_Icon != null)
            m_Icon.color = Enable ? Color.gray : Color.white;
    }
}
