/*
 * Fills the shared lookup tables of CDataManager from binary files made of back-to-back fixed-size
 * records, and empties them again. Each Load method hands a BinaryReader to BinaryReaderCall,
 * which cuts the stream into struct-sized chunks, converts each with ByteArrToStruct and passes
 * the struct to a lambda. The lambda files the struct either under a unique key or in a per-key
 * list. Keyed tables use Dictionary.Add, so a repeated key in one file, or loading a file again,
 * throws ArgumentException; Clear therefore has to run before a reload. Several lists are filled
 * by position with List.Insert, which makes record order inside those files matter.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public partial class CDataManager
{
    /// <summary>
    /// Empties every table the loaders fill and lowers m_bIsLoad, so the Load methods can run again
    /// without Add throwing on keys left from the previous load. Flat tables use their own Clear;
    /// the nested per-key tables go through MultiplexClear.
    /// </summary>
    public void Clear()
    {
        m_MonsterDef.Clear();
        m_NpcDef.Clear();
        m_NpcFriendshipList.Clear();
        m_FieldDef.Clear();
        m_IndunDef.Clear();
        m_IndunMission.Clear();
        m_SkillDef.Clear();
        m_SkillLearn.Clear();
        m_SkillAction.Clear();
        m_InfluenceDef.Clear();
        m_FileList.Clear();
        m_ItemDef.Clear();
        m_ItemAbility.Clear();
        m_ItemAbilityDic.Clear();
        m_ItemLimit.Clear();
        m_ItemEnhanceEffect.Clear();
        m_ItemMaking.Clear();
        m_ItemAlchemy.Clear();
        m_ItemDescent.Clear();
        m_PointDef.Clear();
        m_PointUse.Clear();
        m_BootyDef.Clear();
        m_AtlasFileList.Clear();
        m_GameTextList.Clear();
        m_NameTextList.Clear();
        m_InterFaceTextList.Clear();
        m_ErrorTextList.Clear();
        m_AnimationList.Clear();
        m_QuestDef.Clear();
        m_QuestProcess.Clear();
        m_ModelFileList.Clear();
        m_GuildLevList.Clear();
        m_GuildPermitList.Clear();
        m_GuildCreateList.Clear();
        m_GuildEventList.Clear();
        m_GuildContribList.Clear();
        m_AchieveDef.Clear();
        m_AchieveProcess.Clear();
        m_RegenList.Clear();
        m_GuildSkill.Clear();
        m_GuildBossList.Clear();
        m_TerritoryList.Clear();
        m_TerritoryMaterialLIst.Clear();
        m_TerritoryRewardList.Clear();
        m_WingList.Clear();
        m_GuideDef.Clear();
        m_GuidObjList.Clear();
        m_CutSceneDef.Clear();
        m_AttendanceList.Clear();
        m_GuildSkill.Clear();
        m_GuildBossList.Clear();
        m_CashProduct.Clear();
        m_CashPurchasLogNameList.Clear();
        m_ContentsLimitDef.Clear();
        m_CharacterEventList.Clear();
        m_CashPurchasLogNameList.Clear();
        m_ContentsLimitDef.Clear();
        m_CharacterEventList.Clear();
        m_CharacterExpPriceList.Clear();
        m_CountryList.Clear();
        m_VehicleList.Clear();
        m_ItemGachaList.Clear();
        m_ItemMarket.Clear();

        MultiplexClear(m_CharacterDef);
        MultiplexClear(m_CharacterDefault);
        MultiplexClear(m_CharacterLivingContents);
        MultiplexClear(m_CharacterLivingContentsBaitList);
        MultiplexClear(m_NpcFuncList);
        MultiplexClear(m_NpcPortal);
        MultiplexClear(m_NpcFriendshipGiftList);
        MultiplexClear(m_NpcFriendshipGiftAmountList);
        MultiplexClear(m_NpcFriendshipRewardList);
        MultiplexClear(m_CharacterLevDef);
        MultiplexClear(m_CharacterLevDef);
        MultiplexClear(m_CharacterClassLevDef);
        MultiplexClear(m_FieldModelDef);
        MultiplexClear(m_IndunRewardList);
        MultiplexClear(m_IndunRewardPriceList);
        MultiplexClear(m_IndunClearCountRewardList);
        MultiplexClear(m_IndunLevRewardList);
        MultiplexClear(m_IndunClearReward);
        MultiplexClear(m_IndunLevClearReward);
        MultiplexClear(m_IndunRegenList);
        MultiplexClear(m_GroupSkillDefList);
        MultiplexClear(m_LinkSkillList);
        MultiplexClear(m_ItemEnhance);
        MultiplexClear(m_ItemBoxList);
        MultiplexClear(m_ItemReforgeList);
        MultiplexClear(m_ItemReforgeExpList);
        MultiplexClear(m_ItemCraft);
        MultiplexClear(m_ItemCraftPrice);
        MultiplexClear(m_ItemPolishing);
        MultiplexClear(m_ItemPolishingPrice);
        MultiplexClear(m_ItemMakingRecipe);
        MultiplexClear(m_ItemDecompose);
        MultiplexClear(m_BootyExpTable);
        MultiplexClear(m_BootyExpPrice);
        MultiplexClear(m_ModelList);
        MultiplexClear(m_QuestRewardList);
        MultiplexClear(m_AchieveRewardList);
        MultiplexClear(m_TransformDefList);
        MultiplexClear(m_GuildContribRewardList);
        MultiplexClear(m_WingAbilityList);
        MultiplexClear(m_TerritoryList);
        MultiplexClear(m_TerritoryMaterialLIst);
        MultiplexClear(m_AttendRewardList);
        MultiplexClear(m_CashShopList);
        MultiplexClear(m_CashShopCategoryEventList);
        MultiplexClear(m_FilterwordDef);
        MultiplexClear(m_CashShopList);
        MultiplexClear(m_CashProducItemList);
        MultiplexClear(m_CharacterEventRewardList);
        MultiplexClear(m_PurchasingGuidanceList);
        MultiplexClear(m_ItemMakingGroup);
        MultiplexClear(m_ItemEnhanceMaterial);
        MultiplexClear(m_MaxPointList);
        MultiplexClear(m_FieldPortalDef);
        MultiplexClear(m_TransformExDefList);
        MultiplexClear(m_TransformSkillList);
        m_NpcFriendshipInfoList.Clear();
        m_ArenaEventDef.Clear();
        MultiplexClear(m_ArenaEventRankingReward);
        m_InvenExpandDefList.Clear();

        m_bIsLoad = false;
    }

    /// <summary>
    /// Reads the whole stream as consecutive records of Marshal.SizeOf(T) bytes and calls LoadCall
    /// once per record, in file order. The record count comes from BaseStream.Length, not from the
    /// current position, so the reader is expected to sit at the start of the stream.
    /// </summary>
    void BinaryReaderCall<T>(BinaryReader Reader, System.Action<T> LoadCall) where T : struct
    {
        long FileLength = Reader.BaseStream.Length;
        long FixedLength = Marshal.SizeOf(typeof(T));

        // One buffer serves every record; each chunk is converted to T before the next Read
        // overwrites it.
        byte[] BinaryData = new byte[FixedLength];
        // Runs ceiling(FileLength / FixedLength) times: a 480-byte file of a 48-byte struct gives
        // ten calls, and an empty file gives none.
        for (long p = 0; p < FileLength; p += FixedLength)
        {
            Reader.Read(BinaryData, 0, (int)FixedLength);

            T FixedData = (T)ByteArrToStruct(BinaryData, typeof(T));
            LoadCall(FixedData);
        }
    }

    /// <summary>
    /// Builds a two-level table, race then class, so one definition is stored per race and class
    /// pair. The inner dictionary is created on the first record of each race, and a second record
    /// with the same race and class throws from Add.
    /// </summary>
    public void LoadCharacterDef(BinaryReader Reader)
    {
        BinaryReaderCall<SCharacterDEF>(Reader, (Data) =>
        {
            if (!m_CharacterDef.ContainsKey(Data.Race))
                m_CharacterDef.Add(Data.Race, new Dictionary<ushort, SCharacterDEF>());

            m_CharacterDef[Data.Race].Add(Data.Class, Data);
        });
    }

    /// <summary>
    /// Groups records by class in file order; any number of records per class is kept.
    /// </summary>
    public void LoadCharacterDefault(BinaryReader Reader)
    {
        BinaryReaderCall<SCharacterDefault>(Reader, (Data) =>
        {
            if (!m_CharacterDefault.ContainsKey(Data.Class))
                m_CharacterDefault.Add(Data.Class, new List<SCharacterDefault>());

            m_CharacterDefault[Data.Class].Add(Data);
        });
    }

    /// <summary>
    /// One record per ItemId; a repeated ItemId throws.
    /// </summary>
    public void LoadCharacterLivingContents(BinaryReader Reader)
    {
        BinaryReaderCall<SCharacterLivingContents>(Reader, (Data) =>
        {
            m_CharacterLivingContents.Add(Data.ItemId, Data);
        });
    }

    /// <summary>
    /// Groups bait records by ListId, keeping file order within each list.
    /// </summary>
    public void LoadCharacterLivingContentsBaitList(BinaryReader Reader)
    {
	    BinaryReaderCall<SCharacterLivingContentsBait>(Reader, (Data) =>
	    {
	        if (!m_CharacterLivingContentsBaitList.ContainsKey(Data.ListId))
	            m_CharacterLivingContentsBaitList.Add(Data.ListId, new List<SCharacterLivingContentsBait>());
	
	        m_CharacterLivingContentsBaitList[Data.ListId].Add(Data);
	    });
    }

	/// <summary>
	/// Keyed by Id with Add, so Ids must be unique within the file and the table must be empty
	/// before loading.
	/// </summary>
	public void LoadMonsterDef(BinaryReader Reader)
	{
		BinaryReaderCall<SMonsterDEF>(Reader, (Data) =>
		{
			m_MonsterDef.Add(Data.Id, Data);
		});
	}

    /// <summary>
    /// Same unique-Id rule as the monster table.
    /// </summary>
    public void LoadNpcDef(BinaryReader Reader)
    {
        BinaryReaderCall<SNpcDEF>(Reader, (Data) =>
        {
            m_NpcDef.Add(Data.Id, Data);
        });
    }

    /// <summary>
    /// An NPC can have several function records; they are grouped under its Id in file order.
    /// </summary>
    public void LoadNpcFuncList(BinaryReader Reader)
	{
		BinaryReaderCall<SNpcFunc>(Reader, (Data) =>
		{
            if (!m_NpcFuncList.ContainsKey(Data.Id))
                m_NpcFuncList.Add(Data.Id, new List<SNpcFunc>());

            m_NpcFuncList[Data.Id].Add(Data);
		});
	}

    /// <summary>
    /// Keyed by ListId with one record each, while the gift, gift amount and reward tables below
    /// keep lists per key.
    /// </summary>
    public void LoadNpcFriendship(BinaryReader Reader)
    {
        BinaryReaderCall<SNpcFriendship>(Reader, (Data) =>
        {
	        m_NpcFriendshipList.Add(Data.ListId, Data);
        });
    }

    /// <summary>
    /// Keyed by Id, one record each; a repeated Id throws.
    /// </summary>
    public void LoadNpcFriendshipInfo(BinaryReader Reader)
    {
        BinaryReaderCall<SNpcFriendshipInfo>(Reader, (Data) =>
        {
	        m_NpcFriendshipInfoList.Add(Data.Id, Data);
        });
    }

    /// <summary>
    /// Groups gift records by GiftId in file order.
    /// </summary>
    public void LoadNpcFriendshipGiftList(BinaryReader Reader)
    {
        BinaryReaderCall<SNpcFriendshipGift>(Reader, (Data) =>
        {
	        if (!m_NpcFriendshipGiftList.ContainsKey(Data.GiftId))
                m_NpcFriendshipGiftList.Add(Data.GiftId, new List<SNpcFriendshipGift>());

            m_NpcFriendshipGiftList[Data.GiftId].Add(Data);
        });
    }

    /// <summary>
    /// Uses GiftId as its key like the gift list, but fills a separate table.
    /// </summary>
    public void LoadNpcFriendshipGiftAmountList(BinaryReader Reader)
    {
        BinaryReaderCall<SNpcFriendshipGiftAmount>(Reader, (Data) =>
        {
	        if (!m_NpcFriendshipGiftAmountList.ContainsKey(Data.GiftId))
                m_NpcFriendshipGiftAmountList.Add(Data.GiftId, new List<SNpcFriendshipGiftAmount>());

            m_NpcFriendshipGiftAmountList[Data.GiftId].Add(Data);
        });
    }

    /// <summary>
    /// Groups reward records by RewardId in file order.
    /// </summary>
    public void LoadNpcFriendshipRewardList(BinaryReader Reader)
    {
        BinaryReaderCall<SNpcFriendshipReward>(Reader, (Data) =>
        {
	        if (!m_NpcFriendshipRewardList.ContainsKey(Data.RewardId))
                m_NpcFriendshipRewardList.Add(Data.RewardId, new List<SNpcFriendshipReward>());

            m_NpcFriendshipRewardList[Data.RewardId].Add(Data);
        });
    }

    /// <summary>
    /// Called once per race with that race's level file. The race entry is created before reading,
    /// so even an empty file leaves an empty level table for the race. Levels are keyed by Lev, so
    /// a repeated level, or loading the same race twice without Clear, throws.
    /// </summary>
    public void LoadCharacterLevDef(ECHARACTER_RACE Race, BinaryReader Reader)
    {
        if (!m_CharacterLevDef.ContainsKey(Race))
            m_CharacterLevDef.Add(Race, new Dictionary<ushort, SCharacterLevDEF>());

        BinaryReaderCall<SCharacterLevDEF>(Reader, (Data) =>
        {
	        m_CharacterLevDef[Race].Add(Data.Lev, Data);
        });
    }

    /// <summary>
    /// Same scheme as LoadCharacterLevDef, keyed by class instead of race, with the same
    /// SCharacterLevDEF record layout.
    /// </summary>
    public void LoadCharacterClassLevDef(ECHARACTER_CLASS Class, BinaryReader Reader)
    {
        if (!m_CharacterClassLevDef.ContainsKey(Class))
            m_CharacterClassLevDef.Add(Class, new Dictionary<ushort, SCharacterLevDEF>());

        BinaryReaderCall<SCharacterLevDEF>(Reader, (Data) =>
		{
			m_CharacterClassLevDef[Class].Add(Data.Lev, Data);
        });
    }

    /// <summary>
    /// One field definition per Id; a repeated Id throws.
    /// </summary>
    public void LoadFieldDef(BinaryReader Reader)
    {
        BinaryReaderCall<SFieldDEF>(Reader, (Data) =>
        {
            m_FieldDef.Add(Data.Id, Data);
        });
    }

    /// <summary>
    /// Several model records per field, grouped by FieldId in file order.
    /// </summary>
    public void LoadFieldModelDef(BinaryReader Reader)
    {
        BinaryReaderCall<SFieldModelDef>(Reader, (Data) =>
        {
            if (!m_FieldModelDef.ContainsKey(Data.FieldId))
                m_FieldModelDef.Add(Data.FieldId, new List<SFieldModelDef>());

            m_FieldModelDef[Data.FieldId].Add(Data);
        });
    }

    /// <summary>
    /// One dungeon definition per Id; a repeated Id throws.
    /// </summary>
    public void LoadIndunDef(BinaryReader Reader)
    {
        BinaryReaderCall<SIndunDEF>(Reader, (Data) =>
        {
	        m_IndunDef.Add(Data.Id, Data);
        });
    }

    /// <summary>
    /// This loader and the price, clear-count, level, clear and level-clear reward loaders after it
    /// all group records by Id and append them in file order.
    /// </summary>
    public void LoadIndunRewardList(BinaryReader Reader)
    {
        BinaryReaderCall<SIndunReward>(Reader, (Data) =>
        {
            if (!m_IndunRewardList.ContainsKey(Data.Id))
                m_IndunRewardList.Add(Data.Id, new List<SIndunReward>());

            m_IndunRewardList[Data.Id].Add(Data);
        });
    }

    public void LoadIndunRewardPriceList(BinaryReader Reader)
    {
        BinaryReaderCall<SIndunRewardPrice>(Reader, (Data) =>
        {
            if (!m_IndunRewardPriceList.ContainsKey(Data.Id))
                m_IndunRewardPriceList.Add(Data.Id, new List<SIndunRewardPrice>());

            m_IndunRewardPriceList[Data.Id].Add(Data);
        });
    }

    public void LoadIndunClearCountRewardList(BinaryReader Reader)
    {
        BinaryReaderCall<SIndunClearCountReward>(Reader, (Data) =>
        {
            if (!m_IndunClearCountRewardList.ContainsKey(Data.Id))
                m_IndunClearCountRewardList.Add(Data.Id, new List<SIndunClearCountReward>());

            m_IndunClearCountRewardList[Data.Id].Add(Data);
        });
    }

    public void LoadIndunLevRewardList(BinaryReader Reader)
    {
        BinaryReaderCall<SIndunLevReward>(Reader, (Data) =>
        {
            if (!m_IndunLevRewardList.ContainsKey(Data.Id))
                m_IndunLevRewardList.Add(Data.Id, new List<SIndunLevReward>());

            m_IndunLevRewardList[Data.Id].Add(Data);
        });
    }

    public void LoadIndunClearReward(BinaryReader Reader)
    {
        BinaryReaderCall<SIndunClearReward>(Reader, (Data) =>
        {
            if (!m_IndunClearReward.ContainsKey(Data.Id))
                m_IndunClearReward.Add(Data.Id, new List<SIndunClearReward>());

            m_IndunClearReward[Data.Id].Add(Data);
        });
    }

    public void LoadIndunLevClearReward(BinaryReader Reader)
    {
        BinaryReaderCall<SIndunLevClearReward>(Reader, (Data) =>
        {
            if (!m_IndunLevClearReward.ContainsKey(Data.Id))
                m_IndunLevClearReward.Add(Data.Id, new List<SIndunLevClearReward>());

            m_IndunLevClearReward[Data.Id].Add(Data);
        });
    }

    /// <summary>
    /// Places each record at index Step of its Id's list instead of appending. List.Insert needs
    /// Step to be no greater than the current count, so records for one Id should arrive with steps
    /// 0,1,2,… in order: steps 0,1,2 give [s0,s1,s2], while a first record with Step 1 throws
    /// ArgumentOutOfRangeException. A repeated step shifts the record already at that index back by
    /// one.
    /// </summary>
    public void LoadIndunRegenList(BinaryReader Reader)
    {
        BinaryReaderCall<SIndunRegen>(Reader, (Data) =>
        {
            if (!m_IndunRegenList.ContainsKey(Data.Id))
                m_IndunRegenList.Add(Data.Id, new List<SIndunRegen>());

            m_IndunRegenList[Data.Id].Insert((int)Data.Step, Data);
        });
    }

	/// <summary>
	/// One mission per Id; a repeated Id throws.
	/// </summary>
	public void LoadIndunMission(BinaryReader Reader)
	{
		BinaryReaderCall<SIndunMissionDef>(Reader, (Data) =>
		{
			m_IndunMission.Add(Data.Id, Data);
		});
	}

	/// <summary>
	/// Fills the skill table by Id and, for skills with a nonzero GroupId, also a per-group list.
	/// Once every record is in, the group lists are sorted with CompareSkillDefGroup.
	/// </summary>
	public void LoadSkillDef(BinaryReader Reader)
    {
        BinaryReaderCall<SSkillDEF>(Reader, (Data) =>
        {
            m_SkillDef.Add(Data.Id, Data);

            // A GroupId of 0 keeps the skill out of every group list.
            if(Data.GroupId > 0)
                if (!m_GroupSkillDefList.ContainsKey(Data.GroupId))
                    m_GroupSkillDefList.Add(Data.GroupId, new List<SSkillDEF?>());

            // The list holds SSkillDEF?, so the record is stored as a nullable value.
            if (Data.GroupId > 0)
                m_GroupSkillDefList[Data.GroupId].Add(Data);
        });

        // Sorting runs after the whole file is read, so each group is ordered once and not on
        // every insert. Only list contents change, which keeps enumerating the dictionary during
        // the sort allowed.
        Dictionary<ushort, List<SSkillDEF?>>.Enumerator DicEnumerator = m_GroupSkillDefList.GetEnumerator();
        while(DicEnumerator.MoveNext())
        {
            List<SSkillDEF?> list = DicEnumerator.Current.Value;
            list.Sort(CompareSkillDefGroup);
        }
    }
    /// <summary>
    /// Keyed by SkillId, so there is one learn record per skill.
    /// </summary>
    public void LoadSkillLearn(BinaryReader Reader)
    {
        BinaryReaderCall<SSkillLearn>(Reader, (Data) =>
        {
            m_SkillLearn.Add(Data.SkillId, Data);
        });
    }   
    /// <summary>
    /// One action record per Id; a repeated Id throws.
    /// </summary>
    public void LoadSkillAction(BinaryReader Reader)
    {
        BinaryReaderCall<SSkillAction>(Reader, (Data) =>
        {
            m_SkillAction.Add(Data.Id, Data);
        });
    }

    /// <summary>
    /// Several link records per Id, grouped in file order.
    /// </summary>
    public void LoadLinkSkillList(BinaryReader Reader)
    {
        BinaryReaderCall<SLinkSkill>(Reader, (Data) =>
        {
            if (!m_LinkSkillList.ContainsKey(Data.Id))
                m_LinkSkillList.Add(Data.Id, new List<SLinkSkill>());

            m_LinkSkillList[Data.Id].Add(Data);
        });
    }

    /// <summary>
    /// One influence definition per Id; a repeated Id throws.
    /// </summary>
    public void LoadInfluenceDef(BinaryReader Reader)
    {
        BinaryReaderCall<SInfluenceDEF>(Reader, (Data) =>
        {
            m_InfluenceDef.Add(Data.Id, Data);
        });
    }

	/// <summary>
	/// One item definition per Id; a repeated Id throws.
	/// </summary>
	public void LoadItemDef(BinaryReader Reader)
    {
        BinaryReaderCall<SItemDEF>(Reader, (Data) =>
        {
            m_ItemDef.Add(Data.Id, Data);
        });
    }    
    /// <summary>
    /// Reads SItemAbility records with the same fixed-size loop as BinaryReaderCall, written out
    /// inline, and stores each one twice. It keeps the raw struct and also a dictionary from
    /// ability type to value, so a stat can be looked up by EITEMABILITY_TYPE instead of by field
    /// name.
    /// </summary>
    public void LoadItemAbility(BinaryReader Reader)   
    {
        long FileLength = Reader.BaseStream.Length;
        long FixedLength = Marshal.SizeOf(typeof(SItemAbility));

        byte[] BinaryData = new byte[FixedLength];
        for (long p = 0; p < FileLength; p += FixedLength)
        {
            Reader.Read(BinaryData, 0, (int)FixedLength);
            
            SItemAbility Data = (SItemAbility)ByteArrToStruct(BinaryData, typeof(SItemAbility));
            // The raw record is added first; on a duplicate Id, Add throws here before any ability
            // dictionary is built, so both tables hold the same set of Ids.
            m_ItemAbility.Add(Data.Id, Data);

            Dictionary<EITEMABILITY_TYPE, float> dicitemAbility = new Dictionary<EITEMABILITY_TYPE, float>(ItemAbilityComparer.Instance);
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_BEGIN] = Data.MaxHp;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXHPRATE] = Data.MaxHpRate;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXMP] = Data.MaxMp;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXMPRATE] = Data.MaxMpRate;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATT] = Data.PhyAttack;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATTRATE] = Data.PhyAttackRate;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYDEF] = Data.PhyDefense;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYDEFRATE] = Data.PhyDefenseRate;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGATT] = Data.MagAttack;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGATTRATE] = Data.MagAttackRate;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGDEF] = Data.MagDefense;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGDEFRATE] = Data.MagDefenseRate;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_HIT] = Data.Hit;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_DODGE] = Data.Dodge;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_CRITICAL] = Data.Critical;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_CRITICALATTACK] = Data.CriticalAttack;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_CRITICALBLOCK] = Data.CriticalBlock;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MOVESPEED] = Data.MoveSpeed;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_ATTACKSPEED] = Data.AttackSpeed;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_ABSORBHP] = Data.AbsorbHp;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_ABSORBMP] = Data.AbsorbMp;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PENETRATERATE] = Data.PenetrateRate;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_NEGLECTRATE] = Data.NeglectRate;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_ATTACK] = Data.Attack;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_ATTACKRATE] = Data.AttackRate;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_DEFENSE] = Data.Defense;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_DEFENSERATE] = Data.DefenseRate;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATTBLOCK] = Data.PhyAttackBlock;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGATTBLOCK] = Data.MagAttackBlock;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_SKILLCOOLTIME] = Data.SkillCoolTime;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_OBJECTDAMAGE] = Data.ObjectDamage;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_OBJECTDAMAGEBLOCK] = Data.ObjectDamageBlock;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_BLOCKDISORDER] = Data.BlockDisorder;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_HPATTACK] = Data.HpAttack;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MPATTACK] = Data.MpAttack;
            dicitemAbility[EITEMABILITY_TYPE.ITEMABILITY_TYPE_TRUEDAMAGE] = Data.TrueDamage;
            // Every stat is written, zeros included, so a lookup for any type set above finds a
            // value for every item.
            m_ItemAbilityDic.Add(Data.Id, dicitemAbility);
        }
    }    
    /// <summary>
    /// One limit record per Id; a repeated Id throws.
    /// </summary>
    public void LoadItemLimit(BinaryReader Reader)
    {
        BinaryReaderCall<SItemLimit>(Reader, (Data) =>
        {
            m_ItemLimit.Add(Data.Id, Data);
        });
    }

	/// <summary>
	/// Puts each record at index Enhance in its item's list. Records for an Id should come with
	/// Enhance 0,1,2,… so that the list index equals the enhance level; an Enhance value above the
	/// current list size throws.
	/// </summary>
	public void LoadItemEnhance(BinaryReader Reader)
	{
		BinaryReaderCall<SItemEnhance>(Reader, (Data) =>
		{
            if (!m_ItemEnhance.ContainsKey(Data.Id))
                m_ItemEnhance.Add(Data.Id, new List<SItemEnhance>());
			
            m_ItemEnhance[Data.Id].Insert((int)Data.Enhance, Data);
		});
	}

	/// <summary>
	/// Groups enhance material records by Id in file order.
	/// </summary>
	public void LoadItemEnhanceMaterial(BinaryReader Reader)
	{
		BinaryReaderCall<SItemEnhanceMaterial>(Reader, (Data) =>
		{
			if (!m_ItemEnhanceMaterial.ContainsKey(Data.Id))
				m_ItemEnhanceMaterial.Add(Data.Id, new List<SItemEnhanceMaterial>());

			m_ItemEnhanceMaterial[Data.Id].Add(Data);
		});
	}

    /// <summary>
    /// Keyed by enhance level alone, not by item, so there is one effect record per level across
    /// all items.
    /// </summary>
    public void LoadItemEnhanceEffect(BinaryReader Reader)
    {
        BinaryReaderCall<SItemEnhanceEffect>(Reader, (Data) =>
        {
            m_ItemEnhanceEffect.Add(Data.Enhance, Data);
        });
    }

	/// <summary>
	/// Inserted at index Lev, under the same in-order rule as the enhance list: levels 0 then 1
	/// give [l0,l1].
	/// </summary>
	public void LoadItemReforge(BinaryReader Reader)
	{
		BinaryReaderCall<SItemReforge>(Reader, (Data) =>
		{
			if (!m_ItemReforgeList.ContainsKey(Data.Id))
				m_ItemReforgeList.Add(Data.Id, new List<SItemReforge>());

			m_ItemReforgeList[Data.Id].Insert((int)Data.Lev, Data);
		});
	}

	/// <summary>
	/// Groups reforge experience records by Id, appended in file order.
	/// </summary>
	public void LoadItemReforgeExp(BinaryReader Reader)
	{
		BinaryReaderCall<SItemReforgeExp>(Reader, (Data) =>
		{
			if (!m_ItemReforgeExpList.ContainsKey(Data.Id))
				m_ItemReforgeExpList.Add(Data.Id, new List<SItemReforgeExp>());

			m_ItemReforgeExpList[Data.Id].Add(Data);
		});
	}

	/// <summary>
	/// Inserted at index Grade: grades 0 then 1 for one Id give [g0,g1], while a first record with
	/// Grade 2 throws.
	/// </summary>
	public void LoadItemCraft(BinaryReader Reader)
	{
		BinaryReaderCall<SItemCraft>(Reader, (Data) =>
		{
			if (!m_ItemCraft.ContainsKey(Data.Id))
				m_ItemCraft.Add(Data.Id, new List<SItemCraft>());

			m_ItemCraft[Data.Id].Insert((int)Data.Grade, Data);
		});
	}

	/// <summary>
	/// Inserted at index Pos, so positions for each Id must not run ahead of the list size.
	/// </summary>
	public void LoadItemCraftPrice(BinaryReader Reader)
	{
		BinaryReaderCall<SItemCraftPrice>(Reader, (Data) =>
		{
			if (!m_ItemCraftPrice.ContainsKey(Data.Id))
				m_ItemCraftPrice.Add(Data.Id, new List<SItemCraftPrice>());

			m_ItemCraftPrice[Data.Id].Insert((int)Data.Pos, Data);
		});
	}

	/// <summary>
	/// AbilityId serves as the list index, so for each Id the ability ids must fill the list from 0
	/// upward.
	/// </summary>
	public void LoadItemPolishing(BinaryReader Reader)
	{
		BinaryReaderCall<SItemPolishing>(Reader, (Data) =>
		{
			if (!m_ItemPolishing.ContainsKey(Data.Id))
				m_ItemPolishing.Add(Data.Id, new List<SItemPolishing>());

			m_ItemPolishing[Data.Id].Insert((int)Data.AbilityId, Data);
		});
	}

	/// <summary>
	/// Count serves as the list index, with the same ordering need as the other positional tables.
	/// </summary>
	public void LoadItemPolishingPrice(BinaryReader Reader)
	{
		BinaryReaderCall<SItemPolishingPrice>(Reader, (Data) =>
		{
			if (!m_ItemPolishingPrice.ContainsKey(Data.Id))
				m_ItemPolishingPrice.Add(Data.Id, new List<SItemPolishingPrice>());

			m_ItemPolishingPrice[Data.Id].Insert((int)Data.Count, Data);
		});
	}

	/// <summary>
	/// One making record per Id; a repeated Id throws.
	/// </summary>
	public void LoadItemMaking(BinaryReader Reader)
	{
		BinaryReaderCall<SItemMaking>(Reader, (Data) =>
		{
			m_ItemMaking.Add(Data.Id, Data);
		});
	}
}
