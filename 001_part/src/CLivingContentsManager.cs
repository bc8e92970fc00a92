/*
 * Drives the hero's fishing and mining sequence. SetLivingContents checks the character's state,
 * the equipped tool and free inventory space, may open a bait picker, and then asks the server to
 * start. StartLivingContents equips the tool and plays the start clip, and that clip's end event
 * starts a looping cast clip. EndLivingContents plays the end clip, and its end event plays a
 * success or failure clip and shows the rewards. That clip's end event then either requests
 * another round or resets everything. Each stage hangs off animation end callbacks on the unit's
 * controller, and m_Type, m_Pos, the tool definition and the chosen bait are shared across the
 * stages.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CLivingContentsManager
{
	/// <summary>
	/// The values index the animation arrays, so their order has to match the array slots.
	/// </summary>
	public enum EType
	{ 
		None = 0,
		Fishing,
		Mine,
	}
	/// <summary>
	/// Also used as an index into m_ResultAni: Failure (1) plays fishing_skill01 and Success (2)
	/// plays fishing_skill02. None (0) marks a cancel or the absence of a result.
	/// </summary>
	public enum EResult
	{
		None =0,
		Failure,
		Success,
	}

	/// <summary>
	/// Every method dereferences this object; only a hero sends requests or touches the UI.
	/// </summary>
	private CBaseObject m_BaseObject;
    /// <summary>
    /// Indexed by (int)EType: slot 0 belongs to EType.None, 1 to Fishing, 2 to Mine. The clip
    /// table has only the living-contents clips named fishing_*, so mining plays them too.
    /// </summary>
    private ECommonAnimationID[] m_StratAni = new ECommonAnimationID[]{ ECommonAnimationID.None, ECommonAnimationID.fishing_attack, ECommonAnimationID.fishing_attack};
    /// <summary>
    /// Indexed the same way as m_StratAni; this clip plays in loop mode until an end result
    /// arrives.
    /// </summary>
    private ECommonAnimationID[] m_CastingAni = new ECommonAnimationID[]{ ECommonAnimationID.None, ECommonAnimationID.fishing_skill00, ECommonAnimationID.fishing_skill00};
    private ECommonAnimationID[] m_EndAni = new ECommonAnimationID[]{ ECommonAnimationID.None, ECommonAnimationID.fishing_skill03, ECommonAnimationID.fishing_skill03};
    /// <summary>
    /// Indexed by (int)EResult, not by EType, so the result clip depends only on success or
    /// failure.
    /// </summary>
    private ECommonAnimationID[] m_ResultAni = new ECommonAnimationID[]{ ECommonAnimationID.None, ECommonAnimationID.fishing_skill01, ECommonAnimationID.fishing_skill02};
	/// <summary>
	/// Set when a request is prepared and again at start; reset to None after the result clip.
	/// </summary>
	private EType m_Type = EType.None;
	private EResult m_Result = EResult.None;
	/// <summary>
	/// When true at the end of the result clip, the hero automatically requests another round.
	/// </summary>
	private bool m_bLoop = false;
	/// <summary>
	/// Target point kept for the start request, for looped re-requests and for facing the target.
	/// </summary>
	private Vector3 m_Pos;
	/// <summary>
	/// Definition of the equipped tool, filled in by SetLivingSkilIItem; it is read with .Value
	/// after that check passes.
	/// </summary>
	private SCharacterLivingContents? m_LivingContentDef;
	/// <summary>
	/// Bait chosen in the picker; its Pos + 1 is sent to the server, and 0 means no bait.
	/// </summary>
	private SCharacterLivingContentsBait? m_LivingContentsBait;
	private CMsgItemBoxDataMake m_ItemBoxData = null;
	/// <summary>
	/// Non-null while an end-confirmation box is open, which blocks a second box.
	/// </summary>
	private CMsgBox m_MsgBox = null;


	public CLivingContentsManager(CBaseObject BaseObject)
	{
		m_BaseObject = BaseObject;
    }

	/// <summary>
	/// Any one of these blocks a start: no object or unit, dead, changing maps, attacking or
	/// transformed.
	/// </summary>
	bool CheckSkill()
	{
		if(m_BaseObject == null)
		{
			return false;
        }
		if(m_BaseObject.Unit == null)
		{
			return false;
		}
		if(m_BaseObject.ObjectState.IsDie == true)
		{
			return false;
        }
		if (m_BaseObject.ObjectState.IsMapchange == true)
		{
			return false;
		}
		if (m_BaseObject.ObjectState.IsAttack == true)
		{
			return false;
		}
		if (m_BaseObject.ObjectState.IsTransform == true)
		{
			return false;
		}
		return true; 
	}

	/// <summary>
	/// True only when the tool's bait list has an entry the player owns more than zero of. It
	/// returns false with no definition, with BaitListId 0, or when the list lookup returns null.
	/// </summary>
	bool IsBait()
	{
		if (m_LivingContentDef.HasValue == false)
			return false;
		
		if (m_LivingContentDef.Value.BaitListId != 0)
		{
			List<SCharacterLivingContentsBait>  BaitDef = IGlobal.DataMgr.GetCharacterLivingContentsBaitList(m_LivingContentDef.Value.BaitListId);
			if (BaitDef == null)
				return false;
	
			for (int i=0; i<BaitDef.Count; ++i) 
			{
				SCharacterLivingContentsBait item = BaitDef[i];
				if (IsBait(item))
					return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Counts the bait in the inventory or in booty, depending on ItemType. A null argument, a
	/// missing definition or any other ItemType leaves Count at 0, so the method returns false.
	/// </summary>
	bool IsBait(SCharacterLivingContentsBait? BaitDef)
	{
		if (BaitDef.HasValue == false)
			return false;

		long Count = 0;
		switch ((EPROPERTY_TYPE)BaitDef.Value.ItemType) 
		{
		case EPROPERTY_TYPE.ITEM:
			{
				SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef(BaitDef.Value.ItemId);
				if (ItemDef.HasValue == false)
				return false;
				Count = Global.ItemMgr.GetItemCount_Inven(BaitDef.Value.ItemId);
			}
			break;
		case EPROPERTY_TYPE.BOOTY:
			{
				SBootyDEF? BootyDef = IGlobal.DataMgr.GetBootyDef(BaitDef.Value.ItemId);
				if(BootyDef.HasValue == false)
					return false;
				Count = Global.BootyMgr.GetBootyCount(BaitDef.Value.ItemId);
			}
			break;
		}

		if(Count>0)
			return true;	
		

		return false;
	}

	/// <summary>
	/// Needs an item in the living-contents equip slot; without one it shows the notice for the
	/// requested type. A tool with no living-contents definition also fails. Even with a tool, at
	/// least one empty inventory slot is required.
	/// </summary>
	private bool  SetLivingSkilIItem(EType Type)
	{
		CItem Item = Global.ItemMgr.FindItem((ushort)EITEM_EQUIP.EQUIP_SLOT_LIVING_CONTENTS);
		if(Item == null)
		{			
			switch(Type)
			{
			case EType.Fishing:
				Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(1191));
				break;
			case EType.Mine:
				Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(1192));
				break;
			}
			return false;
		}
		m_LivingContentDef = IGlobal.DataMgr.GetCharacterLivingContents(Item.m_ItemDefID);
		if(m_LivingContentDef.HasValue == false)
		{			
			return false;
		}

		if (Global.ItemMgr.EmptySlotCount_Inven() <= 0)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)-1603)));
			return false;
		}
		return true;
	}

	#region 	심리스
    /// <summary>
    /// Only the hero gets past this point. The tool's State must match the requested type: a tool
    /// whose State is STATE_MINING, for example, rejects a Fishing request and shows the fishing
    /// notice.
    /// </summary>
    public void SetLivingContents(Vector3 Pos, EType Type)
	{
		if (m_BaseObject.GetObjectType() != EOBJECT_TYPE.OBJECT_HERO)
			return;
		if ( CheckSkill() == false ) 
		{
			return;
		}

		if ( SetLivingSkilIItem(Type) == false ) 
		{
			return;
		}

		switch(Type)
		{
		case EType.Fishing:
			if(m_LivingContentDef.Value.State != (int)EOBJECT_STATE.STATE_FISHING)
			{
				Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(1191));
				return;
			}
			break;
		case EType.Mine:
			if(m_LivingContentDef.Value.State != (int)EOBJECT_STATE.STATE_MINING)
			{
				Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(1192));
				return;
			}
			break;
		}

		// Stored before the picker opens, because its callback runs later and reads m_Pos.
		m_Pos = Pos;
		m_Type = Type;
		
		// With usable bait the player chooses from a window that lists only entries with a
		// positive count; without bait the request goes out at once.
		if (IsBait())
		{
	     	List<SCharacterLivingContentsBait>  BaitDef = IGlobal.DataMgr.GetCharacterLivingContentsBaitList(m_LivingContentDef.Value.BaitListId);
			if(BaitDef == null)
				return;
			CItemSelectWindow ItemWindow = Global.WindowMgr.GetDynamicWindow<CItemSelectWindow>(EWINDOW_ID.eWINDOW_ID_ITEM_SELECT);
			if(ItemWindow == null)
				return;
	
			ItemWindow.InitData(IGlobal.DataMgr.GetInterFaceText(1190));
			for (int i=0; i<BaitDef.Count; ++i) 
			{
				SCharacterLivingContentsBait item = BaitDef[i];
				long Count = 0;
				switch ((EPROPERTY_TYPE)item.ItemType) 
				{
				case EPROPERTY_TYPE.ITEM:
					{
						SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef(item.ItemId);
						if (ItemDef.HasValue == false)
							continue;
						Count = Global.ItemMgr.GetItemCount_Inven(item.ItemId);
					}
					break;
				case EPROPERTY_TYPE.BOOTY:
					{
						SBootyDEF? BootyDef = IGlobal.DataMgr.GetBootyDef(item.ItemId);
						if(BootyDef.HasValue == false)
							continue;
					    Count = Global.BootyMgr.GetBootyCount(item.ItemId);
					}
					break;
				}

				if(Count>0)
					ItemWindow.AddData(item.ItemType, item.ItemId, Count, item);
			}


			// Picking a bait sends its slot as Pos + 1 (slot 0 becomes 1); closing with null still
			// starts, sending 0 for no bait.
			ItemWindow.SetCallBack((object SelectBait)=> 
			{
				if(SelectBait != null)
				{
					m_LivingContentsBait = (SCharacterLivingContentsBait)SelectBait;
					ReqStartLivingContents(m_Pos, m_LivingContentDef.Value.ItemId, (ushort)(m_LivingContentsBait.Value.Pos+1));
				}
				else
				{
					ReqStartLivingContents(m_Pos, m_LivingContentDef.Value.ItemId, 0);
				}
			});
		}
		else
		{
			ReqStartLivingContents(m_Pos, m_LivingContentDef.Value.ItemId,0);
		}
    }
	
	/// <summary>
	/// Does nothing while the skill network lock is set; otherwise it shows the waiting window and
	/// sends only x and z of the position.
	/// </summary>
	void ReqStartLivingContents(Vector3 Pos, ushort ItemId, ushort BaitPos)
	{
		if(Global.NetworkMgr.IsNetLock(ENET_LOCK.SKILL) == true)
			return;
		Global.WindowMgr.WaitingWindow.Play(false, true, false, null);
		Global.NetworkMgr.ReqStartCharacterLivingContents(ItemId, BaitPos, Pos.x, Pos.z);
	}
	/// <summary>
	/// With bMsg it asks for confirmation first and ignores repeat calls while the box exists.
	/// Without bMsg it ends at once. In both paths the server is told, and local state is reset
	/// through EndLivingContents with EResult.None.
	/// </summary>
	public void ReqEndLivingContents(bool bMsg = true)
	{
		if(bMsg == true)
		{
			if(m_MsgBox != null)
				return;
			m_MsgBox = Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(1196), EMSG_BOX_STYLE.EMSG_BOX_STYLE_YESNO, null, (bool bMsgBox)=> 
			{
				if(bMsgBox == true)
				{
					m_MsgBox = null;
					Global.NetworkMgr.ReqEndCharacterLivingContents();
					EndLivingContents(EResult.None, false, null);
				}
			});
		}
		else
		{
			m_MsgBox = null;
			Global.NetworkMgr.ReqEndCharacterLivingContents();
			EndLivingContents(EResult.None, false, null);
		}
	}

	void SetEquipTool(bool bEquip, uint ModelId)
	{
		if(bEquip == true)
			m_BaseObject.ToolEquip(ModelId);
		else
			m_BaseObject.ToolRemoveEquip(false, true);
	}

	/// <summary>
	/// Hero-only overload: takes the model from the equipped tool and reuses the m_Pos and m_Type
	/// stored by SetLivingContents. It then opens the living-contents window with its cooldown.
	/// </summary>
	public void StartLivingContents()
	{

		if(m_BaseObject.GetObjectType() != EOBJECT_TYPE.OBJECT_HERO)
			return;
		CItem Item = Global.ItemMgr.FindItem((ushort)EITEM_EQUIP.EQUIP_SLOT_LIVING_CONTENTS);
		if(Item == null)
			return;

		uint ModelId = Item.ItemDef.Value.ModelId;

		StartLivingContents(m_Pos, m_Type, ModelId);

		UpdateUI(true, true);
	}
	/// <summary>
	/// Marks the object busy, leaves any vehicle, equips the tool model and clears the loop and
	/// result flags.
	/// </summary>
	public void StartLivingContents(Vector3 Pos, EType Type, uint ModelId)
	{
		m_BaseObject.ObjectState.IsLivingContents = true;


		if(m_BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_TYPE_CHARACTER ||
		   m_BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO)
		{
			CCharacter Character = ((CCharacter)m_BaseObject);
			if(Character!=null && Character.Vehicle.IsVehicle == true)
			{
				Character.Vehicle.VehicleEnd();
			}
		}

		SetEquipTool(true, ModelId);
		m_bLoop = false;
		m_Result = EResult.None;


		m_Type = Type;

		// Vector3.zero means no target, so the character does not turn; otherwise LookAt receives
		// the direction from the unit to Pos.
		if (Pos != Vector3.zero && m_BaseObject != null && m_BaseObject.Unit != null) 
		{
            Vector3 Vec = Pos - m_BaseObject.Unit.transform.position;
            m_BaseObject.Unit.LookAt(Vec);
        }



		// Clears the old handlers before registering the start handler, so a callback from an
		// earlier stage cannot fire into this one.
		EventClear();
        if (m_BaseObject.Unit != null && m_BaseObject.Unit.m_AniContorl != null)
        {
            m_BaseObject.Unit.m_AniContorl.Play(m_StratAni[(int)m_Type], WrapMode.Once, true);
			m_BaseObject.Unit.m_AniContorl.SetAniEndEvent((uint)m_StratAni[(int)m_Type], StartLivingContentsAniEndEvent, null);
		}
	}
	
	/// <summary>
	/// Ignores events other than Complete; on completion it clears the handlers and moves to
	/// casting.
	/// </summary>
	void StartLivingContentsAniEndEvent(uint AniID, string AniName, EAniEventType AniEventType) 
	{
		if (AniEventType != EAniEventType.Complete)
			return;
		EventClear();
		CastingLivingContents();
	}

	/// <summary>
	/// Leaves any vehicle and loops the casting clip with no end handler, so the sequence waits for
	/// EndLivingContents.
	/// </summary>
	void CastingLivingContents()
	{
		if(m_BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_TYPE_CHARACTER ||
		   m_BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO)
		{
			CCharacter Character = ((CCharacter)m_BaseObject);
			if(Character!=null && Character.Vehicle.IsVehicle == true)
			{
				Character.Vehicle.VehicleEnd();
			}
		}

        m_BaseObject.Unit.m_AniContorl.Play(m_CastingAni[(int)m_Type], WrapMode.Loop, false);
	}


    /// <summary>
    /// EResult.None cancels immediately: it clears handlers, closes the hero's window, unsets the
    /// busy flag, clears the definition and bait, and removes the tool. Failure or Success instead
    /// stores the loop flag, the rewards and the result, then plays the end clip.
    /// </summary>
    public void EndLivingContents(EResult Result, bool bLoop = false, CMsgItemBoxDataMake ItemBoxData = null)
    {
		if (Result == EResult.None)
        {
			EventClear();
			if (m_BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO) 
			{
				UpdateUI(false, true);
			}

			// Switches to idle only when the unit is not moving, so movement animation is left
			// alone.
			if (m_BaseObject.Unit && !m_BaseObject.Unit.IsMove()) 
			{
				m_BaseObject.Unit.m_AniContorl.CrossFade(m_BaseObject.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
			}

			m_BaseObject.ObjectState.IsLivingContents = false;
			m_bLoop = false;
			m_Result = EResult.None;

			m_LivingContentDef = null;
			m_LivingContentsBait = null;
			SetEquipTool(false, 0);
			return;
        }



        
        // Stored for ResultLivingContents and its clip handler, which run after the end clip
        // finishes.
        m_bLoop = bLoop;
		m_ItemBoxData = ItemBoxData;

		m_Result = Result;


		if (m_BaseObject.Unit && m_BaseObject.Unit.m_AniContorl) 
		{
			if(m_BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_TYPE_CHARACTER ||
			   m_BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO)
			{
				CCharacter Character = ((CCharacter)m_BaseObject);
				if(Character!=null && Character.Vehicle.IsVehicle == true)
				{
					Character.Vehicle.VehicleEnd();
				}
			}
            m_BaseObject.Unit.m_AniContorl.Play(m_EndAni[(int)m_Type], WrapMode.Once, true);
			m_BaseObject.Unit.m_AniContorl.SetAniEndEvent((uint)m_EndAni[(int)m_Type], EndLivingContentsAniEndEvent, null);
		}

    }

	/// <summary>
	/// Reacts only to Complete and then moves to the result stage.
	/// </summary>
	void EndLivingContentsAniEndEvent(uint AniID, string AniName, EAniEventType AniEventType) 
	{
		if (AniEventType != EAniEventType.Complete)
			return;
		ResultLivingContents();
	}

	/// <summary>
	/// For a real result it turns the hero toward Vector3.back, plays the result clip and shows the
	/// hero's drops. If m_Result is None on entry, only the busy flag and the hero's window are
	/// reset.
	/// </summary>
	void ResultLivingContents()
	{
		if (m_Result != EResult.None) 
		{
			if (m_BaseObject.Unit != null) 
			{
				if(m_BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_TYPE_CHARACTER ||
				   m_BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO)
				{
					CCharacter Character = ((CCharacter)m_BaseObject);
					if(Character!=null && Character.Vehicle.IsVehicle == true)
					{
						Character.Vehicle.VehicleEnd();
					}
				}
                if (m_BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO)
                    m_BaseObject.Unit.LookAt(Vector3.back);

                // For example, Success (2) selects fishing_skill02, and its end event decides
                // whether to loop or finish.
                m_BaseObject.Unit.m_AniContorl.Play(m_ResultAni[(int)m_Result], WrapMode.Once, true);
				m_BaseObject.Unit.m_AniContorl.SetAniEndEvent((uint)m_ResultAni[(int)m_Result], ResultLivingContentsAniEndEvent, null);
			}
		
			if (m_BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO) 
			{
				ShowDropItem();
			}
		}
		// Only hides the tool; it is removed later with SetEquipTool(false).
		m_BaseObject.ToolSetActive(false, false);

		if (m_Result == EResult.None) 
		{
			m_BaseObject.ObjectState.IsLivingContents = false;
			if (m_BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO) 
			{
				UpdateUI(false, true);
			}
		}
		m_Result = EResult.None;
	}

	/// <summary>
	/// A non-Complete event aborts and resets everything. On Complete, a looping hero who still
	/// passes SetLivingSkilIItem sends a new request and returns early. That keeps m_Type, the
	/// definition, the bait and the equipped tool for the next start.
	/// </summary>
	void ResultLivingContentsAniEndEvent(uint AniID, string AniName, EAniEventType AniEventType) 
	{
		if (AniEventType != EAniEventType.Complete)
		{
			m_bLoop = false;
			m_BaseObject.ObjectState.IsLivingContents = false;			
			m_Type= EType.None;
			m_LivingContentDef = null;
			m_LivingContentsBait = null;
			EventClear();
			SetEquipTool(false, 0);
			return;
		}

		if (m_BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO && m_bLoop == true)
		{
			if (SetLivingSkilIItem(m_Type)) 
			{
				// Reuses the earlier bait only while its count is still above zero; after the last
				// one is used, 0 is sent.
				if(IsBait(m_LivingContentsBait))
				{				
					ReqStartLivingContents(m_Pos, m_LivingContentDef.Value.ItemId, (ushort)(m_LivingContentsBait.Value.Pos+1));
				}
				else
				{
					ReqStartLivingContents(m_Pos, m_LivingContentDef.Value.ItemId, 0);
				}
				m_bLoop = false;
				return;
			}
			if (m_BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_HERO) 
			{
				UpdateUI(false, true);
			}
		}
		// Normal finish: clears the session state, returns to idle and removes the tool.
		m_bLoop = false;
		m_BaseObject.ObjectState.IsLivingContents = false;
		m_Type = EType.None;
		
		m_LivingContentDef = null;
		m_LivingContentsBait = null;
		EventClear();
        if (m_BaseObject.Unit != null && m_BaseObject.Unit.m_AniContorl != null)
        {
            m_BaseObject.Unit.m_AniContorl.CrossFade(m_BaseObject.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
        }

		SetEquipTool(false, 0);
    }

    /// <summary>
    /// Removes all three stage handlers by delegate, and returns without doing anything when the
    /// unit or its controller is missing.
    /// </summary>
    void EventClear()
    {
		if (m_BaseObject.Unit == null)
			return;
		if (m_BaseObject.Unit.m_AniContorl == null)
			return;
        m_BaseObject.Unit.m_AniContorl.AniEndEventClaer(StartLivingContentsAniEndEvent);
        m_BaseObject.Unit.m_AniContorl.AniEndEventClaer(EndLivingContentsAniEndEvent);
        m_BaseObject.Unit.m_AniContorl.AniEndEventClaer(ResultLivingContentsAniEndEvent);
    }

	/// <summary>
	/// Posts one notice per reward entry that has a known definition. The final flag is true only
	/// for the last index: with 3 entries, only i == 2 passes true. Counts are cast to ushort.
	/// </summary>
	void ShowDropItem()
	{
		if(m_ItemBoxData!=null && m_ItemBoxData.Get()!=null && m_ItemBoxData.Get().Count>0)
		{
			for (int i=0; i<m_ItemBoxData.Get().Count; ++i) 
			{
				SMsgItemBoxData item = m_ItemBoxData.Get()[i];
				switch (item.Type) 
				{
				case EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_ITEM:
				{
					SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef(item.Id);
					if(ItemDef.HasValue)
						Global.NoticeMgr.AddMsgNotice_Item(ItemDef, (ushort)item.Count, (ushort)ENOTICE_TYPE.COLL_ITEM, i == m_ItemBoxData.Get().Count-1?true:false);
				}
				break;
				case EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_BOOTY:
					{
						SBootyDEF? BootyDef = IGlobal.DataMgr.GetBootyDef(item.Id);
						if(BootyDef.HasValue)
							Global.NoticeMgr.AddMsgNotice_BootyCollect(item.Id, (ushort)item.Count, i == m_ItemBoxData.Get().Count-1?true:false);
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Changes bait during a session using the same picker as SetLivingContents, or warns when no
	/// bait is owned. A selection only updates the stored bait and the window, without restarting
	/// the cooldown; cancelling changes nothing.
	/// </summary>
	public void SetBait()
	{
		if(IsBait() == false)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(1194));
			return;
		}

		List<SCharacterLivingContentsBait>  BaitDef = IGlobal.DataMgr.GetCharacterLivingContentsBaitList(m_LivingContentDef.Value.BaitListId);
		if(BaitDef == null)
			return;
		CItemSelectWindow ItemWindow = Global.WindowMgr.GetDynamicWindow<CItemSelectWindow>(EWINDOW_ID.eWINDOW_ID_ITEM_SELECT);
		if(ItemWindow == null)
			return;

		ItemWindow.InitData(IGlobal.DataMgr.GetInterFaceText(1190));
		for (int i=0; i<BaitDef.Count; ++i) 
		{
			SCharacterLivingContentsBait item = BaitDef[i];
			long Count = 0;
			switch ((EPROPERTY_TYPE)item.ItemType) 
			{
			case EPROPERTY_TYPE.ITEM:
				{
					SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef(item.ItemId);
					if (ItemDef.HasValue == false)
						continue;
					Count = Global.ItemMgr.GetItemCount_Inven(item.ItemId);
				}
				break;
			case EPROPERTY_TYPE.BOOTY:
				{
					SBootyDEF? BootyDef = IGlobal.DataMgr.GetBootyDef(item.ItemId);
					if(BootyDef.HasValue == false)
						continue;
					Count = Global.BootyMgr.GetBootyCount(item.ItemId);
				}
				break;
			}

			if(Count>0)
				ItemWindow.AddData(item.ItemType, item.ItemId, Count, item);
		}


		ItemWindow.SetCallBack((object SelectBait)=> 
		{
			if(SelectBait != null)
			{
				m_LivingContentsBait = (SCharacterLivingContentsBait)SelectBait;
				UpdateUI(true, false);
			}
		});
	}


	/// <summary>
	/// When active with a definition, this opens the window, optionally sets the cooldown and
	/// checks the tool; otherwise it destroys the window. The bait slot is refreshed in both cases.
	/// </summary>
	void UpdateUI(bool bActive, bool bCool = true) 
	{

		if (bActive == true && m_LivingContentDef.HasValue == true) 
		{
			CLivingContentsWindow Window = Global.WindowMgr.GetDynamicWindow<CLivingContentsWindow>(EWINDOW_ID.eWINDOW_ID_LIVING_CONTENTS);
			if(Window == null)
				return;
			if (Window.IsActive() == false) 
			{
				Window.SetActiveWindow(true);
     		}
			if(bCool == true)
			{
				// CastingTime is in milliseconds: 1500 becomes 1.5 seconds.
				Window.SetTime((float)m_LivingContentDef.Value.CastingTime * 0.001f);
			}
			Window.CheckTool();
		}
		else
		{
			Global.WindowMgr.DestroyDynamicWindow((EWINDOW_ID)EWINDOW_ID.eWINDOW_ID_LIVING_CONTENTS);
		}
		UpdateItem();
	}

	/// <summary>
	/// Shows the stored bait and its current count, or an empty slot when the count is zero or no
	/// bait is chosen. Nothing happens if the window is not active, and a bait with no definition
	/// leaves the slot unchanged.
	/// </summary>
	void UpdateItem()
	{
		CLivingContentsWindow Window = Global.WindowMgr.GetActiveWindow<CLivingContentsWindow>(EWINDOW_ID.eWINDOW_ID_LIVING_CONTENTS);
		if(Window == null)
			return;

		if(m_LivingContentsBait.HasValue)
		{
			switch ((EPROPERTY_TYPE)m_LivingContentsBait.Value.ItemType) 
			{
			case EPROPERTY_TYPE.ITEM:
				{
					SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef(m_LivingContentsBait.Value.ItemId);
					if(ItemDef.HasValue)
					{
						uint Count = Global.ItemMgr.GetItemCount_Inven(m_LivingContentsBait.Value.ItemId);
						if(Count>0)
							Window.SetItem(ItemDef, Count);
						else
							Window.SetItem(null, 0);
					}  
				}
				break;
			case EPROPERTY_TYPE.BOOTY:
				{
					SBootyDEF? BootyDef = IGlobal.DataMgr.GetBootyDef(m_LivingContentsBait.Value.ItemId);
					if(BootyDef.HasValue)
					{
						uint Count = (uint)Global.BootyMgr.GetBootyCount(m_LivingContentsBait.Value.ItemId);
						if(Count>0)
							Window.SetBooty(BootyDef, Count);
						else
							Window.SetBooty(null, 0);
					}
				}
				break;
			}
		}
		else
		{
			Window.SetItem(null, 0);
		}
	}
	#endregion
}
