/*
 * Loads game data tables from asset bundles and hands each one to its parser. Each entry point
 * asks IGlobal.AssetBundleMgr.LoadSetCache for a named entry in one bundle and casts the result to
 * TextAsset. It then wraps the bytes in a MemoryStream with a BinaryReader or StreamReader and
 * switches on an enum to pick the parser. Binary and common tables report back through a Complete
 * action, while the regen and language text loaders release their entry with UnloadBundleSet after
 * parsing. Language entries are named by appending a three letter suffix, and two enum equality
 * comparers serve lookups keyed by race and by class.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;
using System;

#region LoadTable

public partial class CDataManager
{
    #region LoadData

    //binary
    private void LoadAssetDataBinary(EDATA_IN_ASSET_NAME inAssetName, Action Complete)
    {
        // Reads one table from the data bundle and dispatches it to the loader for that table.
        // Complete is invoked once the callback runs, whether or not the asset was found, so a
        // caller counting completions still advances when a table is missing.
        IGlobal.AssetBundleMgr.LoadSetCache(GlobalValue.DataBundleName, inAssetName.ToString(), (res) =>
        {
            // The bundle entry is expected to be a TextAsset holding binary bytes; any other asset
            // type yields null here and takes the warning branch.
            TextAsset textAsset = res as TextAsset;

            if (textAsset != null)
            {
                // The stream and reader are disposed when the switch returns, so each table loader
                // has to finish reading synchronously and must not keep the reader.
                using (MemoryStream ms = new MemoryStream(textAsset.bytes))
                {
                    // Built from a stream alone, BinaryReader decodes any string fields with
                    // UTF-8, so string data in these binary tables has to be written in that
                    // encoding for the loaders to read it back correctly.
                    using (var reader = new BinaryReader(ms))
                    {
                        // Each loader reads from the start of the same stream, so the byte layout
                        // of each file must match its loader exactly. An enum value with no case
                        // falls to default and is silently ignored, yet Complete still fires.
                        switch (inAssetName)
                        {
                            // C# rejects duplicate case labels, so each table enum value reaches
                            // at most one loader; the grouping and blank lines between cases are
                            // only visual and have no effect on which loader runs or in what
                            // order.
                            case EDATA_IN_ASSET_NAME.influencedef:     LoadInfluenceDef(reader);      break;
                            
                            case EDATA_IN_ASSET_NAME.itemability:           LoadItemAbility(reader);            break;
                            case EDATA_IN_ASSET_NAME.itemdef:               LoadItemDef(reader);                break;
                            case EDATA_IN_ASSET_NAME.itemenhance:           LoadItemEnhance(reader);            break;
                            case EDATA_IN_ASSET_NAME.itemenhancematerial:   LoadItemEnhanceMaterial(reader);    break;
                            case EDATA_IN_ASSET_NAME.itemenhanceeffect:     LoadItemEnhanceEffect(reader);      break;
                            case EDATA_IN_ASSET_NAME.itemreforge:           LoadItemReforge(reader);            break;
                            case EDATA_IN_ASSET_NAME.itemreforgeexp:        LoadItemReforgeExp(reader);         break;
                            case EDATA_IN_ASSET_NAME.itemcraft:             LoadItemCraft(reader);              break;
                            case EDATA_IN_ASSET_NAME.itemcraftprice:        LoadItemCraftPrice(reader);         break;
                            case EDATA_IN_ASSET_NAME.itempolishing:         LoadItemPolishing(reader);          break;
                            case EDATA_IN_ASSET_NAME.itempolishingprice:    LoadItemPolishingPrice(reader);     break;
                            case EDATA_IN_ASSET_NAME.itemmaking:            LoadItemMaking(reader);             break;
                            case EDATA_IN_ASSET_NAME.itemmakingrecipe:      LoadItemMakingRecipe(reader);       break;
                            case EDATA_IN_ASSET_NAME.itemmakinggroup:       LoadItemMakingGroup(reader);        break;
                            case EDATA_IN_ASSET_NAME.itemdecompose:         LoadItemDecompose(reader);          break;
                            case EDATA_IN_ASSET_NAME.itemalchemy:           LoadItemAlchemy(reader);            break;

                            case EDATA_IN_ASSET_NAME.itemdescent:           LoadItemDescent(reader);            break;
                            case EDATA_IN_ASSET_NAME.itemlimit:             LoadItemLimit(reader);              break;
                            case EDATA_IN_ASSET_NAME.itembox:               LoadItemBox(reader);                break;
                            case EDATA_IN_ASSET_NAME.itemgacha:             LoadItemGacha(reader);              break;
                            case EDATA_IN_ASSET_NAME.itemmarket:            LoadItemMarket(reader);             break;

                            case EDATA_IN_ASSET_NAME.pointdef:              LoadPointDef(reader);               break;
                            case EDATA_IN_ASSET_NAME.pointuse:              LoadPointUse(reader);               break;
                            // The loader name does not follow the enum name here: maxpointlist
                            // goes to LoadMaxPointTable, so searching the code by the enum name
                            // alone will not find the parser for this table.
                            case EDATA_IN_ASSET_NAME.maxpointlist:          LoadMaxPointTable(reader);          break;

                            case EDATA_IN_ASSET_NAME.bootydef:              LoadBootyDef(reader);               break;
                            case EDATA_IN_ASSET_NAME.bootyexptable:         LoadBootyExpTable(reader);          break;
                            // bootyexppricetable is parsed by LoadBootyExpPrice, not a method
                            // named after the full enum value, so keep this mapping in mind when
                            // looking for the parser of the price table.
                            case EDATA_IN_ASSET_NAME.bootyexppricetable:    LoadBootyExpPrice(reader);          break;

                            case EDATA_IN_ASSET_NAME.characterdef:               LoadCharacterDef(reader);              break;
                            case EDATA_IN_ASSET_NAME.characterdefault:           LoadCharacterDefault(reader);          break;
                            case EDATA_IN_ASSET_NAME.characterlivingcontents:    LoadCharacterLivingContents(reader);   break;
                            case EDATA_IN_ASSET_NAME.characterlivingcontentsbaitlist: LoadCharacterLivingContentsBaitList(reader); break;

                            case EDATA_IN_ASSET_NAME.monsterdef:            LoadMonsterDef(reader);             break;

                            case EDATA_IN_ASSET_NAME.npcdef:                LoadNpcDef(reader);                 break;
                            case EDATA_IN_ASSET_NAME.npcfunclist:           LoadNpcFuncList(reader);            break;
                            case EDATA_IN_ASSET_NAME.npcfriendship:         LoadNpcFriendship(reader);          break;
                            // inAssetName.ToString() returns the enum name with its capital I, so
                            // the bundle entry is requested as npcfriendshipInfo with that exact
                            // spelling, unlike the all lowercase names around it.
                            case EDATA_IN_ASSET_NAME.npcfriendshipInfo:     LoadNpcFriendshipInfo(reader);      break;
                            // npcfriendshipgift maps to LoadNpcFriendshipGiftList and the amount
                            // and reward rows below map to their own List loaders, so the enum
                            // names and method names differ by that suffix.
                            case EDATA_IN_ASSET_NAME.npcfriendshipgift:     LoadNpcFriendshipGiftList(reader);  break;
                            case EDATA_IN_ASSET_NAME.npcfriendshipgiftamount: LoadNpcFriendshipGiftAmountList(reader); break;
                            case EDATA_IN_ASSET_NAME.npcfriendshipreward:   LoadNpcFriendshipRewardList(reader); break;
                            // The npcportal table goes to LoadNpcPortalDef, while fieldportaldef
                            // below has its own separate loader, so the two portal tables are
                            // parsed independently.
                            case EDATA_IN_ASSET_NAME.npcportal:             LoadNpcPortalDef(reader);            break;

                            case EDATA_IN_ASSET_NAME.fieldportaldef:        LoadFieldPortalDef(reader);         break;

                            case EDATA_IN_ASSET_NAME.questdef:              LoadQuestDef(reader);               break;
                            case EDATA_IN_ASSET_NAME.questprocess:          LoadQuestProcess(reader);           break;
                            // questreward is parsed by LoadQuestRewardList; the achieve block
                            // below follows the same def, process and reward split with the same
                            // List suffix on its reward loader.
                            case EDATA_IN_ASSET_NAME.questreward:           LoadQuestRewardList(reader);        break;

                            case EDATA_IN_ASSET_NAME.achievedef:            LoadAchieveDef(reader);             break;
                            case EDATA_IN_ASSET_NAME.achieveprocess:        LoadAchieveProcess(reader);         break;
                            case EDATA_IN_ASSET_NAME.achievereward:         LoadAchieveRewardList(reader);      break;

                            case EDATA_IN_ASSET_NAME.skilldef:              LoadSkillDef(reader);               break;
                            case EDATA_IN_ASSET_NAME.skillaction:           LoadSkillAction(reader);            break;
                            case EDATA_IN_ASSET_NAME.skilllearn:            LoadSkillLearn(reader);             break;
                            case EDATA_IN_ASSET_NAME.linkskilllist:         LoadLinkSkillList(reader);          break;

                            case EDATA_IN_ASSET_NAME.fielddef:              LoadFieldDef(reader);               break;
                            case EDATA_IN_ASSET_NAME.fieldmodeldef:         LoadFieldModelDef(reader);          break;
                            // The static regendef table goes through LoadRegenDef, which is a
                            // different method from the LoadRegenDataDef that
                            // LoadAssetDynamicRegendata uses for entries in the dynamic bundle.
                            case EDATA_IN_ASSET_NAME.regendef:              LoadRegenDef(reader);               break;
                            
                            case EDATA_IN_ASSET_NAME.indundef:                  LoadIndunDef(reader);               break;
                            case EDATA_IN_ASSET_NAME.indunreward:               LoadIndunRewardList(reader);        break;
                            case EDATA_IN_ASSET_NAME.indunrewardprice:          LoadIndunRewardPriceList(reader);   break;
                            case EDATA_IN_ASSET_NAME.indunclearcountreward:     LoadIndunClearCountRewardList(reader); break;
                            case EDATA_IN_ASSET_NAME.indunlevreward:            LoadIndunLevRewardList(reader);     break;
                            case EDATA_IN_ASSET_NAME.indunclearreward:          LoadIndunClearReward(reader);       break;
                            case EDATA_IN_ASSET_NAME.indunlevclearreward:       LoadIndunLevClearReward(reader);    break;
                            // indunregen maps to LoadIndunRegenList, separate from both regen
                            // loaders used elsewhere in this file.
                            case EDATA_IN_ASSET_NAME.indunregen:                LoadIndunRegenList(reader);         break;
                            case EDATA_IN_ASSET_NAME.indunmission:              LoadIndunMission(reader);           break;

                            case EDATA_IN_ASSET_NAME.transformdef:              LoadTransformDef(reader);           break;
                            // As with npcfriendshipInfo, the enum name carries a capital letter,
                            // so the entry is requested as transformExdef with that exact casing.
                            case EDATA_IN_ASSET_NAME.transformExdef:            LoadTransformExDef(reader);         break;
                            case EDATA_IN_ASSET_NAME.transformskilldef:         LoadTransformSkillDef(reader);      break;

                            case EDATA_IN_ASSET_NAME.guildlev:                  LoadGuildLev(reader);               break;
                            case EDATA_IN_ASSET_NAME.guildpermit:               LoadGuildPermit(reader);            break;
                            case EDATA_IN_ASSET_NAME.createguild:               LoadCreateGuild(reader);            break;
                            case EDATA_IN_ASSET_NAME.guildevent:                LoadGuildEvent(reader);             break;
                            case EDATA_IN_ASSET_NAME.guildcontrib:              LoadGuildContrib(reader);           break;
                            case EDATA_IN_ASSET_NAME.guildcontribreward:        LoadGuildContribReward(reader);     break;
                            case EDATA_IN_ASSET_NAME.guildskill:                LoadGuildSkill(reader);             break;
                            case EDATA_IN_ASSET_NAME.guildboss:                 LoadGuildBoss(reader);              break;
                            
                            // The three race level tables share one loader and are told apart only
                            // by the race passed in, so adding a race takes both a new enum value
                            // and a new case here.
                            case EDATA_IN_ASSET_NAME.beastlevdef:           LoadCharacterLevDef(ECHARACTER_RACE.ECHARACTER_RACE_BEAST, reader); break;
                            case EDATA_IN_ASSET_NAME.elflevdef:             LoadCharacterLevDef(ECHARACTER_RACE.ECHARACTER_RACE_ELF, reader); break;
                            case EDATA_IN_ASSET_NAME.humanlevdef:           LoadCharacterLevDef(ECHARACTER_RACE.ECHARACTER_RACE_HUMAN, reader); break;

                            // Class level tables follow the same pattern as the race tables, one
                            // shared loader keyed by class.
                            case EDATA_IN_ASSET_NAME.fighterlevdef:         LoadCharacterClassLevDef(ECHARACTER_CLASS.ECHARACTER_CLASS_FIGHTER, reader); break;
                            case EDATA_IN_ASSET_NAME.magicianlevdef:        LoadCharacterClassLevDef(ECHARACTER_CLASS.ECHARACTER_CLASS_MAGICIAN, reader); break;
                            case EDATA_IN_ASSET_NAME.rangerlevdef:          LoadCharacterClassLevDef(ECHARACTER_CLASS.ECHARACTER_CLASS_RANGER, reader); break;

                            case EDATA_IN_ASSET_NAME.wingdef:               LoadWingDef(reader);                break;
                            case EDATA_IN_ASSET_NAME.wingability:           LoadWingAbilityList(reader);        break;

                            // territorydef is parsed by LoadTerritoryList rather than a Def
                            // loader, so the enum name and method name differ here.
                            case EDATA_IN_ASSET_NAME.territorydef:                  LoadTerritoryList(reader);               break;
                            case EDATA_IN_ASSET_NAME.territorymateriallist:         LoadTerritoryMaterialList(reader);       break;
                            case EDATA_IN_ASSET_NAME.territoryrewardlist:           LoadTerritoryRewardList(reader);         break;

                            case EDATA_IN_ASSET_NAME.guidedef:              LoadGuideDef(reader);               break;
                            case EDATA_IN_ASSET_NAME.guideobjlist:          LoadGuideObjList(reader);           break;

                            case EDATA_IN_ASSET_NAME.cutscenedef:           LoadCutSceneDef(reader);            break;

                            case EDATA_IN_ASSET_NAME.attenddef:             LoadAttendDef(reader);              break;
                            case EDATA_IN_ASSET_NAME.attendrewardlist:      LoadAttendRewardList(reader);       break;

                            case EDATA_IN_ASSET_NAME.invenexpanddef:        LoadInvenExpandDef(reader);         break;

                            case EDATA_IN_ASSET_NAME.arenaevent:              LoadArenaEventDef(reader);            break;

                            case EDATA_IN_ASSET_NAME.arenaeventrankingreward: LoadArenaEventRankingReward(reader);  break;

                            // cashshopdef is handled by LoadCashShopList, and
                            // charactereventrewardlist further down by LoadCharacterEventReward,
                            // so in several cases the enum and loader names do not line up.
                            case EDATA_IN_ASSET_NAME.cashshopdef:                   LoadCashShopList(reader);                   break;
                            case EDATA_IN_ASSET_NAME.cashshopcategoryevent:         LoadCashShopCategoryEventList(reader);      break;
                            case EDATA_IN_ASSET_NAME.cashproduct:                   LoadCashProduct(reader);                    break;
                            case EDATA_IN_ASSET_NAME.cashproductitemlist:           LoadCashProductItemList(reader);            break;
                            case EDATA_IN_ASSET_NAME.cashpurchaselogname:           LoadCashPurchaselogName(reader);            break;
                            
                            case EDATA_IN_ASSET_NAME.contentslimitdef:              LoadContentsLimitDef(reader);               break;

                            case EDATA_IN_ASSET_NAME.filterworddef:                 LoadFilterwordDef(reader);                  break;
                            
                            case EDATA_IN_ASSET_NAME.characterevent:                LoadCharacterEvent(reader);                 break;
                           
                            case EDATA_IN_ASSET_NAME.charactereventrewardlist:      LoadCharacterEventReward(reader);           break;

                            case EDATA_IN_ASSET_NAME.characterexpprice:             LoadCharacterExpPrice(reader);              break;

                            case EDATA_IN_ASSET_NAME.countrydef:                    LoadCountryDef(reader);                     break;

                            case EDATA_IN_ASSET_NAME.vehicledef:                    LoadVehicleDef(reader);                     break;

                            // The loader name LoadPurcahsingGuidance is spelled as it stands and
                            // differs from the enum spelling purchasingguidance, so a search by
                            // one spelling will not find the other.
                            case EDATA_IN_ASSET_NAME.purchasingguidance:            LoadPurcahsingGuidance(reader);             break;

                            // No warning is logged for an unhandled name, unlike the common and
                            // text loaders below.
                            default: break;
                        }
                    }
                }
            }
            else
            {
                // On a missing table only this warning is logged; no loader runs, so this call
                // leaves that table's data untouched.
                Debug.LogWarning("TextAsset == null " + inAssetName);
            }

            // Called after the reader is disposed and outside the null check, so it runs for both
            // found and missing assets.
            Complete();
        });
    }
    //Common
    private void LoadAssetCommonData(EDATA_IN_COMMON_ASSET_NAME inAssetName, Action Complete)
    {
        // Follows the same fetch and dispatch flow as the binary loader, but reads from the bundle
        // named by GlobalValue.g_CommonDataBundleName, and its loaders read text through a
        // StreamReader instead of binary fields.
        IGlobal.AssetBundleMgr.LoadSetCache(GlobalValue.g_CommonDataBundleName, inAssetName.ToString(),(res) =>
        {
            TextAsset textAsset = res as TextAsset;

            if (textAsset != null)
            {
                using (MemoryStream ms = new MemoryStream(textAsset.bytes))
                {
                    // A StreamReader built from a stream alone reads UTF-8 and honours a byte
                    // order mark at the start, so the common text files can be stored as UTF-8
                    // with or without one.
                    using (StreamReader reader = new StreamReader(ms))
                    {
                        switch (inAssetName)
                        {
                            case EDATA_IN_COMMON_ASSET_NAME.animationdef:    LoadAnimationDef(reader);       break;
                            case EDATA_IN_COMMON_ASSET_NAME.atlasfilelist:   LoadAtlasFileList(reader);      break;
                            case EDATA_IN_COMMON_ASSET_NAME.filelist:        LoadFileList(reader);           break;
                            // modelfilelist and modellist are separate entries with separate
                            // loaders, so each one must be requested by its own call to this
                            // method.
                            case EDATA_IN_COMMON_ASSET_NAME.modelfilelist:   LoadModelFileList(reader);      break;
                            case EDATA_IN_COMMON_ASSET_NAME.modellist:       LoadModelList(reader);          break;
                            // Unlike the silent default in the binary loader, an unhandled common
                            // name logs a warning, and Complete still fires afterwards because it
                            // sits outside the switch.
                            default: Debug.LogWarning("Out of Range");      break;
                        }
                    }
                }

                // Complete is called only when the asset exists. On a null asset only an error is
                // logged and Complete never runs, so anything waiting on it will not continue.
                Complete();
            }
            else
            {
                // The message carries the enum name, which is also the exact entry name that was
                // requested, so it identifies the bundle entry that failed.
                Debug.LogError("TextAsset == null " + inAssetName);
            }

        });
    }
    //dynamic
    public void LoadAssetDynamicRegendata(string AssetName, bool Add)
    {
        // Takes a raw string entry name instead of an enum, so any entry in the dynamic bundle can
        // be requested. It gives no completion callback, so callers cannot learn from this method
        // when the regen data has been applied.
        IGlobal.AssetBundleMgr.LoadSetCache(GlobalValue.DynamicDataBundleName, AssetName, (res) =>
        {
            TextAsset textAsset = res as TextAsset;

            if (textAsset != null)
            {
                using (MemoryStream ms = new MemoryStream(textAsset.bytes))
                {
                    using (var reader = new BinaryReader(ms))
                    {
                        // Inversion of Add, for example Add = true gives AddRegen = false. Callers
                        // must pass the value this mapping expects.
                        bool AddRegen = false;
                        if (Add == false)
                            AddRegen = true;

                        // The whole entry goes to one parser with no enum dispatch, so every entry
                        // requested through this method must have the byte layout that
                        // LoadRegenDataDef reads.
                        LoadRegenDataDef(reader, AddRegen);
                    }
                }     

                // Unloaded only after the using blocks, when the bytes are fully consumed. Nothing
                // is unloaded on a null asset.
                IGlobal.AssetBundleMgr.UnloadBundleSet(GlobalValue.DynamicDataBundleName, AssetName);
            }
            else
            {
                // On a missing entry nothing is parsed and nothing is unloaded, and the caller
                // gets no signal beyond this warning.
                Debug.LogWarning("TextAsset == null : " + AssetName);
            }

        });
    }

    //Text
    public void LoadAssetDynamicText(EDATA_IN_ASSET_NAME AssetName, ELANGUAGE_TYPE Type)
    {
        // Builds the entry name as the table enum name plus an underscore and a language code. For
        // example, gametextlist with ELANGUAGE_TYPE.jpn gives gametextlist_jpn.
        string strAssetName = null;
        switch (Type)
        {
            case ELANGUAGE_TYPE.kor: strAssetName = string.Format("{0}_kor", AssetName.ToString());     break;
            case ELANGUAGE_TYPE.jpn: strAssetName = string.Format("{0}_jpn", AssetName.ToString());     break;
            case ELANGUAGE_TYPE.eng: strAssetName = string.Format("{0}_eng", AssetName.ToString());     break;
            case ELANGUAGE_TYPE.deu: strAssetName = string.Format("{0}_deu", AssetName.ToString());     break;
            case ELANGUAGE_TYPE.fra: strAssetName = string.Format("{0}_fra", AssetName.ToString());     break;
            case ELANGUAGE_TYPE.chn: strAssetName = string.Format("{0}_chn", AssetName.ToString());     break;
            case ELANGUAGE_TYPE.idn: strAssetName = string.Format("{0}_idn", AssetName.ToString());     break;
            case ELANGUAGE_TYPE.tha: strAssetName = string.Format("{0}_tha", AssetName.ToString());     break;
            case ELANGUAGE_TYPE.vnm: strAssetName = string.Format("{0}_vnm", AssetName.ToString());     break;

            // An unknown language falls back to the English asset, so strAssetName is never null
            // after the switch.
            default:  Debug.LogWarning("LoadAssetDynamicText1 - Out of Range"); strAssetName = string.Format("{0}_eng", AssetName.ToString()); break;
        }
        // Never true given the default case above; it only matters if the default stops assigning
        // a name.
        if (strAssetName == null) return;

        // The captured strAssetName is used both to load and later to unload, so the entry
        // released afterwards is the same suffixed entry that was requested.
        IGlobal.AssetBundleMgr.LoadSetCache(GlobalValue.DynamicDataBundleName, strAssetName, (res) =>
        {
            TextAsset textAsset = res as TextAsset;

            if (textAsset != null)
            {
                using (MemoryStream ms = new MemoryStream(textAsset.bytes))
                {
                    // The same default UTF-8 reading applies here, so the per language text files
                    // have to be stored in UTF-8 for any language to show correctly.
                    using (StreamReader reader = new StreamReader(ms))
                    {
                        // Dispatch uses the table enum, not the suffixed string, so the language
                        // suffix does not affect which loader runs.
                        switch (AssetName)
                        {
                            case EDATA_IN_ASSET_NAME.nametextlist:  LoadNameTextList(reader);   break;
                            case EDATA_IN_ASSET_NAME.gametextlist:  LoadGameTextList(reader);   break;
                            case EDATA_IN_ASSET_NAME.interfacetextlist: LoadInterFaceTextList(reader); break;
                            case EDATA_IN_ASSET_NAME.errortextlist: LoadErrorTextList(reader);  break;
                            // loadinginfolist is handled together with the text lists, so it is
                            // also requested with a language suffix, for example
                            // loadinginfolist_eng.
                            case EDATA_IN_ASSET_NAME.loadinginfolist: LoadLoadingInfoList(reader);  break;

                            // A table enum outside these five still loads and then unloads its
                            // entry but parses nothing, and this warning is the only sign of it.
                            default: Debug.LogWarning("LoadAssetDynamicText2 - Out of Range");  break;
                        }
                    }
                }

                // The bundle entry is released once the text is parsed, so reloading later, for
                // example after a language change, reads it from the bundle again.
                IGlobal.AssetBundleMgr.UnloadBundleSet(GlobalValue.DynamicDataBundleName, strAssetName);
            }
            else
            {
                // The warning shows the bare enum name, not the suffixed name that was actually
                // requested, so a missing gametextlist_jpn is logged as gametextlist.
                Debug.LogWarning("TextAsset == null : " + AssetName);
            }
        });
    }

    /// <summary>
    /// Issues five independent asynchronous loads in the current language. They can finish in any
    /// order and no completion callback is given.
    /// </summary>
    public void LoadAssetDynamicText_All()
    {
        // Each call passes GlobalLocal.SelectLanguage, so all five tables are requested under the
        // language suffix that is current when this method runs. Code that needs the text must not
        // assume it is ready once this method returns.
        LoadAssetDynamicText(EDATA_IN_ASSET_NAME.nametextlist,      GlobalLocal.SelectLanguage);
        LoadAssetDynamicText(EDATA_IN_ASSET_NAME.gametextlist,      GlobalLocal.SelectLanguage);
        LoadAssetDynamicText(EDATA_IN_ASSET_NAME.interfacetextlist, GlobalLocal.SelectLanguage);
        LoadAssetDynamicText(EDATA_IN_ASSET_NAME.errortextlist,     GlobalLocal.SelectLanguage);
        LoadAssetDynamicText(EDATA_IN_ASSET_NAME.loadinginfolist,   GlobalLocal.SelectLanguage);
    }

    //TOS
    public void LoadAssetDynamicTOS_Text(string AssetName, ELANGUAGE_TYPE Type, Action<string> LoadCallBack)
    {
        // Uses the same suffix scheme as LoadAssetDynamicText but for any string name: for
        // example, AssetName "x" with ELANGUAGE_TYPE.kor requests x_kor from the dynamic bundle.
        string strAssetName = null;
        switch (Type)
        {
            case ELANGUAGE_TYPE.kor: strAssetName = string.Format("{0}_kor", AssetName);   break;
            case ELANGUAGE_TYPE.jpn: strAssetName = string.Format("{0}_jpn", AssetName);    break;
            case ELANGUAGE_TYPE.eng: strAssetName = string.Format("{0}_eng", AssetName);    break;
            case ELANGUAGE_TYPE.deu: strAssetName = string.Format("{0}_deu", AssetName);    break;
            case ELANGUAGE_TYPE.fra: strAssetName = string.Format("{0}_fra", AssetName);    break;
            case ELANGUAGE_TYPE.chn: strAssetName = string.Format("{0}_chn", AssetName);    break;
            case ELANGUAGE_TYPE.idn: strAssetName = string.Format("{0}_idn", AssetName);    break;
            case ELANGUAGE_TYPE.tha: strAssetName = string.Format("{0}_tha", AssetName);    break;
            case ELANGUAGE_TYPE.vnm: strAssetName = string.Format("{0}_vnm", AssetName);    break;

            // For a string, ToString returns the same string, so this builds the same English name
            // as the eng case. With a null AssetName, the other cases format it as an empty
            // string, while this line throws NullReferenceException at the ToString call.
            default: Debug.LogWarning("LoadAssetDynamicTOS_Text - Out of Range"); strAssetName = string.Format("{0}_eng", AssetName.ToString());     break;
        }
        if (strAssetName == null) return;

        // Unlike the table loaders, nothing here parses the entry; its whole text is passed to
        // LoadCallBack as one string.
        IGlobal.AssetBundleMgr.LoadSetCache(GlobalValue.DynamicDataBundleName, strAssetName, (res) =>
        {
            TextAsset textAsset = res as TextAsset;

            if (textAsset != null)
            {
                // The entry is unloaded after the callback whether or not a callback was supplied,
                // so the callback must copy any text it needs right away.
                if (LoadCallBack != null)
                    LoadCallBack(textAsset.ToString());

                IGlobal.AssetBundleMgr.UnloadBundleSet(GlobalValue.DynamicDataBundleName, strAssetName);
            }
            else
            {
                // No callback fires on a missing entry, so a caller waiting on LoadCallBack gets
                // nothing, and the warning shows only the unsuffixed name.
                Debug.LogWarning("TextAsset == null : " + AssetName);
            }
        });
    }

    #endregion

    #region Comparer

    /// <summary>
    /// Compares enum values directly and hashes by their integer value. This lets a dictionary
    /// keyed by race skip the default comparer for enums.
    /// </summary>
    class RaceComparer : IEqualityComparer<ECHARACTER_RACE>
    {
        #region IEqualityComparer implement

        /// <summary>
        /// Implemented explicitly, so these methods can be called only through an
        /// IEqualityComparer&lt;ECHARACTER_RACE&gt; reference, such as the one a Dictionary holds
        /// when given this comparer.
        /// </summary>
        bool IEqualityComparer<ECHARACTER_RACE>.Equals(ECHARACTER_RACE x, ECHARACTER_RACE y)
        {
            // Plain enum equality, which agrees with GetHashCode below because equal enum values
            // always have equal integer values.
            return x == y;
        }

        int IEqualityComparer<ECHARACTER_RACE>.GetHashCode(ECHARACTER_RACE obj)
        {
            // The underlying integer is the hash, so a race with value 2 hashes to 2, and races
            // with different values never share a hash.
            return (int)obj;
        }

        #endregion
    }
    /// <summary>
    /// Same comparer pattern as RaceComparer, for dictionaries keyed by class.
    /// </summary>
    class ClassComparer : IEqualityComparer<ECHARACTER_CLASS>
    {
        #region IEqualityComparer implement


        /// <summary>
        /// Explicit implementation as in RaceComparer, reachable only through an
        /// IEqualityComparer&lt;ECHARACTER_CLASS&gt; reference.
        /// </summary>
        bool IEqualityComparer<ECHARACTER_CLASS>.Equals(ECHARACTER_CLASS x, ECHARACTER_CLASS y)
        {
            return x == y;
        }

        int IEqualityComparer<ECHARACTER_CLASS>.GetHashCode(ECHARACTER_CLASS obj)
        {
            // As with races, each class hashes to its own integer value, so classes with different
            // values never collide.
            return (int)obj;
        }

        #endregion
    }
    #endregion


}
#endregion
