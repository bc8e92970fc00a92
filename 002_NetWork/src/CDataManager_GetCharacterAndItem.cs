/*
 * Loads a per-language patch text table and an animation table from tab-separated text, and offers
 * lookups over the definition tables this class keeps in dictionaries: characters, NPCs, fields,
 * dungeons, skills, files and items. Most single-entry lookups check the key with ContainsKey
 * first and return null, as an empty nullable struct or a null list, when it is absent. Indexed
 * variants treat a position in a per-Id list as a step, level, grade or slot, and return null once
 * the index passes the end. Whole-table getters return the live dictionary, so changes made by
 * callers affect every other reader. ClearPatchTextList sets the patch table to null, so
 * LoadPatchTextList must run again before that table is read.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

using Util;

public partial class CDataManager
{
	// Load Exception Language File
	public void LoadPatchTextList(ELANGUAGE_TYPE Type)
	{
		// The resource path depends on the language; any language without a case logs a warning
		// and falls back to the English file, so some text still loads.
		string FileName = null;

		switch (Type)
		{
		case ELANGUAGE_TYPE.kor: FileName = "Data/patchtextlist_kor"; break;
		case ELANGUAGE_TYPE.jpn: FileName = "Data/patchtextlist_jpn"; break;
		case ELANGUAGE_TYPE.eng: FileName = "Data/patchtextlist_eng"; break;
		case ELANGUAGE_TYPE.deu: FileName = "Data/patchtextlist_deu"; break;
		case ELANGUAGE_TYPE.fra: FileName = "Data/patchtextlist_fra"; break;
		case ELANGUAGE_TYPE.chn: FileName = "Data/patchtextlist_chn"; break;
		
		//태국 인도네시아 어 베트남어
		case ELANGUAGE_TYPE.idn: FileName = "Data/patchtextlist_idn"; break;
		case ELANGUAGE_TYPE.tha: FileName = "Data/patchtextlist_tha"; break;
		case ELANGUAGE_TYPE.vnm: FileName = "Data/patchtextlist_vnm"; break;

		default: Debug.LogWarning("LoadPatchTextList - Not supported."); FileName = "Data/patchtextlist_eng"; break;
		}

		// The dictionary is reused and cleared before the asset is read, so loading another
		// language replaces the earlier entries instead of merging with them. If the file is then
		// missing, the table is left empty rather than stale.
		if (m_PatchTextList == null) m_PatchTextList = new Dictionary<uint, SText>();
		else m_PatchTextList.Clear();

		// Resources.Load takes a path without extension relative to a Resources folder; the "as"
		// cast gives null if the asset is missing or is not a TextAsset.
		TextAsset _TextAsset = Resources.Load(FileName) as TextAsset;
		if (_TextAsset == null) { Debug.LogWarning("LoadPatchTextList File is Not"); return; }

		using (MemoryStream memoryText = new MemoryStream(_TextAsset.bytes))
		using (StreamReader textReader = new StreamReader(memoryText))
		{
			// Columns are tab-separated and each row's values are read by their header name ("Id",
			// "Text") through the parser's typed accessors.
			CTxtParser Parser = new CTxtParser( textReader, '\t' );

			for(int i = 0; i < Parser.Count; i++ )
			{
				SText _Text = new SText();

				_Text.Id = Parser[i].ToUI32("Id"); 
				_Text.Text = Parser[i].ToS("Text"); 

				// Dictionary.Add throws on a duplicate Id, which stops the load there; rows added
				// before it stay in the table.
				m_PatchTextList.Add(_Text.Id, _Text);
			}
		}
	}

	// Clear Exception Language File
	public void ClearPatchTextList()
	{
		// Sets the field to null after clearing, so the next LoadPatchTextList allocates a new
		// dictionary, and any reader of m_PatchTextList must handle null until then.
		if (m_PatchTextList != null)
			m_PatchTextList.Clear();

		m_PatchTextList = null;
	}
	
	/// <summary>
	/// The reader belongs to the caller and is not disposed here. Rows are added to m_AnimationList
	/// without clearing it first, so loading the same Ids twice throws on the duplicate key. The
	/// ushort Id is widened to a uint key.
	/// </summary>
	public void LoadAnimationDef(StreamReader Reader)
	{
		var Parser = new CTxtParser(Reader, '\t');

		for (int i = 0; i < Parser.Count; i++)
		{
			SAnimationDEF _AnimationDef = new SAnimationDEF();

			_AnimationDef.Id = Parser[i].ToUI16("Id"); 
			_AnimationDef.AniName = Parser[i].ToS("AniName");
			_AnimationDef.EndEvent = Parser[i].ToByte("EndEvent");
			_AnimationDef.ReturnEventTime = (float)Parser[i].ToF("ReturnEventTime");

			m_AnimationList.Add((uint)_AnimationDef.Id, _AnimationDef);
		}
	}

	/// <summary>
	/// Two-level lookup, first by Race and then by Class inside that race's dictionary; a miss at
	/// either level gives null.
	/// </summary>
	public SCharacterDEF? GetCharacterDef(ushort Race, ushort Class)
	{
		if( ! m_CharacterDef.ContainsKey(Race) )
			return null;

		var ClassDic = m_CharacterDef[Race];
		if( ClassDic.ContainsKey(Class) )
			return ClassDic[Class];
		
		return null;
	}

	/// <summary>
	/// Overload chosen by argument count: this one takes only Class and returns the stored list
	/// itself, not a copy.
	/// </summary>
	public List<SCharacterDefault> GetCharacterDef(ushort Class)
	{
		if( ! m_CharacterDefault.ContainsKey(Class) )
			return null;
		
		return m_CharacterDefault[Class];
	}

	/// <summary>
	/// Scans the class's default entries for the first one that is a skill-slot entry at position 0
	/// and returns its Id. Returns 0 when the class is unknown or no entry matches, so a result of
	/// 0 reads as "no default skill".
	/// </summary>
	public ushort GetCharacterDefaultSkillId(ushort Class)
	{
		if( ! m_CharacterDefault.ContainsKey(Class) )
			return 0;
		
		for (int i = 0; i < m_CharacterDefault[Class].Count; ++i)
		{
			if (m_CharacterDefault[Class][i].Type == (byte)ECHARACTER_ACTIONSLOT_CLASSIFICATION.ECHARACTER_ACTIONSLOT_CLASSIFICATION_SKILL)
			{
				if (m_CharacterDefault[Class][i].Pos == 0) // constant value
				{
					return m_CharacterDefault[Class][i].Id;
				}
			}
		}

		return 0;
	}

	public SCharacterLivingContents? GetCharacterLivingContents(ushort ItemId)
	{
		if( ! m_CharacterLivingContents.ContainsKey(ItemId) )
			return null;
		
		return m_CharacterLivingContents[ItemId];
	}

	public List<SCharacterLivingContentsBait> GetCharacterLivingContentsBaitList(ushort ListId)
	{
		if( ! m_CharacterLivingContentsBaitList.ContainsKey(ListId) )
			return null;
		
		return m_CharacterLivingContentsBaitList[ListId];
	}

	/// <summary>
	/// Returns the live dictionary; adding or removing entries through it changes what
	/// GetMonsterDef(Id) sees.
	/// </summary>
	public Dictionary<ushort, SMonsterDEF> GetMonsterDef()
	{
		return m_MonsterDef;
	}

	public SMonsterDEF? GetMonsterDef(ushort Id)
	{
		if( ! m_MonsterDef.ContainsKey(Id) )
			return null;
		
		return m_MonsterDef[Id];
	}

	public Dictionary<ushort, SNpcDEF> GetNpcDef()
	{
		return m_NpcDef;
	}

	public SNpcDEF? GetNpcDef(ushort Id)
	{
		if( ! m_NpcDef.ContainsKey(Id) )
			return null;

		return m_NpcDef[Id];
	}

	public Dictionary<ushort, List<SNpcFunc>> GetNpcFuncList()
	{
		return m_NpcFuncList;
	}

    public List<SNpcFunc> GetNpcFuncList(ushort Id)
	{
		if (!m_NpcFuncList.ContainsKey(Id))
			return null;

		return m_NpcFuncList[Id];
	}

    /// <summary>
    /// Matches on any shared bit between iAttrib and the entry's Attrib, plus an exact FuncId. For
    /// example, iAttrib 0x5 matches an entry with Attrib 0x4 (0x5 &amp; 0x4 = 0x4) but not one with
    /// 0x2. Returns the first match in dictionary enumeration order, or 0 if none match.
    /// </summary>
    public ushort GetNpcFuncByType(ushort iFuncType, uint iAttrib)
    {
        foreach(List<SNpcFunc> Vs in m_NpcFuncList.Values)
            for(int i = 0; i < Vs.Count; ++i)
                if ((iAttrib & Vs[i].Attrib) != 0 && Vs[i].FuncId == iFuncType) return Vs[i].Id;
        return 0;
    }

	public Dictionary<ushort, SNpcFriendship> GetNpcFriendship()
	{
		return m_NpcFriendshipList;
	}

	public SNpcFriendship? GetNpcFriendship(ushort Id)
	{
		if (!m_NpcFriendshipList.ContainsKey(Id))
			return null;

		return m_NpcFriendshipList[Id];
	}

	public Dictionary<ushort, SNpcFriendshipInfo> GetNpcFriendshipInfo()
	{
		return m_NpcFriendshipInfoList;
	}

	public SNpcFriendshipInfo? GetNpcFriendshipInfo(ushort Id)
	{
		if (!m_NpcFriendshipInfoList.ContainsKey(Id))
			return null;

		return m_NpcFriendshipInfoList[Id];
	}

	public Dictionary<ushort, List<SNpcFriendshipGift>> GetNpcFriendshipGiftList()
	{
		return m_NpcFriendshipGiftList;
	}

	public List<SNpcFriendshipGift> GetNpcFriendshipGiftList(ushort Id)
	{
		if (!m_NpcFriendshipGiftList.ContainsKey(Id))
			return null;

		return m_NpcFriendshipGiftList[Id];
	}

	public Dictionary<ushort, List<SNpcFriendshipGiftAmount>> GetNpcFriendshipGiftAmountList()
	{
		return m_NpcFriendshipGiftAmountList;
	}

	public List<SNpcFriendshipGiftAmount> GetNpcFriendshipGiftAmountList(ushort Id)
	{
		if (!m_NpcFriendshipGiftAmountList.ContainsKey(Id))
			return null;

		return m_NpcFriendshipGiftAmountList[Id];
	}

	public Dictionary<ushort, List<SNpcFriendshipReward>> GetNpcFriendshipRewardList()
	{
		return m_NpcFriendshipRewardList;
	}

	public List<SNpcFriendshipReward> GetNpcFriendshipRewardList(ushort Id)
	{
		if (!m_NpcFriendshipRewardList.ContainsKey(Id))
			return null;

		return m_NpcFriendshipRewardList[Id];
	}

	public Dictionary<ushort, List<SNpcPortal>> GetNpcPortal()
	{
		return m_NpcPortal;
	}

	public List<SNpcPortal> GetNpcPortal(ushort Id)
	{
		if (!m_NpcPortal.ContainsKey(Id))
			return null;

		return m_NpcPortal[Id];
	}

	/// <summary>
	/// Keyed by race enum, then by level; null if either is missing.
	/// </summary>
	public SCharacterLevDEF? GetCharacterLevDEF(ECHARACTER_RACE Race, ushort Level)
	{
		if (!m_CharacterLevDef.ContainsKey(Race))
			return null;

		if (!m_CharacterLevDef[Race].ContainsKey(Level))
			return null;

		return m_CharacterLevDef[Race][Level];
	}

	/// <summary>
	/// Returns the same SCharacterLevDEF type as the race lookup, but from a separate table keyed
	/// by class and then level.
	/// </summary>
	public SCharacterLevDEF? GetCharacterClassLevDEF(ECHARACTER_CLASS Class, ushort Level)
	{
		if (!m_CharacterClassLevDef.ContainsKey(Class))
			return null;

		if (!m_CharacterClassLevDef[Class].ContainsKey(Level))
			return null;

		return m_CharacterClassLevDef[Class][Level];
	}

	public SFieldDEF? GetFieldDef(ushort Id)
	{
		if (!m_FieldDef.ContainsKey(Id))
			return null;

		return m_FieldDef[Id];
	}

	/// <summary>
	/// Linear scan comparing each field's Type with the enum cast to ushort. Returns null rather
	/// than an empty list when nothing matches, because the list is only created on the first hit.
	/// </summary>
	public List<SFieldDEF> GetFieldDef(EFIELD_TYPE Type)
	{
		List<SFieldDEF> FieldDef = null;

		Dictionary<ushort, SFieldDEF>.Enumerator Enu = m_FieldDef.GetEnumerator();
		while (Enu.MoveNext())
		{
			SFieldDEF Field = Enu.Current.Value;
			if (Field.Type == (ushort)Type)
			{
				if (FieldDef == null)
					FieldDef = new List<SFieldDEF>();

				FieldDef.Add(Field);
			}
		}

		return FieldDef;
	}

	public Dictionary<ushort, List<SFieldModelDef>> GetFieldModelDef()
	{
		return m_FieldModelDef;
	}

	public List<SFieldModelDef> GetFieldModelDef(ushort FieldId)
	{
		if (!m_FieldModelDef.ContainsKey(FieldId))
			return null;

		return m_FieldModelDef[FieldId];
	}

	public List<SFieldPortalDEF> GetFieldPortalDef(ushort SourceFieldId)
	{
		if (!m_FieldPortalDef.ContainsKey(SourceFieldId))
			return null;

		return m_FieldPortalDef[SourceFieldId];
	}

	public Dictionary<ushort, List<SFieldPortalDEF>> GetFieldPortalDef()
	{
		return m_FieldPortalDef;
	}

	public SIndunDEF? GetIndunDef(ushort Id)
	{
		if (!m_IndunDef.ContainsKey(Id))
			return null;

		return m_IndunDef[Id];
	}

	public Dictionary<ushort, SIndunDEF> GetIndunDef()
	{
		return m_IndunDef;
	}

	/// <summary>
	/// Appends matching dungeons to the caller's list and creates it if null; it never clears it,
	/// so repeated calls accumulate entries. An early return leaves IndunList exactly as passed in,
	/// possibly still null.
	/// </summary>
	public void GetIndunDef(ushort iType, ref List<SIndunDEF> IndunList)
	{
		if ( 0 >= m_IndunDef.Count )
			return;

		if (m_IndunDef == null)
			return;

		if (IndunList == null)
			IndunList = new List<SIndunDEF>();

		Dictionary<ushort, SIndunDEF>.Enumerator Enu = m_IndunDef.GetEnumerator();
		while (Enu.MoveNext())
		{
			if( iType == Enu.Current.Value.Type )
				IndunList.Add (Enu.Current.Value);
		}
	}

	public List<SIndunReward> GetIndunRewardList(ushort Id)
	{
		if (!m_IndunRewardList.ContainsKey(Id))
			return null;

		return m_IndunRewardList[Id];
	}

	public List<SIndunRewardPrice> GetIndunRewardPriceList(ushort Id)
	{
		if (!m_IndunRewardPriceList.ContainsKey(Id))
			return null;
		return m_IndunRewardPriceList[Id];
	}
	public List<SIndunClearCountReward> GetIndunClearCountRewardList(ushort Id)
	{
		if (!m_IndunClearCountRewardList.ContainsKey(Id))
			return null;
		
		return m_IndunClearCountRewardList[Id];
	}
	
	public List<SIndunLevReward> GetIndunLevRewardList(ushort Id)
	{
		if (!m_IndunLevRewardList.ContainsKey(Id))
			return null;
		
		return m_IndunLevRewardList[Id];
	}

	public Dictionary<ushort, List<SIndunClearReward>> GetIndunClearReward()
	{
		return m_IndunClearReward;
	}

	public List<SIndunClearReward> GetIndunClearReward(ushort Id)
	{
		if (!m_IndunClearReward.ContainsKey(Id))
			return null;
		
		return m_IndunClearReward[Id];
	}

	public Dictionary<ushort, List<SIndunLevClearReward>> GetIndunLevClearReward()
	{
		return m_IndunLevClearReward;
	}

	public List<SIndunLevClearReward> GetIndunLevClearReward(ushort Id)
	{
		if (!m_IndunLevClearReward.ContainsKey(Id))
			return null;
		
		return m_IndunLevClearReward[Id];
	}

	public List<SIndunRegen> GetIndunRegenList(ushort Id)
	{
		if (!m_IndunRegenList.ContainsKey(Id))
			return null;

		return m_IndunRegenList[Id];
	}

	/// <summary>
	/// Step is a zero-based index into the dungeon's regen list: with three entries, Step 2 returns
	/// the third and Step 3 returns null. This holds only if the list is stored in step order.
	/// </summary>
	public SIndunRegen? GetIndunRegen(ushort Id, ushort Step)
	{
		if (!m_IndunRegenList.ContainsKey(Id))
			return null;

		List<SIndunRegen> RegenList = m_IndunRegenList[Id];
		if (Step < RegenList.Count)
			return RegenList[Step];

		return null;
	}


	public SIndunMissionDef? GetIndunMission(ushort Id)
	{
		if (!m_IndunMission.ContainsKey(Id))
			return null;

		return m_IndunMission[Id];
	}

	public SSkillDEF? GetSkillDef(ushort Id)
	{
		if (!m_SkillDef.ContainsKey(Id))
			return null;

		return m_SkillDef[Id];
	}

	public List<SSkillDEF?> GetGroupSkillDefList(ushort GroupId)
	{
		if (!m_GroupSkillDefList.ContainsKey(GroupId))
			return null;

		return m_GroupSkillDefList[GroupId];
	}

	/// <summary>
	/// Ascending comparer on GroupStep, for example steps 2 and 5 give -1. Calling .Value on a null
	/// argument throws InvalidOperationException, so both definitions must be present.
	/// </summary>
	public int CompareSkillDefGroup(SSkillDEF? Def1, SSkillDEF? Def2)
	{
		ushort GroupStep1 = Def1.Value.GroupStep;
		ushort GroupStep2 = Def2.Value.GroupStep;
		if (GroupStep1 > GroupStep2)
			return 1;
		else if (GroupStep1 == GroupStep2)
			return 0;
		else
			return -1;
	}

	public SSkillLearn? GetSkillLearn(ushort Id)
	{
		if (!m_SkillLearn.ContainsKey(Id))
			return null;

		return m_SkillLearn[Id];
	}

	/// <summary>
	/// Linear scan matching on the SkillId column rather than the learn table's own key; returns
	/// the first match in enumeration order, or null.
	/// </summary>
	public SSkillLearn? GetSkillLearnBySkillId(ushort Id)
	{
		Dictionary<ushort, SSkillLearn>.Enumerator Enu = m_SkillLearn.GetEnumerator();
		while (Enu.MoveNext())
		{
			var Learn = new SSkillLearn?(Enu.Current.Value);
			if(Learn.HasValue)
				if(Learn.Value.SkillId == Id)
					return Learn;
		}

		return null;
	}

	/// <summary>
	/// Class 0 gives a null list. Otherwise the method collects the distinct GroupIds of every
	/// skill that the class can learn, skipping learn rows whose skill definition is missing, then
	/// sorts them ascending. For example, groups 7, 3, 7 give [3, 7].
	/// </summary>
	public void FindSkillLearnGroupOfClass(ushort Class, out List<ushort> list)
	{
		if (Class == 0)
		{
			list = null;
			return;
		}

		list = new List<ushort>();
		Dictionary<ushort, SSkillLearn>.Enumerator Enu = m_SkillLearn.GetEnumerator();
		while (Enu.MoveNext())
		{
			var Learn = new SSkillLearn?(Enu.Current.Value);
			if(Learn.HasValue)
				if(Learn.Value.Class == Class)
				{
					var Def = GetSkillDef(Learn.Value.SkillId);
					if (Def != null)
						if(!list.Contains(Def.Value.GroupId))
							list.Add(Def.Value.GroupId);
				}
		}

		if (list.Count != 0)
			list.Sort(CompareSkillLearnGroupOfClass);
	}

	/// <summary>
	/// Plain ascending ushort comparison used by List.Sort in FindSkillLearnGroupOfClass.
	/// </summary>
	public int CompareSkillLearnGroupOfClass(ushort GroupId1, ushort GroupId2)
	{
		if (GroupId1 > GroupId2)
			return 1;
		else if (GroupId1 == GroupId2)
			return 0;
		else
			return -1;
	}


	public SSkillAction? GetSkillAction(ushort Id)
	{
		if (!m_SkillAction.ContainsKey(Id))
			return null;

		return m_SkillAction[Id];
	}

	public List<SLinkSkill> GetLinkSkillList(ushort Id)
	{
		if (!m_LinkSkillList.ContainsKey(Id))
			return null;

		return m_LinkSkillList[Id];
	}

	public SInfluenceDEF? GetInfluenceDef(ushort Id)
	{
		if (!m_InfluenceDef.ContainsKey(Id))
			return null;

		return m_InfluenceDef[Id];
	}

	public SFileList? GetFileList(uint Id)
	{
		if( ! m_FileList.ContainsKey( Id ) )
			return null;
		
		return m_FileList[Id];
	}

	/// <summary>
	/// The path comes from PathType: the specified-path and effect-pool types return FilePath, and
	/// every other type, including effect, BGM and SFX, returns AssetName. An unknown Id gives
	/// null.
	/// </summary>
	public string GetFileListPath(uint Id)
	{
		if (!m_FileList.ContainsKey(Id))
			return null;

		SFileList _FileList = m_FileList[Id];

		if (_FileList.PathType == (byte)ERESOURCE_PATH.ERESOURCE_PATH_SPECIFIED_PATH)
		{
			SFileList _ret = m_FileList[Id];
			return _ret.FilePath;
		}
		else
		{
			switch((ERESOURCE_PATH)m_FileList[Id].PathType)
			{
				case ERESOURCE_PATH.ERESOURCE_PATH_PREFABS_EFFECT_POOL:		{ SFileList _ret = m_FileList[Id]; return _ret.FilePath; }
				case ERESOURCE_PATH.ERESOURCE_PATH_PREFABS_EFFECT:			{ SFileList _ret = m_FileList[Id]; return _ret.AssetName; }

				case ERESOURCE_PATH.ERESOURCE_PATH_SOUNDS_BGM:				{ SFileList _ret = m_FileList[Id]; return _ret.AssetName; }
				case ERESOURCE_PATH.ERESOURCE_PATH_SOUNDS_SFX:				{ SFileList _ret = m_FileList[Id]; return _ret.AssetName; }

				default:													return m_FileList[Id].AssetName;
			}
		}
	}

	public SItemDEF? GetItemDef(ushort Id)
	{
		if (!m_ItemDef.ContainsKey(Id))
			return null;

		return m_ItemDef[Id];
	}

	public Dictionary<ushort, SItemDEF> GetItemDef()
	{
		return m_ItemDef;
	}

	public SItemAbility? GetItemAbility(ushort Id)
	{
		if (!m_ItemAbility.ContainsKey(Id))
			return null;

		return m_ItemAbility[Id];
	}

	/// <summary>
	/// Per-item map from ability type to its float value; the stored dictionary is returned, not a
	/// copy.
	/// </summary>
	public Dictionary<EITEMABILITY_TYPE, float> GetItemAbilitybyDic(ushort Id)
	{
		if(!m_ItemAbilityDic.ContainsKey(Id))
			return null;
	
		return m_ItemAbilityDic[Id];
	}

	public SItemLimit? GetItemLimit(ushort Id)
	{
		if (!m_ItemLimit.ContainsKey(Id))
			return null;

		return m_ItemLimit[Id];
	}

	/// <summary>
	/// Two-step lookup: the item definition supplies LimitId, which then keys the limit table. A
	/// miss at either step gives null.
	/// </summary>
	public SItemLimit? GetItemLimitFromDef(ushort ItemId)
	{
		var ItemDef = GetItemDef(ItemId);
		if (ItemDef != null)
			return GetItemLimit(ItemDef.Value.LimitId);
		return null;
	}

	/// <summary>
	/// Enhanced is a zero-based index into the item's enhancement list: with 5 entries, 4 returns
	/// the last and 5 returns null.
	/// </summary>
	public SItemEnhance? GetItemEnhance(ushort Id, byte Enhanced)
	{
		if (!m_ItemEnhance.ContainsKey(Id))
			return null;

		List<SItemEnhance> EnhanceList = m_ItemEnhance[Id];
		if (Enhanced < EnhanceList.Count)
			return EnhanceList[Enhanced];

		return null;
	}

	/// <summary>
	/// Returns the Enhance value of the last list entry, which is the maximum only if the entries
	/// are stored in ascending order. Returns 0 for an unknown Id; an empty list throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public ushort GetItemEnhanceMax(ushort Id)
	{
		ushort iMax = 0;
		if (!m_ItemEnhance.ContainsKey(Id))
			return iMax;

		List<SItemEnhance> EnhanceList = m_ItemEnhance[Id];
		iMax = EnhanceList[EnhanceList.Count-1].Enhance;

		return iMax;
	}

	public List<SItemEnhanceMaterial> GetItemEnhanceMaterial(ushort Id)
	{
		if (!m_ItemEnhanceMaterial.ContainsKey(Id))
			return null;

		return m_ItemEnhanceMaterial[Id];
	}

	public SItemEnhanceEffect? GetItemEnhanceEffect(ushort Enhance)
	{
		if (!m_ItemEnhanceEffect.ContainsKey(Enhance))
			return null;

		return m_ItemEnhanceEffect[Enhance];
	}

	/// <summary>
	/// Lev is a zero-based index into the item's reforge list; out of range gives null.
	/// </summary>
	public SItemReforge? GetItemReforge(ushort Id, byte Lev)
	{
		if (!m_ItemReforgeList.ContainsKey(Id))
			return null;

		List<SItemReforge> ReforgeList = m_ItemReforgeList[Id];
		if (Lev < ReforgeList.Count)
			return ReforgeList[Lev];

		return null;
	}
	
	/// <summary>
	/// Takes the last reforge entry as the maximum; an empty list throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public SItemReforge? GetItemMaxReforge(ushort Id)
	{
		if (!m_ItemReforgeList.ContainsKey(Id))
			return null;
		
		List<SItemReforge> ReforgeList = m_ItemReforgeList[Id];
		return ReforgeList[ReforgeList.Count - 1];
	}

	public List<SItemReforgeExp> GetItemReforgeExpList(ushort Id)
	{
		if (!m_ItemReforgeExpList.ContainsKey(Id))
			return null;

		return m_ItemReforgeExpList[Id];
	}

	public List<SItemCraft> GetItemCraftList(ushort Id)
	{
		if (!m_ItemCraft.ContainsKey(Id))
			return null;

		return m_ItemCraft[Id];
	}

	/// <summary>
	/// Grade is used directly as a list index, not matched against a field of the entries.
	/// </summary>
	public SItemCraft? GetItemCraft(ushort Id, ushort Grade)
	{
		if (!m_ItemCraft.ContainsKey(Id))
			return null;

		List<SItemCraft> CraftList = m_ItemCraft[Id];
		if (Grade < CraftList.Count)
			return CraftList[Grade];

		return null;
	}

	public List<SItemCraftPrice> GetItemCraftPriceList(ushort Id)
	{
		if (!m_ItemCraftPrice.ContainsKey(Id))
			return null;

		return m_ItemCraftPrice[Id];
	}

	/// <summary>
	/// SlotPos is a zero-based index into the item's craft price list; past the end gives null.
	/// </summary>
	public SItemCraftPrice? GetItemCraftPrice(ushort Id, ushort SlotPos)
	{
		if (!m_ItemCraftPrice.ContainsKey(Id))
			return null;

		List<SItemCraftPrice> SlotList = m_ItemCraftPrice[Id];
		if (SlotPos < SlotList.Count)
			return SlotList[SlotPos];

		return null;
	}

	public List<SItemPolishing> GetItemPolishingList(ushort Id)
	{
		if (!m_ItemPolishing.ContainsKey(Id))
			return null;

		return m_ItemPolishing[Id];
	}

	/// <summary>
	/// AbilityId is used as a list position, not looked up by a matching field, so the list order
	/// must line up with ability ids.
	/// </summary>
	public SItemPolishing? GetItemPolishing(ushort Id, byte AbilityId)
	{
		if (!m_ItemPolishing.ContainsKey(Id))
			return null;

		List<SItemPolishing> PolishingList = m_ItemPolishing[Id];
		if (AbilityId < PolishingList.Count)
			return PolishingList[AbilityId];

		return null;
	}

	public List<SItemPolishingPrice> GetItemPolishingPriceList(ushort Id)
	{
		if (!m_ItemPolishingPrice.ContainsKey(Id))
			return null;

		return m_ItemPolishingPrice[Id];
	}

	/// <summary>
	/// Count is used as a zero-based index into the price list; with 3 prices, Count 3 returns
	/// null.
	/// </summary>
	public SItemPolishingPrice? GetItemPolishingPrice(ushort Id, ushort Count)
	{
		if (!m_ItemPolishingPrice.ContainsKey(Id))
			return null;

		List<SItemPolishingPrice> PriceList = m_ItemPolishingPrice[Id];
		if (Count < PriceList.Count)
			return PriceList[Count];

		return null;
	}

	public SItemMaking? GetItemMaking(ushort Id)
	{
		if (!m_ItemMaking.ContainsKey(Id))
			return null;

		return m_ItemMaking[Id];
	}

	public List<SItemMakingRecipe> GetItemMakingRecipeList(ushort Id)
	{
		if (!m_ItemMakingRecipe.ContainsKey(Id))
			return null;

		return m_ItemMakingRecipe[Id];
	}

	public Dictionary<ushort, List<SItemMakingGroup>> GetItemMakingGroup()
	{
		return m_ItemMakingGroup;
	}

	public List<SItemMakingGroup> GetItemMakingGroup(ushort Group)
	{
		if (!m_ItemMakingGroup.ContainsKey(Group))
			return null;

		return m_ItemMakingGroup[Group];
	}

	public List<SItemDecompose> GetItemDecomposeList(ushort Id)
	{
		if (!m_ItemDecompose.ContainsKey(Id))
			return null;

		return m_ItemDecompose[Id];
	}

	public SItemAlchemy? GetItemAlchemy(ushort Id)
	{
		if (!m_ItemAlchemy.ContainsKey(Id))
			return null;

		return m_ItemAlchemy[Id];
	}

	public Dictionary<ushort, SItemAlchemy> GetItemAlchemy()
	{
		return m_ItemAlchemy;
	}

	/// <summary>
	/// Keyed by EnhanceId, then Enhance as a zero-based index into that descent list.
	/// </summary>
	public SItemDescent? GetItemDescent(ushort EnhanceId, ushort Enhance)
	{
		if (!m_ItemDescent.ContainsKey(EnhanceId))
			return null;

		List<SItemDescent> DescentList = m_ItemDescent[EnhanceId];
		if (Enhance < DescentList.Count)
			return DescentList[Enhance];

		return null;
	}

	public Dictionary<ushort, List<SItemBox>> GetItemBox()
	{
		return m_ItemBoxList;
	}

	public List<SItemBox> GetItemBox(ushort Id)
	{
		if (!m_ItemBoxList.ContainsKey(Id))
			return null;

		return m_ItemBoxList[Id];
	}

	
	public Dictionary<ushort, SItemGacha> GetItemGacha()
	{
		return m_ItemGachaList;
	}
	/// <summary>
	/// Single gacha definition by Id, or null when absent.
	/// </summary>
	public SItemGacha? GetItemGacha(ushort Id)
	{
		if (!m_ItemGachaList.ContainsKey(Id))
			return null;

		return m_ItemGachaList[Id];
	}

}
