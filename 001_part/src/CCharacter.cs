/*
 * Drives the on-screen look and state of a character built on CBaseObject. It loads and removes
 * equipment part models on the unit, keeps base and costume slots in step, and manages wing,
 * transform-part and tool models. It also starts and ends the teleport and restriction effects.
 * Init sets the identity and creates the transform manager and equipment info. Once the model
 * finishes loading, CreateModelCompleteV2 equips items and the wing and resumes the death,
 * vehicle, living-content or transform state. Equip requests run ItemEquip →
 * CheckVisibleCostume/CheckItemNormal/CheckItemCostume → ItemEquipProcess → EquipPartsProcess.
 * Each part registers an asset reference keyed by (model id, gender), and RemovePartsProcess
 * releases that same key.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CCharacter : CBaseObject
{
	// Data
	new public SCharacterDEF? m_CharacterDef = null;

	// Controller
	protected CTransformManager m_TransformMgr = null;		// 변신 관리
	/// <summary>
	/// Created on first read of LivingContentsMgr. ModelDestroy sets it back to null, so the next
	/// read builds a fresh manager.
	/// </summary>
	protected CLivingContentsManager m_LivingContentsMgr = null; // 생활 컨텐츠 관리
	protected CWing m_Wing = null;							// 날개
	/// <summary>
	/// Created on first read of Vehicle. ModelDestroy removes the vehicle model but keeps this
	/// object.
	/// </summary>
	protected CVehicle m_Vehicle = null;

	// 모델이 다 로드되었는지 검사 시간
	protected float m_fSetCheckLoadModelTime = 0.0f;

	// 도구 장비
	private CPartsInfo m_ToolPartsInfo = null;
	/// <summary>
	/// Model id of the loaded tool, or 0 when there is none. ToolEquip compares against it so it
	/// can reshow the same tool instead of loading it again.
	/// </summary>
	private uint m_ToolModelId = 0;

	// 순간이동 이펙트
	private CEffect m_TeleportEff = null;


	/// <summary>
	/// Null until Init runs and again after ModelDestroy, so callers during teardown must check it.
	/// </summary>
	public override CTransformManager TransformMgr
	{
		get
		{
			return m_TransformMgr;
		}
	}

	public CLivingContentsManager LivingContentsMgr
	{
		get
		{
			if (m_LivingContentsMgr == null)
			{
				// 생활 컨텐츠 관리를 준비되지 않았으면 생성 하고 반환
				m_LivingContentsMgr = new CLivingContentsManager(this);
			}
			return m_LivingContentsMgr;
		}
	}

	public override CWing Wing
	{
		get
		{
			return m_Wing;
		}
	}

	/// <summary>
	/// Never returns null, because the getter creates the vehicle on first use.
	/// </summary>
	public CVehicle Vehicle
	{
		get
		{
			if (m_Vehicle == null)
			{
				// 탈것 을 준비되지 않았으면 생성 하고 반환
				m_Vehicle = new CVehicle(this);
			}
			return m_Vehicle;
		}
	}

	//-------------------------------------------------
	// 날개 생성
	public override void CreateWing()
	{
		// Safe to call again; the existing wing is kept. Until it is called, Wing stays null, and
		// EquipWing and CheckLoadModel skip the wing.
		if (m_Wing == null)
		{
			m_Wing = new CWing(this);
		}
	}

	//-------------------------------------------------
	// 초기화
	public override void Init(ref CreateModelData ModelData)
	{
		// ModelData is passed by ref, so writing this back lets the caller see which object owns
		// the model data.
		ModelData.m_BaseObject = this;

		m_ObjectIdentity.m_Id = ModelData.m_Id;
		m_ObjectIdentity.m_Name = ModelData.m_Name;
		m_ObjectIdentity.m_Type = EOBJECT_TYPE.OBJECT_TYPE_CHARACTER;

		// 변신 매니저 초기화
		m_TransformMgr = new CTransformManager(this);

		// 객체 장비 정보 초기화
		m_EquipItemInfo = new CEquipItemInfo();
	}

	//-------------------------------------------
	// ModelDestroy
	public override void ModelDestroy()
	{
		// Teardown order matters. The untransform below uses TransformMgr, so it must run before
		// m_TransformMgr is set to null further down.
		Global.InfluenceMgr.ClearInfluence(this);

		if (m_SkillAction != null)
		{
			m_SkillAction.ClearData();
		}

		if(ObjectState.IsTransform == true)
		{
			TransformMgr.UnTransform();
		}

		// 탈것 파괴
		if(m_Vehicle != null)
		{
			// Removes only the vehicle model. The CVehicle object stays in m_Vehicle for reuse.
			m_Vehicle.RemoveVehicle(true);
		}

		// Zero means no visibility check is pending, so CheckLoadModel does nothing until
		// SetCheckLoadModelTime is called again.
		m_fSetCheckLoadModelTime = 0.0f;

		m_TransformMgr = null;
		m_LivingContentsMgr = null;

		DelTeleportEff();

		// restrict effect destroy
		ClearRestrictEffect();
	}

	//-------------------------------------------
	// CreateUnitComplete
	public override void CreateUnitComplete()
	{
		// Runs once the unit exists: it shows the name, refreshes guild-war member state, sets
		// icons and registers the character with the object manager.
		SetNameEnable(true, false);

		if(Global.InDungeonMgr.GuildWar.IsGuildWar == true)
			Global.InDungeonMgr.GuildWar.UpdateGuildWarIndunMemberState(this, false);		

		SetName(m_ObjectIdentity.m_Name);

		// Only one team icon is shown. A PvP team icon wins over a party icon.
		if(Global.InDungeonMgr.Pvp.IsPvp)
		{
			Global.InDungeonMgr.Pvp.SetPvpTeamIcon(this, true);
		}
		else if(Global.PartyMgr.IsParty)
		{
			Global.PartyMgr.SetPartyIcon(this, true);
		}

		// 장비 정보 갱신
		UpdateObjectInfo();

		Global.ObjectMgr.AddPvpTeamMember(this);
		Global.ObjectMgr.AddGuildMember(this);
	}

	//-------------------------------------------
	// CreateModelCompleteV2
	// Unload True = 모델 파괴에 의한 모델 생성
	public override void CreateModelCompleteV2(bool Unload)
	{
		// Called after the model loads, and also after a reload when Unload is true. Everything
		// below needs Unit to be non-null.
		Unit.SetShadow(false);

		// 이동 속도 갱신
		this.SetMoveSpeed(m_ObjectInfo.m_MoveSpeed);

		// 스킬 엑션 유닛에 부착시키, 부착시킨 스킬을 초기화
		SkillAct = Unit.gameObject.GetComponent<CSkillAction>();
		// Reuses a CSkillAction already on the game object, for example after a reload, so the
		// component is never added twice.
		if (SkillAct == null)
		{
			SkillAct = Unit.gameObject.AddComponent<CSkillAction>();
		}
		if (SkillAct != null)
		{
			SkillAct.Init(this);
		}

		// 버프,디버프 이팩트 초기화
		ObjectInfluence.Init();

		// 장비, 날개 아이템을 장착
		EquipItems();
		// Runs after EquipItems, so the wing attaches once the equipment pass has run.
		EquipWing();


		// 죽은 상태처리, 탈것 타고 있는 상태 처리, 라이빙 컨텐츠 상태 처리, 부활 상태 처리
		if (ObjectState.IsDie == true)
		{
			// Ani Die
			Unit.m_AniContorl.Play(Unit.m_AniContorl[EAnimationType.Die]);
		}
		else if (ObjectState.m_CreateVehicle == true)
		{
			// 탈것 타고 있으면 시작
			if (Vehicle.IsSetVehicle)
			{
				// A vehicle is resumed only when one is actually set. Otherwise the character
				// stays on foot with no transform update.
				Vehicle.VehicleStart();
			}
		}
		else if (ObjectState.IsLivingContents == true)
		{
			// Living content needs a right-hand weapon model id. m_CreateLivingContents value 10
			// starts fishing and 11 starts mining; any other value starts nothing.
			if (m_EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_RWEAPON] != null)
			{
				SItemDEF? ItemDef = m_EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_RWEAPON].Def;
				if (ItemDef.HasValue)
				{
					// 낚시, 채광 상태일 경우
					uint ModelID = m_EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_RWEAPON].Def.Value.ModelId;
					switch (ObjectState.m_CreateLivingContents)
					{
					case 10:
						// 낚시 시작
						LivingContentsMgr.StartLivingContents(Vector3.zero, CLivingContentsManager.EType.Fishing, ModelID);
						break;
					case 11:
						// 채광 시작
						LivingContentsMgr.StartLivingContents(Vector3.zero, CLivingContentsManager.EType.Mine, ModelID);
						break;
					}
				}
			}
		}
		else
		{
			// 자기 모델이 처리되지 않았을 경우 처리
			UpdateTransform();
		}
	}

	//-------------------------------------------
	// Transform
	public override void UpdateTransform()
	{
		// Needs a non-zero transform id and a fully loaded model. The definition is always
		// applied, but the transform runs only when the state flag says the character is
		// transformed.
		if (ObjectInfo.m_TransformId != 0 && Unit.LoadModelComplete == true)
		{
			STransformDEF? TransformDef = IGlobal.DataMgr.GetTransformDef(ObjectInfo.m_TransformId, (byte)ObjectInfo.m_TransformLev);
			if (TransformDef.HasValue == true)
			{
				// 모델이 준비 됬다면 변신 정보 셋팅
				TransformMgr.SetTransform(TransformDef);

				// 변신 처리 했으면
				if (ObjectState.IsTransform == true)
				{
					TransformMgr.Transform();
				}
			}
		}
	}

	//-------------------------------------------
	// Update
	public override void Update()
	{
		// The minimap position is pushed every frame, but only during PvP, guild war, siege war or
		// battle.
		base.Update();

		//==============================================
		// PVP, 길드전, 공성전, 전장 일 경우 미니맵 갱신하라 ^^!!
		if (Global.MiniMap != null)
		{
			if (Global.InDungeonMgr.Pvp.IsPvp == true ||
				Global.InDungeonMgr.GuildWar.IsGuildWar == true ||
				Global.InDungeonMgr.SiegeWar.IsSiegeWar == true ||
				Global.InDungeonMgr.Battle.IsBattle == true)
			{
				Global.MiniMap.UpdateUnitPos(this, Unit.GetPathFinderPos());
			}
		}
	}

	//-------------------------------------------
	// CalcLoadModelCnt
	public override void CalcLoadModelCnt()
	{
		// 장비 로드 횟수 계산
		for (int i = (int)EITEM_EQUIP.EQUIP_SLOT_COS_LWEAPON; i >= (int)EITEM_EQUIP.EQUIP_SLOT_COS_HEAD; --i)
		{
			// 외피 보여지게 안하는 부위 제외
			if (i == (int)EITEM_EQUIP.EQUIP_SLOT_COS_HEAD && ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_ONLY_COSTUME_HAIR) == true)
			{
				// The loop walks costume slots from COS_LWEAPON down to COS_HEAD, so it assumes
				// those enum values are contiguous. With the only-costume-hair option set, the
				// head costume adds no load count.
				continue;
			}

			// 장비장착한 부위
			if (m_EquipItemInfo[(EITEM_EQUIP)i] != null && m_EquipItemInfo[(EITEM_EQUIP)i].Def.Value.ModelId != 0)
			{
				// A costume slot counts one load when its visibility option is off. If the option
				// hides the costume, the count comes from IsLoadModelCnt, which is how the base
				// item's load is tracked.
				ECHARACTER_OPTION CharacterOption = GlobalUtill.ConvertToCharacterOption((EITEM_EQUIP)i);
				if (ObjectState.IsCharacterOptionFlag(CharacterOption) == false)
				{
					// 보조장비이고 장비가 있을 경우 로드 횟수 추가
					Unit.LoadModelCnt++;
				}
				else
				{
					//------------------------------------------
					// 외피를 안보이게 했을 경우
					int Index = i - (int)EITEM_EQUIP.EQUIP_SLOT_COS_HEAD;
					if (m_EquipItemInfo.IsLoadModelCnt(Index) == true)
					{
						Unit.LoadModelCnt++;
					}
				}
			}
			else
			{
				// The index is zero-based from COS_HEAD: COS_HEAD gives 0, and each later costume
				// slot adds 1.
				int Index = i - (int)EITEM_EQUIP.EQUIP_SLOT_COS_HEAD;
				// 모델이 없을 경우에도 로드횟수를 증가해야 컴바인로직에서 제대로 로드됬는지 체크 할 수 있음
				if (m_EquipItemInfo.IsLoadModelCnt(Index) == true)
				{
					Unit.LoadModelCnt++;
				}
			}
		}
	}

	//-------------------------------------------
	// EquipItems
	public override void EquipItems(bool ItemRemove = false)
	{
		// 장비 장착 역순으로
		for (int Pos = (int)EITEM_EQUIP.MAX_EQUIP - 1; Pos >= 0; --Pos)
		{
			// 모델은 처리 안함
			switch ((EITEM_EQUIP)Pos)
			{
				// 외피 보여지지 않게 처리 해야 하는 것들
			case EITEM_EQUIP.EQUIP_SLOT_HEAD:
			// Both head slots are skipped under the only-costume-hair option. The continue here
			// advances the for loop, not the switch, so no EquipItem call is made for them.
			case EITEM_EQUIP.EQUIP_SLOT_COS_HEAD:
				if (ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_ONLY_COSTUME_HAIR) == true)
				{
					continue;
				}
				break;
			}

			if (m_EquipItemInfo[(EITEM_EQUIP)Pos] != null)
			{
				// ItemRemove is passed through, so a re-equip pass can remove the old part before
				// the new one is attached.
				Global.ItemMgr.EquipItem(this, m_EquipItemInfo[(EITEM_EQUIP)Pos].Enhance, m_EquipItemInfo[(EITEM_EQUIP)Pos].Def, true, false, ItemRemove, false);
			}
		}
	}
	/// <summary>
	/// Does nothing unless CreateWing has created the wing.
	/// </summary>
	public override void EquipWing()
	{
		// 날개 장착
		if (Wing != null)
		{
			Wing.SetEquip();
		}
	}
	/// <summary>
	/// Scale is the current size relative to the definition size; for example, m_Size 1.5 over
	/// Def.Size 1.0 gives 1.5. m_CharacterDef must have a value, because Nullable.Value throws when
	/// it is empty.
	/// </summary>
	public override float ObjectScale()
	{
		return m_ObjectInfo.m_Size / m_CharacterDef.Value.Size;
	}
	/// <summary>
	/// The radius is the raw stored size, not the ratio that ObjectScale returns.
	/// </summary>
	public override float ObjectRadius()
	{
		return m_ObjectInfo.m_Size;
	}
	/// <summary>
	/// The size is always stored. The unit is rescaled only when the model exists; for example, a
	/// default scale of (1,1,1), size 2 and Def.Size 1 give (2,2,2).
	/// </summary>
	public override void SetObjectRadius(float Size)
	{
		m_ObjectInfo.m_Size = Size;

		if (Unit != null)
		{
			// 모델의 유닛 컨트롤러에 오브젝트 사이즈를 셋팅 하면 유닛 사이즈에 비례에 오브젝트 스케일을 계산 해줌
			Size = m_ObjectInfo.m_Size / m_CharacterDef.Value.Size;

			// 캐릭터는 스케일을 1,1,1로 하지만 몬으는 스케일을 다르게 가지고 있으니 연산해준다.
			Vector3 NewScale = Unit.GetDefultScale() * Size;

			Unit.SetScale(NewScale, true);
		}
	}
	/// <summary>
	/// A ratio against the definition speed; for example, 6 over 5 gives 1.2. It needs
	/// m_CharacterDef to have a value, and so does AttackSpeed.
	/// </summary>
	public override float MoveSpeed()
	{
		return m_ObjectInfo.m_MoveSpeed / m_CharacterDef.Value.MoveSpeed;
	}

	public override float AttackSpeed()
	{
		return m_ObjectInfo.m_AttackSpeed / m_CharacterDef.Value.AttackSpeed;
	}

	/// <summary>
	/// When a part is shown again, the base body mesh under it is set back to the part's own
	/// base-parts flag, so hidden skin does not show through.
	/// </summary>
	public void EquipmentGameObjectActive(EITEM_EQUIP Type, bool bActive)
	{
		CPartsInfo PartsInfo = GetPartsInfo(Type);
		
		if (PartsInfo != null)
		{
			if (PartsInfo.m_Go != null)
			{
				PartsInfo.m_Go.SetActive(bActive);
				if (bActive == true)
				{
					ECHAR_PARTS CharParts = Global.ItemMgr.GetCharParts(Type);
					Unit.SetBasePartsActive(CharParts, PartsInfo.m_bBasePartsActive);
				}
			}
		}
	}

	public override GameObject GetEquipmentGameObject(EITEM_EQUIP Type)
	{
		CPartsInfo PartsInfo = GetPartsInfo(Type);
		if (PartsInfo != null)
		{
			return PartsInfo.m_Go;
		}
		return null;
	}

	/// <summary>
	/// Returns null until the model exists and while the slot is empty. Callers such as
	/// TransformEquipProcess use the null to fall back from the costume slot to the base slot.
	/// </summary>
	public override CPartsInfo GetPartsInfo(EITEM_EQUIP Type)
	{
		// 모델이 없으면 NULL
		if (Unit == null)
			return null;
		// 파츠정보가 없으면 NULL
		if (m_EquipItemInfo[Type] == null)
			return null;
		// 파츠정보 반환
		return m_EquipItemInfo[Type].PartsInfo;
	}

	//-------------------------------------------
	// 2014-01-28
	public override void SetCheckLoadModelTime()
	{
		// 모델이 다 로드되었는지 검사 시간
		m_fSetCheckLoadModelTime = Time.time + 20.0f;
	}

	//-------------------------------------------
	// 모델이 다 로드 된후 안보이는 상태면 보이게 처리
	public override void CheckLoadModel()
	{
		// 모델이 생성되기전엔 처리 안함
		if (m_UnitControl == null)
			return;

		// The deadline is set by SetCheckLoadModelTime, 20 seconds after that call. A value of
		// zero means no check is pending.
		if (m_fSetCheckLoadModelTime == 0.0f)
		{
			return;
		}

		// Waits until the main model and every queued asset load have finished before the deadline
		// is even considered.
		if (m_UnitControl.LoadModelComplete == false || m_UnitControl.AssetModelLoadListCnt != 0)
		{
			return;
		}

		// Fires once per deadline. If it is set at Time.time 100, the first call after 120 with
		// loading done resets the counter and forces the meshes and wing visible, unless the
		// character is transformed.
		if (m_fSetCheckLoadModelTime < Time.time)
		{
			// 검사 인터벌이 끝났다면
			m_fSetCheckLoadModelTime = 0.0f;

			// 모델 로드 카운터가 남아 있다면 초기화
			m_UnitControl.LoadModelCnt = 0;

			// 안보이면
			if (ObjectState.IsTransform == false)
			{
				//--------------------------------------------------
				// 로드가다 되었는데 혹시라도 양쪽이면 강제로 연출 하기
				if (Wing != null)
				{
					Wing.SetActive(true);
				}

				m_UnitControl.SetVisibleMeshRenderer(true, false);
			}
		}
	}

	//-------------------------------------------
	// EquipPartsProcess
	private bool EquipPartsProcess(uint ModelId, ECHARACTER_GENDER Gender, ECHAR_PARTS Parts, bool bBasePartsActive, bool bAsync, bool bVisible, bool bPriority, bool bTransform, Action<CPartsInfo> ModelCallBack)
	{
		// A true result only means the request was issued on a loaded unit. The part arrives later
		// through the callback, and Info may be null there.
		if (Unit != null && Unit.LoadModelComplete == true)
		{
			Unit.AddEquipment(ModelId, Gender, Parts, bBasePartsActive, bAsync, bVisible, bPriority, (CPartsInfo Info) =>
				{
					// 모델 레퍼런스 추가
					if (Parts == ECHAR_PARTS.L_Weapon_Dummy || Parts == ECHAR_PARTS.R_Weapon_Dummy || Parts == ECHAR_PARTS.Back_Dummy)
					{
						Gender = ECHARACTER_GENDER.ECHARACTER_GENDER_NORMAL;
					}

					if (bTransform == true)
					{
						Gender = ECHARACTER_GENDER.ECHARACTER_GENDER_NORMAL;
					}

					if (Info != null)
					{
						// A reference is registered only for a part that actually loaded, but
						// ModelCallBack is called either way, so callbacks must handle a null
						// Info.
						IGlobal.AssetBundleMgr.AddEquipmentREF(new KeyValuePair<uint, ECHARACTER_GENDER>(ModelId, Gender), Unit.DestroyModel);
					}
					
					// Delegate 호출
					ModelCallBack(Info);
				});
			return true;
		}

		return false;
	}

	/// <summary>
	/// PartsInfo is passed by ref so Unit.RemoveEquipment can update the caller's field. It returns
	/// true whenever the unit is loaded, even when there was no part to remove.
	/// </summary>
	protected bool RemovePartsProcess(uint ModelId, ref CPartsInfo PartsInfo, bool bTransform = false)
	{
		if (Unit != null && Unit.LoadModelComplete == true)
		{
			if (PartsInfo != null)
			{
				// Gender comes from ObjectInfo and the part type, not from whatever gender was
				// used when the part was equipped.
				ECHARACTER_GENDER Gender = (ECHARACTER_GENDER)ObjectInfo.m_Gender;
				switch (PartsInfo.m_Parts)
				{
				case ECHAR_PARTS.L_Weapon_Dummy:
				case ECHAR_PARTS.R_Weapon_Dummy:
				case ECHAR_PARTS.Back_Dummy:
					Gender = ECHARACTER_GENDER.ECHARACTER_GENDER_NORMAL;
					break;
				}

				if (bTransform == true)
				{
					Gender = ECHARACTER_GENDER.ECHARACTER_GENDER_NORMAL;
				}

				// 모델 레퍼런스 해제
				IGlobal.AssetBundleMgr.RemoveEquipmentREF(new KeyValuePair<uint, ECHARACTER_GENDER>(ModelId, Gender));

				// 장비 해제
				Unit.RemoveEquipment(ModelId, ref PartsInfo);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns true when the base slot may load its own model. False means an equipped, visible
	/// costume covers the slot. Slots with no costume pair always return true.
	/// </summary>
	public override bool CheckItemNormal(EITEM_EQUIP Pos)
	{
		//-----------------------------------------
		// 보조 장비 지오메트리 체크
		EITEM_EQUIP Index;
		switch (Pos)
		{
		case EITEM_EQUIP.EQUIP_SLOT_HEAD: Index = EITEM_EQUIP.EQUIP_SLOT_COS_HEAD; break;
		case EITEM_EQUIP.EQUIP_SLOT_BODY: Index = EITEM_EQUIP.EQUIP_SLOT_COS_BODY; break;
		case EITEM_EQUIP.EQUIP_SLOT_LWEAPON: Index = EITEM_EQUIP.EQUIP_SLOT_COS_LWEAPON; break;
		case EITEM_EQUIP.EQUIP_SLOT_HAND: Index = EITEM_EQUIP.EQUIP_SLOT_COS_HAND; break;
		case EITEM_EQUIP.EQUIP_SLOT_LEG: Index = EITEM_EQUIP.EQUIP_SLOT_COS_LEG; break;
		case EITEM_EQUIP.EQUIP_SLOT_RWEAPON: Index = EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON; break;
		default:
			return true;
		}


		// A costume hidden by its option no longer covers the base item, so the base model is
		// allowed to load.
		if(m_EquipItemInfo[Index] != null && m_EquipItemInfo.IsEquipment(Index) == true)
		{
			//------------------------------------------
			// 보조무기만 체크, 보조장비를 안보이게 했을 경우
			if(CheckVisibleCostume(Index))
			{
				return true;
			}

			//------------------------------------------

			// 후방무기 외 적용 안함
			if(Index != EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON)
				return false;

			// For the costume right weapon, the base weapon's enhance level is copied onto the
			// costume so the costume shows the glow. For example, base 7 and costume 0 set the
			// costume to 7 and reapply its effect. A base level of 0, or equal levels, changes
			// nothing.
			if(m_EquipItemInfo[Pos].Enhance == 0)
			{
				// 강화 수치가 없을 경우
				return false;
			}

			if(m_EquipItemInfo[Index].Enhance == m_EquipItemInfo[Pos].Enhance)
			{
				return false;
			}

			// 후방무기는 강화이펙트 적용해주기 위해서 강화수치를 임의로 조정해준다.
			m_EquipItemInfo[Index].Enhance = m_EquipItemInfo[Pos].Enhance;

			Global.ItemMgr.SetEnhanceItemEffect(this, Index, m_EquipItemInfo[Index].Enhance, m_EquipItemInfo[Index].Def);

			return false;
		}

		return true;
	}

	/// <summary>
	/// bEquipment true means a costume is being equipped, and false means an item is being removed.
	/// If Unit is null this guard does not stop the call, but the model steps below check
	/// m_UnitControl.
	/// </summary>
	protected void CheckItemCostume(EITEM_EQUIP Pos, bool bEquipment, bool bAsync, bool bVisible)
	{
		if (Unit != null && Unit.LoadModelComplete == false)
		{
			return;
		}

		//--------------------------------------
		// 보조 장비의 기본 장비 체크
		EITEM_EQUIP Index;
		switch (Pos)
		{
		// When the base right weapon is removed, the enhance glow that was copied to the costume
		// weapon is reset to 0. This relies on the base slot still being filled at this point.
		case EITEM_EQUIP.EQUIP_SLOT_RWEAPON:
			{
				if (bEquipment == true)
				{
					return;
				}

				if (EquipItemInfo[Pos] == null || EquipItemInfo[Pos].Def.HasValue == false)
				{
					return;
				}

				//------------------------------
				// 강화 우무기의 역할이 후방무기에 있으니 후방무기를 참고해서 강화이펙트 제거 함
				Index = EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON;
				if (m_UnitControl != null && EquipItemInfo.IsEquipment(Index) == true)
				{
					SItemDEF? Def = EquipItemInfo[Index].Def;
					if (Def.HasValue == false || Unit == null)
					{
						Debug.LogWarning("RWeapon EquipItemInfo ItemDef is null... BasePos:" + Index.ToString());
						return;
					}

					// 후방무기 강화 이펙트 제거
					Global.ItemMgr.SetEnhanceItemEffect(this, Index, 0, Def);
				}
			}
			return;
		case EITEM_EQUIP.EQUIP_SLOT_COS_HEAD: Index = EITEM_EQUIP.EQUIP_SLOT_HEAD; break;
		case EITEM_EQUIP.EQUIP_SLOT_COS_BODY: Index = EITEM_EQUIP.EQUIP_SLOT_BODY; break;
		case EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON: Index = EITEM_EQUIP.EQUIP_SLOT_RWEAPON; break;
		case EITEM_EQUIP.EQUIP_SLOT_COS_LWEAPON: Index = EITEM_EQUIP.EQUIP_SLOT_LWEAPON; break;
		case EITEM_EQUIP.EQUIP_SLOT_COS_HAND: Index = EITEM_EQUIP.EQUIP_SLOT_HAND; break;
		case EITEM_EQUIP.EQUIP_SLOT_COS_LEG: Index = EITEM_EQUIP.EQUIP_SLOT_LEG; break;
		default:
			return;
		}

		// Equipping a costume removes the base model from the paired slot but keeps its item info,
		// so the model can be reloaded when the costume comes off.
		if (bEquipment == true)
		{
			// 기본 장비 제거
			ItemRemoveProcess(Index);
		}
		else
		{
			//------------------------------
			if (EquipItemInfo[Pos] == null || EquipItemInfo[Pos].Def.HasValue == false)
			{
				return;
			}

			// When a costume is removed, the paired base item is reloaded if it is still equipped
			// and has no model loaded.
			if(m_UnitControl != null && EquipItemInfo.IsEquipment(Index) == true)
			{
				if(Index == EITEM_EQUIP.EQUIP_SLOT_HEAD)
				{
					if(ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_ONLY_COSTUME_HAIR) == true)
					{
						return;
					}
				}

				SItemDEF? Def = EquipItemInfo[Index].Def;
				if(Def.HasValue == false || Unit == null)
				{
					Debug.LogWarning("EquipItemInfo ItemDef is null... BasePos:" + Index.ToString());
					return;
				}

				// 장비 모델이 등록되지 않았으면 장비 모델 생성
				if(EquipItemInfo[Index].PartsInfo == null)
				{
					ECHAR_PARTS Parts = Global.ItemMgr.GetCharParts(Index);
					bool bBasePartsActive = EquipItemInfo[Index].bBasePartsActive;

					// The load counter is raised before the request, so the load-complete check
					// waits for this part.
					m_UnitControl.LoadModelCnt++;
			
					ItemEquipProcess(Index, Def, Parts, bBasePartsActive, bAsync, bVisible, false, EquipItemInfo[Index].Enhance);
				}
			}
		}
	}

	/// <summary>
	/// True only for costume slots whose visibility option is switched off; base slots always
	/// return false.
	/// </summary>
	protected bool CheckVisibleCostume(EITEM_EQUIP Pos)
	{
		switch(Pos)
		{
		case EITEM_EQUIP.EQUIP_SLOT_COS_HEAD:
			if(ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_HAIR) == true)
			{
				return true;
			}
			return false;
		case EITEM_EQUIP.EQUIP_SLOT_COS_BODY:
			if(ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_BODY) == true)
			{
				return true;
			}
			return false;
		case EITEM_EQUIP.EQUIP_SLOT_COS_HAND:
			if(ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_HAND) == true)
			{
				return true;
			}
			return false;
		case EITEM_EQUIP.EQUIP_SLOT_COS_LEG:
			if(ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_SHOES) == true)
			{
				return true;
			}
			return false;
		case EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON:
			if(ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_REAR_WEAPON) == true)
			{
				return true;
			}
			return false;
		default:
			return false;
		}
	}

	//-------------------------------------------
	// ItemEquip
	public override void ItemEquip(EITEM_EQUIP Type, bool bBasePartsActive, bool bAsync, bool bVisbile, byte Enhance, SItemDEF? ItemDef, bool ItemRemove)
	{
		// The slot is stored first, so item info survives even when a later check returns early
		// before any model work.
		ECHAR_PARTS Parts = Global.ItemMgr.GetCharParts(Type);
		if (ItemRemove == true)
		{
			// 장비 제거
			ItemRemoveProcess(Type);
		}

		// The costume right weapon always takes the base weapon's enhance level, so its glow
		// matches.
		if (Type == EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON)
		{
			if (m_EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_RWEAPON] != null)
			{
				Enhance = m_EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_RWEAPON].Enhance;
			}
		}

		// 장비 정보 저장 null 이면 해제 하는 형식임
		m_EquipItemInfo.SetItem(Type, Enhance, ItemDef, bBasePartsActive);

		switch (Parts)
		{
		// Parts with no model stop here. The pet slot passes its definition to the vehicle
		// instead.
		case ECHAR_PARTS.NONE:
			{
				//-------------------------------------------
				// 모델이 없는 장비 장착시....
				if (Type == EITEM_EQUIP.EQUIP_SLOT_PET)
				{
					// 탈것
					Vehicle.SetVehicle(ItemDef);
				}
			}
			return;
		case ECHAR_PARTS.hair:
			// 외형변경 상태 일 경우 무시
			if (ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_ONLY_COSTUME_HAIR) == true)
			{
				return;
			}
			break;
		}
		
		// 모델이 준비 안된 상태면 종료
		if (m_UnitControl == null)
		{
			return;
		}

		// 본모델이 로드되었는지 체크
		if (m_UnitControl != null && m_UnitControl.LoadModelComplete == false)
		{
			return;
		}

		// 안보일지 체크
		if (CheckVisibleCostume(Type) == true)
		{
			return;
		}

		// 기존 장착 장비 체크
		if(CheckItemNormal(Type) == false)
		{
			return;
		}

		// 코스튬 관련 함수
		CheckItemCostume(Type, true, bAsync, bVisbile);

		//-------------------------------------------
		ItemEquipProcess(Type, ItemDef, Parts, bBasePartsActive, bAsync,bVisbile, false,Enhance);
		
	}

	//-------------------------------------------
	// Equip Parts
	protected bool ItemEquipProcess(EITEM_EQUIP Type, SItemDEF? ItemDef, ECHAR_PARTS Parts, bool bBasePartsActive, bool bAsync, bool bVisible, bool bPriority, byte Enhance)
	{
		// A missing definition or a model id of 0 returns false without loading anything.
		if (ItemDef.HasValue == false)
		{
			return false;
		}

		// 모델 ID가 없을 경우 예외 처리
		if (ItemDef.Value.ModelId == 0)
		{
			Debug.LogWarning("Model ID is Zero Check -> equipment list");
			return false;
		}

		// 장비 장착
		ECHARACTER_GENDER Gender = (ECHARACTER_GENDER)ObjectInfo.m_Gender;
		// The callback records the loaded part, applies the enhance effect, and if the character
		// is transformed hides the part and restores the transform part's base-mesh flag.
		return EquipPartsProcess(ItemDef.Value.ModelId, Gender, Parts, bBasePartsActive, bAsync, bVisible, bPriority, false,
			(CPartsInfo Info) =>
			{
				if (Info != null)
				{
					// 널이 아니면 파츠 정보 셋
					EquipItemInfo[Type].PartsInfo = Info;

					Global.ItemMgr.SetEnhanceItemEffect(this, Type, Enhance, ItemDef);

					// 변신 상태면 안보이기
					if (TransformMgr != null && ObjectState.IsTransform == true)
					{
						EquipItemInfo[Type].PartsInfo.m_Go.SetActive(false);
						if (TransformMgr[Parts] != null && TransformMgr[Parts].PartsInfo != null && Unit != null)
						{
							Unit.SetBasePartsActive(Parts, TransformMgr[Parts].PartsInfo.m_bBasePartsActive);
						}
					}
				}
			});
	}

	//-------------------------------------------
	// 아이템 장비 제거 및 아이템 장비 매니저 해제
	protected bool ItemRemoveProcess(EITEM_EQUIP Type)
	{
		// Cancels any pending async load, ends the enhance effect, then releases the model
		// reference and removes the part. The slot entry itself is kept, and every path returns
		// false.
		if (EquipItemInfo[Type] == null || EquipItemInfo[Type].Def.HasValue == false)
		{
			return false;
		}

		if (m_UnitControl != null)
		{
			if(EquipItemInfo[Type].Def.Value.ModelId != 0)
			{
				m_UnitControl.ClearAsync((ECHARACTER_GENDER)ObjectInfo.m_Gender, (uint)EquipItemInfo[Type].Def.Value.ModelId);
			}
		}

		if (EquipItemInfo[Type].EnhanceEff != null)
		{
			EquipItemInfo[Type].EnhanceEff.EffectEnd();
			EquipItemInfo[Type].EnhanceEff = null;
		}

		if (EquipItemInfo[Type].PartsInfo == null)
		{
			return false;
		}

		// 모델 레퍼런스 해제 및 제거
		RemovePartsProcess(EquipItemInfo[Type].Def.Value.ModelId, ref EquipItemInfo[Type].PartsInfo);

		return false;
	}

	//-------------------------------------------
	// ItemRemoveEquip
	public override void ItemRemoveEquip(EITEM_EQUIP Type, bool Async, bool CheckCoustume = true)
	{
		// Removal order: model, then costume restore, then slot clear. CheckItemCostume must run
		// while the slot still holds its definition, because it reads EquipItemInfo[Type].
		if (Type == EITEM_EQUIP.EQUIP_SLOT_PET)
		{
			// 탈것 탈것해제
			Vehicle.SetVehicle(null);
		}

		// 파츠 해제
		ItemRemoveProcess(Type);

		// 보조장비 체크
		if (CheckCoustume == true)
		{
			CheckItemCostume(Type, false, Async, false);
		}

		if (m_EquipItemInfo != null)
		{
			// 장비 리스트에서 삭제
			m_EquipItemInfo.SetItem(Type, 0);
		}
		
		if (m_UnitControl == null)
		{
			return;
		}

		// While transformed, the base-mesh flag of the transform part is applied again, so
		// removing equipment does not expose the body under the transform model.
		if (TransformMgr != null && ObjectState.IsTransform == true)
		{
			ECHAR_PARTS Parts = Global.ItemMgr.GetCharParts(Type);
			if (TransformMgr[Parts] != null && TransformMgr[Parts].PartsInfo != null)
			{
				m_UnitControl.SetBasePartsActive(Parts, TransformMgr[Parts].PartsInfo.m_bBasePartsActive);
			}
		}
	}
	
	//-------------------------------------------
	// 모델만 점거해 놓은것 삭제
	public override void ItemRemoveEquipModel(EITEM_EQUIP Type)
	{
		// Like ItemRemoveProcess, but it keeps the slot info and calls RemovePartsProcess even
		// when no part is loaded. It then reapplies the transform part's base-mesh flag.
		if (EquipItemInfo[Type] == null || EquipItemInfo[Type].Def.HasValue == false)
		{
			return;
		}

		// 로드 최소 할당 제거
		if (m_UnitControl != null)
		{
			if (EquipItemInfo[Type].Def.Value.ModelId != 0)
			{
				m_UnitControl.ClearAsync((ECHARACTER_GENDER)ObjectInfo.m_Gender, (uint)EquipItemInfo[Type].Def.Value.ModelId);
			}
		}

		if (EquipItemInfo[Type].EnhanceEff != null)
		{
			EquipItemInfo[Type].EnhanceEff.EffectEnd();
			EquipItemInfo[Type].EnhanceEff = null;
		}

		// 모델 레퍼런스 해제 및 제거
		RemovePartsProcess(EquipItemInfo[Type].Def.Value.ModelId, ref EquipItemInfo[Type].PartsInfo);

		if (TransformMgr != null && ObjectState.IsTransform == true)
		{
			ECHAR_PARTS Parts = Global.ItemMgr.GetCharParts(Type);
			if (TransformMgr[Parts] != null && TransformMgr[Parts].PartsInfo != null)
			{
				if(m_UnitControl != null)
				{
					m_UnitControl.SetBasePartsActive(Parts, TransformMgr[Parts].PartsInfo.m_bBasePartsActive);
				}
			}
		}
	}

	/// <summary>
	/// bEquipment true unloads the current wing model to make room for a costume. False reloads the
	/// normal wing model when the wing exists and is not being deleted. Wing and m_UnitControl must
	/// both be non-null.
	/// </summary>
	protected void CheckWingCostume(bool bEquipment, bool deleteObject, bool bAsync, bool bVisible)
	{
		if (bEquipment == true)
		{
			if (Wing.m_PartsInfo[0] != null)
			{
				// 기존 날개 장비 해제
				if (Wing.m_EquipModelID != 0)
				{
					// 최소 로드 해제
					m_UnitControl.ClearAsync(ECHARACTER_GENDER.ECHARACTER_GENDER_NORMAL, Wing.m_EquipModelID);
				}
				RemovePartsProcess(Wing.m_EquipModelID, ref Wing.m_PartsInfo[0]);
				Wing.m_EquipModelID = 0;
			}
		}
		else if (Wing.State == EWING_STATE.Wing_Exist && deleteObject == false)
		{
			if (Wing.m_WingDef.Value.ModelId == 0)
			{
				Debug.LogWarning("Wing ModelId is zero");
				return;
			}

			// 날개 생성
			ECHARACTER_GENDER Gender = ECHARACTER_GENDER.ECHARACTER_GENDER_NORMAL;
			bool bBasePartsActive = IGlobal.DataMgr.GetModelBasePartsActive(Wing.m_WingDef.Value.ModelId, Gender);

			// 링크시켜줌
			Unit.LoadModelCnt++;
			Wing.m_EquipModelID = Wing.m_WingDef.Value.ModelId;

			EquipPartsProcess(Wing.m_WingDef.Value.ModelId, Gender, ECHAR_PARTS.Back_Dummy, bBasePartsActive, bAsync, bVisible, false, false,
				(CPartsInfo Info) =>
				{
					if (Info != null)
					{
						Wing.m_PartsInfo[0] = Info;
					}
				});
		}
	}

	//-------------------------------------------
	// 연출이 필요할 경우 로드에 필요한 셋팅 값 읽어내기
	public override void ItemEquipLoadModel(EITEM_EQUIP Type)
	{
		// Reloads a slot from its stored info, async and visible. The slot entry must exist,
		// because its Def is read directly.
		ECHAR_PARTS Parts = Global.ItemMgr.GetCharParts(Type);

		ItemEquipProcess(Type, m_EquipItemInfo[Type].Def, Parts, m_EquipItemInfo[Type].bBasePartsActive, true, true, false, m_EquipItemInfo[Type].Enhance);
	}

	//-------------------------------------------
	// WingEquip
	public override void WingEquip(bool bBasePartsActive, bool bAsync, bool bVisible)
	{
		// 부착 위치는 항시 고정
		ECHAR_PARTS Parts = ECHAR_PARTS.Back_Dummy;

		// 로드 모델 이지만 지우고 종료
		if (m_UnitControl != null)
		{
			// Any pending load is cancelled first. A normal wing part is removed here; a costume
			// wing part is left for CheckWingCostume below.
			if (Wing.m_EquipModelID != 0)
			{
				m_UnitControl.ClearAsync(ECHARACTER_GENDER.ECHARACTER_GENDER_NORMAL, Wing.m_EquipModelID);
			}

			if (Wing.m_PartsInfo[0] != null && m_UnitControl.LoadModelComplete == true && Wing.IsCostume == false)
			{
				RemovePartsProcess(Wing.m_EquipModelID, ref Wing.m_PartsInfo[0]);
				Wing.m_EquipModelID = 0;
			}
		}

		// 모델이 준비 안됬으면 종료
		if (m_UnitControl != null && m_UnitControl.LoadModelComplete == false)
		{
			return;
		}

		//--------------------------------------
		// 코스튬이 장비 중인지 체크
		uint ModelID = 0;
		if (Wing.IsCostume == true)
		{
			// 처리할 모델인지 체크
			if (Wing.CostumeID == Wing.m_EquipModelID)
			{
				return;
			}

			// 코스튬 처리
			CheckWingCostume(true, false, bAsync, bVisible);

			// 코스튬 장착
			SBootyDEF? BootyDef = IGlobal.DataMgr.GetBootyDef(Wing.CostumeID);
			// The costume wing's model id comes from its booty definition. If no definition is
			// found, ModelID stays 0 and the warning below ends the call.
			if(BootyDef.HasValue == true)
			{
				ModelID = BootyDef.Value.ModelId;
			}
		}
		else
		{
			// 일반 장착
			if (Wing.m_WingDef.HasValue == true)
			{
				ModelID = Wing.m_WingDef.Value.ModelId;
			}
		}

		if (ModelID == 0)
		{
			Debug.LogWarning("ModelID is Zero");
			return;
		}

		// 날개 생성
		if (m_UnitControl != null)
		{
			// Only async loads raise the counter, because the load-complete tracking waits on
			// them.
			if (bAsync == true)
			{
				Unit.LoadModelCnt++;
			}
			
			Wing.m_EquipModelID = ModelID;
			EquipPartsProcess(ModelID, ECHARACTER_GENDER.ECHARACTER_GENDER_NORMAL, Parts, bBasePartsActive, bAsync, bVisible, false, false,
				(CPartsInfo Info) =>
				{
					if (Info != null)
					{
						Wing.m_PartsInfo[0] = Info;

						// 변신 상태면 안보이게
						if (TransformMgr != null && ObjectState.IsTransform)
						{
							Wing.m_PartsInfo[0].m_Go.SetActive(false);
						}
						// The equip-loading lock is cleared only when a part actually arrived.
						Wing.IsEquipLoadingLock = false;
					}
				});
		}
	}

	//-------------------------------------------
	// WingRemoveEquip
	public override void WingRemoveEquip(bool deleteObject, bool Unload=false)
	{
		// 리소스가 정리되어있으면(Release)에는 처리하지 않는다.
		if (!m_UnitControl || Wing == null)
			return;

		// 로드 모델 이지만 지우고 종료
		if (Wing.m_EquipModelID != 0)
		{
			m_UnitControl.ClearAsync(ECHARACTER_GENDER.ECHARACTER_GENDER_NORMAL, Wing.m_EquipModelID);
		}

		if (Wing.m_PartsInfo[0] != null)
		{
			// 날개 파츠 삭제
			RemovePartsProcess(Wing.m_EquipModelID, ref Wing.m_PartsInfo[0]);

			Wing.m_EquipModelID = 0;

			// 날개가 제거 된다면
			if(deleteObject == true)
			{
				Wing.Clear();
			}
			else if(Unload == false)
			{
				CheckWingCostume(false, deleteObject, true, true);
			}
		}
	}

	//-------------------------------------------
	// WingRemoveEquipRef
	public void WingRemoveEquipREF()
	{
		// Needs Wing and m_UnitControl to be non-null. Unlike WingRemoveEquip, it also clears the
		// costume id, so the next WingEquip loads the normal wing.
		if (Wing.m_EquipModelID != 0)
		{
			m_UnitControl.ClearAsync(ECHARACTER_GENDER.ECHARACTER_GENDER_NORMAL, Wing.m_EquipModelID);
		}

		// 날개 파츠 삭제
		RemovePartsProcess(Wing.m_EquipModelID, ref Wing.m_PartsInfo[0]);

		Wing.m_EquipModelID = 0;

		// 코스튬
		Wing.RemoveCostumeID();
	}

	//-------------------------------------------
	// ItemEquip Unload
	public override void UnloadEquip(bool Release = true)
	{
		// Unit must be non-null. The call does nothing until the main model has loaded.
		if (Unit.LoadModelComplete == false)
		{
			return;
		}

		// 장비 해제 담당
		ECHARACTER_GENDER Gender = (ECHARACTER_GENDER)ObjectInfo.m_Gender;
		for (int Pos = 0; Pos < (int)EITEM_EQUIP.MAX_EQUIP; ++Pos)
		{
			EITEM_EQUIP Index = (EITEM_EQUIP)Pos;
			// 장비 리스트 체크
			if (EquipItemInfo[Index] != null)
			{
				// 장비 해제
				ECHARACTER_GENDER ParentsGender = Gender;
				// Weapon slots release their reference under the NORMAL gender; all other slots
				// use the character's gender.
				switch (Index)
				{
				case EITEM_EQUIP.EQUIP_SLOT_RWEAPON:
				case EITEM_EQUIP.EQUIP_SLOT_LWEAPON:
				case EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON:
				case EITEM_EQUIP.EQUIP_SLOT_COS_LWEAPON:
					ParentsGender = ECHARACTER_GENDER.ECHARACTER_GENDER_NORMAL;
					break;
				}

				// 파츠 정보 체크
				if (EquipItemInfo[Index].PartsInfo != null)
				{
					// 강화 이펙트 제거
					if (EquipItemInfo[Index].EnhanceEff != null)
					{
						EquipItemInfo[Index].EnhanceEff.EffectEnd();
						EquipItemInfo[Index].EnhanceEff = null;
					}

					// A reference is released only for slots that have a loaded part, so slots
					// that never loaded are not released twice.
					IGlobal.AssetBundleMgr.RemoveEquipmentREF(new KeyValuePair<uint, ECHARACTER_GENDER>((uint)EquipItemInfo[Index].Def.Value.ModelId, ParentsGender));					
				}
				// Release 플래그가 false면 장비 파츠 정보만 해제
				if (Release == false)
				{
					EquipItemInfo[Index].PartsInfo = null;
				}
			}
		}

		// release 플래그가 true 이면 장비 정보를 지움
		if (Release == true)
		{
			EquipItemInfo.ClearAll();
		}
	}

	//-------------------------------------------
	// TransformEquip
	public override void TransformEquip(ECHAR_PARTS Type, uint ModelId)
	{
		// The previous transform model for this part is unloaded before the new id is stored.
		// TransformMgr[Type] must exist, because ModelId is written without a null check.
		ECHARACTER_GENDER Gender = (ECHARACTER_GENDER)ObjectInfo.m_Gender;
		if (TransformMgr[Type] != null)
		{
			if (TransformMgr[Type].PartsInfo != null)
			{
				//------------------------------------------------
				// 캐릭터에 매니져에서 변신때 변신 처리 함
				if (m_UnitControl != null)
				{
					if (TransformMgr[Type].ModelId != 0)
					{
						m_UnitControl.ClearAsync(Gender, TransformMgr[Type].ModelId);
					}
				}

				RemovePartsProcess(TransformMgr[Type].ModelId, ref TransformMgr[Type].PartsInfo, true);

				TransformMgr[Type].ModelId = 0;
				TransformMgr[Type].PartsInfo = null;
			}
		}
		// 변신한 값을 저장
		TransformMgr[Type].ModelId = ModelId;

		// 0이면
		if (ModelId == 0)
		{
			// A model id of 0 means no transform model for this part. The mapped equipment part
			// gets bActive false, then the remaining transform parts are hidden.
			TransformEquipProcess(Type, false);
			// 나머지 모델 그랜다운
			TransformMgr.HideTransformEquip();
			return;
		}

		// if not -> bBasePartsActive = true
		bool bBasePartsActive = IGlobal.DataMgr.GetModelBasePartsActive(ModelId, Gender);
		bool bResult = EquipPartsProcess(ModelId, Gender, Type, bBasePartsActive, true, true, true, true,
			(CPartsInfo Info) =>
			{
				if (Info != null)
				{
					// If the transform is still active when the part arrives, the part is kept. If
					// the character has already untransformed, the late part is recorded and then
					// removed right away by TransformRemoveEquip.
					if(ObjectState.IsTransform == true)
					{
						TransformMgr[Type].PartsInfo = Info;
						TransformMgr.HideTransformEquip();
					}
					else
					{
						if (TransformMgr[Type].ModelId == 0)
						{
							TransformMgr[Type].ModelId = ModelId;
						}

						TransformMgr[Type].PartsInfo = Info;
						TransformRemoveEquip(Info.m_Parts);
					}
				}
			});
		// When the unit is not loaded, no request is made, but the other transform parts are still
		// hidden.
		if (bResult == false)
		{
			// 나머지 모델 그랜다운
			TransformMgr.HideTransformEquip();
		}
	} 

	//-------------------------------------------
	// TransFormEquipProcess 장비 체인지
	public override void TransformEquipProcess(ECHAR_PARTS Type, bool bActive)
	{
		// For each body part, the costume slot wins over the base slot. foot_Dummy has no
		// equipment and only toggles the base mesh, and unlisted parts return without changes.
		CPartsInfo PartsInfo = null;
		switch (Type)
		{
		case ECHAR_PARTS.hair:
			PartsInfo = GetPartsInfo(EITEM_EQUIP.EQUIP_SLOT_COS_HEAD);
			if (PartsInfo == null)
			{
				PartsInfo = GetPartsInfo(EITEM_EQUIP.EQUIP_SLOT_HEAD);
			}

			// Hair also toggles the face base mesh, so the face follows the hair.
			if (m_UnitControl != null)
			{
				// 변신 Mesh 출력 같이 처리 해주기
				m_UnitControl.SetBasePartsActive(ECHAR_PARTS.face, bActive);
			}
			break;
		case ECHAR_PARTS.hand:
			PartsInfo = GetPartsInfo(EITEM_EQUIP.EQUIP_SLOT_COS_HAND);
			if (PartsInfo == null)
			{
				PartsInfo = GetPartsInfo(EITEM_EQUIP.EQUIP_SLOT_HAND);
			}
			break;
		case ECHAR_PARTS.body:
			PartsInfo = GetPartsInfo(EITEM_EQUIP.EQUIP_SLOT_COS_BODY);
			if (PartsInfo == null)
			{
				PartsInfo = GetPartsInfo(EITEM_EQUIP.EQUIP_SLOT_BODY);
			}
			// The wing shows and hides together with the body part.
			if (Wing != null)
			{
				Wing.SetActive(bActive);
			}
			break;
		case ECHAR_PARTS.foot:
			PartsInfo = GetPartsInfo(EITEM_EQUIP.EQUIP_SLOT_COS_LEG);
			if (PartsInfo == null)
			{
				PartsInfo = GetPartsInfo(EITEM_EQUIP.EQUIP_SLOT_LEG);
			}	
			break;	
		case ECHAR_PARTS.R_Weapon_Dummy:
			PartsInfo = GetPartsInfo(EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON);
			if (PartsInfo == null)
			{
				PartsInfo = GetPartsInfo(EITEM_EQUIP.EQUIP_SLOT_RWEAPON);
			}
			break;
		case ECHAR_PARTS.foot_Dummy:
			PartsInfo = null;
			break;
		default:
			return;
		}

		if (PartsInfo != null)
		{
			if (PartsInfo.m_Go != null)
			{
				PartsInfo.m_Go.SetActive(bActive);
			}

			// Only activation touches the base mesh. It then takes the equipment's base-parts
			// flag, or is simply shown when no equipment is on that part.
			if (m_UnitControl != null && bActive == true)
			{
				m_UnitControl.SetBasePartsActive(Type, PartsInfo.m_bBasePartsActive);
			}
		}
		else
		{
			if (m_UnitControl != null && bActive == true)
			{
				m_UnitControl.SetBasePartsActive(Type, bActive);
			}
		}
	}

	//-------------------------------------------
	// TransformRemoveEquip
	public override void TransformRemoveEquip(ECHAR_PARTS Type)
	{
		if (m_UnitControl == null)
		{
			return;
		}

		// Unloads the transform model for one part and clears both its id and its part, so a later
		// transform loads it again.
		if (TransformMgr[Type] != null)
		{
			// 베이스 모델이 제거되는 부분에 대한 처리 - 변신->변신해제->변신장비변경 시 무기 등에 문제 발생했음.
			ECHARACTER_GENDER Gender = (ECHARACTER_GENDER)ObjectInfo.m_Gender;
			if (TransformMgr[Type].ModelId != 0)
			{
				m_UnitControl.ClearAsync(Gender, TransformMgr[Type].ModelId);
			}
			RemovePartsProcess(TransformMgr[Type].ModelId, ref TransformMgr[Type].PartsInfo, true);

			TransformMgr[Type].ModelId = 0;
			TransformMgr[Type].PartsInfo = null;
		}
	}

	//-------------------------------------------
	// ToolEquip
	public override void ToolEquip(uint ModelId)
	{
		// 모델이 준비 안됬으면 종료
		if (m_UnitControl == null)
		{
			return;
		}

		if (EquipItemInfo == null)
			return;

		if(ModelId == 0)
			return;

		// 장비 정보 상위 모델
		ECHARACTER_GENDER Gender = (ECHARACTER_GENDER)ObjectInfo.m_Gender;

		// 장착 위치는 왼쪽에 강제로 고정 시킴
		// 강화 타입 부분이기 때문에 A, B 타입이 없어서 고정시킴
		CEquipItemInfo.CItemInfo EquipInfo = EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON];
		if (EquipInfo == null || EquipInfo.PartsInfo == null)
		{
			EquipInfo = EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_RWEAPON];		
		}

		if (EquipInfo == null)
			return;

		if (EquipInfo != null && EquipInfo.PartsInfo != null)
		{
			GlobalUtill.GameObjectActive(EquipInfo.PartsInfo.m_Go, false);
		}

		if(m_ToolModelId == ModelId)
		{
			if (m_ToolPartsInfo != null && m_ToolPartsInfo.m_Go != null)
			{
				GlobalUtill.GameObjectActive(m_ToolPartsInfo.m_Go, true);
			}
			return;
		}

		// The old tool is removed with bEquipActive false, so the weapon stays hidden while the
		// new tool loads.
		if (m_ToolPartsInfo != null)
		{
			// 주무기 툴 있으면 우선 타입 해제
			ToolRemoveEquip(true, false);
		}
		m_ToolModelId = ModelId;
		
		// 장비 장착
		EquipPartsProcess(ModelId, Gender, ECHAR_PARTS.R_Weapon_Dummy, true, true, true, true, true,
						(CPartsInfo Info) =>
						{
							if (Info != null)
							{
								// 리스트에 셋팅
								m_ToolPartsInfo = Info;

								// Outside living content, the loaded tool is hidden and the weapon
								// is shown again, so the tool is visible only during living
								// content.
								if (ObjectState.IsLivingContents == false)
								{
									// 기본 장비 모델안보이게
									if (Info != null)
									{
										if (Info.m_Go != null)
										{
											GlobalUtill.GameObjectActive(Info.m_Go, false);
										}
									}
									if (EquipInfo != null && EquipInfo.PartsInfo != null)
									{
										if (EquipInfo.PartsInfo.m_Go != null)
										{
											GlobalUtill.GameObjectActive(EquipInfo.PartsInfo.m_Go, true);
										}
									}
								}
							}
						});
	}

	//-------------------------------------------
	// ToolRemoveEquip
	public override void ToolRemoveEquip(bool bDelete, bool bEquipActive = true)
	{
		// bEquipActive reshows the right weapon. bDelete false only hides the tool model; true
		// cancels its load, releases its reference and clears the tool id.
		if (bEquipActive == true)
		{
			// 기본 장비 모델보이게 처리
			CEquipItemInfo.CItemInfo EquipInfo = EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON];
			if (EquipInfo == null || EquipInfo.PartsInfo == null)
			{
				EquipInfo = EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_RWEAPON];
			}

			if (EquipInfo != null && EquipInfo.PartsInfo != null)
			{
				GlobalUtill.GameObjectActive(EquipInfo.PartsInfo.m_Go, true);
			}
		}

		if (bDelete == false)
		{
			// 툴 모델 안보이게 처리
			if (m_ToolPartsInfo != null && m_ToolPartsInfo.m_Go != null)
			{
				GlobalUtill.GameObjectActive(m_ToolPartsInfo.m_Go, false);
			}
			return;
		}

		// 모델이 준비 안됬으면 종료
		if (m_UnitControl == null)
		{
			return;
		}

		if (m_ToolPartsInfo == null)
		{
			return;
		}

		ECHARACTER_GENDER Gender = (ECHARACTER_GENDER)ObjectInfo.m_Gender;

		if(m_ToolModelId != 0)
		{
			m_UnitControl.ClearAsync(Gender, m_ToolModelId);
		}

		RemovePartsProcess(m_ToolModelId, ref m_ToolPartsInfo, true);

		m_ToolModelId = 0;
		m_ToolPartsInfo = null;
	}

	/// <summary>
	/// The weapon is shown or hidden as the opposite of Active. Nothing happens when no tool model
	/// has loaded.
	/// </summary>
	public override void ToolSetActive(bool Active, bool bEquipActive = true)
	{
		if (m_ToolPartsInfo != null && m_ToolPartsInfo.m_Go != null)
		{
			if (bEquipActive == true)
			{
				// 기본 장비 모델보이게 처리
				CEquipItemInfo.CItemInfo EquipInfo = EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON];
				if (EquipInfo == null || EquipInfo.PartsInfo == null)
				{
					EquipInfo = EquipItemInfo[EITEM_EQUIP.EQUIP_SLOT_RWEAPON];
				}

				if (EquipInfo != null && EquipInfo.PartsInfo != null)
				{
					GlobalUtill.GameObjectActive(EquipInfo.PartsInfo.m_Go, !Active);
				}
			}

			GlobalUtill.GameObjectActive(m_ToolPartsInfo.m_Go, Active);
		}
	}

	//-------------------------------------------
	// 사망처리
	public override void Die()
	{
		// Death ends the teleport and restriction effects and dismounts the vehicle before the
		// death animation plays.
		base.Die();
		DelTeleportEff();
		ClearRestrictEffect();

		if (Vehicle.IsVehicle == true)
		{
			Vehicle.VehicleEnd();
		}

		// 사망 처리
		if(Unit != null)
		{
			if(Unit.m_AniContorl != null)
			{
				Unit.m_AniContorl.Play(Unit.m_AniContorl[EAnimationType.Die]);
			}
		}
	}

	//--------------------------------------------------------
	// 순간이동 이펙
	public void TeleportEff()
	{
		// Only one teleport effect exists at a time, and m_UnitControl must be non-null when this
		// is called. The effect arrives through the callback and is ended there if the unit has
		// gone in the meantime.
		if (m_TeleportEff != null)
		{
			return;
		}

		Global.EffectMgr.CreateEffect(61, m_UnitControl.AttachTransform,
		// 이펙트 콜백 함수 처리
		delegate(CEffect eff)
		{
			if (eff == null)
			{
				return;
			}

			if (m_UnitControl != null)
			{
				m_TeleportEff = eff;
				if (m_TeleportEff != null)
				{
					m_TeleportEff.transform.localRotation = m_UnitControl.GetModelLocalRotation();
					// 플레이
					m_TeleportEff.Play();

					// 순간이동 사운드 출력
					if (Global.HERO == this)
					{
						IGlobal.SoundAction.PlaySFX(5001, false);
					}
					else
					{
						if(Global.GameMgr.m_Option.SEOtherUser == false)
							IGlobal.SoundAction.PlaySFX(5001, false);
					}
				}
			}
			else
			{
				// 이펙트 파괴
				eff.EffectEnd();
			}
		});
	}

	//--------------------------------------------------------
	// 순간이동 이펙 파괴
	public void DelTeleportEff()
	{
		if (m_TeleportEff != null)
		{
			m_TeleportEff.EffectEnd();
			m_TeleportEff = null;
		}
	}

	/// <summary>
	/// Restriction effects: each is requested at most once while its flag is set, stored when its
	/// callback fires, and ended by ClearRestrictEffect on destroy or death.
	/// </summary>
	CEffect m_StunEff = null;
	CEffect m_AttackStopEff = null;
	CEffect m_ItemStopEff = null;
	CEffect m_MoveStopEff = null;
	void ClearRestrictEffect()
	{
		if(m_StunEff != null)
		{
			m_StunEff.EffectEnd();
			m_StunEff = null;
		}
		if(m_AttackStopEff != null)
		{
			m_AttackStopEff.EffectEnd();
			m_AttackStopEff = null;
		}
		if(m_ItemStopEff != null)
		{
			m_ItemStopEff.EffectEnd();
			m_ItemStopEff = null;
		}
		if(m_MoveStopEff != null)
		{
			m_MoveStopEff.EffectEnd();
			m_MoveStopEff = null;
		}
	}

	public override void SynRestricEff()
	{
		// 스턴은 공격 단지와 아이템 스톱을 모두 포함한다.
		if ( StunEff() )
		{
			// 스턴
			if ( ObjectState.IsAttackStop == false && null != m_AttackStopEff )
			{
				m_AttackStopEff.EffectEnd();
				m_AttackStopEff = null;
			}
			if ( ObjectState.IsItemStop == false && null != m_ItemStopEff )	
			{
				m_ItemStopEff.EffectEnd();
				m_ItemStopEff = null;
			}
		}
		else
		{
			// 공격 스톱
			AttackStopEff();
			// 아이템 스톱
			ItemStopEff();
			// 움직임 스톱
			MoveStopEff();
		}
	}
	/// <summary>
	/// Returns false when the stun effect already exists, when the unit is missing, or when there
	/// is no stun, and in that last case it ends any leftover stun effect.
	/// </summary>
	bool StunEff()
	{
		if ( ObjectState.IsStun )
		{
			if ( null != m_StunEff )
			{
				return false;
			}
			if ( m_UnitControl == null )
			{
				return false;
			}
			Global.EffectMgr.CreateEffect(83, m_UnitControl.AttachTransform,
			// 이펙트 콜백 함수 처리
			delegate(CEffect eff)
			{
				if ( eff == null )
				{
					return;
				}
				
				// The effect arrives later, so the unit is checked again. If it is gone, the new
				// effect is ended instead of stored.
				if ( m_UnitControl == null )
				{
					eff.EffectEnd();
					return;
				}
				m_StunEff = eff;
				Vector3 pos = eff.transform.localPosition;
				pos.y = 1.74f;
				m_StunEff.transform.localPosition = pos;
				m_StunEff.transform.localScale = Vector3.one;		

				m_StunEff.Play();
			});
			return true;
		}
		else if ( null != m_StunEff )
		{
			m_StunEff.EffectEnd();
			m_StunEff = null;
		}
		return false;
	}
	/// <summary>
	/// Shows or ends the attack-stop effect to match IsAttackStop. The callback checks the unit
	/// again before storing the effect.
	/// </summary>
	void AttackStopEff()
	{
		if ( ObjectState.IsAttackStop )
		{
			if ( null != m_AttackStopEff )
			{
				return;
			}
			if ( m_UnitControl == null )
			{
				return;		
			}
			Global.EffectMgr.CreateEffect(82, m_UnitControl.AttachTransform,
			// 이펙트 콜백 함수 처리
			delegate(CEffect eff)
			{
				if ( eff == null )
				{
					return;
				}
				
				if ( m_UnitControl == null )
				{
					eff.EffectEnd();
					return;
				}
				m_AttackStopEff = eff;
				Vector3 pos = eff.transform.localPosition;
				pos.y = 2f;
				m_AttackStopEff.transform.localPosition = pos;
				m_AttackStopEff.transform.localScale = Vector3.one;		

				m_AttackStopEff.Play();
			});
		}
		else if ( null != m_AttackStopEff )
		{
			m_AttackStopEff.EffectEnd();
			m_AttackStopEff = null;
		}
	}
	/// <summary>
	/// Same pattern as AttackStopEff, but driven by IsItemStop, and the effect is scaled up by 1.5.
	/// </summary>
	void ItemStopEff()
	{
		if ( ObjectState.IsItemStop )
		{
			if ( null != m_ItemStopEff )
			{
				return;
			}
			if ( m_UnitControl == null )
			{
				return;		
			}
			Global.EffectMgr.CreateEffect(84, m_UnitControl.AttachTransform,
			// 이펙트 콜백 함수 처리
			delegate(CEffect eff)
			{
				if ( eff == null )
				{
					return;
				}
				
				if ( m_UnitControl == null )
				{
					eff.EffectEnd();
					return;
				}
				m_ItemStopEff = eff;
				Vector3 pos = eff.transform.localPosition;
				pos.y = 1.7f;
				m_ItemStopEff.transform.localPosition = pos;
				m_ItemStopEff.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);		

				m_ItemStopEff.Play();
			});
		}
		else if ( null != m_ItemStopEff )
		{
			m_ItemStopEff.EffectEnd();
			m_ItemStopEff = null;
		}
	}
	
	/// <summary>
	/// Same pattern again, driven by IsMoveStop. A stun sync never touches this effect.
	/// </summary>
	void MoveStopEff()
	{
		if ( ObjectState.IsMoveStop )
		{
			if ( null != m_MoveStopEff )
			{
				return;
			}
			if ( m_UnitControl == null )
			{
				return;		
			}
			Global.EffectMgr.CreateEffect(81, m_UnitControl.AttachTransform,
			// 이펙트 콜백 함수 처리
			delegate(CEffect eff)
			{
				if ( eff == null )
				{
					return;
				}
				
				if ( m_UnitControl == null )
				{
					eff.EffectEnd();
					return;
				}
				m_MoveStopEff = eff;
				Vector3 pos = eff.transform.localPosition;
				pos.y = 1.7f;
				m_MoveStopEff.transform.localPosition = pos;
				m_MoveStopEff.transform.localScale = Vector3.one;		

				m_MoveStopEff.Play();
			});
		}
		else if ( null != m_MoveStopEff )
		{
			m_MoveStopEff.EffectEnd();
			m_MoveStopEff = null;
		}
	}
	
	/// <summary>
	/// Stun cross-fades to the stun animation and stops skill effects. On release, the character
	/// returns to looping idle only while the stun animation is still playing and it is neither
	/// dead nor attacking, so death and attack animations are not overwritten.
	/// </summary>
	public override void UpdateAniAccordingToRestrictStun(bool stun)
	{
		// 스턴 휙~
		if ( stun )
		{
			if ( m_UnitControl && m_UnitControl.m_AniContorl )
				m_UnitControl.m_AniContorl.CrossFade(ECommonAnimationID.Stun11);
				
			// 스턴되면 Play되던 이펙트 파괴
			if ( null != m_SkillAction )
			{
				m_SkillAction.StopEffect();
			}
		}
		// 스턴 해제
		else
		{
			// 죽은 상태와 스턴 상태를 동시에 걸었다면
			if ( m_UnitControl && m_UnitControl.m_AniContorl && m_UnitControl.m_AniContorl.PlayAnimationID == (uint)ECommonAnimationID.Stun11
			&&	!ObjectState.IsDie
			&&	!ObjectState.IsAttack )
			{
				m_UnitControl.m_AniContorl.CrossFade(m_UnitControl.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
			}
		}
	}
	/// <summary>
	/// No hit animation plays while riding a vehicle.
	/// </summary>
	public override void PlayHitAnimation()
	{
		if(Vehicle.IsVehicle == true)
		{
			return;
		}

		base.PlayHitAnimation();
	}
}
