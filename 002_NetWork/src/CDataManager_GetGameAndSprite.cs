/*
 * Serves lookups into game definition tables held in CDataManager dictionaries, plus chat word
 * filtering, sprite assignment through asset bundles, and the bulk load of all data tables. Key
 * lookups return null, or 0 for counts, when the key is absent; list and dictionary getters hand
 * back the stored collections themselves, so callers that edit them edit the tables. Sprite
 * setters resolve an atlas entry, check its type, then either request an asynchronous bundle load
 * or assign the atlas directly. LoadAsset zeroes a shared counter and starts 112 loads, each of
 * which reports to LoadAssetCallBackCompelte; the final one fires the completion handler and marks
 * the data loaded.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Byte = System.Byte;
using SByte = System.SByte;
using Int16 = System.Int16;
using UInt16 = System.UInt16;
using Int32 = System.Int32;
using UInt32 = System.UInt32;
using Int64 = System.Int64;
using UInt64 = System.UInt64;
using Single = System.Single;
using Double = System.Double;
using String = System.String;
using STime = System.UInt32;

public partial class CDataManager
{
	/// <summary>
	/// Scans the grade's list for the first entry whose Exp equals Exp exactly, so an Exp value
	/// between two entries yields null, as does an unknown grade.
	/// </summary>
	public SWingAbility? GetWingAbility(UInt16 Grade, UInt16 Exp)
	{
		if( m_WingAbilityList.ContainsKey(Grade) )
		{
			for( int i = 0; i < m_WingAbilityList[Grade].Count; ++i )
			{
				if( m_WingAbilityList[Grade][i].Exp == Exp )
				{
					return m_WingAbilityList[Grade][i];
				}
			}
		}

		return null;
	}
	
	public List<STerritoryDef> GetTerritoryList( UInt16 Id )
	{
		if( !m_TerritoryList.ContainsKey(Id) ) return null;
		return m_TerritoryList[Id];
	}

	/// <summary>
	/// Returns the first entry of the territory's list with a matching Grade, or null when the id
	/// is unknown or no grade matches.
	/// </summary>
	public STerritoryDef? GetTerritoryList(UInt16 Id, UInt16 Grade)
	{
		if (!m_TerritoryList.ContainsKey(Id)) return null;

		for ( int i = 0; i < m_TerritoryList[Id].Count; ++ i)
		{
			if (m_TerritoryList[Id][i].Grade == Grade)
			{
				return m_TerritoryList[Id][i];
			}
		}

		return null;
	}

	/// <summary>
	/// Counts the entries stored under one territory id; the overload without an argument counts
	/// territory ids instead.
	/// </summary>
	public int GetTerritoryMax(UInt16 Id)
	{
		if (!m_TerritoryList.ContainsKey(Id)) return 0; 

		return m_TerritoryList[Id].Count;
	}

	public int GetTerritoryMax()
	{
		return m_TerritoryList.Count;
	}

	public List<STerritoryMaterialList> GetTerritoryMaterialList( UInt16 Id )
	{
		if (!m_TerritoryMaterialLIst.ContainsKey(Id)) return null;
		return m_TerritoryMaterialLIst[Id];
	}

	public STerritoryRewardList? GetTerritoryRewardList(UInt16 Id)
	{
		if (!m_TerritoryRewardList.ContainsKey(Id)) return null;
		return m_TerritoryRewardList[Id];
	}

	/// <summary>
	/// Keyed by the exact slot count, so only counts that have their own table row resolve.
	/// </summary>
	public SInvenExpandDef? GetInvenExpandDef( UInt16 SlotCnt )
	{
		if (!m_InvenExpandDefList.ContainsKey(SlotCnt))
		{
			return null;
		}

		return m_InvenExpandDefList[SlotCnt];
	}

	public SCutSceneDef? GetCutSceneDef(UInt16 Id)
	{
		if (!m_CutSceneDef.ContainsKey(Id))
		{
			return null;
		}

		return m_CutSceneDef[Id];
	}

	//==========================================================
	// Attend
	public SAttendDef? GetAttendDef(UInt16 Id)
	{
		if (!m_AttendanceList.ContainsKey(Id))
		{
			return null;
		}

		return m_AttendanceList[Id];
	}

	/// <summary>
	/// The ref parameter is overwritten with the internal dictionary itself; whatever the caller
	/// passed in is discarded, not filled.
	/// </summary>
	public void GetAttendDef(ref Dictionary<UInt16, SAttendDef> AttendList)
	{
		AttendList = m_AttendanceList;
	}

	public List<SAttendReward> GetAttendRewardList(UInt16 Id)
	{
		if (!m_AttendRewardList.ContainsKey(Id))
		{
			return null;
		}

		return m_AttendRewardList[Id];
	}

	/// <summary>
	/// Attend is a zero-based index into the reward list: with 7 rewards, 0 to 6 resolve and 7
	/// returns null.
	/// </summary>
	public SAttendReward? GetAttendReward(UInt16 Id, UInt16 Attend)
	{
		if( !m_AttendRewardList.ContainsKey( Id ) ) 
		{
			return null;
		}

		if( m_AttendRewardList[ Id ].Count <= Attend )
		{
			return null;
		}

		return m_AttendRewardList[ Id ][ Attend ];
	}

	/// <summary>
	/// Gives the exclusive upper bound for the Attend index of GetAttendReward.
	/// </summary>
	public int GetAttendRewardMax(UInt16 Id)
	{
		if( !m_AttendRewardList.ContainsKey( Id ) ) 
		{
			return 0;
		}

		return m_AttendRewardList[ Id ].Count;
	}
	//==========================================================
	// Guide

	public SGuideDef? GetGuideDef(UInt16 Id)
	{
		if (!m_GuideDef.ContainsKey(Id))
		{
			return null;
		}

		return m_GuideDef[Id];
	}

	public Dictionary<UInt16, SGuideDef> GetGuideDef()
	{
		return m_GuideDef;
	}

	public int GetGuideMax()
	{
		return m_GuideDef.Count;
	}

	/// <summary>
	/// Takes the guide count as the id of the last guide, e.g. 20 guides looks up id 20, so ids are
	/// expected to run consecutively from 1. Returns that entry's Lev only when its Type is the
	/// close-level type; otherwise it logs an error and returns 0.
	/// </summary>
	public UInt16 GuideLimitLevelMAX
	{
		get
		{
			UInt16 iTopGuideID = (UInt16)GetGuideMax();

			SGuideDef? GuideTopData = GetGuideDef(iTopGuideID);

			if (GuideTopData.Value.Type != (byte)EGUIDE_TYPE.EGUIDE_TYPE_CLOSE_LEVEL)
			{
				Debug.LogError("Type != EGUIDE_TYPE.EGUIDE_TYPE_CLOSE_LEVEL)");
				return 0;
			}

			return GuideTopData.Value.Lev;
		}
	}

	public void GetGuideDef( ref Dictionary<UInt16, SGuideDef> GuideList)
	{
		GuideList = m_GuideDef;
	}

	/// <summary>
	/// Appends every guide to the caller's list in dictionary enumeration order without clearing it
	/// first; the list must be non-null.
	/// </summary>
	public void GetGuideDef( ref List<SGuideDef> GuideList)
	{
		foreach( KeyValuePair<ushort, SGuideDef> kvp in m_GuideDef)
		{
			GuideList.Add(kvp.Value);
		}
	}

	/// <summary>
	/// Matches on StartQuestId rather than the key and returns the first hit in enumeration order.
	/// </summary>
	public SGuideDef? GetNextGuideDef( UInt16 Id)
	{
		foreach (KeyValuePair<ushort, SGuideDef> kvp in m_GuideDef)
		{
			if (Id == kvp.Value.StartQuestId)
			{
				return kvp.Value;
			}
		}

		return null;
	}

	public List<SGuideObjList> GetGuideObjList( UInt16 Id)
	{
		if (!m_GuidObjList.ContainsKey(Id))
		{
			return null;
		}
		return m_GuidObjList[Id];
	}



	public SArenaEventDef? GetArenaEventDef(UInt16 Id)
	{
		if (!m_ArenaEventDef.ContainsKey(Id)) return null;
		return m_ArenaEventDef[Id];
	}


	public List<SArenaEventRankingReward> GetArenaEventRankingReward(UInt16 Id)
	{
		if (!m_ArenaEventRankingReward.ContainsKey(Id)) return null;
		return m_ArenaEventRankingReward[Id];
	}


	public Dictionary<UInt16, List<SCashShopDef>> GetCashShopDic()
	{
		return m_CashShopList;
	}

	public List<SCashShopDef> GetCashShopList(UInt16 Id)
	{
		if( !m_CashShopList.ContainsKey(Id) ) return null;

		return m_CashShopList[Id];
	}

	/// <summary>
	/// Searches every shop id's list and returns the first entry with this Category, so the result
	/// depends on dictionary enumeration order.
	/// </summary>
	public SCashShopDef? GetCashShopDefByCategory(UInt16 Category)
	{
		foreach (KeyValuePair<UInt16, List<SCashShopDef>> kvp in m_CashShopList)
		{
			for (int i = 0; i < kvp.Value.Count; ++i)
			{
				if (kvp.Value[i].Category == Category)
				{
					return kvp.Value[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Same Category match as above but restricted to one shop id's list.
	/// </summary>
	public SCashShopDef? GetCashShopDef( UInt16 Id, UInt16 Category)
	{
		if( m_CashShopList.ContainsKey(Id) )
		{
			for( int i = 0 ; i < m_CashShopList[Id].Count ; ++i )
			{
				if( m_CashShopList[Id][i].Category == Category )
				{
					return m_CashShopList[Id][i];
				}
			}
		}

		return null;
	}
	
	public Dictionary<UInt16, List<SCashShopCategoryEvent>> GetCashShopCategoryEventDic()
	{
		return m_CashShopCategoryEventList;
	}

	public List<SCashShopCategoryEvent> GetCashShopCategoryEvent(UInt16 iCategory)
	{
		if (!m_CashShopCategoryEventList.ContainsKey(iCategory)) return null;
		return m_CashShopCategoryEventList[iCategory];
	}

	/// <summary>
	/// Matches on CharacterEventId within the category's list.
	/// </summary>
	public SCashShopCategoryEvent? GetCashShopCategoryEvent(UInt16 iCategory, UInt16 EventId)
	{
		if( m_CashShopCategoryEventList.ContainsKey(iCategory))
		{
			for( int i = 0 ; i < m_CashShopCategoryEventList[iCategory].Count ; ++i )
			{
				if(m_CashShopCategoryEventList[iCategory][i].CharacterEventId == EventId)
				{
					return m_CashShopCategoryEventList[iCategory][i];
				}
			}
		}
		return null;
	}

	public SCashProduct? GetCashProduct( UInt16 Id )
	{
		if (!m_CashProduct.ContainsKey(Id)) return null;
		return m_CashProduct[Id];
	}

	public List<SCashProductitemList> GetCashProductItemList(UInt16 ProductId)
	{
		if (!m_CashProducItemList.ContainsKey(ProductId)) return null;
		return m_CashProducItemList[ProductId];
	}

	public SCashPurchaseLogName? GetCashPurchaslogName(UInt16 ProductId)
	{
		if (!m_CashPurchasLogNameList.ContainsKey(ProductId)) return null;
		return m_CashPurchasLogNameList[ProductId];
	}
	
	public Dictionary<UInt16 , SCashPurchaseLogName> GetCashPurchaselogNameDic()
	{
		return m_CashPurchasLogNameList;
	}

	public SContentsLimitDef? GetContentsLimitDef(Byte Type)
	{
		if (!m_ContentsLimitDef.ContainsKey(Type)) return null;
		return m_ContentsLimitDef[Type];
	}

	public List<SFilterwordDef> GetFilterwordDef(Byte Type)
	{
		if (!m_FilterwordDef.ContainsKey(Type)) return null;
		return m_FilterwordDef[Type];
	}

	/// <summary>
	/// Uses the shared m_FilterSB builder, so each call overwrites the previous text. Applies the
	/// type 0 list first, then the list for Type, as literal case-sensitive replacements; each
	/// replacement sees the output of earlier ones, so list order matters.
	/// </summary>
	public String ChangeFilterword(String szMsg, Byte Type = 0)
	{
		// The builder is shared between calls, so it is emptied before the new message goes in.
		m_FilterSB.Clear();
		m_FilterSB.Append(szMsg);

		if (m_FilterwordDef.ContainsKey(0))
		{
			List<SFilterwordDef> FilterwordList = m_FilterwordDef[0];

			for (int i = 0; i < FilterwordList.Count; ++i)
			{
				// StringBuilder.Replace returns the same instance, so this assignment keeps the
				// one shared builder.
				m_FilterSB = m_FilterSB.Replace(FilterwordList[i].Filterword, FilterwordList[i].Changeword);
			}
		}

		// Skipping Type 0 here keeps the common list from being applied twice.
		if (Type != 0 && m_FilterwordDef.ContainsKey(Type))
		{
			List<SFilterwordDef> FilterwordList = m_FilterwordDef[Type];

			for (int i = 0; i < FilterwordList.Count; ++i)
			{
				m_FilterSB = m_FilterSB.Replace(FilterwordList[i].Filterword, FilterwordList[i].Changeword);
			}
		}

		return m_FilterSB.ToString();
	}

	//==========================================================
	// 비속어 체크
	public bool IsFilter(String szCheckMsg)
	{
		// Returns true when no listed word is found, false on the first hit; null or empty text
		// returns true. Only lists 0 and 1 are checked, and each Filterword is used as a
		// case-insensitive regular expression pattern.
		if (!string.IsNullOrEmpty(szCheckMsg))
		{
			// 화이트 체크
			if (m_FilterwordDef.ContainsKey((byte)0))
			{
				List<SFilterwordDef> FilterList = m_FilterwordDef[(byte)0];

				for (int i = 0; i < FilterList.Count; ++i)
				{
					// A hit is detected only by the replacement changing the text; the replaced
					// string itself is discarded.
					if ( szCheckMsg != Regex.Replace(szCheckMsg, FilterList[i].Filterword, FilterList[i].Changeword, RegexOptions.IgnoreCase))
					{
						//해당 비속어 존재.
						return false;
					}
				}
			}

			// List 1 is checked the same way, after list 0 passes.
			if (m_FilterwordDef.ContainsKey((byte)1))
			{
				List<SFilterwordDef> FilterList = m_FilterwordDef[(byte)1];

				for (int i = 0; i < FilterList.Count; ++i)
				{
					if ( szCheckMsg != Regex.Replace(szCheckMsg, FilterList[i].Filterword, FilterList[i].Changeword, RegexOptions.IgnoreCase))
					{
						//해당 비속어 존재.
						return false;
					}
				}
			}
		}

		return true;
	}


	//==========================================================
	// CharacterEvent
	public SCharacterEvent? GetCharacterEvent(UInt16 Id)
	{
		if( !m_CharacterEventList.ContainsKey(Id) ) return null;
		return m_CharacterEventList[Id];
	}

	/// <summary>
	/// Clears a given list, then collects rewards from every event whose Attrib equals iAttrib
	/// exactly. A list is created only on the first match, so a null argument stays null when
	/// nothing matches.
	/// </summary>
	public void GetCharacterEventRewardListByAttrib(UInt32 iAttrib, ref List<SCharacterEventReward> RewardList)
	{
		if (RewardList != null)
			RewardList.Clear();

		foreach (KeyValuePair<UInt16, List<SCharacterEventReward>> kvp in m_CharacterEventRewardList)
		{
			for (int i = 0; i < kvp.Value.Count; ++i)
			{
				if (kvp.Value[i].Attrib == iAttrib)
				{
					if (RewardList == null)
					{
						RewardList = new List<SCharacterEventReward>();
					}
					
					RewardList.Add(kvp.Value[i]);
				}
			}
		}
	}

	public SCharacterExpPrice? GetCharacterExpPrice(UInt16 Id)
	{
		if (!m_CharacterExpPriceList.ContainsKey(Id)) return null;
		return m_CharacterExpPriceList[Id];
	}

	public Dictionary<UInt16, SCharacterExpPrice> GetCharacterExpPrice()
	{
		return m_CharacterExpPriceList;
	}

	public SCountryDef? GetCountryDef(Byte Id)
	{
		if (!m_CountryList.ContainsKey(Id)) return null;
		return m_CountryList[Id];
	}

	public Dictionary<Byte, SCountryDef> GetCountryDef()
	{
		return m_CountryList;
	}

	public SVehicleDef? GetVehicleLDef(UInt16 Id)
	{
		if (!m_VehicleList.ContainsKey(Id)) return null;
		return m_VehicleList[Id];
	}

	public Dictionary<UInt16, List<SPurchasingGuidance>> GetPurchasingGuidanceDic()
	{
		return m_PurchasingGuidanceList;
	}

	public List<SPurchasingGuidance> GetPurchasingGuidance(UInt16 id)
	{
		if (!m_PurchasingGuidanceList.ContainsKey(id)) return null;
		return m_PurchasingGuidanceList[id];
	}
	
	/// <summary>
	/// Returns true once the load is requested, not when the sprite is assigned, which happens
	/// later in the callback. Returns false for a null widget, a missing atlas entry, or a type
	/// other than NGUI sprite2D. The bundle name is SpriteName plus ".unity3d".
	/// </summary>
	public bool SetAtlasSprite2D(UInt32 Id, UI2DSprite sprite2D, bool textureMark = true)
	{
		if (sprite2D == null)
		{
			Debug.LogWarning("sprite==null");
			return false;
		}
	
		SAtlasFileList? AtlasFileList = IGlobal.DataMgr.GetAtlasFileList(Id);
		if (AtlasFileList == null) return false;

		SAtlasFileList AtlasFile = AtlasFileList.Value;
		if (AtlasFile.Type != (byte)EATLAS_TYPE.EATLAS_TYPE_NGUI_SPRITE2D)
		{
			return false;
		}
		string sResourceName = AtlasFileList.Value.SpriteName + ".unity3d";
		if (textureMark == true)
			IGlobal.AssetBundleMgr.AddTextureMark(Id);

		IGlobal.AssetBundleMgr.LoadCacheType(sResourceName, typeof(Sprite), (UnityEngine.Object obj) =>
		{
			// The widget can be destroyed before the load finishes; Unity's overloaded null check
			// skips destroyed objects, and a non-Sprite result becomes null through the as cast.
			if (sprite2D != null && obj != null )
			{
				sprite2D.sprite2D = obj as Sprite;
			}
		} );

		return true;
	}

	/// <summary>
	/// Always marks the texture, and passes a null sprite to the callback when the load delivers no
	/// object, so the caller still hears back for that id.
	/// </summary>
	public bool SetAtlasSprite2D(UInt32 Id, Action<UInt32,Sprite> CallBack)
	{
		if (CallBack == null)
		{
			Debug.LogWarning("sprite==null");
			return false;
		}

		SAtlasFileList? AtlasFileList = IGlobal.DataMgr.GetAtlasFileList(Id);
		if (AtlasFileList == null) return false;

		SAtlasFileList AtlasFile = AtlasFileList.Value;
		if (AtlasFile.Type != (byte)EATLAS_TYPE.EATLAS_TYPE_NGUI_SPRITE2D)
		{
			return false;
		}
		string sResourceName = AtlasFileList.Value.SpriteName + ".unity3d";
		IGlobal.AssetBundleMgr.AddTextureMark(Id);

		IGlobal.AssetBundleMgr.LoadCacheType(sResourceName, typeof(Sprite), (UnityEngine.Object obj) =>
		{
			if (obj != null)
			{
				CallBack(Id, obj as Sprite);
			}
			else
			{
				CallBack(Id, null);
			}
		});

		return true;
	}

	/// <summary>
	/// Synchronous variant for the NGUI atlas type: the atlas prefab and sprite name are set before
	/// returning.
	/// </summary>
	public bool SetAtlasSprite(UInt32 Id, UISprite sprite)
	{
		if (sprite == null)
		{
			Debug.LogWarning("sprite==null");
			return false;
		}

		SAtlasFileList? AtlasFileList = IGlobal.DataMgr.GetAtlasFileList(Id);
		if (AtlasFileList == null) return false;

		SAtlasFileList AtlasFile = AtlasFileList.Value;
		if (AtlasFile.Type != (byte)EATLAS_TYPE.EATLAS_TYPE_NGUI)
		{
			return false;
		}

		sprite.atlas = IGlobal.ResMgr.LoadUIAtlas(AtlasFileList.Value.AtlasPrefab);
		sprite.spriteName = AtlasFileList.Value.SpriteName;

		return true;
	}

	/// <summary>
	/// False when the point type has no definition or its IconId is 0; otherwise the icon is loaded
	/// with texture marking on.
	/// </summary>
	public bool SetPointSprite2D(EPOINT_TYPE Type, UI2DSprite Sprite)
	{
		SPointDEF? PointDef = IGlobal.DataMgr.GetPointDef(Type);
		if (PointDef != null)
		{
			if (PointDef.Value.IconId != 0)
			{
				return SetAtlasSprite2D(PointDef.Value.IconId, Sprite);
			}
		}
		return false;
	}

	/// <summary>
	/// Uses a fixed atlas id rather than a table lookup.
	/// </summary>
	public bool SetExpSprite2D(UI2DSprite Sprite)
	{
		return SetAtlasSprite2D(30, Sprite);
	}

	public bool SetPvpSprite2D(UI2DSprite Sprite)
	{
		return SetAtlasSprite2D(28, Sprite);
	}

	/// <summary>
	/// Only regendata is supported; it counts as loaded when its dictionary has entries, so a table
	/// that loaded zero rows reports false. Other names log an error and return false.
	/// </summary>
	public bool IsLoadingDynamicAsset(EDATA_IN_ASSET_NAME inAssetName)
	{
        switch (inAssetName)
        {
            case EDATA_IN_ASSET_NAME.regendata:
				{
					if (m_RegenDataList.dic.Count == 0)
					{
						return false;
					}

					return true;
				}
            default:
				break;
        }
        Debug.LogError("Out of Range inassetName");
		return false;
	}

	/// <summary>
	/// Only regendata can be cleared; any other name logs an error and changes nothing.
	/// </summary>
	public void ClearDyanmicAsset(EDATA_IN_ASSET_NAME inAssetName)
	{
		switch(inAssetName)
		{
			case EDATA_IN_ASSET_NAME.regendata:
				m_RegenDataList.dic.Clear();
				return;
			default:
				break;
		}

		
		Debug.LogError("Out of Range");
	}
	/// <summary>
	/// Runs once per finished load. 112 equals the 107 data binaries plus 5 common binaries started
	/// in LoadAsset, so both counts must change together. The final call fires Complete, drops the
	/// reference, sets m_bIsLoad, then unloads both bundle sets.
	/// </summary>
	void LoadAssetCallBackCompelte()
	{
		
		if (++IGlobal.LoadCounter.CurLoadCnt >= 112)
		{
			IGlobal.LoadCounter.Complete();
			IGlobal.LoadCounter.Complete = null;
			m_bIsLoad = true;
			IGlobal.AssetBundleMgr.UnloadBundleSet(GlobalValue.g_CommonDataBundleName, true);
			IGlobal.AssetBundleMgr.UnloadBundleSet(GlobalValue.DataBundleName, true);
		}
	}

	/// <summary>
	/// A repeat call first wipes every table through Clear and logs a warning. Counter and handler
	/// are set before any load starts, so callbacks that fire during the loops see a zeroed count
	/// and the right handler.
	/// </summary>
	public void LoadAsset(System.Action Complete)
	{
		if(m_bIsLoad)
		{
			Clear();

			m_bIsLoad = false;

			Debug.LogWarning("Check System");
		}
			

		IGlobal.LoadCounter.CurLoadCnt = 0;
		IGlobal.LoadCounter.Progress = null;
		IGlobal.LoadCounter.Complete = Complete;

		//Data binary;
		for (int i = 0; i < 107; ++i)
		{
			// Casts 0 to 106 to EDATA_IN_ASSET_NAME, so those enum values must be contiguous from
			// 0.
			LoadAssetDataBinary((EDATA_IN_ASSET_NAME)i, LoadAssetCallBackCompelte);
		}

		//CommonDataBinary;
		for (int i = 0; i < 5; ++i )
		{
			// Casts 0 to 4 to EDATA_IN_COMMON_ASSET_NAME; these five loads complete the 112 the
			// callback waits for.
			LoadAssetCommonData((EDATA_IN_COMMON_ASSET_NAME)i, LoadAssetCallBackCompelte);
		}
	}
}
