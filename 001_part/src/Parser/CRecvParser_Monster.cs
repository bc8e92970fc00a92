using UnityEngine;
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDef;
using PacketDataDef;

/// <summary>
/// Receive handlers of the monster pushes: monsters entering and leaving view, their moves,
/// level, HP and damage, forced moves, speeds, size, restrictions and owner. Each reads its push
/// and applies it to the monster in Global.ObjectMgr (a monster not in view is skipped).
/// </summary>
public class CRecvParser_Monster
{
	CRecvParser m_Parser;

	public CRecvParser_Monster() { }

	public void Initialize(CRecvParser Parser)
	{
		m_Parser = Parser;
	}

	static CMonster FindMonster(uint Id)
	{
		return Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_MONSTER, Id) as CMonster;
	}

	/// <summary>A monster entered view: it is created where it stands, with its buffs.</summary>
	public bool SynMonsterIn(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_SPAWNMONSTER Syn = reader.Read<SYN_SPAWNMONSTER>();
		INFLUENCE_INFO[] Influences = CRecvParser_Item.ReadArray<INFLUENCE_INFO>(reader, Syn.InfluenceNum);

		Vector3 Pos = new Vector3(Syn.PosX, 0f, Syn.PosY);
		Vector3 Dir = new Vector3(Syn.DirX, 0f, Syn.DirY);
		CMonster Monster = Global.ObjectMgr.Net_CreateMonster(Syn.Id, Syn.MonsterId, Pos, Dir, Syn.CurHp, Syn.MaxHp,
			Syn.MoveSpeed, Syn.AttackSpeed, Syn.Size, Syn.Restrict, Syn.ParentInfo, Syn.LifeTime);
		if (Monster == null || Influences == null)
			return true;

		for (int i = 0; i < Influences.Length; ++i)
			Global.InfluenceMgr.AddInfluence(Monster, Influences[i]);
		return true;
	}

	/// <summary>A monster move was refused: the monster walks back to where the server has it.</summary>
	public bool AnsMoveMonster(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		ANS_MOVEMONSTER Ans = reader.Read<ANS_MOVEMONSTER>();
		if (CRecvParser_Item.IsError(Ans.Header))
			return true;

		CMonster Monster = FindMonster(Ans.Id);
		if (Monster == null || Monster.Unit == null)
			return true;
		Vector3 DestPos = new Vector3(Ans.PosX, 0f, Ans.PosY);
		Monster.MoveToPositionEx(Monster.Unit.GetPathFinderPos(), DestPos, null, null, null);
		return true;
	}

	/// <summary>A monster walks; an attack pause ends first so the walk plays.</summary>
	public bool SynMoveMonster(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_MOVEMONSTER Syn = reader.Read<SYN_MOVEMONSTER>();

		CMonster Monster = FindMonster(Syn.Id);
		if (Monster == null || Monster.Unit == null || Monster.ObjectState.IsDie)
			return true;

		Vector3 SrcPos = new Vector3(Syn.PosX, 0f, Syn.PosY);
		Vector3 DestPos = new Vector3(Syn.DestPosX, 0f, Syn.DestPosY);
		if (Monster.ObjectState.IsAttack)
		{
			Monster.ObjectState.IsAttack = false;
			Monster.Unit.PathFinderUpdatePause(false);
		}
		if (Monster.IsCell(Syn.DestCellIdx))
			Monster.MoveToPositionEx(SrcPos, DestPos, Syn.CellIdx, Syn.DestCellIdx, null);
		else
			Monster.MoveToPositionEx(SrcPos, DestPos, null, null, null);
		return true;
	}

	/// <summary>A monster left view: the hero lets go of it as a target, then it is removed.</summary>
	public bool SynMonsterOut(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_DESTROYMONSTER Syn = reader.Read<SYN_DESTROYMONSTER>();

		CMonster Monster = FindMonster(Syn.Id);
		if (Monster == null)
			return true;
		if (Global.HERO != null)
			Global.HERO.CheckTarget(Syn.Id);
		Global.InfluenceMgr.ClearInfluence(Monster);
		Global.ObjectMgr.DeleteObject(EOBJECT_TYPE.OBJECT_MONSTER, Syn.Id);
		return true;
	}

	public bool SynMonsterLev(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_UPDATEMONSTERLEV Syn = reader.Read<SYN_UPDATEMONSTERLEV>();

		CMonster Monster = FindMonster(Syn.Id);
		if (Monster == null)
			return true;
		Monster.ObjectInfo.m_Lev = Syn.Lev;
		Monster.UpdateNameCard();
		return true;
	}

	public bool SynMonsterHp(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_UPDATEMONSTERHP Syn = reader.Read<SYN_UPDATEMONSTERHP>();

		CMonster Monster = FindMonster(Syn.Id);
		if (Monster == null)
			return true;
		Monster.ObjectStatus.m_MaxHP = Syn.MaxHp;
		Monster.UpdateHp(Syn.CurHp, 0);
		return true;
	}

	/// <summary>A forced move: influence type 24 is a dash toward the position, the others a push or pull.</summary>
	public bool SynMonsterPushPull(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_UPDATEMONSTERPUSHPULL Syn = reader.Read<SYN_UPDATEMONSTERPUSHPULL>();

		CMonster Monster = FindMonster(Syn.Id);
		if (Monster == null || Monster.Unit == null)
			return true;
		Vector3 Pos = new Vector3(Syn.PosX, 0f, Syn.PosY);
		if (Syn.InfluenceType == 24)
			Monster.Unit.SetDash(Pos);
		else
			Monster.Unit.PushPull(Pos, true);
		return true;
	}

	public bool SynMonsterMoveSpeed(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_UPDATEMONSTERSPEED Syn = reader.Read<SYN_UPDATEMONSTERSPEED>();

		CMonster Monster = FindMonster(Syn.Id);
		if (Monster != null)
			Monster.SetMoveSpeed(Syn.Speed);
		return true;
	}

	public bool SynMonsterAttackSpeed(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_UPDATEMONSTERSPEED Syn = reader.Read<SYN_UPDATEMONSTERSPEED>();

		CMonster Monster = FindMonster(Syn.Id);
		if (Monster != null)
			Monster.SetAttackSpeed(Syn.Speed);
		return true;
	}

	public bool SynMonsterSize(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_UPDATEMONSTERSIZE Syn = reader.Read<SYN_UPDATEMONSTERSIZE>();

		CMonster Monster = FindMonster(Syn.Id);
		if (Monster != null)
			Monster.SetObjectRadius(Syn.Size);
		return true;
	}

	/// <summary>New restrictions; the stun animation changes only when the stun starts or ends.</summary>
	public bool SynMonsterRestric(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_UPDATEMONSTERRESTRIC Syn = reader.Read<SYN_UPDATEMONSTERRESTRIC>();

		CMonster Monster = FindMonster(Syn.Id);
		if (Monster == null)
			return true;
		bool WasStun = Monster.ObjectState.IsStun;
		Monster.SetRestric(Syn.Restrict);
		if (Monster.Unit == null)
			return true;
		if (WasStun != Monster.ObjectState.IsStun)
			Monster.UpdateAniAccordingToRestrictStun(Monster.ObjectState.IsStun);
		Monster.SynRestricEff();
		return true;
	}

	/// <summary>A monster was hit: HP and the damage number, the hurt sound, and at 0 HP it dies.</summary>
	public bool SynMonsterDamage(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_UPDATEMONSTERDAMAGE Syn = reader.Read<SYN_UPDATEMONSTERDAMAGE>();

		CMonster Monster = FindMonster(Syn.Id);
		if (Monster == null)
			return true;
		Monster.UpdateHp(Syn.CurHp, Syn.DamageType);
		if (Syn.CurHp <= 0)
		{
			if (!Monster.ObjectState.IsDie)
				Monster.Die();
			return true;
		}
		Monster.PlayHurtSound(Syn.SkillId);
		Monster.PlayHitAnimation();
		return true;
	}

	/// <summary>The owner of a monster (a summon) changed; Idx 0 means it has none now.</summary>
	public bool SynMonsterParentInfo(CBuffer PacketBuff)
	{
		CPacketReader reader = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
		SYN_UPDATEMONSTERPARENTINFO Syn = reader.Read<SYN_UPDATEMONSTERPARENTINFO>();

		CMonster Monster = FindMonster(Syn.Id);
		if (Monster == null)
			return true;
		if (Syn.ParentInfo.Idx == 0)
			Monster.ResetParent();
		else
			Monster.SetParent(Syn.ParentInfo);
		Monster.UpdateNameCard();
		return true;
	}
}
