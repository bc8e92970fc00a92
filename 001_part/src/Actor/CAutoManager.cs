using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero's automation (a component on the hero's unit): auto hunting (take the nearest foe,
/// walk into reach, use the skills in turn), automatic potions under an HP ratio, and the auto
/// moves to an NPC or a field (quest moves).
/// </summary>
public class CAutoManager : MonoBehaviour
{
    public const float ATTACK_RANGE = 2.5f;
    public const float THINK_INTERVAL = 0.5f;

    CHero m_Hero;
    float m_NextThink;
    int m_SkillCursor;
    ushort m_UserSelectSkill;
    bool m_bAutoUseItem = true;
    bool m_bAutoQuest;

    // The NPC to reach after a field move (0: none) and what to do on arrival.
    ushort m_MoveNpcId;
    ushort m_MoveFieldId;
    Action m_FieldArrive;

    public bool SKillRotation = true;       // use every skill in turn (false: the basic attack only)
    public float m_ItemUseRate = 0.3f;      // HP ratio under which a potion is used
    public bool AutoDungeon;                // keep hunting when a dungeon starts
    public bool CounterAttack;              // strike back at whoever hits the hero
    public bool QuestMapMove;               // a quest move across fields is under way

    public void Init(CHero Hero)
    {
        m_Hero = Hero;
        AutoUpdateData();
    }

    /// <summary>Takes the automation settings of the game options.</summary>
    public void AutoUpdateData()
    {
        if (Global.GameMgr == null || Global.GameMgr.m_GameConfig == null)
            return;
        m_ItemUseRate = Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoBattlePotionPercent;
        AutoDungeon = Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoDungeon;
        CounterAttack = Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoCounterAttack;
    }

    public void AutoHunting()
    {
        if (m_Hero == null)
            return;
        m_Hero.ObjectState.IsAutoHunting = true;
        m_bAutoUseItem = true;
        m_NextThink = 0f;
    }

    public bool IsAutoHunting()
    {
        return m_Hero != null && m_Hero.ObjectState.IsAutoHunting;
    }

    public void StopAutoHunting()
    {
        if (m_Hero == null)
            return;
        m_Hero.ObjectState.IsAutoHunting = false;
        m_Hero.ObjectState.IsAttackFollow = false;
        m_UserSelectSkill = 0;
    }

    public void AutoUseItem()
    {
        m_bAutoUseItem = true;
    }

    public void StopAutoUseItem()
    {
        m_bAutoUseItem = false;
    }

    /// <summary>The player picked a skill during auto hunting: it is used next.</summary>
    public void SetUserSelectSkill(ushort SkillId)
    {
        m_UserSelectSkill = SkillId;
    }

    public bool IsAutoQuest()
    {
        return m_bAutoQuest;
    }

    public void ClearAutoQuest()
    {
        m_bAutoQuest = false;
        QuestMapMove = false;
        m_MoveNpcId = 0;
        m_MoveFieldId = 0;
        m_FieldArrive = null;
    }

    /// <summary>Goes to the NPC NpcId of field FieldId (changing field first when needed) and talks to it.</summary>
    public void MoveToNPC(ushort NpcId, ushort FieldId)
    {
        if (m_Hero == null)
            return;
        m_bAutoQuest = true;
        m_MoveNpcId = NpcId;
        if (Global.SceneMgr.CurrentFieldID != FieldId)
        {
            MoveToField(FieldId, null);
            return;
        }
        FollowNpc();
    }

    /// <summary>Travels to the field FieldId; Arrive runs once the hero is there.</summary>
    public void MoveToField(ushort FieldId, Action Arrive)
    {
        if (m_Hero == null)
            return;
        if (Global.SceneMgr.CurrentFieldID == FieldId)
        {
            if (Arrive != null)
                Arrive();
            return;
        }
        StopAutoHunting();
        QuestMapMove = true;
        m_MoveFieldId = FieldId;
        m_FieldArrive = Arrive;
        Global.NetworkMgr.ReqMoveWorldMap(FieldId, 0);
    }

    void FollowNpc()
    {
        foreach (CBaseObject Obj in Global.ObjectMgr.GetObjects(EOBJECT_TYPE.OBJECT_NPC))
        {
            CNpc Npc = Obj as CNpc;
            if (Npc != null && Npc.m_NpcDef.HasValue && Npc.m_NpcDef.Value.Id == m_MoveNpcId)
            {
                m_MoveNpcId = 0;
                m_Hero.SetTarget(Npc);
                m_Hero.SetFollowTarget(Npc);
                // the hero walks to it by itself: Auto move until that walk ends
                m_Hero.ObjectState.IsAutoMove = m_Hero.IsMove();
                m_Hero.ClearMovePotionCallBack(true);
                return;
            }
        }
    }

    void Update()
    {
        if (m_Hero == null || m_Hero.Unit == null)
            return;

        // A field move finished: the NPC or the caller's step comes next.
        if (m_MoveFieldId != 0 && Global.SceneMgr.CurrentFieldID == m_MoveFieldId && !m_Hero.ObjectState.IsMapchange)
        {
            m_MoveFieldId = 0;
            QuestMapMove = false;
            Action Arrive = m_FieldArrive;
            m_FieldArrive = null;
            if (Arrive != null)
                Arrive();
            if (m_MoveNpcId != 0)
                FollowNpc();
        }

        if (m_bAutoUseItem)
            UsePotion();

        if (!m_Hero.ObjectState.IsAutoHunting || m_Hero.ObjectState.IsDie || Time.time < m_NextThink)
            return;
        m_NextThink = Time.time + THINK_INTERVAL;
        Hunt();
    }

    void UsePotion()
    {
        CObjectStatus Status = m_Hero.ObjectStatus;
        if (Status.m_MaxHP <= 0 || m_Hero.ObjectState.IsDie || m_Hero.ObjectState.IsItemStop)
            return;
        if ((float)Status.m_HP / Status.m_MaxHP >= m_ItemUseRate)
            return;
        for (ushort Pos = (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS; Pos < (ushort)EITEM_SLOT_POS.SLOT_TOTAL_INVEN; ++Pos)
        {
            CItem Item = Global.ItemMgr.FindItem(Pos);
            if (Item != null && Item.ItemDef.HasValue && Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.ITEM_SUBTYPE_RECOVERY)
            {
                // a potion still cooling down waits (a use now only brings the cooling notice)
                if (Global.ItemMgr.IsItemGroupCoolTime(Item.ItemDef.Value.GroupId))
                    return;
                if (Global.ItemMgr.ItemUse(Pos, 1, false))
                    m_NextThink = Time.time + THINK_INTERVAL;
                return;
            }
        }
    }

    void Hunt()
    {
        CBaseObject Target = m_Hero.GetTarget();
        if (Target == null || Target.ObjectState.IsDie || Target.Unit == null)
        {
            if (!Global.SkillMgr.NextTargetSearch_Distance(m_Hero))
                return;
            Target = m_Hero.GetTarget();
        }

        Vector3 HeroPos = m_Hero.Unit.GetPathFinderPos();
        Vector3 TargetPos = Target.Unit.GetPathFinderPos();
        float Reach = ATTACK_RANGE + Target.ObjectRadius();
        if (new Vector2(TargetPos.x - HeroPos.x, TargetPos.z - HeroPos.z).magnitude > Reach)
        {
            m_Hero.ObjectState.IsAttackFollow = true;
            if (!m_Hero.IsMove() || (m_Hero.Unit.GetPathFinderMovePos() - TargetPos).sqrMagnitude > Reach * Reach)
                m_Hero.MoveToPosition(TargetPos);
            return;
        }

        if (m_Hero.IsMove())
            m_Hero.MoveStop();
        m_Hero.ObjectState.IsAttackFollow = false;

        ushort SkillId = NextSkill();
        if (SkillId != 0 && m_Hero.CheckStateSkill(SkillId) && Global.SkillMgr.ExecuteSkill(m_Hero, SkillId) && SkillId == m_UserSelectSkill)
            m_UserSelectSkill = 0;
    }

    /// <summary>The player's pick, else the next ready skill in turn (or the first, without rotation).</summary>
    ushort NextSkill()
    {
        if (m_UserSelectSkill != 0)
            return m_UserSelectSkill;
        List<CSkill> Skills = Global.SkillMgr.GetHeroSkills();
        if (Skills.Count == 0)
            return 0;
        if (!SKillRotation)
            return Skills[0].m_SkillId;
        for (int i = 0; i < Skills.Count; ++i)
        {
            CSkill Skill = Skills[(m_SkillCursor + i) % Skills.Count];
            if (Global.SkillMgr.CheckHeroSkillCoolTime(Skill))
            {
                m_SkillCursor = (m_SkillCursor + i + 1) % Skills.Count;
                return Skill.m_SkillId;
            }
        }
        return 0;
    }
}
