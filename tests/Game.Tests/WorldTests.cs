using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PacketDef;
using PacketDataDef;
using UnityEngine;
using Xunit;

// The world the server stand-in keeps and pushes (monsters, NPCs, drops, buffs, quests,
// events, territories, attendance, gathering, dungeon matching, guilds from its console), through
// the client's own requests and handlers.
public class WorldTests
{
    const ushort CAPTAIN = 10, FERRYMAN = 20, WOLF_DEN = 1, WOLF_PELT = 50, HEALING_POTION = 2;

    /// <summary>Frames run while the server's clock (real time) moves on, until Cond or Seconds pass.</summary>
    internal static bool Wait(Func<bool> Cond, double Seconds = 10)
    {
        DateTime End = DateTime.UtcNow.AddSeconds(Seconds);
        while (!Cond())
        {
            if (DateTime.UtcNow > End)
                return false;
            EngineHost.RunFrames(2);
            Thread.Sleep(10);
        }
        return true;
    }

    static List<CBaseObject> Living(EOBJECT_TYPE Type)
    {
        return Global.ObjectMgr.GetObjects(Type).Where(o => !o.ObjectState.IsDie).ToList();
    }

    internal static CBaseObject Npc(ushort NpcId)
    {
        return Global.ObjectMgr.GetObjects(EOBJECT_TYPE.OBJECT_NPC).First(n => ((CNpc)n).m_NpcDef.Value.Id == NpcId);
    }

    /// <summary>A rod in each free slot of the hero's bag on the server (the client is not told): room is left only on its stacks.</summary>
    static void FillBag(GameServer.Server S)
    {
        lock (S.Lock)
        {
            GameServer.Character Ch = S.State.FindByName("Hero");
            while (S.State.FreeSlot(Ch) != 0) S.State.AddItem(Ch, 950, 1);
        }
    }

    /// <summary>The talk window of the NPC talked to offers QuestId: its quest button takes it.</summary>
    static void TakeQuest(ushort QuestId)
    {
        Assert.True(Wait(() => GameObject.Find("WINDOW_NPC/m_QuestBtn") != null && Global.QuestMgr.GetWillRecvList().Exists(q => q.QuestId == QuestId)));
        Assert.True(EngineHost.Click("PopUpRoot/m_PopUpUI/WINDOW_NPC/m_QuestBtn"));
        Assert.True(Wait(() => Global.QuestMgr.IsActiveQuest(QuestId)));
    }

    /// <summary>From the town (the NPCs) into the wolf den, the dungeon of the wolves, as the dungeon window enters it.</summary>
    static void ToTheWolves()
    {
        Assert.True(Global.NetworkMgr.ReqIndunEnter(WOLF_DEN));
        Assert.True(Wait(() => Global.InDungeonMgr.IsInDun && Global.HERO != null && Living(EOBJECT_TYPE.OBJECT_MONSTER).Count == 3));
    }

    /// <summary>The hero targets the monster and uses its three skills in turn until the client has it dead.</summary>
    internal static void Kill(CBaseObject Monster)
    {
        ushort[] Skills = { 101, 102, 103 };
        Global.HERO.SetTarget(Monster);
        for (int n = 0; !Monster.ObjectState.IsDie; ++n)
        {
            Assert.True(n < 60, "the monster does not die");
            Global.SkillMgr.ExecuteSkill(Global.HERO, Skills[n % 3]);
            Wait(() => Monster.ObjectState.IsDie, 0.2);
        }
    }

    [Fact]
    public void TheFieldsMonstersAndNpcsComeIntoView()
    {
        GameServer.Server S = ServerTests.World_();
        try
        {
            // the town: its NPCs, the nearest of which the bottom bar's next-target button picks
            Assert.True(Wait(() => Global.ObjectMgr.GetObjects(EOBJECT_TYPE.OBJECT_NPC).Count() == 4));
            Assert.Empty(Living(EOBJECT_TYPE.OBJECT_MONSTER));
            Assert.True(EngineHost.Click("WindowRoot/m_BaseUIRoot/EWINDOW_9/NextTarget"));
            Assert.Equal("Camp Captain", Global.WindowMgr.GetActiveWindow<CTargetWindow>(EWINDOW_ID.TARGET).m_NameLabel.text);
            // the hero walks up to the captain and talks to it: its window offers its quest
            TakeQuest(101);
            Assert.False(Global.HERO.IsMove());
            // the wolves of their den
            ToTheWolves();
            Assert.All(Living(EOBJECT_TYPE.OBJECT_MONSTER), m => Assert.Equal("Grey Wolf", m.ObjectIdentity.m_Name));
            Assert.True(EngineHost.Click("WindowRoot/m_BaseUIRoot/EWINDOW_9/NextTarget"));
            Assert.Equal("Grey Wolf", Global.WindowMgr.GetActiveWindow<CTargetWindow>(EWINDOW_ID.TARGET).m_NameLabel.text);
            // monsters wander about their spot
            Vector3 Before = Living(EOBJECT_TYPE.OBJECT_MONSTER)[0].Unit.GetPathFinderMovePos();
            Assert.True(Wait(() => Living(EOBJECT_TYPE.OBJECT_MONSTER)[0].Unit.GetPathFinderMovePos() != Before, 12));
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void AKillPaysExperienceAndItsBootyIsPickedUp()
    {
        GameServer.Server S = ServerTests.World_();
        try
        {
            ToTheWolves();
            Kill(Living(EOBJECT_TYPE.OBJECT_MONSTER)[0]);
            // 10 per level of the level 3 wolf, 1.5 times in the running experience event
            Assert.True(Wait(() => Global.HERO.ObjectInfo.m_Exp == 45));
            // the wolf's card of the booty table falls, lands and is picked up, and its pelt (the server's booty table) lands in the bag
            Assert.True(Wait(() => Global.BootyMgr.GetBooty(4) != null && Global.BootyMgr.GetBooty(4).GetAmount() == 1));
            Assert.True(Wait(() => ServerTests.BagCount(WOLF_PELT) == 1));
            // the kill moves "Defeat 5 monsters" (achievement 2)
            Assert.Equal(1u, Global.AchieveMgr.GetAchieve(2).Value.Progress);
            // with no slot free, the next wolf's pelt joins the pelt's stack
            FillBag(S);
            Kill(Living(EOBJECT_TYPE.OBJECT_MONSTER)[0]);
            Assert.True(Wait(() => ServerTests.BagCount(WOLF_PELT) == 2));
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void TheWolfDenClearsWhenItsWolvesFallPaysItsRewardAndClosesIntoTown()
    {
        GameServer.Server S = ServerTests.World_();
        try
        {
            ToTheWolves();
            // the hero stands at the den's start point, not where it stood in town
            Assert.True(Vector3.Distance(new Vector3(30f, 0f, 30f), Global.HERO.Unit.GetPathFinderMovePos()) < 0.5f);
            long Potions = ServerTests.BagCount(HEALING_POTION);
            foreach (CBaseObject Wolf in Living(EOBJECT_TYPE.OBJECT_MONSTER))
                Kill(Wolf);
            // its goal (3 wolves) reached: the result panel and the reward (indunreward 1: a Healing Potion)
            Assert.True(Wait(() => Global.WindowMgr.GetActiveWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow) != null && Global.WindowMgr.GetActiveWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow).bShowResult));
            Assert.Equal(3u, Global.InDungeonMgr.MaxProgress);
            Assert.True(Wait(() => ServerTests.BagCount(HEALING_POTION) == Potions + 1));
            // the result shows a while, then the den closes and the hero is back in town
            Assert.True(Wait(() => !Global.InDungeonMgr.IsInDun && Global.HERO != null && Global.SceneMgr.CurrentFieldID == 1000, 20));
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void AKilledMonsterGoesAndComesBackAfterItsRespawnTime()
    {
        GameServer.Server S = ServerTests.World_();
        try
        {
            ToTheWolves();
            CBaseObject Wolf = Living(EOBJECT_TYPE.OBJECT_MONSTER)[0];
            Kill(Wolf);
            Assert.True(Wait(() => Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_MONSTER, Wolf.GetId()) == null));
            Assert.Equal(2, Living(EOBJECT_TYPE.OBJECT_MONSTER).Count);
            Assert.True(Wait(() => Living(EOBJECT_TYPE.OBJECT_MONSTER).Count == 3));     // 5 s after its death
            Assert.DoesNotContain(Wolf.GetId(), Living(EOBJECT_TYPE.OBJECT_MONSTER).Select(m => m.GetId()));
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void AWolfTheHeroHitsBitesBackUntilTheHeroFallsAndIsRevivedWhereItFellOrInTown()
    {
        GameServer.Server S = ServerTests.World_();
        try
        {
            ToTheWolves();
            // the hero stands by a wolf and hits it once: it bites back, 35 a bite (20 + 5 x its level 3)
            CBaseObject Wolf = Living(EOBJECT_TYPE.OBJECT_MONSTER)[0];
            Global.HERO.MoveToPosition(Wolf.Unit.GetPathFinderMovePos());
            Assert.True(Wait(() => !Global.HERO.IsMove()));
            Global.HERO.SetTarget(Wolf);
            Assert.True(Global.SkillMgr.ExecuteSkill(Global.HERO, 101));
            int MaxHp = Global.HERO.ObjectStatus.m_MaxHP;
            Assert.True(Wait(() => Global.HERO.ObjectStatus.m_HP == MaxHp - 35, 5));
            Assert.Equal(1001u, Wolf.Unit.m_AniContorl.PlayAnimationID);  // the bite plays the clip of its skill (monsterdef 1's 1001)
            // the bites outlast the potions: at 0 the hero falls and the revival window opens
            Assert.True(Wait(() => Global.HERO.ObjectState.IsDie, 30));
            Assert.True(Global.WindowMgr.GetActiveWindow<CFilterWindow>(EWINDOW_ID.EWINDOW_16).IsActive());
            Vector3 Fell = Global.HERO.Unit.GetPathFinderMovePos();
            Assert.True(EngineHost.Click("PopUpRoot/m_PopUpUI/RevivalWindow/m_HereBtn"));
            Assert.True(Wait(() => !Global.HERO.ObjectState.IsDie && Global.HERO.ObjectStatus.m_HP == MaxHp));
            Assert.False(CRevivalWindow.IsOpen());
            Assert.False(Global.WindowMgr.GetActiveWindow<CFilterWindow>(EWINDOW_ID.EWINDOW_16).IsActive());
            Assert.True(Global.InDungeonMgr.IsInDun);
            Assert.True(Vector3.Distance(Fell, Global.HERO.Unit.GetPathFinderMovePos()) < 0.5f);
            // "Town" in a dungeon: revived there, then the dungeon closes and the hero is back in town
            Assert.True(Global.NetworkMgr.ReqRevive(CRevivalWindow.REVIVE_TOWN));
            Assert.True(Wait(() => !Global.InDungeonMgr.IsInDun && Global.HERO != null && Global.SceneMgr.CurrentFieldID == 1000));
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void AnotherPlayersMovesHitsAndMountReachTheHero()
    {
        GameServer.Server S = ServerTests.World_();
        try
        {
            ToTheWolves();
            using (GameServer.Bot B = GameServer.Bot.Enter(S.TcpPort, "bot-hunter", "Hunter"))
            {
                B.EnterDungeonMap(WOLF_DEN);
                Assert.True(Wait(() => Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, B.Character.Id) != null));
                CBaseObject Other = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, B.Character.Id);
                B.Move(36f, 28f);
                Assert.True(Wait(() => (Other.Unit.GetPathFinderMovePos() - new Vector3(36f, 0f, 28f)).magnitude < 0.1f));
                CBaseObject Wolf = Living(EOBJECT_TYPE.OBJECT_MONSTER)[0];
                Assert.Equal(0, B.UseSkill(101, (byte)EOBJECT_TYPE.OBJECT_MONSTER, Wolf.GetId()));
                Assert.True(Wait(() => Wolf.ObjectStatus.m_HP == 60));
                // the mount of the kit goes into the pet slot, then the bot rides
                Assert.Equal(0, B.Equip(B.Items.Find(i => i.ItemId == 902).Pos, (ushort)EITEM_EQUIP.EQUIP_SLOT_PET));
                B.ChangeState((uint)EOBJECT_STATE.STATE_RIDING);
                Assert.True(Wait(() => ((CCharacter)Other).Vehicle.IsVehicle));
            }
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void ASkillsBuffGoesOnAndComesOff()
    {
        GameServer.Server S = ServerTests.World_();
        try
        {
            // its icon shows on the hero state window while it lasts
            GameObject Buffs = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.WINDOW_HERO_STATE).m_BuffRoot;
            Assert.Empty(Buffs.GetComponentsInChildren<CIcon2D>());
            Assert.True(Global.NetworkMgr.ReqUseSkill(102, EOBJECT_TYPE.OBJECT_NONE, 0, 0f, 0f));
            Assert.True(Wait(() => Global.HERO.ObjectInfluence.GetInfluenceInfo(1) != null));
            Assert.Single(Buffs.GetComponentsInChildren<CIcon2D>());
            Assert.True(Wait(() => Global.HERO.ObjectInfluence.GetInfluenceInfo(1) == null));
            Assert.Empty(Buffs.GetComponentsInChildren<CIcon2D>());
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void QuestsComeFromTheirGiverMoveOnByKillsAndTalksAndAreRewarded()
    {
        GameServer.Server S = ServerTests.World_();
        try
        {
            Assert.True(Wait(() => Global.ObjectMgr.GetObjects(EOBJECT_TYPE.OBJECT_NPC).Count() == 4));
            // the captain's quests are taken only after talking to it
            Assert.True(Global.NetworkMgr.ReqAddQuest(101));
            Assert.True(Global.NetworkMgr.ReqNpcTalk(Npc(CAPTAIN).GetId()));
            TakeQuest(101);
            TakeQuest(301);
            // a talk to the ferryman is what 301 asks for
            Assert.True(Global.NetworkMgr.ReqNpcTalk(Npc(FERRYMAN).GetId()));
            Assert.True(Wait(() => Global.QuestMgr.IsRewardStandby(301)));
            // 101: three wolves
            ToTheWolves();
            foreach (CBaseObject Wolf in Living(EOBJECT_TYPE.OBJECT_MONSTER))
                Kill(Wolf);
            Assert.True(Wait(() => Global.QuestMgr.IsRewardStandby(101)));
            Assert.True(Global.NetworkMgr.ReqQuestReward(101));
            Assert.True(Wait(() => Global.QuestMgr.IsCompleteQuest(101)));
            // questreward 101 is 500 experience: with the 3 x 45 of the wolves, levels 2 and 3 and 135 over
            Assert.True(Wait(() => Global.HERO.ObjectInfo.m_Exp == 135));
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void AQuestNotCompleteIsNotRewarded()
    {
        GameServer.Server S = ServerTests.World_();
        try
        {
            Assert.True(Wait(() => Global.ObjectMgr.GetObjects(EOBJECT_TYPE.OBJECT_NPC).Count() == 4));
            Global.NetworkMgr.ReqNpcTalk(Npc(CAPTAIN).GetId());
            TakeQuest(101);
            Assert.True(Global.NetworkMgr.ReqQuestReward(101));
            Assert.True(Wait(() => !Global.NetworkMgr.IsNetLock(ENET_LOCK.QUEST)));
            Assert.True(Global.QuestMgr.IsActiveQuest(101));
            Assert.False(Global.QuestMgr.IsCompleteQuest(101));
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void TheKitsHorsesAreOnThePetPageWhereOneIsWornAndIsTakenOffBackIntoAPetSlot()
    {
        GameServer.Server S = ServerTests.World_();
        try
        {
            const string Use = "PopUpRoot/m_PopUpUI/WINDOW_ITEM_INFO/m_CenterPos/ItemToolTip/m_TipButtons[3]";
            Assert.Null(Global.ItemMgr.Find_Inven_DefID(902));
            Assert.True(EngineHost.Click("WindowRoot/m_BaseUIRoot/EWINDOW_8/WindowBack/TopButtons/Home Button"));
            Assert.True(EngineHost.Click("MainMenuBtns/Category/SummonButton"));
            Assert.True(EngineHost.Click("MainMenuBtns/Btns/Summon/PetButton"));
            CPetWindow Page = Global.WindowMgr.GetActiveWindow<CPetWindow>(EWINDOW_ID.PET_INVENTORY);
            Assert.Equal(2, Page.m_Grid.MaxCellData);      // the Brown Horse and the Gray Horse
            // the first one's tooltip puts it on: the vehicle button rides it
            Assert.True(EngineHost.Click("PET_INVENTORY/m_Grid/Cell0/m_IconPos/ItemIcon2D"));
            Assert.True(EngineHost.Click(Use));
            Assert.True(Wait(() => Global.ItemMgr.FindItem((ushort)EITEM_EQUIP.EQUIP_SLOT_PET) != null && Page.m_Grid.MaxCellData == 1));
            Assert.True(Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.WINDOW_BOTTOM).m_VehicleBtn.gameObject.activeSelf);
            // the worn horse's tooltip takes it off, back into a pet slot
            Assert.True(EngineHost.Click("WINDOW_HERO_MENU/m_BtnBack"));
            Assert.True(EngineHost.Click("MainMenuBtns/Btns/BagButton"));
            Assert.True(EngineHost.Click("WindowRoot/m_SystemUIRoot/EquipmentWindow/m_SlotPos[12]/ItemIcon2D"));
            Assert.True(EngineHost.Click(Use));
            Assert.True(Wait(() => Global.ItemMgr.FindItem((ushort)EITEM_EQUIP.EQUIP_SLOT_PET) == null && Global.ItemMgr.EmptySlotCount_Pet() == 28));
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void TheEventsOpenTheArenaAndFillTheEventWindowsTabs()
    {
        GameServer.Server S = ServerTests.World_();
        try
        {
            Assert.True(Wait(() => Global.InDungeonMgr.Arena.IsActiveArena));
            Assert.Equal(4, Global.InDungeonMgr.Arena.ArenaId);
            Assert.Equal(1.5f, Global.EventMgr.GetServerEventBonus(ESERVEREVENT_TYPE.EXP));
            // With two arenas listed the second is read past, and the siege (3) after them keeps its id.
            Global.InDungeonMgr.SiegeWar.SiegeWarIndunId = 0;
            World.Answer(new SYN_EVENTLIST() { Header = new USERPACKET_HEADER(EPAKCETCMD.SYN_EVENTLIST), ArenaEventInfoNum = 2, SiegeWarEventInfoNum = 1 },
                         new ARENAEVENT_INFO() { IndunId = 4, State = 1 }, new ARENAEVENT_INFO() { IndunId = 4, State = 1 }, new SIEGEWAREVENT_INFO() { IndunId = 3, State = 1 });
            Assert.Equal(3, Global.InDungeonMgr.SiegeWar.SiegeWarIndunId);
            // the cash events' list comes at the map entry, the cash shop never opened
            Assert.True(Wait(() => Global.CashShopMgr.GetCashItemEventInfo(0) != null));
            Assert.Equal(2, Global.CashShopMgr.GetCashItemEventInfo(0).Value.MaxCount);

            CEventWindow Win = Global.WindowMgr.GetDynamicWindow<CEventWindow>(EWINDOW_ID.EVENT);
            Win.SetActiveWindow(true);
            List<EEVENT_WIN_TYPE> Tabs = ContentTests.Tabs(Win);
            foreach (EEVENT_WIN_TYPE T in new[] { EEVENT_WIN_TYPE.GIFT_EVENT_CASH, EEVENT_WIN_TYPE.GIFT_EVENT_CASH_DOUBLE, EEVENT_WIN_TYPE.ACHIEVE })
                Assert.Contains(T, Tabs);
            // the achievement event (7) lists the steps of its chain once each: 61 (1 day) and 62 (2 days)
            Assert.True(Win.m_AchieveEventWin.SetAchieveData(7));
            Assert.Equal(2, Win.m_AchieveEventWin.m_Grid.DataList.Count);
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void TheHeroMenusRankingAsksTheServerAndListsTheHeroWithItsGearScore()
    {
        GameServer.Server S = ServerTests.World_();
        try
        {
            // the field entry brings the gear score: level 1 and the worn sword
            Assert.True(Wait(() => Global.HERO.ObjectStatus.LevScore == 10 && Global.HERO.ObjectStatus.ItemScore == 20));
            Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU).OnShowRank();
            CRankWindow Rank = Global.WindowMgr.GetActiveWindow<CRankWindow>(EWINDOW_ID.RankWindow);
            Assert.True(Wait(() => Rank.m_RankListLabel.text == "1. Hero Lv1 30"));
            Assert.Equal("1", Rank.m_MyRankLabel.text);
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void AttendanceIsClaimedOnceADay()
    {
        GameServer.Server S = ServerTests.World_();
        try
        {
            Assert.True(Wait(() => Global.AttendanceMgr.IsRecv(2)));
            long Potions = ServerTests.BagCount(2);
            Assert.True(Global.NetworkMgr.ReqAttendReward(2));
            // the week book's first row: one healing potion
            Assert.True(Wait(() => !Global.AttendanceMgr.IsRecv(2) && ServerTests.BagCount(2) == Potions + 1));
            Assert.True(Global.AttendanceMgr.IsRecved(2, 0));

            Assert.True(Global.NetworkMgr.ReqAttendReward(2));
            Assert.True(Wait(() => EngineHost.Dump(true).Contains("PopUpNotice")));
            Assert.Equal(Potions + 1, ServerTests.BagCount(2));
            Assert.False(Global.AttendanceMgr.IsRecved(2, 1));
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void AMatchFoundOpensTheReadyWindowAndARefusalSendsTheOthersBackToWait()
    {
        GameServer.Server S = ServerTests.World_();
        try
        {
            using (GameServer.Bot B = GameServer.Bot.Enter(S.TcpPort, "bot-partner", "Partner"))
            {
                // dungeon 2 is matched for two
                Assert.True(Global.NetworkMgr.ReqIndunEnter(2));
                Assert.True(Wait(() => Global.InDungeonMgr.IsMatching));
                Assert.Equal(1, B.EnterIndun(2).bMatching);
                Assert.True(Wait(() => Global.WindowMgr.GetActiveWindow<CDungeonReadyWindow>(EWINDOW_ID.LOGINDUNGEON) != null));
                B.Ready(false);
                Assert.True(Wait(() => Global.WindowMgr.GetActiveWindow<CDungeonReadyWindow>(EWINDOW_ID.LOGINDUNGEON) == null));
                Assert.True(Global.InDungeonMgr.IsMatching);
            }
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void TheStarterKitsPotionsSitInTheQuickSlots()
    {
        GameServer.Server S = ServerTests.World_();
        try
        {
            // the kit's first two potions (item table type POTION) the hero may use: 2 then 5 (3 is a mage's, 4 needs level 10)
            Assert.Equal(2, Global.SlotMgr.GetQuitSlotItemID(EQUICK_SLOT.QUICK_HP));
            Assert.Equal(5, Global.SlotMgr.GetQuitSlotItemID(EQUICK_SLOT.QUICK_SP));
            Assert.True(Global.SlotMgr.IsQuitSlotUseItem(EQUICK_SLOT.QUICK_HP));
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void AMailFromTheServersConsoleIsOpenedItsItemTakenIntoTheBagAndTheBoxEmptied()
    {
        const string BOX = "WindowRoot/m_SystemUIRoot/MAILBOX/";
        GameServer.Server S = ServerTests.World_();
        try
        {
            uint Potions = Global.ItemMgr.GetItemCount_Inven(2);
            Assert.StartsWith("no character", S.Command("mail Nobody 2 3"));
            Assert.StartsWith("mail 1 sent", S.Command("mail Hero 2 3"));
            Assert.StartsWith("mail 2 sent", S.Command("mail Hero 2 1"));
            Assert.True(Wait(() => Global.MailMgr.NewCount == 2 && Global.NoticeMgr.IsNoticeAlarm(ENoticeAlarmType.MAIL, ENoticeAlarmSubType.MAIL_MAIL)));

            CHeroMenuWindow Menu = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
            Menu.SetActiveWindow(true);
            Menu.OnShowPost();
            CMailBoxWindow Box = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MAILBOX);
            Assert.True(Wait(() => Box.m_MailCountLabel.text == "2 / 2"));
            // the older mail: opened, its potions taken, deleted
            Assert.True(EngineHost.Click(BOX + "m_Grid/Cell1"));
            Assert.True(Wait(() => Box.m_MailTextLabel.text == "Gift - GM\nHealing Potion x3"));
            Assert.False(Box.m_DeleteBtn.activeSelf);
            Assert.True(EngineHost.Click(Box.m_GetItemBtn));
            Assert.True(Wait(() => Global.ItemMgr.GetItemCount_Inven(2) == Potions + 3 && Box.m_DeleteBtn.activeSelf));
            // the bottom bar's potion slot counts them as the bag does
            Assert.Equal((Potions + 3).ToString(), Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.WINDOW_BOTTOM).m_QuickItemIcon[0].GetLabel(CIcon2D.ELABEL.COUNT).text);
            Assert.True(EngineHost.Click(Box.m_DeleteBtn));
            Assert.True(Wait(() => Box.m_MailCountLabel.text == "1 / 1"));

            // clearing keeps a mail still to read; once read and emptied it goes (with no slot free, its potion joins the potions' stack)
            Assert.True(EngineHost.Click(BOX + "m_ClearBtn"));
            Assert.False(Wait(() => Global.MailMgr.Count == 0, 1));
            FillBag(S);
            Assert.True(EngineHost.Click(BOX + "m_Grid/Cell0"));
            Assert.True(Wait(() => Box.m_GetItemBtn.activeSelf));
            Assert.True(EngineHost.Click(Box.m_GetItemBtn));
            Assert.True(Wait(() => Global.ItemMgr.GetItemCount_Inven(2) == Potions + 4));
            Assert.True(EngineHost.Click(BOX + "m_ClearBtn"));
            Assert.True(Wait(() => Box.m_MailCountLabel.text == "0 / 0"));
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void ThePotionShopOpensBesideTheBagWhoseTooltipSellsAnItemForItsPriceInGold()
    {
        const string TIP = "PopUpRoot/m_PopUpUI/WINDOW_ITEM_INFO/m_CenterPos/ItemToolTip/";
        GameServer.Server S = ServerTests.World_();
        try
        {
            CItem Potions = Global.ItemMgr.Find_Inven_DefID(HEALING_POTION);
            long Pay = 10 * Potions.GetItemCount(), Gold = Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD);
            Assert.True(Global.NetworkMgr.ReqNpcShopItemList(0, 203));
            Assert.True(Wait(() => Global.WindowMgr.GetActiveWindow<CNpcStoreWindow>(EWINDOW_ID.EWID_NPC_STORE) != null && Potions.LinkIcon != null));
            Assert.True(EngineHost.Click(Potions.LinkIcon.gameObject));
            Assert.Equal("Sell", ServerTests.Text(TIP + "m_TipButtons[2]"));
            Assert.True(EngineHost.Click(TIP + "m_TipButtons[2]"));
            Assert.Equal(Pay.ToString(), ServerTests.Text("WindowRoot/m_SystemUIRoot/EWID_NPC_STORE/m_SellPriceLabel"));
            Assert.True(EngineHost.Click("WindowRoot/m_SystemUIRoot/EWID_NPC_STORE/m_SellBtn"));
            Assert.True(Wait(() => Global.ItemMgr.GetItemCount_Inven(HEALING_POTION) == 0 && Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD) == Gold + Pay));
            // the bottom bar's potion slot counts none left (the sell answer redraws it through the bag's redraw)
            Assert.Equal("", Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.WINDOW_BOTTOM).m_QuickItemIcon[0].GetLabel(CIcon2D.ELABEL.COUNT).text);
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void ACancelledFacebookSignInSaysSo()
    {
        World.GameScene();
        bool? bSigned = null;
        Global.AccountManager.Init(EACCOUNT_TYPE.FACEBOOK);
        Global.AccountManager.SignIn(b => bSigned = b);          // no GAME_SIGNIN_USER: the stand-in cancels
        Assert.True(Wait(() => bSigned.HasValue));
        Assert.False(bSigned.Value);
        Assert.Equal("Facebook sign-in was cancelled.", GameObject.Find("PopUpRoot/m_PopUpUI/MsgBox/m_TextLabel").GetComponent<UILabel>().text);
    }
}
