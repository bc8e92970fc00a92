/*
 * NPC object built on CBaseObject. Init copies identity, and CreateModelComplete shows the name,
 * job icon, facing and idle animation, then the quest marker. m_QuestStateObject holds two
 * markers: slot 0 for ENPCQUEST_QUESTRECV and slot 1 for ENPCQUEST_REWARDRECV. SetQuestObject
 * hides both, asks QuestMgr for this NPC's state by race, and shows the matching slot, first
 * creating its effect through CreateQuestEff when bCreate is false. ModelDestroy ends the markers
 * and clears bCreate.
 */
using System;
using UnityEngine;

public class CNpc : CBaseObject
{
	/// <summary>
	/// bCreate is set before the asynchronous creation, so it can be true while Effect is still
	/// null; bShow holds the visibility ShowQuestObject applies.
	/// </summary>
	struct QuestStateObject
	{
		public bool bCreate;
		public bool bShow;
		public CEffect Effect;
	}
	public SNpcDEF? m_NpcDef = null;                //NpcDef
	QuestStateObject[] m_QuestStateObject = new QuestStateObject[2];

	public override void Init(ref CreateModelData ModelData)
	{
		ModelData.m_BaseObject = this;
		m_ObjectIdentity.m_Id = ModelData.m_Id;
		m_ObjectIdentity.m_Name = ModelData.m_Name;
		m_ObjectIdentity.m_Type = EOBJECT_TYPE.OBJECT_NPC;
	}

	public override void ModelDestroy()
	{
		Global.InfluenceMgr.ClearInfluence(this);

		for (int i = 0; i < m_QuestStateObject.Length; i++)
		{
			if (m_QuestStateObject[i].Effect != null)
			{
				m_QuestStateObject[i].Effect.EffectEnd();
				m_QuestStateObject[i].Effect = null;
			}
			// The marker went with the model, so the next SetQuestObject creates it again.
			m_QuestStateObject[i].bCreate = false;
		}
	}

	public override void CreateModelComplete()
	{
		SetNameEnable(true, false);
		SetName(m_ObjectIdentity.m_Name);
		Unit.SetShadow(true);

		// Without a definition only the name and shadow are set; info, icon, animation and quest
		// marker are skipped.
		if (m_NpcDef == null)
		{
			Debug.LogWarning("m_NpcDef == null");
			return;
		}

		UpdateObjectInfo();

		//icon
		if (m_NpcDef.Value.JobIconId > 0)
			Unit.NameCard.SetIcon(m_NpcDef.Value.JobIconId, true, new Vector2(64f, 64f));

		Unit.LookAt(m_NpcDef.Value.LookAt);

		//ani
		InitAni();

		//quest
		SetQuestObject();
	}
	/// <summary>
	/// Models with fewer than 4 clips just loop Idle. Otherwise end events are registered for
	/// animation ids 65538 through 65541, and IdleEndEvent is attached to the idle clip.
	/// </summary>
	void InitAni()
	{
		if (Unit == null)
			return;
		if (Unit.m_AniContorl == null)
			return;


		if (Unit.m_AniContorl.m_Animation != null &&
			Unit.m_AniContorl.m_Animation.GetClipCount() < 4)
		{
			Unit.m_AniContorl.Play(ECommonAnimationID.Idle, WrapMode.Loop);
			return;
		}


		for (uint i = 65538u; i <= 65541u; ++i)
		{
			Unit.m_AniContorl.AddEndEvent(((ECommonAnimationID)i).ToString(), i);
		}

		ECommonAnimationID idle = Unit.m_AniContorl[EAnimationType.Idle];
		Unit.m_AniContorl.Play(idle, WrapMode.Loop);//play idle
		Unit.m_AniContorl.SetAniEndEvent((uint)idle, IdleEndEvent, null);
	}
	/// <summary>
	/// Plays the controller's current idle choice again and re-registers itself on the same id, so
	/// each idle end restarts the loop.
	/// </summary>
	void IdleEndEvent(uint AniID, string AniName, EAniEventType AniEventType)
	{
		Unit.m_AniContorl.Play(Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
		Unit.m_AniContorl.SetAniEndEvent(AniID, IdleEndEvent, null);
	}
	public override float ObjectRadius()
	{
		// Radius comes from the definition, unlike monsters, which read the object info.
		return m_NpcDef.Value.Size;
	}
	public override bool IsLevel()
	{
		return false;
	}
	public void SetQuestObject()
	{
		for (int i = 0; i < m_QuestStateObject.Length; i++)
		{
			m_QuestStateObject[i].bShow = false;
			if (m_QuestStateObject[i].Effect != null)
				m_QuestStateObject[i].Effect.gameObject.SetActive(false);
		}

		ushort QuestId = 0;
		ENPCQUEST_STATE ENpcState = Global.QuestMgr.NpcQuestState(ObjectInfo.m_Race, ref QuestId);
		switch (ENpcState)
		{
			case ENPCQUEST_STATE.NONE:
				return;
			case ENPCQUEST_STATE.ENPCQUEST_QUESTRECV://接任務NPC狀態 Effect
				{

					// bShow is set before creation so the callback's ShowQuestObject activates the
					// new marker.
					m_QuestStateObject[0].bShow = true;
					if (m_QuestStateObject[0].bCreate == true)
						ShowQuestObject(ENpcState);
					else
						CreateQuestEff(ENpcState, delegate ()
					   {
						   ShowQuestObject(ENpcState);
					   });
				}
				break;
			case ENPCQUEST_STATE.ENPCQUEST_REWARDRECV://回報任務NPC狀態 Effect
				{
					m_QuestStateObject[1].bShow = true;
					if (m_QuestStateObject[1].bCreate == true)
						ShowQuestObject(ENpcState);
					else
						CreateQuestEff(ENpcState, delegate ()
					   {
						   ShowQuestObject(ENpcState);
					   });
				}
				break;
			default:
				Debug.LogError("Out of Range npc q state");
				break;
		}
	}
	/// <summary>
	/// Applies the stored bShow to the slot's effect; a slot whose effect is still being created is
	/// skipped.
	/// </summary>
	void ShowQuestObject(ENPCQUEST_STATE ENpcState)
	{
		switch (ENpcState)
		{
			case ENPCQUEST_STATE.NONE:
				return;
			case ENPCQUEST_STATE.ENPCQUEST_QUESTRECV:
				if (m_QuestStateObject[0].Effect != null)
					m_QuestStateObject[0].Effect.gameObject.SetActive(m_QuestStateObject[0].bShow);
				break;
			case ENPCQUEST_STATE.ENPCQUEST_REWARDRECV:
				if (m_QuestStateObject[1].Effect != null)
					m_QuestStateObject[1].Effect.gameObject.SetActive(m_QuestStateObject[1].bShow);
				break;
			default:
				Debug.LogError("Out of Range");
				break;
		}
	}
	/// <summary>
	/// Without unit control the callback runs at once. Otherwise the slot's bCreate is set and the
	/// effect callback runs EndCallback on failure, on lost unit control, or after storing the
	/// effect. Other states do nothing and never call it.
	/// </summary>
	void CreateQuestEff(ENPCQUEST_STATE ENpcState, Action EndCallback)
	{
		if (m_UnitControl == null)
		{
			if (EndCallback != null)
				EndCallback();
			return;
		}

		switch (ENpcState)
		{
			case ENPCQUEST_STATE.ENPCQUEST_QUESTRECV:
				{

					m_QuestStateObject[0].bCreate = true;
					Global.EffectMgr.CreateEffect(72, m_UnitControl.m_ModelTransform.position, delegate (CEffect eff)
				   {
					   if (eff == null)
					   {
						   if (EndCallback != null)
							   EndCallback();
						   return;
					   }

					   if (m_UnitControl == null)
					   {
						   eff.EffectEnd();
						   if (EndCallback != null)
							   EndCallback();
						   return;
					   }
					   // Parented under the unit transform at local height ModelHeight / scale +
					   // 1, e.g. height 2 at scale 2 gives y 2; it starts inactive so
					   // ShowQuestObject decides visibility.
					   eff.gameObject.transform.parent = m_UnitControl.UnitTransform;
					   Vector3 Pos = Vector3.zero;
					   float Scale = m_UnitControl.transform.localScale.x;
					   Pos.y = m_UnitControl.ModelHeight / Scale + 1;
					   eff.transform.localPosition = Pos;
					   eff.gameObject.SetActive(false);
					   m_QuestStateObject[0].Effect = eff;
					   eff.Play();
					   if (EndCallback != null)
						   EndCallback();
				   });
				}
				break;
			case ENPCQUEST_STATE.ENPCQUEST_REWARDRECV:
				{
					m_QuestStateObject[1].bCreate = true;
					Global.EffectMgr.CreateEffect(73, m_UnitControl.m_ModelTransform.position, delegate (CEffect eff)
				   {
					   if (eff == null)
					   {
						   if (EndCallback != null)
							   EndCallback();
						   return;
					   }

					   if (m_UnitControl == null)
					   {
						   eff.EffectEnd();
						   if (EndCallback != null)
							   EndCallback();
						   return;
					   }
					   // Same placement as the accept marker, stored in slot 1.
					   eff.gameObject.transform.parent = m_UnitControl.UnitTransform;
					   Vector3 Pos = Vector3.zero;
					   float Scale = m_UnitControl.transform.localScale.x;
					   Pos.y = m_UnitControl.ModelHeight / Scale + 1;
					   eff.transform.localPosition = Pos;
					   eff.gameObject.SetActive(false);
					   m_QuestStateObject[1].Effect = eff;
					   eff.Play();
					   if (EndCallback != null)
						   EndCallback();
				   });
				}
				break;
			default:
				break;
		}
	}
}
