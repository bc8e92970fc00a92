/*
 * Client-side monster object built on CBaseObject. Init copies identity from the creation data,
 * and CreateModelComplete then sets up the name card, shadow, skill component, influence and
 * hero-linked sliders once the model exists. Scale and speed are reported as ratios of the live
 * object info to the monster definition, and move requests are refused when the definition's move
 * speed is below the path finder minimum. SynRestricEff keeps four restriction effects in line
 * with ObjectState, creating each asynchronously through the effect manager and ending it when its
 * state clears. When the parent index matches the hero, a stored HP callback refreshes a name-card
 * slider on every UpdateHp.
 */
using System;
using UnityEngine;

public class CMonster : CBaseObject
{
	public SMonsterDEF? m_MonsterDef = null;								//MonsterDef

	/// <summary>
	/// Idx is set to 0 by Init and ResetParent; the private SetParent, the HP callback and
	/// ClearRestrictEffect compare it with the hero's Idx.
	/// </summary>
	PacketDataDef.PARENT_INFO m_ParentInfo;									//parent

	/// <summary>
	/// Assigned by SetParent only for hero-linked monsters with positive max HP; while it is null,
	/// UpdateHpAction does nothing.
	/// </summary>
	Action m_HpUpdateAction;

	/// <summary>
	/// Each restriction effect field is filled only inside its CreateEffect callback; a non-null
	/// field makes the matching method return early instead of creating another.
	/// </summary>
	CEffect m_StunEff;
	CEffect m_AttackStopEff;
	CEffect m_ItemStopEff;
	CEffect m_MoveStopEff;
	/// <summary>
	/// Registers this object in ModelData for the creator and starts with parent index 0 until
	/// SetParent(Info) is called.
	/// </summary>
	public override void Init(ref CreateModelData ModelData)
	{
		ModelData.m_BaseObject = this;
		m_ObjectIdentity.m_Id = ModelData.m_Id;
		m_ObjectIdentity.m_Name = ModelData.m_Name;
		m_ObjectIdentity.m_Type = EOBJECT_TYPE.OBJECT_MONSTER;

		m_ParentInfo.Idx = 0;
	}
	/// <summary>
	/// Ends influences and skill data, then the restriction effects; ClearRestrictEffect also hides
	/// the hero slider while Unit is still set.
	/// </summary>
	public override void ModelDestroy()
	{
		Global.InfluenceMgr.ClearInfluence(this);
		if (this.m_SkillAction != null)
		{
			this.m_SkillAction.ClearData();
		}

		ClearRestrictEffect();
	}
	/// <summary>
	/// Needs Unit, so it runs after the model exists; the name is enabled only when the
	/// ATTRIB_SHOW_NAME bit is set in the definition's Attrib.
	/// </summary>
	public override void CreateModelComplete()
	{
		if (m_MonsterDef != null)
		{
			#region Height
			// A NameCardHight of 0 keeps the unit's default name height.
			if (m_MonsterDef.Value.NameCardHight != 0f)
				Unit.SetNameHeight(m_MonsterDef.Value.NameCardHight);
			#endregion Height
		}
		SetNameEnable((m_MonsterDef.Value.Attrib & (byte)EMONSTER_ATTRIB.ATTRIB_SHOW_NAME) > 0 ? true : false, false);
		SetName(m_ObjectIdentity.m_Name);
		Unit.SetShadow(true);



		UpdateObjectInfo();


		// Reuses a CSkillAction already on the unit's GameObject, otherwise adds one, so repeated
		// setup does not stack components.
		SkillAct = this.Unit.gameObject.GetComponent<CSkillAction>();
		if (this.SkillAct == null)
			SkillAct = this.Unit.gameObject.AddComponent<CSkillAction>();


		if (SkillAct != null)
		{
			SkillAct.Init(this);
		}


		ObjectInfluence.Init();


		// A monster already dead when its model finishes loading goes straight to the die
		// animation.
		if (ObjectState.IsDie)
		{
			Unit.m_AniContorl.Play(Unit.m_AniContorl[EAnimationType.Die]);
		}

		//load sound
		uint SoundId = GetHurtSoundID();
		if (SoundId != 0)
		{
			IGlobal.AssetBundleMgr.AddSoundREF(SoundId);
		}

		// Runs last, after the die check and name card setup, because SetParent reads IsDie and
		// writes to the name card.
		SetParent();
	}

	public override void Update()
	{
		// Monsters of class EMONSTER_NONET are kept off the minimap; all others push their
		// path-finder position every frame.
		if (Global.MiniMap != null && m_MonsterDef.Value.Class != (byte)EMONSTER_CLASS.EMONSTER_NONET)
			Global.MiniMap.UpdateUnitPos(this, Unit.GetPathFinderPos());
	}
	/// <summary>
	/// Current size over definition size, e.g. m_Size 3 with definition Size 2 gives 1.5.
	/// </summary>
	public override float ObjectScale()
	{
		return m_ObjectInfo.m_Size / m_MonsterDef.Value.Size;
	}
	public override float ObjectRadius()
	{
		return m_ObjectInfo.m_Size;
	}
	/// <summary>
	/// Stores the radius and, once a unit exists, scales the default model scale by the same ratio
	/// as ObjectScale: size 4 over definition size 2 doubles it.
	/// </summary>
	public override void SetObjectRadius(float Size)
	{
		m_ObjectInfo.m_Size = Size;

		if (Unit != null)
		{
			Size = this.m_ObjectInfo.m_Size / m_MonsterDef.Value.Size;
			Vector3 NewScale = Unit.GetDefultScale() * Size;
			Unit.SetScale(NewScale, true);
		}
	}
	/// <summary>
	/// Current over definition move speed, e.g. 6 over 4 gives 1.5; a definition speed of 0 or less
	/// returns 1 instead of dividing.
	/// </summary>
	public override float MoveSpeed()
	{
		return m_MonsterDef.Value.MoveSpeed > 0 ? m_ObjectInfo.m_MoveSpeed / m_MonsterDef.Value.MoveSpeed : 1;
	}
	/// <summary>
	/// Current over definition attack speed, e.g. 1.2 over 1.0 gives 1.2.
	/// </summary>
	public override float AttackSpeed()
	{
		return m_ObjectInfo.m_AttackSpeed / m_MonsterDef.Value.AttackSpeed;
	}
	/// <summary>
	/// Base death handling runs first, then the die animation if a unit exists, then all
	/// restriction effects end and the hero slider hides.
	/// </summary>
	public override void Die()
	{
		base.Die();
		if (Unit != null)
		{
			Unit.m_AniContorl.Play(Unit.m_AniContorl[EAnimationType.Die]);
		}

		ClearRestrictEffect();
	}
	/// <summary>
	/// Falls back to EMONSTER_NORMAL when no definition is set.
	/// </summary>
	public EMONSTER_CLASS GetClass()
	{
		return m_MonsterDef != null ? (EMONSTER_CLASS)m_MonsterDef.Value.Class : EMONSTER_CLASS.EMONSTER_NORMAL;
	}
	/// <summary>
	/// Boss, skill and no-net classes report false, as does a missing definition; every other class
	/// reports true, which SetParent needs before building sliders.
	/// </summary>
	public override bool IsLevel()
	{
		if (m_MonsterDef == null)
			return false;

		switch ((EMONSTER_CLASS)m_MonsterDef.Value.Class)
		{
			case EMONSTER_CLASS.EMONSTER_BOSS:
			case EMONSTER_CLASS.EMONSTER_SKILL:
			case EMONSTER_CLASS.EMONSTER_NONET:
				return false;
			default:
				return true;
		}
	}

	public override uint GetHurtSoundID()         //monster被擊時，所發出的音效ID
	{
		if (m_MonsterDef != null)
			return m_MonsterDef.Value.HurtSoundId;
		else
			return 0;
	}
	/// <summary>
	/// Defaults to 1 when no definition is set.
	/// </summary>
	public float GetHeight()
	{
		return this.m_MonsterDef == null ? 1 : this.m_MonsterDef.Value.Height;
	}
	public PacketDataDef.PARENT_INFO GetParent()
	{
		return m_ParentInfo;
	}
	public void SetParent(PacketDataDef.PARENT_INFO Info)
	{
		m_ParentInfo = Info;
	}
	public void ResetParent()
	{
		m_ParentInfo.Idx = 0;
	}
	public override bool IsParent(ulong ParentIdx)
	{
		return m_ParentInfo.Idx == ParentIdx;
	}

	/// <summary>
	/// All four move overloads share this check: below the path finder minimum speed they return
	/// false without reaching the base path logic.
	/// </summary>
	public override bool MoveToPosition(Vector3 MovePos, Action<bool> MoveToPositionCallBack)
	{
		//speed
		if (this.m_MonsterDef.Value.MoveSpeed < Navigation.CPathFinder._SPEED_MIN)
			return false;
		return base.MoveToPosition(MovePos, MoveToPositionCallBack);
	}
	public override bool MoveToLineofSightPosition(Vector3 MovePos, Action<bool> MoveToPositionCallBack)
	{
		//speed
		if (this.m_MonsterDef.Value.MoveSpeed < Navigation.CPathFinder._SPEED_MIN)
			return false;
		return base.MoveToLineofSightPosition(MovePos, MoveToPositionCallBack);
	}
	public override bool MoveToPosition(Vector3 MovePos, int CellIdx, Action<bool> MoveToPositionCallBack)
	{
		//speed
		if (this.m_MonsterDef.Value.MoveSpeed < Navigation.CPathFinder._SPEED_MIN)
			return false;
		return base.MoveToPosition(MovePos, CellIdx, MoveToPositionCallBack);
	}
	public override bool MoveToLineofSightPosition(Vector3 MovePos, int CellIdx, Action<bool> MoveToPositionCallBack)
	{
		//speed
		if (this.m_MonsterDef.Value.MoveSpeed < Navigation.CPathFinder._SPEED_MIN)
			return false;
		return base.MoveToLineofSightPosition(MovePos, CellIdx, MoveToPositionCallBack);
	}

	/// <summary>
	/// Skills with a nonzero Scope go through PlaySFXFromSkill with 1 as second argument; an
	/// unknown skill id or Scope 0 uses plain PlaySFX.
	/// </summary>
	public void PlayHurtSound(ushort SkillId)
	{
		if (m_MonsterDef.Value.HurtSoundId != 0)
		{
			SSkillDEF? skillDef = IGlobal.DataMgr.GetSkillDef(SkillId);
			if (skillDef != null && skillDef.Value.Scope != 0)
				IGlobal.SoundAction.PlaySFXFromSkill(m_MonsterDef.Value.HurtSoundId, 1);
			else
				IGlobal.SoundAction.PlaySFX(m_MonsterDef.Value.HurtSoundId);
		}
	}

	/// <summary>
	/// Acts only when the parent index equals the hero's, IsLevel is true and the monster is alive.
	/// Event counts sliders: one for positive max HP, one for a definition lifetime, so both
	/// present gives 2. Slider 0 carries HP and slider 1 the life timer.
	/// </summary>
	void SetParent()
	{
		if (Global.HERO != null &&
			this.m_ParentInfo.Idx == Global.HERO.ObjectIdentity.m_Idx)
		{
			if (!this.IsLevel()) return;
			if (this.ObjectState.IsDie) return;

			int Event = 0;

			if (ObjectStatus.m_MaxHP > 0)
				Event++;

			if (m_MonsterDef.Value.LifeTime > 0)
				Event++;

			Unit.NameCard.SetSlider(Event);

			//hp
			if (ObjectStatus.m_MaxHP > 0)
			{
				// The callback rechecks the hero link each time since SetParent(Info) or
				// ResetParent can change it later; HP 30 of max 120 sets slider 0 to 0.25.
				this.SetUpdateHpAction(() =>
					{
						if (Global.HERO != null &&
					   this.m_ParentInfo.Idx == Global.HERO.ObjectIdentity.m_Idx)
						{
							float Value = (float)ObjectStatus.m_HP / (float)ObjectStatus.m_MaxHP;
							Unit.NameCard.SetSliderValue(0, Value);
						}
					});
				// Called once right away so the slider starts at the current HP rather than
				// waiting for the next UpdateHp.
				this.UpdateHpAction();
			}

			if (m_MonsterDef.Value.LifeTime > 0)
				Unit.NameCard.SetTimeEvent(1, ObjectInfo.m_LifeTime_sec, m_MonsterDef.Value.LifeTime * 0.001f);
		}
	}

	public void SetUpdateHpAction(Action CallBack)
	{
		m_HpUpdateAction = CallBack;
	}

	public void UpdateHpAction()
	{
		if (m_HpUpdateAction != null)
			m_HpUpdateAction();
	}

	/// <summary>
	/// The base update runs before the stored callback, so the slider is refreshed after the base
	/// handling of the new value.
	/// </summary>
	public override void UpdateHp(int Hp, byte Rtn)
	{
		base.UpdateHp(Hp, Rtn);
		this.UpdateHpAction();
	}

	/// <summary>
	/// Ends and nulls each existing restriction effect, then hides the slider for hero-linked
	/// monsters that still have a Unit; used by ModelDestroy and Die.
	/// </summary>
	void ClearRestrictEffect()
	{
		if (m_StunEff != null)
		{
			m_StunEff.EffectEnd();
			m_StunEff = null;
		}
		if (m_AttackStopEff != null)
		{
			m_AttackStopEff.EffectEnd();
			m_AttackStopEff = null;
		}
		if (m_ItemStopEff != null)
		{
			m_ItemStopEff.EffectEnd();
			m_ItemStopEff = null;
		}
		if (m_MoveStopEff != null)
		{
			m_MoveStopEff.EffectEnd();
			m_MoveStopEff = null;
		}

		//slider
		if (Global.HERO != null &&
			this.m_ParentInfo.Idx == Global.HERO.ObjectIdentity.m_Idx
			&& Unit != null)
		{
			Unit.NameCard.HideSlider();
		}
	}

	/// <summary>
	/// StunEff returns true only on the call that starts a stun effect; on that call attack-stop
	/// and item-stop effects are only ended if their states cleared, and move-stop is untouched. On
	/// every other call, including a stun whose effect already exists, all three effects are synced
	/// both ways.
	/// </summary>
	public override void SynRestricEff()
	{
		if (StunEff() == true)                                          //暈眩
		{
			//note: 暈眩優先權最高
			if (this.ObjectState.IsAttackStop == false && m_AttackStopEff != null)
			{
				m_AttackStopEff.EffectEnd();
				m_AttackStopEff = null;
			}
			if (this.ObjectState.IsItemStop == false && m_ItemStopEff != null)
			{
				m_ItemStopEff.EffectEnd();
				m_ItemStopEff = null;
			}
		}
		else
		{
			AttackStopEff();                                                //禁止攻擊中
			ItemStopEff();                                                  //禁止物品中
			MoveStopEff();                                                  //禁止移動
		}
	}

	/// <summary>
	/// Returns false when the stun effect already exists, when there is no unit control, or when
	/// not stunned, the last case after ending any stun effect.
	/// </summary>
	private bool StunEff()                                            //暈眩
	{
		if (this.ObjectState.IsStun)
		{
			if (m_StunEff != null)
				return false;

			if (m_UnitControl == null)
				return false;

			// The effect is stored only in the callback; if unit control is gone by then it is
			// ended instead. It sits 0.25 above model height at double scale.
			Global.EffectMgr.CreateEffect(83, m_UnitControl.AttachTransform, delegate (CEffect eff)
				{
					if (eff == null)
						return;

					if (m_UnitControl == null)
					{
						eff.EffectEnd();
						return;
					}

					m_StunEff = eff;
					Vector3 Pos = eff.transform.localPosition;
					Pos.y = m_UnitControl.ModelHeight + 0.25f;
					m_StunEff.transform.localPosition = Pos;
					m_StunEff.transform.localScale = new Vector3(2, 2, 2);
					m_StunEff.Play();
				});
			return true;
		}
		else
		{
			if (m_StunEff != null)
			{
				m_StunEff.EffectEnd();
				m_StunEff = null;
			}
			return false;
		}
	}
	/// <summary>
	/// Mirrors AttackStopEff for the move-stop state, placed 0.4 above model height at double
	/// scale.
	/// </summary>
	private void MoveStopEff()                                        //禁止移動
	{
		if (this.ObjectState.IsMoveStop)
		{
			if (m_MoveStopEff != null)
				return;

			if (m_UnitControl == null)
				return;

			Global.EffectMgr.CreateEffect(81, m_UnitControl.AttachTransform, delegate (CEffect eff)
				{
					if (eff == null)
						return;

					if (m_UnitControl == null)
					{
						eff.EffectEnd();
						return;
					}

					m_MoveStopEff = eff;
					Vector3 Pos = eff.transform.localPosition;
					Pos.y = m_UnitControl.ModelHeight + 0.4f;
					m_MoveStopEff.transform.localPosition = Pos;
					m_MoveStopEff.transform.localScale = new Vector3(2, 2, 2);
					m_MoveStopEff.Play();

				});
		}
		else
		{
			if (m_MoveStopEff != null)
			{
				m_MoveStopEff.EffectEnd();
				m_MoveStopEff = null;
			}
		}
	}
	/// <summary>
	/// Creates the attack-stop effect while IsAttackStop holds and ends it once it clears; the
	/// callback drops the effect if unit control is gone.
	/// </summary>
	private void AttackStopEff()                                      //禁止攻擊中
	{
		if (this.ObjectState.IsAttackStop)
		{
			if (m_AttackStopEff != null)
				return;

			if (m_UnitControl == null)
				return;

			Global.EffectMgr.CreateEffect(82, m_UnitControl.AttachTransform, delegate (CEffect eff)
				{
					if (eff == null)
						return;

					if (m_UnitControl == null)
					{
						eff.EffectEnd();
						return;
					}

					m_AttackStopEff = eff;
					Vector3 Pos = eff.transform.localPosition;
					Pos.y = m_UnitControl.ModelHeight + 0.4f;
					m_AttackStopEff.transform.localPosition = Pos;
					m_AttackStopEff.transform.localScale = new Vector3(2, 2, 2);
					m_AttackStopEff.Play();
				});
		}
		else
		{
			if (m_AttackStopEff != null)
			{
				m_AttackStopEff.EffectEnd();
				m_AttackStopEff = null;
			}
		}
	}
	/// <summary>
	/// Same pattern for item-stop, but 0.25 above model height at scale 2.5.
	/// </summary>
	private void ItemStopEff()                                        //禁止物品中
	{
		if (this.ObjectState.IsItemStop)
		{
			if (m_ItemStopEff != null)
				return;

			if (m_UnitControl == null)
				return;

			Global.EffectMgr.CreateEffect(84, m_UnitControl.AttachTransform, delegate (CEffect eff)
				{
					if (eff == null)
						return;

					if (m_UnitControl == null)
					{
						eff.EffectEnd();
						return;
					}

					m_ItemStopEff = eff;
					Vector3 Pos = eff.transform.localPosition;
					Pos.y = m_UnitControl.ModelHeight + 0.25f;
					m_ItemStopEff.transform.localPosition = Pos;
					m_ItemStopEff.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
					m_ItemStopEff.Play();


				});
		}
		else
		{
			if (m_ItemStopEff != null)
			{
				m_ItemStopEff.EffectEnd();
				m_ItemStopEff = null;
			}
		}
	}
	/// <summary>
	/// Stun freezes the model by looping Idle at speed 0 and stops skill effects. On release, a
	/// playing Run is swapped for Idle only when the monster is neither dead nor attacking, and
	/// Idle speed returns to 1.
	/// </summary>
	public override void UpdateAniAccordingToRestrictStun(bool stun)
	{
		if (stun)
		{
			if (m_UnitControl != null && m_UnitControl.m_AniContorl != null)
			{
				m_UnitControl.m_AniContorl.Play(ECommonAnimationID.Idle, WrapMode.Loop);
				m_UnitControl.m_AniContorl.SetAnimationSpeed(ECommonAnimationID.Idle.ToString(), 0);
			}
			if (this.m_SkillAction != null)
				this.m_SkillAction.StopEffect();
		}
		else
		{
			if (m_UnitControl != null && m_UnitControl.m_AniContorl != null)
			{
				if (m_UnitControl.m_AniContorl.PlayAnimationID == (uint)ECommonAnimationID.Run &&
					this.ObjectState.IsDie == false && this.ObjectState.IsAttack == false)
				{
					m_UnitControl.m_AniContorl.Play(ECommonAnimationID.Idle, WrapMode.Loop);
				}
				m_UnitControl.m_AniContorl.SetAnimationSpeed(ECommonAnimationID.Idle.ToString(), 1);
			}
		}
	}

}
