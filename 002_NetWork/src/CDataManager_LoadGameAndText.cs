/*
 * Fills CDataManager's lookup tables from game data in two ways. Binary tables are decoded record
 * by record through BinaryReaderCall, whose callback files each record into a dictionary keyed by
 * one of its fields. Tab-separated text tables are parsed with Util.CTxtParser and read by column
 * name. Two filing shapes recur: a one-record-per-key map, where a repeated key either throws from
 * Dictionary.Add or is skipped by a ContainsKey guard, and a key-to-list map that keeps every
 * record sharing a key in read order. The BinaryReaderCall loaders never clear their tables, so
 * calling one twice adds onto what is already there, while most text loaders clear first so they
 * can be rerun to reload.
 */
using System.IO;
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Reflection.Emit;

public partial class CDataManager
{
	/// <summary>
	/// Groups recipe records by Id: several records may share an Id, and all of them are kept in
	/// the order they were read.
	/// </summary>
	public void LoadItemMakingRecipe(BinaryReader Reader)
	{
		// The lambda is the per-record callback; it receives each decoded SItemMakingRecipe and
		// only decides where that record is stored.
		BinaryReaderCall<SItemMakingRecipe>(Reader,
			(Data) =>		// Lamda
			{
				// Creating the list on the first sighting of a key is what lets later records with
				// the same key append instead of throwing; for example, three records with Id 5
				// end up as one list of three.
				if (m_ItemMakingRecipe.ContainsKey(Data.Id) == false)
				{
					m_ItemMakingRecipe.Add(Data.Id, new List<SItemMakingRecipe>());
				}

				m_ItemMakingRecipe[Data.Id].Add(Data);
			});
	}

	/// <summary>
	/// Same grouping pattern, but keyed by Group rather than Id, so one group key collects every
	/// record that names it.
	/// </summary>
	public void LoadItemMakingGroup(BinaryReader Reader)
	{
		BinaryReaderCall<SItemMakingGroup>(Reader,
			(Data) =>		// Lamda
			{
				if (m_ItemMakingGroup.ContainsKey(Data.Group) == false)
				{
					m_ItemMakingGroup.Add(Data.Group, new List<SItemMakingGroup>());
				}

				m_ItemMakingGroup[Data.Group].Add(Data);
			});
	}

	/// <summary>
	/// Groups decompose records by Id, keeping every record for an Id in read order.
	/// </summary>
	public void LoadItemDecompose(BinaryReader Reader)
	{
		BinaryReaderCall<SItemDecompose>(Reader,
			(Data) =>		// Lamda
			{
				if (m_ItemDecompose.ContainsKey(Data.Id) == false)
				{
					m_ItemDecompose.Add(Data.Id, new List<SItemDecompose>());
				}
				m_ItemDecompose[Data.Id].Add(Data);
			});
	}

	/// <summary>
	/// One record per ItemId with no guard: a second record with the same ItemId makes
	/// Dictionary.Add throw ArgumentException from inside the callback.
	/// </summary>
	public void LoadItemAlchemy(BinaryReader Reader)
	{
		BinaryReaderCall<SItemAlchemy>(Reader,
			(Data) =>		// Lamda
			{
				m_ItemAlchemy.Add(Data.ItemId, Data);
			});
	}

	/// <summary>
	/// Keyed by EnhanceId instead of Id, so lookups must use the enhance key; every record sharing
	/// it is kept in one list.
	/// </summary>
	public void LoadItemDescent(BinaryReader Reader)
	{
		BinaryReaderCall<SItemDescent>(Reader,
			(Data) =>		// Lamda
			{
				if (m_ItemDescent.ContainsKey(Data.EnhanceId) == false)
				{
					m_ItemDescent.Add(Data.EnhanceId, new List<SItemDescent>());
				}
				m_ItemDescent[Data.EnhanceId].Add(Data);
			});
	}

	/// <summary>
	/// Collects all records naming the same BoxId into one list, in file order.
	/// </summary>
	public void LoadItemBox(BinaryReader Reader)
	{
		BinaryReaderCall<SItemBox>(Reader,
				(Data) =>		// Lamda
				{
					if (m_ItemBoxList.ContainsKey(Data.BoxId) == false)
					{
						m_ItemBoxList.Add(Data.BoxId, new List<SItemBox>());
					}
					m_ItemBoxList[Data.BoxId].Add(Data);
				});
	}

	/// <summary>
	/// One record per Id; a duplicate Id throws from Dictionary.Add.
	/// </summary>
	public void LoadItemGacha(BinaryReader Reader)
	{
		BinaryReaderCall<SItemGacha>(Reader,
				(Data) =>		// Lamda
				{
					m_ItemGachaList.Add(Data.Id, Data);
				});
	}

	/// <summary>
	/// One record per ItemId; a duplicate ItemId throws.
	/// </summary>
	public void LoadItemMarket(BinaryReader Reader)
	{
		BinaryReaderCall<SItemMarket>(Reader,
				(Data) =>		// Lamda
				{
					m_ItemMarket.Add(Data.ItemId, Data);
				});
	}

	/// <summary>
	/// One definition per Type; a repeated Type throws.
	/// </summary>
	public void LoadPointDef(BinaryReader Reader)
	{
		BinaryReaderCall<SPointDEF>(Reader,
				(Data) =>		// Lamda
				{
					m_PointDef.Add(Data.Type, Data );
				});
	}

	/// <summary>
	/// One usage record per Type, stored in a separate table from the definitions above; a repeated
	/// Type throws.
	/// </summary>
	public void LoadPointUse(BinaryReader Reader)
	{
		BinaryReaderCall<SPointUse>(Reader,
				(Data) =>		// Lamda
				{
					m_PointUse.Add(Data.Type, Data);
				});
	}

    /// <summary>
    /// Several max-point rows may share a Type; all of them are kept under that Type in read order.
    /// </summary>
    public void LoadMaxPointTable(BinaryReader Reader)
    {
        BinaryReaderCall<SMaxPoint>(Reader,
                (Data) =>		// Lamda
                {
                    if (m_MaxPointList.ContainsKey(Data.Type) == false)
                    {
                        m_MaxPointList.Add(Data.Type, new List<SMaxPoint>());
                    }

					m_MaxPointList[Data.Type].Add(Data);
                });
    }

    /// <summary>
    /// One definition per Id; a duplicate Id throws.
    /// </summary>
    public void LoadBootyDef(BinaryReader Reader)
    {
        BinaryReaderCall<SBootyDEF>(Reader,
                (Data) =>		// Lamda
                {
                    m_BootyDef.Add(Data.Id, Data);
                });
    }

    /// <summary>
    /// All experience rows with the same Id are grouped together, in the order read.
    /// </summary>
    public void LoadBootyExpTable(BinaryReader Reader)
    {
        BinaryReaderCall<SBootyExp>(Reader,
                (Data) =>		// Lamda
                {
                    if (m_BootyExpTable.ContainsKey(Data.Id) == false)
                    {
                        m_BootyExpTable.Add(Data.Id, new List<SBootyExp>());
                    }
                    m_BootyExpTable[Data.Id].Add(Data);
                });
    }

    /// <summary>
    /// Price rows grouped per Id in read order, kept in a table separate from the experience rows.
    /// </summary>
    public void LoadBootyExpPrice(BinaryReader Reader)
    {
        BinaryReaderCall<SBootyExpPrice>(Reader,
                (Data) =>		// Lamda
                {
                    if (m_BootyExpPrice.ContainsKey(Data.Id) == false)
                    {
                        m_BootyExpPrice.Add(Data.Id, new List<SBootyExpPrice>());
                    }
                    m_BootyExpPrice[Data.Id].Add(Data);
                });
    }

    /// <summary>
    /// One quest definition per Id; a duplicate Id throws.
    /// </summary>
    public void LoadQuestDef(BinaryReader Reader)
    {
        BinaryReaderCall<SQuestDEF>(Reader,
                (Data) =>		// Lamda
                {
                    m_QuestDef.Add(Data.Id, Data);
                });
    }

    /// <summary>
    /// Keyed by ProcessId, not Id; a repeated ProcessId throws.
    /// </summary>
    public void LoadQuestProcess(BinaryReader Reader)
    {
        BinaryReaderCall<SQuestProcess>(Reader,
                (Data) =>		// Lamda
                {
                    m_QuestProcess.Add(Data.ProcessId, Data);
                });
    }

    /// <summary>
    /// Grouped by RewardId, so one reward id can map to many reward rows.
    /// </summary>
    public void LoadQuestRewardList(BinaryReader Reader)
    {
        BinaryReaderCall<SQuestReward>(Reader,
                (Data) =>		// Lamda
                {
                    if (m_QuestRewardList.ContainsKey(Data.RewardId) == false)
                    {
                        m_QuestRewardList.Add(Data.RewardId, new List<SQuestReward>());
                    }

                    m_QuestRewardList[Data.RewardId].Add(Data);
                });
    }

    /// <summary>
    /// One achievement definition per Id; a duplicate throws.
    /// </summary>
    public void LoadAchieveDef(BinaryReader Reader)
    {
        BinaryReaderCall<SAchieveDEF>(Reader,
                (Data) =>		// Lamda
                {
                    m_AchieveDef.Add(Data.Id, Data);
                });
    }

    /// <summary>
    /// Keyed by ProcessId; a repeated ProcessId throws.
    /// </summary>
    public void LoadAchieveProcess(BinaryReader Reader)
    {
        BinaryReaderCall<SAchieveProcess>(Reader,
                (Data) =>		// Lamda
                {
                    m_AchieveProcess.Add(Data.ProcessId, Data);
                });
    }

    /// <summary>
    /// Grouped by RewardId, with every row for that id kept in read order.
    /// </summary>
    public void LoadAchieveRewardList(BinaryReader Reader)
    {
        BinaryReaderCall<SAchieveReward>(Reader,
                (Data) =>		// Lamda
                {
                    if (m_AchieveRewardList.ContainsKey(Data.RewardId) == false)
                    {
                        m_AchieveRewardList.Add(Data.RewardId, new List<SAchieveReward>());
                    }

                    m_AchieveRewardList[Data.RewardId].Add(Data);
                });
    }

    /// <summary>
    /// One definition per Id; a duplicate Id throws.
    /// </summary>
    public void LoadRegenDef(BinaryReader Reader)
    {
        BinaryReaderCall<SRegenDEF>(Reader,
                (Data) =>		// Lamda
                {
                    m_RegenList.Add(Data.Id, Data);
                });
    }

    /// <summary>
    /// Two-level map, first by Id and then by Lev; the same Lev under different Ids is fine, but a
    /// repeated (Id, Lev) pair throws from the inner Dictionary.Add.
    /// </summary>
    public void LoadTransformDef(BinaryReader Reader)
    {
        BinaryReaderCall<STransformDEF>(Reader,
                (Data) =>		// Lamda
                {
                    if (m_TransformDefList.ContainsKey(Data.Id) == false)
                    {
                        m_TransformDefList.Add(Data.Id, new Dictionary<byte, STransformDEF>());
                    }

                    m_TransformDefList[Data.Id].Add(Data.Lev, Data);
                });
    }

    /// <summary>
    /// List per Id: unlike the two-level table above, repeated entries for an Id are all kept.
    /// </summary>
    public void LoadTransformExDef(BinaryReader Reader)
    {
        BinaryReaderCall<STransformExDEF>(Reader,
                (Data) =>		// Lamda
                {
                    if (m_TransformExDefList.ContainsKey(Data.Id) == false)
                    {
                        m_TransformExDefList.Add(Data.Id, new List<STransformExDEF>());
                    }

                    m_TransformExDefList[Data.Id].Add(Data);
                });
    }

    /// <summary>
    /// Skill rows grouped by Id in read order.
    /// </summary>
    public void LoadTransformSkillDef(BinaryReader Reader)
    {
        BinaryReaderCall<STransformSkillDEF>(Reader,
                (Data) =>		// Lamda
                {
                    if (m_TransformSkillList.ContainsKey(Data.Id) == false)
                    {
                        m_TransformSkillList.Add(Data.Id, new List<STransformSkillDEF>());
                    }

                    m_TransformSkillList[Data.Id].Add(Data);
                });
    }

	/// <summary>
	/// One row per Lev; a repeated Lev throws.
	/// </summary>
	public void LoadGuildLev(BinaryReader Reader)
	{
		BinaryReaderCall<SGuildLev>(Reader,
				(Data) =>		// Lamda
				{
					m_GuildLevList.Add(Data.Lev, Data);
				});
	}

	/// <summary>
	/// Keyed by Position; a repeated Position throws.
	/// </summary>
	public void LoadGuildPermit(BinaryReader Reader)
	{
		BinaryReaderCall<SGuildPermit>(Reader,
				(Data) =>		// Lamda
				{
					m_GuildPermitList.Add(Data.Position, Data);
				});
	}

	/// <summary>
	/// One row per Lev; a repeated Lev throws.
	/// </summary>
	public void LoadCreateGuild(BinaryReader Reader)
	{
		BinaryReaderCall<SCreateGuildDEF>(Reader,
				(Data) =>		// Lamda
				{
					m_GuildCreateList.Add(Data.Lev, Data);
				});
	}

	/// <summary>
	/// Guarded single-record map: the first record with a given EventType wins, and later records
	/// with that EventType are silently dropped rather than throwing.
	/// </summary>
	public void LoadGuildEvent(BinaryReader Reader)
	{
		BinaryReaderCall<SGuildEvent>(Reader,
				(Data) =>		// Lamda
				{
					if(m_GuildEventList.ContainsKey(Data.EventType)==false)
					{
						m_GuildEventList.Add(Data.EventType, Data);
					}
				});
	}

	/// <summary>
	/// First record per ContribType is kept; later duplicates are ignored.
	/// </summary>
	public void LoadGuildContrib(BinaryReader Reader)
	{
		BinaryReaderCall<SGuildContrib>(Reader,
				(Data) =>		// Lamda
				{
					if(m_GuildContribList.ContainsKey(Data.ContribType)==false)
					{
						m_GuildContribList.Add(Data.ContribType, Data);
					}
				});
	}

	/// <summary>
	/// Rewards grouped by Lev, with every record for a level kept in read order.
	/// </summary>
	public void LoadGuildContribReward(BinaryReader Reader)
	{
		BinaryReaderCall<SGuildContribReward>(Reader,
				(Data) =>		// Lamda
				{
					if(m_GuildContribRewardList.ContainsKey(Data.Lev)==false)
					{
						m_GuildContribRewardList.Add(Data.Lev, new List<SGuildContribReward>());
					}
					
					m_GuildContribRewardList[Data.Lev].Add(Data);
				});
	}

	/// <summary>
	/// First record per SkillId is kept; later duplicates are dropped.
	/// </summary>
	public void LoadGuildSkill(BinaryReader Reader)
	{
		BinaryReaderCall<SGuildSkill>(Reader,
				(Data) =>		// Lamda
				{
					if(m_GuildSkill.ContainsKey(Data.SkillId)==false)
					{
						m_GuildSkill.Add(Data.SkillId, Data);
					}
				});
	}

    /// <summary>
    /// Keyed by MonsterId; only the first record for a monster is kept.
    /// </summary>
    public void LoadGuildBoss(BinaryReader Reader)
    {
        BinaryReaderCall<SGuildBoss>(Reader,
                (Data) =>		// Lamda
                {
                    if (m_GuildBossList.ContainsKey(Data.MonsterId) == false)
                    {
                        m_GuildBossList.Add(Data.MonsterId, Data);
                    }
                });
    }

    /// <summary>
    /// One row per Grade; a repeated Grade throws.
    /// </summary>
    public void LoadWingDef(BinaryReader Reader)
	{
		BinaryReaderCall<SWingDEF>(Reader,
				(Data) =>		// Lamda
				{
					m_WingList.Add(Data.Grade, Data);
				});
	}

	/// <summary>
	/// Uses the same Grade key as the wing table, but keeps every ability row for a grade in a
	/// list.
	/// </summary>
	public void LoadWingAbilityList(BinaryReader Reader)
	{
		BinaryReaderCall<SWingAbility>(Reader,
				(Data) =>		// Lamda
				{
					if (m_WingAbilityList.ContainsKey(Data.Grade) == false)
					{
						m_WingAbilityList.Add(Data.Grade, new List<SWingAbility>());
					}

					m_WingAbilityList[Data.Grade].Add(Data);
				});
    }

    /// <summary>
    /// All territory rows with the same Type are grouped together.
    /// </summary>
    public void LoadTerritoryList(BinaryReader Reader)
    {
        BinaryReaderCall<STerritoryDef>(Reader,
                (Data) =>		// Lamda
                {
                    if (m_TerritoryList.ContainsKey(Data.Type) == false)
                    {
                        m_TerritoryList.Add(Data.Type, new List<STerritoryDef>());
                    }

                    m_TerritoryList[Data.Type].Add(Data);
                });
    }

    /// <summary>
    /// Material rows grouped by MaterialListId in read order.
    /// </summary>
    public void LoadTerritoryMaterialList(BinaryReader Reader)
    {
        BinaryReaderCall<STerritoryMaterialList>(Reader,
                (Data) =>		// Lamda
                {
                    if (m_TerritoryMaterialLIst.ContainsKey(Data.MaterialListId) == false)
                    {
                        m_TerritoryMaterialLIst.Add(Data.MaterialListId, new List<STerritoryMaterialList>());
                    }

                    m_TerritoryMaterialLIst[Data.MaterialListId].Add(Data);
                });
    }

    /// <summary>
    /// One reward row per RewardListId; a duplicate throws.
    /// </summary>
    public void LoadTerritoryRewardList(BinaryReader Reader)
    {
        BinaryReaderCall<STerritoryRewardList>(Reader,
                (Data) =>		// Lamda
                {
                    m_TerritoryRewardList.Add(Data.RewardListId, Data);
                });
    }

    /// <summary>
    /// One guide per Id; a duplicate throws.
    /// </summary>
    public void LoadGuideDef(BinaryReader Reader)
    {
        BinaryReaderCall<SGuideDef>(Reader,
                (Data) =>		// Lamda
                {
                    m_GuideDef.Add(Data.Id, Data);
                });
    }

    /// <summary>
    /// Objects grouped per guide Id, in read order.
    /// </summary>
    public void LoadGuideObjList(BinaryReader Reader)
    {
        BinaryReaderCall<SGuideObjList>(Reader,
                (Data) =>		// Lamda
                {
                    if(m_GuidObjList.ContainsKey(Data.Id) == false)
                    {
                        m_GuidObjList.Add(Data.Id, new List<SGuideObjList>());
                    }

                    m_GuidObjList[Data.Id].Add(Data);
                });
    }

	/// <summary>
	/// Keyed by SlotCnt, so lookups go by slot count rather than by an id; a repeated count throws.
	/// </summary>
	public void LoadInvenExpandDef(BinaryReader Reader)
	{
		BinaryReaderCall<SInvenExpandDef>(Reader,
				(Data) =>		// Lamda
				{
					m_InvenExpandDefList.Add(Data.SlotCnt, Data);
				});
    }

	/// <summary>
	/// One cut scene per Id; a duplicate throws.
	/// </summary>
	public void LoadCutSceneDef(BinaryReader Reader)
	{
		BinaryReaderCall<SCutSceneDef>(Reader,
				(Data) =>		// Lamda
				{
					m_CutSceneDef.Add(Data.Id, Data);
				});
    }

    /// <summary>
    /// One attendance definition per Id; a duplicate throws.
    /// </summary>
    public void LoadAttendDef(BinaryReader Reader)
    {
        BinaryReaderCall<SAttendDef>(Reader,
                (Data) =>		// Lamda
                {
                    m_AttendanceList.Add(Data.Id, Data);
                });
    }
    
    /// <summary>
    /// Reward rows grouped under their attendance Id, in read order.
    /// </summary>
    public void LoadAttendRewardList(BinaryReader Reader)
    {
        BinaryReaderCall<SAttendReward>(Reader,
                (Data) =>		// Lamda
                {
                    if(m_AttendRewardList.ContainsKey(Data.Id) == false)
                    {
                        m_AttendRewardList.Add(Data.Id, new List<SAttendReward>());
                    }

                    m_AttendRewardList[Data.Id].Add(Data);
                });
    }

    /// <summary>
    /// Portal rows grouped per Id.
    /// </summary>
    public void LoadNpcPortalDef(BinaryReader Reader)
    {
        BinaryReaderCall<SNpcPortal>(Reader,
                (Data) =>		// Lamda
                {
                    if(m_NpcPortal.ContainsKey(Data.Id) == false)
                    {
                        m_NpcPortal.Add(Data.Id, new List<SNpcPortal>());
                    }

                    m_NpcPortal[Data.Id].Add(Data);
                });
    }

	/// <summary>
	/// Grouped by SourceFieldId, so each list holds every portal row that names that field as its
	/// source.
	/// </summary>
	public void LoadFieldPortalDef(BinaryReader Reader)
	{
		BinaryReaderCall<SFieldPortalDEF>(Reader,
				(Data) =>		// Lamda
				{
					if(m_FieldPortalDef.ContainsKey(Data.SourceFieldId) == false)
					{
						m_FieldPortalDef.Add(Data.SourceFieldId, new List<SFieldPortalDEF>());
					}

					m_FieldPortalDef[Data.SourceFieldId].Add(Data);
				});
    }

    /// <summary>
    /// One event per Id; a duplicate throws.
    /// </summary>
    public void LoadArenaEventDef(BinaryReader Reader)
    {
        BinaryReaderCall<SArenaEventDef>(Reader,
                (Data) =>		// Lamda
                {
                    m_ArenaEventDef.Add(Data.Id, Data);
                });
    }

	/// <summary>
	/// Ranking reward rows grouped per event Id, in read order.
	/// </summary>
	public void LoadArenaEventRankingReward(BinaryReader Reader)
	{
		BinaryReaderCall<SArenaEventRankingReward>(Reader,
			(Data) =>       // Lamda
			{
				if (m_ArenaEventRankingReward.ContainsKey(Data.Id) == false)
				{
					m_ArenaEventRankingReward.Add(Data.Id, new List<SArenaEventRankingReward>());
				}

				m_ArenaEventRankingReward[Data.Id].Add(Data);
			});
	}

	/// <summary>
	/// Shop entries grouped by Id, so one Id may list several entries.
	/// </summary>
	public void LoadCashShopList(BinaryReader Reader)
    {
        BinaryReaderCall<SCashShopDef>(Reader,
                (Data) =>		// Lamda
                {
					if (m_CashShopList.ContainsKey (Data.Id) == false) 
					{
						m_CashShopList.Add (Data.Id, new List<SCashShopDef>());
					}
					m_CashShopList [Data.Id].Add (Data);
                });
    }

	/// <summary>
	/// Event rows grouped by Category instead of by Id.
	/// </summary>
	public void LoadCashShopCategoryEventList(BinaryReader Reader)
	{
		BinaryReaderCall<SCashShopCategoryEvent> (Reader,
			(Data) =>		// Lamda
			{
				if (m_CashShopCategoryEventList.ContainsKey (Data.Category) == false) 
				{
					m_CashShopCategoryEventList.Add (Data.Category, new List<SCashShopCategoryEvent>());
				}
				m_CashShopCategoryEventList [Data.Category].Add (Data);
			});
	}


    /// <summary>
    /// One product per Id; a duplicate throws.
    /// </summary>
    public void LoadCashProduct(BinaryReader Reader)
    {
        BinaryReaderCall<SCashProduct>(Reader,
                (Data) =>		// Lamda
                {
                    m_CashProduct.Add(Data.Id, Data);
                });
    }

    /// <summary>
    /// Item rows grouped by ProductId, giving all item rows of a product in read order.
    /// </summary>
    public void LoadCashProductItemList(BinaryReader Reader)
    {
        BinaryReaderCall<SCashProductitemList>(Reader,
                (Data) =>		// Lamda
                {
                    if(m_CashProducItemList.ContainsKey(Data.ProductId) == false)
                    {
                        m_CashProducItemList.Add(Data.ProductId, new List<SCashProductitemList>());
                    }

                    m_CashProducItemList[Data.ProductId].Add(Data);
                });
    }

	/// <summary>
	/// One log-name row per ProductId; a duplicate throws.
	/// </summary>
	public void LoadCashPurchaselogName(BinaryReader Reader)
	{
		BinaryReaderCall <SCashPurchaseLogName>(Reader,
			(Data) =>		// Lamda
			{
				m_CashPurchasLogNameList.Add(Data.ProductId, Data);
			});
	}

	/// <summary>
	/// Only the first record per Type is kept; later ones are ignored.
	/// </summary>
	public void LoadContentsLimitDef(BinaryReader Reader)
	{
		BinaryReaderCall<SContentsLimitDef>(Reader,
			(Data) =>       // Lamda
			{
				if (m_ContentsLimitDef.ContainsKey(Data.Type) == false)
				{
					m_ContentsLimitDef.Add(Data.Type, Data);
				}
			});
	}

	/// <summary>
	/// Filter word rows grouped by Type, in read order.
	/// </summary>
	public void LoadFilterwordDef(BinaryReader Reader)
	{
		BinaryReaderCall<SFilterwordDef>(Reader,
			(Data) =>		// Lamda
			{
				if (m_FilterwordDef.ContainsKey(Data.Type) == false)
				{
					m_FilterwordDef.Add(Data.Type, new List<SFilterwordDef>());
				}

				m_FilterwordDef[Data.Type].Add(Data);
			});
	}

	/// <summary>
	/// One event per Id; a duplicate throws.
	/// </summary>
	public void LoadCharacterEvent(BinaryReader Reader)
	{
		BinaryReaderCall<SCharacterEvent>(Reader,
			(Data) =>		// Lamda
			{
					m_CharacterEventList.Add(Data.Id, Data);
			});
    }

	/// <summary>
	/// Reward rows grouped per event Id.
	/// </summary>
	public void LoadCharacterEventReward(BinaryReader Reader)
	{
		BinaryReaderCall<SCharacterEventReward>(Reader,
			(Data) =>		// Lamda
			{
				if(m_CharacterEventRewardList.ContainsKey(Data.Id) == false)
				{
					m_CharacterEventRewardList.Add(Data.Id, new List<SCharacterEventReward>());
				}
				
					m_CharacterEventRewardList[Data.Id].Add(Data);
			});
    }

	/// <summary>
	/// One price row per Id; a duplicate throws.
	/// </summary>
	public void LoadCharacterExpPrice(BinaryReader Reader)
	{
		BinaryReaderCall<SCharacterExpPrice>(Reader,
			(Data) =>		// Lamda
			{
				m_CharacterExpPriceList.Add(Data.Id, Data);
			});
	}

	/// <summary>
	/// One country per Id; a duplicate throws.
	/// </summary>
	public void LoadCountryDef(BinaryReader Reader)
	{
		BinaryReaderCall<SCountryDef>(Reader,
				(Data) =>		// Lamda
				{
					m_CountryList.Add(Data.Id, Data);
				});
    }

	/// <summary>
	/// Guidance rows grouped by Id in read order.
	/// </summary>
	public void LoadPurcahsingGuidance(BinaryReader Reader)
	{
		BinaryReaderCall <SPurchasingGuidance>(Reader,
				(Data) =>		// Lamda
				{
					if(m_PurchasingGuidanceList.ContainsKey(Data.Id) == false)
					{
						m_PurchasingGuidanceList.Add(Data.Id, new List<SPurchasingGuidance>());
					}

					m_PurchasingGuidanceList[Data.Id].Add(Data);
				});
	}
    
    /// <summary>
    /// One vehicle per Id; a duplicate throws.
    /// </summary>
    public void LoadVehicleDef(BinaryReader Reader)
    {
        BinaryReaderCall<SVehicleDef>(Reader,
                (Data) =>		// Lamda
                {
                    m_VehicleList.Add(Data.Id, Data);
                });
    }
    
    /// <summary>
    /// Reads fixed-size SRegenDataDEF records directly from the stream. With bClear false, which is
    /// the default, records are added to whatever is already in the table, so a RegenId that is
    /// already present makes Dictionary.Add throw.
    /// </summary>
    public void LoadRegenDataDef(BinaryReader Reader, bool bClear = false)
    {
        if(bClear == true)
        {
            m_RegenDataList.Clear();
        }

        // The loop bound is the whole stream length, so reading is expected to start at the
        // beginning of the stream and cover the entire file.
        long FileSize = Reader.BaseStream.Length;

        // The record size comes from the marshalled layout of SRegenDataDEF, so any change to that
        // struct's fields changes how the file is stepped through.
        long StructSize = Marshal.SizeOf(typeof(SRegenDataDEF));

        // One buffer is allocated once and refilled for every record.
        byte[] ArrData = new byte[StructSize];

        long Index = 0;
        // Index advances by whole records; for example, with a 16-byte struct and a 48-byte file
        // the loop runs for Index 0, 16 and 32 and stops at 48.
        while(Index < FileSize)
        {
            Reader.Read(ArrData, 0, (int)StructSize);
            // Converts the raw bytes of one record into the struct using the class's
            // ByteArrToStruct helper.
            SRegenDataDEF newRegenDataDef = (SRegenDataDEF)ByteArrToStruct(ArrData, typeof(SRegenDataDEF));
            // Keyed by RegenId; a duplicate RegenId throws.
            m_RegenDataList.Add(newRegenDataDef.RegenId, newRegenDataDef);
            Index += StructSize;
        }
    }
    
    //----------------------------------------------------------------------------------
	/// <summary>
	/// FileList.txt 로드
	/// </summary> 
	public void LoadFileList(StreamReader Reader)
	{
		// The parser splits each line on tabs, and each row's fields are then read by column name
		// with typed accessors.
		Util.CTxtParser FileListParser = new Util.CTxtParser(Reader, new char[] { '\t' });
		for (int i = 0; i < FileListParser.Count; ++i)
		{
			SFileList newFileList = new SFileList();
			newFileList.Id = FileListParser[i].ToUI16("Id");
			newFileList.PathType = FileListParser[i].ToUI16("PathType");
			newFileList.FileName = FileListParser[i].ToS("FileName");
			// A duplicate Id is logged as an error and skipped, so the first row for an Id wins
			// and loading carries on.
			if( m_FileList.ContainsKey( newFileList.Id ) )
			{
				Debug.LogError("Same Key : " + newFileList.Id );
				continue;
			}
			m_FileList.Add(newFileList.Id, newFileList);
		}
	}

	/// <summary>
	/// TcmFileList.txt 로드
	/// </summary> 
	public void LoadModelFileList(StreamReader Reader)
	{
		// Each row's two file names are stored as FilePath01 and FilePath02, and its two bundle
		// names are read into their own fields. There is no duplicate guard and no clear, so a
		// repeated Id throws.
		Util.CTxtParser TcmFileListParser = new Util.CTxtParser(Reader, new char[] { '\t' } );
		for (int i = 0; i < TcmFileListParser.Count; ++i)
		{
			SModelFileList newModelFileList = new SModelFileList();
			newModelFileList.Id = TcmFileListParser[i].ToUI32("Id");
			newModelFileList.BasePartsActive01 = TcmFileListParser[i].ToUI16("BasePartsActive01");
			newModelFileList.BasePartsActive02 = TcmFileListParser[i].ToUI16("BasePartsActive02");
			newModelFileList.FilePath01 = TcmFileListParser[i].ToS("FileName01");
			newModelFileList.FilePath02 = TcmFileListParser[i].ToS("FileName02");
            newModelFileList.BundleName01 = TcmFileListParser[i].ToS("BundleName01");
            newModelFileList.BundleName02 = TcmFileListParser[i].ToS("BundleName02");
			m_ModelFileList.Add(newModelFileList.Id, newModelFileList);
		}
	}

	/// <summary>
	/// ModelList.txt 로드
	/// </summary> 
	public void LoadModelList(StreamReader Reader)
	{
		// Several rows can share an Id; each Id maps to a list of ModelFileId entries in file
		// order.
		Util.CTxtParser ModelListParser = new Util.CTxtParser(Reader, new char[] { '\t' } );
		for (int i = 0; i < ModelListParser.Count; ++i)
		{
			SModelList newModelList = new SModelList();
			newModelList.Id = ModelListParser[i].ToUI32("Id");
			newModelList.ModelFileId = ModelListParser[i].ToUI32("ModelFileId");
			if(m_ModelList.ContainsKey( newModelList.Id ) == false)
            {
				m_ModelList.Add( newModelList.Id, new List<SModelList>() );
			}
			m_ModelList[ newModelList.Id ].Add( newModelList );
		}
	}

	/// <summary>
	/// AtlasFileList.txt 로드
	/// </summary> 
	public void LoadAtlasFileList(StreamReader Reader)
	{
		// One entry per Id with no guard: a repeated Id throws, and since the table is not
		// cleared, a second call with the same rows throws as well.
		Util.CTxtParser AtlasFileListParser = new Util.CTxtParser(Reader, new char[] { '\t' });
		for (int i = 0; i < AtlasFileListParser.Count; ++i)
		{
			SAtlasFileList newAtlasFileList = new SAtlasFileList();
			newAtlasFileList.Id = AtlasFileListParser[i].ToUI32("Id");
			newAtlasFileList.Type = AtlasFileListParser[i].ToUI16("Type");
			newAtlasFileList.AtlasPrefab = AtlasFileListParser[i].ToS("AtlasPrefab");
			newAtlasFileList.SpriteName = AtlasFileListParser[i].ToS("SpriteName");
			m_AtlasFileList.Add(newAtlasFileList.Id, newAtlasFileList);
		}
	}

	/// <summary>
	/// NameText.txt 로드
	/// </summary> 
	public void LoadNameTextList(StreamReader Reader)
	{
		//init
		m_NameTextList.Clear();

		// Because the table was cleared above, rerunning this loader replaces the text rather than
		// colliding with earlier entries.
		Util.CTxtParser TextListParser = new Util.CTxtParser(Reader, new char[] { '\t' });
		for (int i = 0; i < TextListParser.Count; ++i)
		{
			SText newText = new SText();
            // Each row is parsed inside its own try, so a bad value or a duplicate Id only costs
            // that row; the loop continues with the next row.
            try
            {
			newText.Id = TextListParser[i].ToUI32("Id");
                newText.Text = TextListParser[i].ToS("Text");
			m_NameTextList.Add(newText.Id, newText);
            }
            catch (Exception e)
            {
                // The log gives both the Id and the parser row index; if the Id itself failed to
                // parse, the logged Id is whatever newText held before any value was assigned to
                // it.
                Debug.LogWarning(String.Format("LoadNameTextList Id: {0}, Line: {1}", newText.Id , i));
                Debug.LogException(e);
            }
        }
	}

	/// <summary>
	/// GameText.txt 로드
	/// </summary> 
	public void LoadGameTextList(StreamReader Reader)
	{
		//init
		m_GameTextList.Clear();
		
		// Same per-row recovery as the name text loader, with an extra LinkId column read for each
		// row.
		Util.CTxtParser TextListParser = new Util.CTxtParser(Reader, new char[] { '\t' });
		for (int i = 0; i < TextListParser.Count; ++i)
		{
			STextList newText = new STextList();
            try
            {
			newText.Id = TextListParser[i].ToUI32("Id");
			newText.Text = TextListParser[i].ToS("Text");
			newText.LinkId = TextListParser[i].ToUI32("LinkId");
			m_GameTextList.Add(newText.Id, newText);
            }
            catch (Exception e)
            {
                // The logged Id is whichever value was set before the failure, and i is the parser
                // row index.
                Debug.LogWarning(String.Format("LoadGameTextList Id: {0}, Line: {1}", newText.Id , i));
                Debug.LogException(e);
            }
		}
	}

	/// <summary>
	/// InterFaceText.txt 로드
	/// </summary> 
	public void LoadInterFaceTextList(StreamReader Reader)
	{
		//init
		m_InterFaceTextList.Clear();

		// Same clear-then-parse flow as the name text loader, with each bad row logged and
		// skipped.
		Util.CTxtParser TextListParser = new Util.CTxtParser(Reader, new char[] { '\t' });
		for (int i = 0; i < TextListParser.Count; ++i)
		{
            SText newText = new SText();
            try
            {
                newText.Id = TextListParser[i].ToUI32("Id");
                newText.Text = TextListParser[i].ToS("Text");
                m_InterFaceTextList.Add(newText.Id, newText);
            }
            catch (Exception e)
            {
                Debug.LogWarning(String.Format("LoadInterFaceTextList Id: {0}, Line: {1}", newText.Id , i));
                Debug.LogException(e);
            }

		}
	}

	/// <summary>
	/// ErrorText.txt 로드
	/// </summary> 
	public void LoadErrorTextList(StreamReader Reader)
	{
		//init
		m_ErrorTextList.Clear();
		
		// Unlike the other text loaders, this one has no per-row try, so a duplicate Id or a parse
		// failure throws out of the method, leaving only the rows read so far.
		Util.CTxtParser TextListParser = new Util.CTxtParser(Reader, new char[] { '\t' });
		for (int i = 0; i < TextListParser.Count; ++i)
		{
            SText newText = new SText();
			newText.Id = TextListParser[i].ToUI32("Id");
			newText.Text = TextListParser[i].ToS("Text");
			m_ErrorTextList.Add(newText.Id, newText);
		}
	}

	/// <summary>
	/// LoadingInfo.txt 로드
	/// </summary> 
	public void LoadLoadingInfoList(StreamReader Reader)
	{
		//init
		m_LoadingInfoList.Clear();
		
		// Rows go into a list rather than a map, so duplicate Ids are all kept and the file order
		// is preserved.
		Util.CTxtParser LoadingInfoListParser = new Util.CTxtParser(Reader, new char[] { '\t' });
		for (int i = 0; i < LoadingInfoListParser.Count; ++i)
		{
			SLoadingInfo newItem = new SLoadingInfo();
			// Id is read as a 16-bit value here, while ImageId is read as 32-bit.
			newItem.Id = LoadingInfoListParser[i].ToUI16("Id");
			newItem.ImageId = LoadingInfoListParser[i].ToUI32("ImageId");
			newItem.ToolTipText = LoadingInfoListParser[i].ToS("ToolTipText");
			m_LoadingInfoList.Add(newItem);
		}
	}
	//----------------------------------------------------------------------------------
}
