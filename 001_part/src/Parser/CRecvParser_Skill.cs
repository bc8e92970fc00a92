using UnityEngine;
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDef;
using PacketDataDef;

/// <summary>
/// Receive handlers of the skill commands: the hero's skill use, reset, cool times and learning
/// (Global.SkillMgr), the skills other characters and monsters use (played on them), and the
/// influences (buffs and debuffs) of characters and monsters (Global.InfluenceMgr).
/// </summary>
public class CRecvParser_Skill
{
	CRecvParser m_Parser;

	public CRecvParser_Skill() { }

	public void Initialize(CRecvParser Parser)
	{
		m_Parser = Parser;
	}

	/// <summary>A character in view, the hero included.</summary>
	internal static CBaseObject FindCharacter(uint Id)
	{
		if (Global.HERO != null && Global.HERO.GetId() == Id)
			return Global.HERO;
		return Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, Id);
	}

	static CBaseObject FindMonster(uint Id)
	{
		return Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_MONSTER, Id);
	}

	static CBaseObject FindObject(byte Type, uint Id)
	{
		switch ((EOBJECT_TYPE)Type)
		{
			case EOBJECT_TYPE.OBJECT_HERO:
			case EOBJECT_TYPE.OBJECT_TYPE_CHARACTER:
				return FindCharacter(Id);
			case EOBJECT_TYPE.OBJECT_MONSTER:
			case EOBJECT_TYPE.OBJECT_NPC:
				return Global.ObjectMgr.GetObject((EOBJECT_TYPE)Type, Id);
		}
		return null;
	}

	/// <summary>The skills page, and the skill-learn badge: on while a skill of the hero's class is still to learn.</summary>
	static void RedrawSkillWindows()
	{
		CSkilllearnWindow Page = Global.WindowMgr.GetActiveWindow<CSkilllearnWindow>(EWINDOW_ID.WINDOW_SKILL_LEARN);
		if (Page != null && Page.IsActive())
			Page.UpdateSkillList();
		List<SSkillLearnList> LearnList;
		Global.SkillMgr.GetSkillLearnList(out LearnList);
		bool bNew = false;
		for (int i = 0; i < LearnList.Count; ++i)
		{
			if (LearnList[i].m_LearnState == ESKILLLEARN_STATE.NOT_LEARN)
			{
				bNew = true;
				break;
			}
		}
		Global.SkillMgr.UpdateSkillNoticeAlarm(bNew);
	}

	//==================================================================================
	// the hero's skills
	//==================================================================================
	/// <summary>
	/// The answer to the hero's skill: it runs on the client at once, so only a refusal undoes
	/// it (the cast ends); otherwise the skill cools down for the time the server says.
	/// </summary>
	public bool AnsCharacterUseSKill(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_USESKILL Ans = reader.Read<ANS_USESKILL>();
		if (CRecvParser_Item.IsError(Ans.Header))
		{
			if (Global.HERO != null && Global.HERO.SkillAct != null && Global.HERO.SkillAct.SkillId == Ans.SkillId)
				Global.HERO.SkillAct.ClearData();
			return true;
		}
		Global.SkillMgr.SetSkillCoolTime(Ans.SkillId, Ans.CoolTime * 0.001f);
		return true;
	}

	/// <summary>The hero's skills were reset: the learnt list is replaced and the price paid.</summary>
	public bool AnsInitSkill(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_INITSKILL Ans = reader.Read<ANS_INITSKILL>();
		SKILL_INFO[] Skills = CRecvParser_Item.ReadArray<SKILL_INFO>(reader, Ans.SkillNum);
		POINT_INFO[] Points = CRecvParser_Item.ReadArray<POINT_INFO>(reader, Ans.PointNum);
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		Global.SkillMgr.SetHeroSkill(Skills);
		CRecvParser_Item.ApplyPointInfo(Points);
		RedrawSkillWindows();
		return true;
	}

	/// <summary>New cool times of the hero's skills (seconds left from now).</summary>
	public bool SynSkillCoolTime(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_UPDATESKILLCOOLTIME Syn = reader.Read<SYN_UPDATESKILLCOOLTIME>();
		SKILL_INFO[] Skills = CRecvParser_Item.ReadArray<SKILL_INFO>(reader, Syn.SkillNum);
		if (Skills == null)
			return true;
		for (int i = 0; i < Skills.Length; ++i)
			Global.SkillMgr.SetSkillCoolTime(Skills[i].SkillId, Skills[i].CoolTime * 0.001f);
		return true;
	}

	/// <summary>The hero learnt a skill: it joins the learnt list, the price is paid, the learn badge is checked again.</summary>
	public bool AnsLearnSkill(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_LEARNSKILL Ans = reader.Read<ANS_LEARNSKILL>();
		POINT_INFO[] Points = CRecvParser_Item.ReadArray<POINT_INFO>(reader, Ans.PointNum);
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		Global.SkillMgr.LearnSkill(Ans.SkillInfo);
		CRecvParser_Item.ApplyPointInfo(Points);
		RedrawSkillWindows();
		return true;
	}

	//==================================================================================
	// skills of others
	//==================================================================================
	static void PlaySkill(CBaseObject Caster, ushort SkillId, byte TargetType, uint TargetId, float PosX, float PosY)
	{
		if (Caster == null || Caster == Global.HERO)
			return;
		CBaseObject Target = TargetType != 0 ? FindObject(TargetType, TargetId) : null;
		Global.SkillMgr.Net_SynUseSkill(Caster, SkillId, Target, new Vector3(PosX, 0f, PosY));
	}

	public bool SynCharacterUseSKill(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_USESKILL Syn = reader.Read<SYN_USESKILL>();
		PlaySkill(FindCharacter(Syn.Id), Syn.SkillId, Syn.TargetType, Syn.TargetId, Syn.PosX, Syn.PosY);
		return true;
	}

	/// <summary>A character uses a skill of its astra: played on the character as its own skill.</summary>
	public bool SynCharacterUseSKillAstra(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_CHARACTERUSESKILLASTRA Syn = reader.Read<SYN_CHARACTERUSESKILLASTRA>();
		PlaySkill(FindCharacter(Syn.Id), Syn.SkillId, Syn.TargetType, Syn.TargetId, Syn.PosX, Syn.PosY);
		return true;
	}

	/// <summary>A transformed character uses a skill of its form.</summary>
	public bool SynCharacterUseSKillTransform(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_USESKILL Syn = reader.Read<SYN_USESKILL>();
		PlaySkill(FindCharacter(Syn.Id), Syn.SkillId, Syn.TargetType, Syn.TargetId, Syn.PosX, Syn.PosY);
		return true;
	}

	public bool SynMonsterUseSKill(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_USESKILL Syn = reader.Read<SYN_USESKILL>();
		PlaySkill(FindMonster(Syn.Id), Syn.SkillId, Syn.TargetType, Syn.TargetId, Syn.PosX, Syn.PosY);
		return true;
	}

	//==================================================================================
	// influences
	//==================================================================================
	static void InsertInfluence(CBaseObject Obj, INFLUENCE_INFO Info)
	{
		if (Obj == null)
			return;
		Global.InfluenceMgr.AddInfluence(Obj, Info);
		if (Obj == Global.HERO)
			Global.ItemMgr.UpdateUIAccordingToRestric();
	}

	static void DeleteInfluence(CBaseObject Obj, ushort InfluenceId)
	{
		if (Obj == null)
			return;
		Global.InfluenceMgr.DelInfluence(Obj, InfluenceId);
		if (Obj == Global.HERO)
			Global.ItemMgr.UpdateUIAccordingToRestric();
	}

	public bool SynInsertCharacterInfluence(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_INSERTINFLUENCE Syn = reader.Read<SYN_INSERTINFLUENCE>();
		InsertInfluence(FindCharacter(Syn.Id), Syn.InfluenceInfo);
		return true;
	}

	public bool SynUpdateCharacterInfluence(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_UPDATEINFLUENCE Syn = reader.Read<SYN_UPDATEINFLUENCE>();
		CBaseObject Obj = FindCharacter(Syn.Id);
		if (Obj != null)
			Global.InfluenceMgr.UpdateInfluence(Obj, Syn.InfluenceId, Syn.LeftTime, Syn.Value);
		return true;
	}

	public bool SynDeleteCharacterInfluence(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_DELETEINFLUENCE Syn = reader.Read<SYN_DELETEINFLUENCE>();
		DeleteInfluence(FindCharacter(Syn.Id), Syn.InfluenceId);
		return true;
	}

	/// <summary>
	/// An influence a character cast did not take on its target (resisted or immune): whatever
	/// the target shows of it goes, and the caster's skill effects end if it was the hero's.
	/// </summary>
	public bool SynCharacterInfluenceFail(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_CHARACTERINFLUENCEFAIL Syn = reader.Read<SYN_CHARACTERINFLUENCEFAIL>();
		CBaseObject Target = FindObject(Syn.TargetType, Syn.TargetId);
		if (Target != null && Target.ObjectInfluence.GetInfluenceInfo(Syn.InfluenceId) != null)
			Global.InfluenceMgr.DelInfluence(Target, Syn.InfluenceId);
		CBaseObject Caster = FindCharacter(Syn.Id);
		if (Caster != null && Caster == Global.HERO && Caster.SkillAct != null)
			Caster.SkillAct.StopEffect();
		return true;
	}

	public bool SynInsertMonsterInfluence(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_INSERTINFLUENCE Syn = reader.Read<SYN_INSERTINFLUENCE>();
		InsertInfluence(FindMonster(Syn.Id), Syn.InfluenceInfo);
		return true;
	}

	public bool SynUpdateMonsterInfluence(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_UPDATEINFLUENCE Syn = reader.Read<SYN_UPDATEINFLUENCE>();
		CBaseObject Obj = FindMonster(Syn.Id);
		if (Obj != null)
			Global.InfluenceMgr.UpdateInfluence(Obj, Syn.InfluenceId, Syn.LeftTime, Syn.Value);
		return true;
	}

	public bool SynDeleteMonsterInfluence(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_DELETEINFLUENCE Syn = reader.Read<SYN_DELETEINFLUENCE>();
		DeleteInfluence(FindMonster(Syn.Id), Syn.InfluenceId);
		return true;
	}
}
