/*
 * Holds in-memory game-data tables and a few helpers for them. Every table is created empty when
 * the object is constructed, so a lookup meets an empty collection rather than null; the one
 * exception is m_PatchTextList, which has no initializer. Most tables are keyed by a ushort id,
 * the file, model, atlas, text and animation tables by a uint id, a few small ones by a byte, and
 * the two level tables by a race or class enum. Some tables map an id to a single row, others map
 * it to a List of rows. A static helper copies a raw byte array into a struct of a given layout,
 * and two MultiplexClear overloads walk a collection's entries and then empty it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public partial class CDataManager
{

    #region MemberVariable

    /// <summary>
    /// A lookup here takes two ushort keys, outer then inner, and each pair maps to one
    /// SCharacterDEF. An outer key that is present can still lack a given inner key, so both levels
    /// need a TryGetValue or ContainsKey check.
    /// </summary>
    private Dictionary<ushort, Dictionary<ushort, SCharacterDEF>> m_CharacterDef = new Dictionary<ushort, Dictionary<ushort, SCharacterDEF>>();

    // CharacterDefault.xml
    private Dictionary<ushort, List<SCharacterDefault>> m_CharacterDefault = new Dictionary<ushort, List<SCharacterDefault>>();

    // CharacterLivingContents.xml
    private Dictionary<ushort, SCharacterLivingContents> m_CharacterLivingContents = new Dictionary<ushort, SCharacterLivingContents>();
    /// <summary>
    /// One id maps to a List, so several bait rows can share an id; they keep the order in which
    /// they were added.
    /// </summary>
    private Dictionary<ushort, List<SCharacterLivingContentsBait>> m_CharacterLivingContentsBaitList = new Dictionary<ushort, List<SCharacterLivingContentsBait>>();

    /// <summary>
    /// Keyed by ushort, so ids range from 0 to 65535 and each id holds at most one SMonsterDEF;
    /// adding a second row under the same key with Add throws ArgumentException.
    /// </summary>
    private Dictionary<ushort, SMonsterDEF> m_MonsterDef = new Dictionary<ushort, SMonsterDEF>();

    /// <summary>
    /// One SNpcDEF per ushort id. The NPC function, friendship and gift tables below are keyed
    /// separately and are not linked to this one by anything in the declarations.
    /// </summary>
    private Dictionary<ushort, SNpcDEF> m_NpcDef = new Dictionary<ushort, SNpcDEF>();

    /// <summary>
    /// NpcFunc.xml
    /// </summary>
    private Dictionary<ushort, List<SNpcFunc>> m_NpcFuncList = new Dictionary<ushort, List<SNpcFunc>>();

    /// <summary>
    /// NpcFriendship.xml
    /// </summary>
    private Dictionary<ushort, SNpcFriendship> m_NpcFriendshipList = new Dictionary<ushort, SNpcFriendship>();

    /// <summary>
    /// NpcFriendshipInfo.xml
    /// </summary>
    private Dictionary<ushort, SNpcFriendshipInfo> m_NpcFriendshipInfoList = new Dictionary<ushort, SNpcFriendshipInfo>();

    /// <summary>
    /// NpcFriendshipGift.xml
    /// </summary>
    private Dictionary<ushort, List<SNpcFriendshipGift>> m_NpcFriendshipGiftList = new Dictionary<ushort, List<SNpcFriendshipGift>>();

    /// <summary>
    /// NpcFriendshipGiftAmount.xml
    /// </summary>
    private Dictionary<ushort, List<SNpcFriendshipGiftAmount>> m_NpcFriendshipGiftAmountList = new Dictionary<ushort, List<SNpcFriendshipGiftAmount>>();

    /// <summary>
    /// NpcFriendshipReward.xml
    /// </summary>
    private Dictionary<ushort, List<SNpcFriendshipReward>> m_NpcFriendshipRewardList = new Dictionary<ushort, List<SNpcFriendshipReward>>();

    /// <summary>
    /// Built with a RaceComparer, so key equality and hashing for ECHARACTER_RACE go through that
    /// comparer instead of the default one. Each race maps to an inner table of SCharacterLevDEF
    /// rows keyed by a ushort.
    /// </summary>
    private Dictionary<ECHARACTER_RACE, Dictionary<ushort, SCharacterLevDEF>> m_CharacterLevDef = new Dictionary<ECHARACTER_RACE, Dictionary<ushort, SCharacterLevDEF>>(new RaceComparer());

    /// <summary>
    /// Same shape as m_CharacterLevDef but keyed by ECHARACTER_CLASS, with a ClassComparer handling
    /// key equality and hashing; it stores the same SCharacterLevDEF row type.
    /// </summary>
    private Dictionary<ECHARACTER_CLASS, Dictionary<ushort, SCharacterLevDEF>> m_CharacterClassLevDef = new Dictionary<ECHARACTER_CLASS, Dictionary<ushort, SCharacterLevDEF>>(new ClassComparer());

    /// <summary>
    /// One SFieldDEF per ushort id.
    /// </summary>
    private Dictionary<ushort, SFieldDEF> m_FieldDef = new Dictionary<ushort, SFieldDEF>();

    /// <summary>
    /// One field id can map to several SFieldModelDef rows, held in a List in the order they were
    /// added.
    /// </summary>
    private Dictionary<ushort, List<SFieldModelDef>> m_FieldModelDef = new Dictionary<ushort, List<SFieldModelDef>>();



    /// <summary>
    /// IndunDef.xml
    /// </summary>
    private Dictionary<ushort, SIndunDEF> m_IndunDef = new Dictionary<ushort, SIndunDEF>();

    /// <summary>
    /// IndunReward.xml
    /// </summary>
    private Dictionary<ushort, List<SIndunReward>> m_IndunRewardList = new Dictionary<ushort, List<SIndunReward>>();

    /// <summary>
    /// IndunRewardPrice.xml
    /// </summary>
    private Dictionary<ushort, List<SIndunRewardPrice>> m_IndunRewardPriceList = new Dictionary<ushort, List<SIndunRewardPrice>>();

    /// <summary>
    /// IndunClearCountReward.xml
    /// </summary>
    private Dictionary<ushort, List<SIndunClearCountReward>> m_IndunClearCountRewardList = new Dictionary<ushort, List<SIndunClearCountReward>>();

    /// <summary>
    /// IndunClearLevReward.xml
    /// </summary>
    private Dictionary<ushort, List<SIndunLevReward>> m_IndunLevRewardList = new Dictionary<ushort, List<SIndunLevReward>>();

    /// <summary>
    /// IndunClearReward.xml
    /// </summary>
    private Dictionary<ushort, List<SIndunClearReward>> m_IndunClearReward = new Dictionary<ushort, List<SIndunClearReward>>();

    /// <summary>
    /// IndunLevClearReward.xml
    /// </summary>
    private Dictionary<ushort, List<SIndunLevClearReward>> m_IndunLevClearReward = new Dictionary<ushort, List<SIndunLevClearReward>>();

    /// <summary>
    /// IndunRegen.xml
    /// </summary>
    private Dictionary<ushort, List<SIndunRegen>> m_IndunRegenList = new Dictionary<ushort, List<SIndunRegen>>();

    /// <summary>
    /// IndunMission.xml
    /// </summary>
    private Dictionary<ushort, SIndunMissionDef> m_IndunMission = new Dictionary<ushort, SIndunMissionDef>();

    /// <summary>
    /// Single-row skill table: one SSkillDEF per ushort id.
    /// </summary>
    private Dictionary<ushort, SSkillDEF> m_SkillDef = new Dictionary<ushort, SSkillDEF>();

    /// <summary>
    /// The list element type is the nullable SSkillDEF?, so a slot in a group can hold null and
    /// readers must check HasValue before using Value.
    /// </summary>
    private Dictionary<ushort, List<SSkillDEF?>> m_GroupSkillDefList = new Dictionary<ushort, List<SSkillDEF?>>();

    /// <summary>
    /// One SSkillLearn per ushort id.
    /// </summary>
    private Dictionary<ushort, SSkillLearn> m_SkillLearn = new Dictionary<ushort, SSkillLearn>();

    /// <summary>
    /// One SSkillAction per ushort id.
    /// </summary>
    private Dictionary<ushort, SSkillAction> m_SkillAction = new Dictionary<ushort, SSkillAction>();

    /// <summary>
    /// One id maps to a List of SLinkSkill rows.
    /// </summary>
    private Dictionary<ushort, List<SLinkSkill>> m_LinkSkillList = new Dictionary<ushort, List<SLinkSkill>>();

    /// <summary>
    /// One SInfluenceDEF per ushort id.
    /// </summary>
    private Dictionary<ushort, SInfluenceDEF> m_InfluenceDef = new Dictionary<ushort, SInfluenceDEF>();

    /// <summary>
    /// One SItemDEF per ushort id; most other item tables below share this ushort key type.
    /// </summary>
    private Dictionary<ushort, SItemDEF> m_ItemDef = new Dictionary<ushort, SItemDEF>();

    /// <summary>
    /// Holds the SItemAbility row as stored, one per ushort id.
    /// </summary>
    private Dictionary<ushort, SItemAbility> m_ItemAbility = new Dictionary<ushort, SItemAbility>();

    /// <summary>
    /// The same item id mapped to a per-type lookup, so one EITEMABILITY_TYPE gives one float
    /// value. A type with no entry has no value at all, so readers need TryGetValue instead of the
    /// indexer, which throws KeyNotFoundException.
    /// </summary>
    private Dictionary<ushort, Dictionary<EITEMABILITY_TYPE, float>> m_ItemAbilityDic = new Dictionary<ushort, Dictionary<EITEMABILITY_TYPE, float>>();

    /// <summary>
    /// One SItemLimit per ushort id.
    /// </summary>
    private Dictionary<ushort, SItemLimit> m_ItemLimit = new Dictionary<ushort, SItemLimit>();

    /// <summary>
    /// One id maps to a List of SItemEnhance rows.
    /// </summary>
    private Dictionary<ushort, List<SItemEnhance>> m_ItemEnhance = new Dictionary<ushort, List<SItemEnhance>>();

    /// <summary>
    /// One id maps to a List of SItemEnhanceMaterial rows.
    /// </summary>
    private Dictionary<ushort, List<SItemEnhanceMaterial>> m_ItemEnhanceMaterial = new Dictionary<ushort, List<SItemEnhanceMaterial>>();

    /// <summary>
    /// One SItemEnhanceEffect per ushort id.
    /// </summary>
    private Dictionary<ushort, SItemEnhanceEffect> m_ItemEnhanceEffect = new Dictionary<ushort, SItemEnhanceEffect>();

    /// <summary>
    /// One id maps to a List of SItemReforge rows.
    /// </summary>
    private Dictionary<ushort, List<SItemReforge>> m_ItemReforgeList = new Dictionary<ushort, List<SItemReforge>>();

    /// <summary>
    /// One id maps to a List of SItemReforgeExp rows.
    /// </summary>
    private Dictionary<ushort, List<SItemReforgeExp>> m_ItemReforgeExpList = new Dictionary<ushort, List<SItemReforgeExp>>();

    /// <summary>
    /// ItemCraft.xml
    /// </summary>
    private Dictionary<ushort, List<SItemCraft>> m_ItemCraft = new Dictionary<ushort, List<SItemCraft>>();

    /// <summary>
    /// ItemCraftPrice.xml
    /// </summary>
    private Dictionary<ushort, List<SItemCraftPrice>> m_ItemCraftPrice = new Dictionary<ushort, List<SItemCraftPrice>>();

    /// <summary>
    /// ItemPolishing.xml
    /// </summary>
    private Dictionary<ushort, List<SItemPolishing>> m_ItemPolishing = new Dictionary<ushort, List<SItemPolishing>>();

    /// <summary>
    /// ItemPolishingPrice.xml
    /// </summary>
    private Dictionary<ushort, List<SItemPolishingPrice>> m_ItemPolishingPrice = new Dictionary<ushort, List<SItemPolishingPrice>>();

    /// <summary>
    /// ItemMaking.xml
    /// </summary>
    private Dictionary<ushort, SItemMaking> m_ItemMaking = new Dictionary<ushort, SItemMaking>();

    /// <summary>
    /// ItemMakingRecipe.xml
    /// </summary>
    private Dictionary<ushort, List<SItemMakingRecipe>> m_ItemMakingRecipe = new Dictionary<ushort, List<SItemMakingRecipe>>();

    /// <summary>
    /// ItemMakingGroup.xml
    /// </summary>
    private Dictionary<ushort, List<SItemMakingGroup>> m_ItemMakingGroup = new Dictionary<ushort, List<SItemMakingGroup>>();

    /// <summary>
    /// ItemDecompose.xml
    /// </summary>
    private Dictionary<ushort, List<SItemDecompose>> m_ItemDecompose = new Dictionary<ushort, List<SItemDecompose>>();

    /// <summary>
    /// ItemAlchemy.xml
    /// </summary>
    private Dictionary<ushort, SItemAlchemy> m_ItemAlchemy = new Dictionary<ushort, SItemAlchemy>();

    /// <summary>
    /// ItemDescent.xml
    /// </summary>
    private Dictionary<ushort, List<SItemDescent>> m_ItemDescent = new Dictionary<ushort, List<SItemDescent>>();

    /// <summary>
    /// ItemBox.xml
    /// </summary>
    private Dictionary<ushort, List<SItemBox>> m_ItemBoxList = new Dictionary<ushort, List<SItemBox>>();

    /// <summary>
    /// ItemGacha.xml
    /// </summary>
    private Dictionary<ushort, SItemGacha> m_ItemGachaList = new Dictionary<ushort, SItemGacha>();

    /// <summary>
    /// ItemMarket.xml
    /// </summary>
    private Dictionary<ushort, SItemMarket> m_ItemMarket = new Dictionary<ushort, SItemMarket>();

    /// <summary>
    /// One SPointDEF per ushort id.
    /// </summary>
    private Dictionary<ushort, SPointDEF> m_PointDef = new Dictionary<ushort, SPointDEF>();

    /// <summary>
    /// One SPointUse per ushort id.
    /// </summary>
    private Dictionary<ushort, SPointUse> m_PointUse = new Dictionary<ushort, SPointUse>();

    /// <summary>
    /// MaxPoint.xml
    /// </summary>
    private Dictionary<ushort, List<SMaxPoint>> m_MaxPointList = new Dictionary<ushort, List<SMaxPoint>>();

    /// <summary>
    /// BootyDef.xml
    /// </summary>
    private Dictionary<ushort, SBootyDEF> m_BootyDef = new Dictionary<ushort, SBootyDEF>();

    /// <summary>
    /// BootyExp.xml
    /// </summary>
    private Dictionary<ushort, List<SBootyExp>> m_BootyExpTable = new Dictionary<ushort, List<SBootyExp>>();

    /// <summary>
    /// BootyExpPrice.xml
    /// </summary>
    private Dictionary<ushort, List<SBootyExpPrice>> m_BootyExpPrice = new Dictionary<ushort, List<SBootyExpPrice>>();

    /// <summary>
    /// One SQuestDEF per ushort id; the process and reward tables after it use the same key type.
    /// </summary>
    private Dictionary<ushort, SQuestDEF> m_QuestDef = new Dictionary<ushort, SQuestDEF>();

    /// <summary>
    /// QuestProcess.xml
    /// </summary>
    private Dictionary<ushort, SQuestProcess> m_QuestProcess = new Dictionary<ushort, SQuestProcess>();

    /// <summary>
    /// QuestReward.xml
    /// </summary>
    private Dictionary<ushort, List<SQuestReward>> m_QuestRewardList = new Dictionary<ushort, List<SQuestReward>>();

    /// <summary>
    /// One SAchieveDEF per ushort id; the process and reward tables after it use the same key type.
    /// </summary>
    private Dictionary<ushort, SAchieveDEF> m_AchieveDef = new Dictionary<ushort, SAchieveDEF>();

    /// <summary>
    /// AchieveProcess.xml
    /// </summary>
    private Dictionary<ushort, SAchieveProcess> m_AchieveProcess = new Dictionary<ushort, SAchieveProcess>();

    /// <summary>
    /// AchieveReward.xml
    /// </summary>
    private Dictionary<ushort, List<SAchieveReward>> m_AchieveRewardList = new Dictionary<ushort, List<SAchieveReward>>();

    // 외부 파일
    /// <summary>
    /// FileList.xml
    /// </summary>
    private Dictionary<uint, SFileList> m_FileList = new Dictionary<uint, SFileList>();

    /// <summary>
    /// ModelFileList.xml
    /// </summary>
    private Dictionary<uint, SModelFileList> m_ModelFileList = new Dictionary<uint, SModelFileList>();

    /// <summary>
    /// ModelList.xml
    /// </summary>
    private Dictionary<uint, List<SModelList>> m_ModelList = new Dictionary<uint, List<SModelList>>();

    /// <summary>
    /// AtlasFileList.xml
    /// </summary>
    private Dictionary<uint, SAtlasFileList> m_AtlasFileList = new Dictionary<uint, SAtlasFileList>();

    /// <summary>
    /// GameText.xml
    /// </summary>
    private Dictionary<uint, STextList> m_GameTextList = new Dictionary<uint, STextList>();

    /// <summary>
    /// NameText.xml
    /// </summary>
    private Dictionary<uint, SText> m_NameTextList = new Dictionary<uint, SText>();

    /// <summary>
    /// InterfaceText.xml
    /// </summary>
    private Dictionary<uint, SText> m_InterFaceTextList = new Dictionary<uint, SText>();

    /// <summary>
    /// ErrorText.xml
    /// </summary>
    private Dictionary<uint, SText> m_ErrorTextList = new Dictionary<uint, SText>();

    /// <summary>
    /// Public load flag that starts false.
    /// </summary>
    public bool m_bIsLoad = false;

    /// <summary>
    /// Public and has no initializer, so it is null until something assigns it.
    /// </summary>
    public string m_HeroName;

    /// <summary>
    /// Unlike the other text tables it has no initializer, so it stays null until a Dictionary is
    /// assigned; any code reading it has to check for null first.
    /// </summary>
    private Dictionary<uint, SText> m_PatchTextList;

    /// <summary>
    /// A flat List with no key, so rows are found by position or by scanning.
    /// </summary>
    private List<SLoadingInfo> m_LoadingInfoList = new List<SLoadingInfo>();

    /// <summary>
    /// Animation.xml
    /// </summary>
    private Dictionary<uint, SAnimationDEF> m_AnimationList = new Dictionary<uint, SAnimationDEF>();

    /// <summary>
    /// One SRegenDEF per ushort id.
    /// </summary>
    private Dictionary<ushort, SRegenDEF> m_RegenList = new Dictionary<ushort, SRegenDEF>();

    /// <summary>
    /// The only table held in a MultiDictionary rather than a Dictionary; its rows are
    /// SRegenDataDEF keyed by a ushort.
    /// </summary>
    private MultiDictionary<ushort, SRegenDataDEF> m_RegenDataList = new MultiDictionary<ushort, SRegenDataDEF>();

    /// <summary>
    /// TransformDef.xml
    /// </summary>
    private Dictionary<ushort, Dictionary<byte, STransformDEF>> m_TransformDefList = new Dictionary<ushort, Dictionary<byte, STransformDEF>>();

    /// <summary>
    /// TransformEx.xml
    /// </summary>
    private Dictionary<ushort, List<STransformExDEF>> m_TransformExDefList = new Dictionary<ushort, List<STransformExDEF>>();

    /// <summary>
    /// TransformSkill.xml
    /// </summary>
    private Dictionary<ushort, List<STransformSkillDEF>> m_TransformSkillList = new Dictionary<ushort, List<STransformSkillDEF>>();

    /// <summary>
    /// GuildLev.xml
    /// </summary>
    private Dictionary<ushort, SGuildLev> m_GuildLevList = new Dictionary<ushort, SGuildLev>();

    /// <summary>
    /// GuildPermit.xml
    /// </summary>
    private Dictionary<ushort, SGuildPermit> m_GuildPermitList = new Dictionary<ushort, SGuildPermit>();

    /// <summary>
    /// GuildCreate.xml
    /// </summary>
    private Dictionary<ushort, SCreateGuildDEF> m_GuildCreateList = new Dictionary<ushort, SCreateGuildDEF>();

    /// <summary>
    /// GuildEvent.xml
    /// </summary>
    private Dictionary<ushort, SGuildEvent> m_GuildEventList = new Dictionary<ushort, SGuildEvent>();

    /// <summary>
    /// GuildContrib.xml
    /// </summary>
    private Dictionary<ushort, SGuildContrib> m_GuildContribList = new Dictionary<ushort, SGuildContrib>();

    /// <summary>
    /// GuildContribReward.xml
    /// </summary>
    private Dictionary<ushort, List<SGuildContribReward>> m_GuildContribRewardList = new Dictionary<ushort, List<SGuildContribReward>>();

    /// <summary>
    /// GuildSkill.xml
    /// </summary>
    private Dictionary<ushort, SGuildSkill> m_GuildSkill = new Dictionary<ushort, SGuildSkill>();

    /// <summary>
    /// GuildBoss.xml
    /// </summary>
    private Dictionary<ushort, SGuildBoss> m_GuildBossList = new Dictionary<ushort, SGuildBoss>();

    /// <summary>
    /// Wing.xml
    /// </summary>
    private Dictionary<ushort, SWingDEF> m_WingList = new Dictionary<ushort, SWingDEF>();

    /// <summary>
    /// WingAbility.xml
    /// </summary>
    private Dictionary<ushort, List<SWingAbility>> m_WingAbilityList = new Dictionary<ushort, List<SWingAbility>>();

    /// <summary>
    /// Territory.xml
    /// </summary>
    private Dictionary<ushort, List<STerritoryDef>> m_TerritoryList = new Dictionary<ushort, List<STerritoryDef>>();

    /// <summary>
    /// TerritoryMaterial.xml
    /// </summary>
    private Dictionary<ushort, List<STerritoryMaterialList>> m_TerritoryMaterialLIst = new Dictionary<ushort, List<STerritoryMaterialList>>();

    /// <summary>
    /// TerritoryReward.xml
    /// </summary>
    private Dictionary<ushort, STerritoryRewardList> m_TerritoryRewardList = new Dictionary<ushort, STerritoryRewardList>();

    /// <summary>
    /// GuideDef.xml
    /// </summary>
    private Dictionary<ushort, SGuideDef> m_GuideDef = new Dictionary<ushort, SGuideDef>();

    /// <summary>
    /// GuideObjList.xml
    /// </summary>
    private Dictionary<ushort, List<SGuideObjList>> m_GuidObjList = new Dictionary<ushort, List<SGuideObjList>>();

    /// <summary>
    /// InvenExpandDef.xml
    /// </summary>
    private Dictionary<ushort, SInvenExpandDef> m_InvenExpandDefList = new Dictionary<ushort, SInvenExpandDef>();

    /// <summary>
    /// CutSceneDef.xml
    /// </summary>
    private Dictionary<ushort, SCutSceneDef> m_CutSceneDef = new Dictionary<ushort, SCutSceneDef>();

    /// <summary>
    /// AttendanceDef.xml
    /// </summary>
    private Dictionary<ushort, SAttendDef> m_AttendanceList = new Dictionary<ushort, SAttendDef>();

    /// <summary>
    /// AttendanceReward.xml
    /// </summary>
    private Dictionary<ushort, List<SAttendReward>> m_AttendRewardList = new Dictionary<ushort, List<SAttendReward>>();

    /// <summary>
    /// One id maps to a List of SNpcPortal rows.
    /// </summary>
    private Dictionary<ushort, List<SNpcPortal>> m_NpcPortal = new Dictionary<ushort, List<SNpcPortal>>();

    /// <summary>
    /// One id maps to a List of SFieldPortalDEF rows.
    /// </summary>
    private Dictionary<ushort, List<SFieldPortalDEF>> m_FieldPortalDef = new Dictionary<ushort, List<SFieldPortalDEF>>();

    /// <summary>
    /// ArenaEventDef.xml
    /// </summary>
    private Dictionary<ushort, SArenaEventDef> m_ArenaEventDef = new Dictionary<ushort, SArenaEventDef>();

    /// <summary>
    /// ArenaRanking.xml
    /// </summary>
    private Dictionary<ushort, List<SArenaEventRankingReward>> m_ArenaEventRankingReward = new Dictionary<ushort, List<SArenaEventRankingReward>>();

    /// <summary>
    /// CashShopDef.xml
    /// </summary>
    private Dictionary<ushort, List<SCashShopDef>> m_CashShopList = new Dictionary<ushort, List<SCashShopDef>>();

    /// <summary>
    /// CashShopSale.xml
    /// </summary>
    private Dictionary<ushort, SCashProduct> m_CashProduct = new Dictionary<ushort, SCashProduct>();

    /// <summary>
    /// CashShopSaleItem.xml
    /// </summary>
    private Dictionary<ushort, List<SCashProductitemList>> m_CashProducItemList = new Dictionary<ushort, List<SCashProductitemList>>();

    /// <summary>
    /// CashPurchasLogName.xml
    /// </summary>
    private Dictionary<ushort, SCashPurchaseLogName> m_CashPurchasLogNameList = new Dictionary<ushort, SCashPurchaseLogName>();

    /// <summary>
    /// CashShopCategoryEvent.xml
    /// </summary>
    private Dictionary<ushort, List<SCashShopCategoryEvent>> m_CashShopCategoryEventList = new Dictionary<ushort, List<SCashShopCategoryEvent>>();

    /// <summary>
    /// ContentsLimit.xml
    /// </summary>
    private Dictionary<byte, SContentsLimitDef> m_ContentsLimitDef = new Dictionary<byte, SContentsLimitDef>();

    /// <summary>
    /// Keyed by byte, so at most 256 keys (0 to 255), and each key holds a List of SFilterwordDef
    /// rows.
    /// </summary>
    private Dictionary<byte, List<SFilterwordDef>> m_FilterwordDef = new Dictionary<byte, List<SFilterwordDef>>();

    /// <summary>
    /// One SCharacterEvent per ushort id; its rewards are stored separately in
    /// m_CharacterEventRewardList under the same key type.
    /// </summary>
    private Dictionary<ushort, SCharacterEvent> m_CharacterEventList = new Dictionary<ushort, SCharacterEvent>();

    /// <summary>
    /// One id maps to a List of SCharacterEventReward rows.
    /// </summary>
    private Dictionary<ushort, List<SCharacterEventReward>> m_CharacterEventRewardList = new Dictionary<ushort, List<SCharacterEventReward>>();

    /// <summary>
    /// One SCharacterExpPrice per ushort id.
    /// </summary>
    private Dictionary<ushort, SCharacterExpPrice> m_CharacterExpPriceList = new Dictionary<ushort, SCharacterExpPrice>();

    /// <summary>
    /// Byte-keyed, so there are at most 256 SCountryDef entries.
    /// </summary>
    private Dictionary<byte, SCountryDef> m_CountryList = new Dictionary<byte, SCountryDef>();

    /// <summary>
    /// One id maps to a List of SPurchasingGuidance rows.
    /// </summary>
    private Dictionary<ushort, List<SPurchasingGuidance>> m_PurchasingGuidanceList = new Dictionary<ushort, List<SPurchasingGuidance>>();

    /// <summary>
    /// One SVehicleDef per ushort id.
    /// </summary>
    private Dictionary<ushort, SVehicleDef> m_VehicleList = new Dictionary<ushort, SVehicleDef>();

    /// <summary>
    /// A StringBuilder shared by the instance, starting with room for 128 characters; it grows past
    /// that when needed. Because it is shared, one user has to finish with it, or clear it, before
    /// another starts.
    /// </summary>
    private StringBuilder m_FilterSB = new StringBuilder(128);

    #endregion


    #region PublicMethod

    /// <summary>
    /// Turns a raw byte array into a boxed struct of the given type by copying the bytes through
    /// unmanaged memory. The result is an object, so callers cast it to the struct type and must
    /// handle null first.
    /// </summary>
    public static object ByteArrToStruct(byte[] arr, Type type)
    {
        // Marshal.SizeOf gives the unmanaged size of the layout. For example, a sequential struct
        // with two int fields is 8 bytes, so an 8-byte array passes and a 7- or 9-byte array is
        // rejected.
        if (Marshal.SizeOf(type) != arr.Length)
        {
            // A size mismatch gives null instead of throwing, so reading a too-short buffer past
            // its end cannot happen.
            return null;
        }

        // Allocates exactly arr.Length bytes of unmanaged memory. The size check above has already
        // made this equal to the struct's unmanaged size.
        IntPtr buffer = Marshal.AllocHGlobal(arr.Length);
        // Copies the whole array into the buffer from offset 0, so the bytes must already be in
        // the field order and byte order that the struct layout expects.
        Marshal.Copy(arr, 0, buffer, arr.Length);
        // Builds a new boxed instance of type from the buffer's contents; the returned object does
        // not point into the buffer.
        object obj = Marshal.PtrToStructure(buffer, type);
        // Frees the unmanaged buffer. This is safe here because obj already holds its own copy of
        // the data.
        Marshal.FreeHGlobal(buffer);

        // Returns the boxed struct. It is non-null whenever the size check passed.
        return obj;
    }


    #endregion

    #region PrivateMethod

    // 클리어
    private void MultiplexClear(IDictionary Collection)
    {
        // Walks the dictionary's entries before emptying it.
        IDictionaryEnumerator Enumerator = Collection.GetEnumerator();

        // Visits every entry in turn; the loop only reads the outer collection, so enumerating it
        // stays valid.
        while (Enumerator.MoveNext())
        {
            if ((object)Enumerator.Current.GetType() == (object)typeof(IList))
            {
                IList DataList = Enumerator.Current as IList;

                DataList.Clear();
            }

            if ((object)Enumerator.Current.GetType() == (object)typeof(IDictionary))
            {
                IDictionary DataList = Enumerator.Current as IDictionary;

                DataList.Clear();
            }
        }

        // Empties the outer dictionary after the walk, so Count is 0 when the method returns,
        // whatever the entries held.
        Collection.Clear();
    }

    /// <summary>
    /// List overload with the same steps as the dictionary version: visit each element, then empty
    /// the list.
    /// </summary>
    private void MultiplexClear(IList Collection)
    {
        // Enumerates the list's elements; the list is not changed during the walk, so the
        // enumerator stays valid.
        IEnumerator Enumerator = Collection.GetEnumerator();

        // Runs once per element, so an empty list goes straight to the final Clear.
        while (Enumerator.MoveNext())
        {
            if ((object)Enumerator.Current.GetType() == (object)typeof(IList))
            {
                IList DataList = Enumerator.Current as IList;

                DataList.Clear();
            }

            if ((object)Enumerator.Current.GetType() == (object)typeof(IDictionary))
            {
                IDictionary DataList = Enumerator.Current as IDictionary;

                DataList.Clear();
            }
        }

        // Empties the outer list after the walk, so Count is 0 when the method returns.
        Collection.Clear();
    }

    #endregion
}
