/*
 * Feeds server answers into the client's content managers and windows, then checks manager state,
 * window contents and the requests the client writes back. Most facts call Scene first, which
 * empties the static window, achievement, quest and friend managers, and then build a hero through
 * World.Hero. Answers go in through World.Answer, with the records that follow a header passed in
 * the order the header counts them. Requests are read from a World.Peer opened before the call or
 * click that sends them, and Quiet shows that a repeated tap sent nothing. Three facts run against
 * a live GameServer.Server from ServerTests.World_ and stop it in finally.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using NetWork.Tcp;
using PacketDef;
using PacketDataDef;
using UnityEngine;
using Xunit;

// Achievements, events, missions, living contents, tutorial, HUD and social, as the first scene
// joins them.
public class ContentTests
{
    // The first scene; the window manager and the content managers are static, so what an earlier
    // scene left in them is dropped first (as a new login does).
    static void Scene()
    {
        Global.WindowMgr.ClearWindowID();
        World.GameScene();
        // Both managers are set up again only after the scene exists, so the answers a fact sends
        // next land in freshly initialised managers.
        Global.AchieveMgr.Init();
        Global.QuestMgr.Init();
        Global.FriendMgr.Clear();
    }

    /// <summary>
    /// Passes its values straight to World.Item. The second value becomes the item's definition id,
    /// as FindItem(...).m_ItemDefID shows in the facts, and the third is the slot position the item
    /// lies in.
    /// </summary>
    static ITEM_INFO Item(long Idx, ushort ItemId, ushort Pos, uint Amount) { return World.Item(Idx, ItemId, Pos, Amount); }

    // The hero of class 1, level 5, holding Items, in the field (World.Hero).
    static CHero Hero(params ITEM_INFO[] Items)
    {
        // With no skills given, null goes on as the skill list.
        return Hero(null, Items);
    }

    static CHero Hero(SKILL_INFO[] Skills, params ITEM_INFO[] Items)
    {
        // World.Hero takes the items first and the skills second, the reverse of this method's
        // parameters.
        return World.Hero(Items, Skills);
    }

    /// <summary>
    /// In the facts a ProcessId of 0 means no step has been claimed yet. Otherwise it is the
    /// achievement id times ten plus the claimed step, so 11 and 12 are steps 1 and 2 of
    /// achievement 1.
    /// </summary>
    static ACHIEVE_INFO Record(ushort AchieveId, ushort ProcessId, uint Progress)
    {
        return new ACHIEVE_INFO() { AchieveId = AchieveId, ProcessId = ProcessId, Progress = Progress };
    }

    static void AchieveList(params ACHIEVE_INFO[] Records)
    {
        // The header's AchieveNum must equal the number of records that follow, or the answer
        // would be read with the wrong count.
        ANS_ACHIEVELIST List = new ANS_ACHIEVELIST();
        List.Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_ACHIEVELIST);
        List.InitTime = 3600;
        List.AchieveNum = (ushort)Records.Length;
        // Each record is converted to object one by one, so the whole list can go in as the
        // answer's trailing records.
        World.Answer(List, Array.ConvertAll(Records, r => (object)r));
    }

    // Growth achievements of data/: 1 (steps 10 then 20), 2 (5), 3 (100), 4 (1); 5 is combat.
    [Fact]
    public void TheAchievementManagerKeepsTheServersRecordsAndFindsTheClaimableOnes()
    {
        Scene();
        Hero();
        const ushort Normal = (ushort)ACHIEVE_GROUP.ACHIEVE_GRP_NORMAL;

        // Achievement 1 stands at 3 of its first step of 10, so it is not yet reached. Achievement
        // 2 stands at 5 of its only step of 5, so it is claimable. Achievement 99 has no
        // definition in data/.
        AchieveList(Record(1, 0, 3), Record(2, 0, 5), Record(99, 0, 7));
        Assert.Equal(5u, Global.AchieveMgr.GetAchieve(2).Value.Progress);
        // A record for an achievement that has no definition is not kept.
        Assert.Null(Global.AchieveMgr.GetAchieve(99));          // no such achievement
        Assert.True(Global.AchieveMgr.IsRecvStanbyProcessbyGroup(Normal));
        // Achievement 2 is the one claimable growth achievement, so it is the one found.
        Assert.Equal((ushort)2, Global.AchieveMgr.RecvStanbyProcessbyGroup(Normal).Value.AchieveId);
        // Combat achievement 5 has no record, so its category has nothing to claim.
        Assert.False(Global.AchieveMgr.IsRecvStanbyProcessbyCategory((uint)EACHIEVE_CATEGORY.COMBAT));

        // Once the last step of 2 is claimed nothing is left; the step after a claimed one counts.
        AchieveList(Record(1, 11, 15), Record(2, 21, 5));
        // Achievement 1 has claimed step 1, but at 15 it is below step 2's 20. Achievement 2 has
        // claimed its last step, 21.
        Assert.False(Global.AchieveMgr.IsRecvStanbyProcessbyGroup(Normal));
        // At 20, achievement 1 reaches step 2, so it becomes claimable.
        AchieveList(Record(1, 11, 20));
        Assert.Equal((ushort)1, Global.AchieveMgr.RecvStanbyProcessbyGroup(Normal).Value.AchieveId);
    }

    [Fact]
    public void ANewDayResetsDailyAchievementsAndMovesAFinishedEventToItsNextStage()
    {
        Scene();
        Hero();
        // Event 10 has no stages; event 9 is at stage 0 (achievement 8, one step, claimed), then
        // stage 1 (achievement 6, its first step reached). Daily achievement 7 was claimed.
        ANS_ACHIEVELIST List = new ANS_ACHIEVELIST() { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_ACHIEVELIST) };
        // The three counts tell the answer how many records of each kind follow: achievements
        // first, then events, then event stages, in the order World.Answer receives them.
        List.AchieveNum = 3;
        List.AchieveEventNum = 2;
        List.AchieveEventProcessNum = 2;
        World.Answer(List, Record(7, 71, 3), Record(8, 81, 1), Record(6, 0, 1),
               new ACHIEVEEVENT_INFO() { EventIdx = 10, Banner = 1 }, new ACHIEVEEVENT_INFO() { EventIdx = 9, Banner = 2 },
               new ACHIEVEEVENTPROCESS_INFO() { EventIdx = 9, AchieveId = 8, ProcessId = 81 },
               new ACHIEVEEVENTPROCESS_INFO() { EventIdx = 9, AchieveId = 6, ProcessId = 61 });
        // Event 9's stage 1 is claimable because achievement 6 has reached its first step at
        // progress 1.
        Assert.True(Global.AchieveMgr.IsAchieveEventRecv());    // event 10 does not hide event 9
        Assert.False(Global.AchieveMgr.IsAchieveEventRecv(10));

        // A day reset from the server; the reset time comes from InitTime.
        SYN_ACHIEVEINIT Init = new SYN_ACHIEVEINIT() { Header = new USERPACKET_HEADER(EPAKCETCMD.SYN_ACHIEVEINIT), InitTime = 86400, InitWeekDay = -1 };
        World.Answer(Init);
        // The claimed daily achievement 7 returns to no claimed step and zero progress.
        Assert.Equal(Record(7, 0, 0), Global.AchieveMgr.GetAchieve(7).Value);
        // Stage 0's only achievement, 8, was claimed to its last step, so event 9 moves from stage
        // 0 to stage 1.
        Assert.Equal(1, Global.AchieveMgr.Get_Event_AchieveEventInfo(9).Value.Process);
        Assert.Equal(Record(8, 0, 0), Global.AchieveMgr.GetAchieve(8).Value);
        // The new stage's achievement 6 keeps its record unchanged.
        Assert.Equal(Record(6, 0, 1), Global.AchieveMgr.GetAchieve(6).Value);
        // The range leaves room for the time that has passed since the answer was handled.
        Assert.InRange(Global.AchieveMgr.GetDailyAchieveInitTime(), 86399f, 86400f);
    }

    static CAchieveWindow HeroTab()
    {
        // The achievement window is fetched or made, and one frame runs so its toggles exist
        // before they are clicked.
        CAchieveWindow Win = Global.WindowMgr.GetDynamicWindow<CAchieveWindow>(EWINDOW_ID.AchieveWindow);
        Assert.NotNull(Win);
        EngineHost.Frame();
        // This is the toggle at index 2 and then hero sub-tab 0. That sub-tab lists the growth
        // achievements; sub-tab 1 lists the combat ones.
        Assert.True(EngineHost.Click("m_Toggle[2]"));
        Assert.True(EngineHost.Click("m_HeroToggle[0]"));
        return Win;
    }

    static List<ushort> Rows(UIReuseGrid Grid)
    {
        List<ushort> Ids = new List<ushort>();
        // The grid's cell data is read in display order, up to MaxCellData, and each row's
        // achievement definition id is collected.
        for (int i = 0; i < Grid.MaxCellData; ++i)
            Ids.Add(((CAchieveHeroListdata)Grid.GetCellData(i)).m_AchieveDefId);
        return Ids;
    }

    [Fact]
    public void TheAchievementWindowListsATabsRowsClaimableFirstThenInProgressThenDone()
    {
        Scene();
        Hero();
        // Achievement 2 is claimable, 1 is in progress at 3, 4 has claimed its only step (41), and
        // 3 has no record, so it sits in progress at zero.
        AchieveList(Record(1, 0, 3), Record(2, 0, 5), Record(4, 41, 1));
        CAchieveWindow Win = HeroTab();
        // Claimable 2 comes first, then the in-progress rows 1 and 3 in id order, then finished 4.
        Assert.Equal(new List<ushort> { 2, 1, 3, 4 }, Rows(Win.m_HeroAhcieve_Grid));
        Assert.Equal("Defeat 5 monsters", GameObject.Find("m_HeroAhcieve_Grid/Cell0/m_AchieveName").GetComponent<UILabel>().text);

        // The combat tab lists only its own.
        Assert.True(EngineHost.Click("m_HeroToggle[1]"));
        Assert.Equal(new List<ushort> { 5 }, Rows(Win.m_HeroAhcieve_Grid));
    }

    [Fact]
    public void ClaimingARowSendsTheRewardRequestOnceUntilTheAnswer()
    {
        Scene();
        Hero();
        // Achievement 1 has claimed step 1 and reached 20, so step 2 can be claimed; 2 is at 1 of
        // 5. Row 0 is therefore achievement 1.
        AchieveList(Record(1, 11, 20), Record(2, 0, 1));
        CAchieveWindow Win = HeroTab();
        // The peer is opened before the click, so the request the click sends can be read.
        using (World.Peer Srv = new World.Peer())
        {
            Assert.True(EngineHost.Click("m_HeroAhcieve_Grid/Cell0/m_RecvBtnControl"));
            REQ_REWARDACHIEVE Req = Srv.Read<REQ_REWARDACHIEVE>(EPAKCETCMD.REQ_REWARDACHIEVE);
            Assert.Equal((ushort)1, Req.AchieveId);
            // The request names the step after the one already claimed: 11 is followed by 12.
            Assert.Equal((ushort)12, Req.ProcessId);
            // The ACHIEVE lock stays set until the answer arrives; the next tap depends on it.
            Assert.True(Global.NetworkMgr.IsNetLock(ENET_LOCK.ACHIEVE));

            // A second tap while the answer is awaited sends nothing.
            EngineHost.Click("m_HeroAhcieve_Grid/Cell0/m_RecvBtnControl");
            Assert.True(Srv.Quiet());
        }

        // The answer frees the lock, records the claimed step with the reward in the bag, and the
        // finished row goes last.
        ANS_REWARDACHIEVE Ans = new ANS_REWARDACHIEVE() { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_REWARDACHIEVE), AchieveId = 1, ProcessId = 12, ItemNum = 1 };
        // ItemNum 1 tells the answer that one item record follows; that record is the reward
        // placed in the bag.
        World.Answer(Ans, Item(9, 1, Inven, 1));
        Assert.False(Global.NetworkMgr.IsNetLock(ENET_LOCK.ACHIEVE));
        Assert.Equal(Record(1, 12, 20), Global.AchieveMgr.GetAchieve(1).Value);
        Assert.Equal((ushort)1, Global.ItemMgr.FindItem(Inven).m_ItemDefID);
        // With nothing claimable, the in-progress rows 2, 3 and 4 keep id order, and finished 1
        // moves to the end.
        Assert.Equal(new List<ushort> { 2, 3, 4, 1 }, Rows(Win.m_HeroAhcieve_Grid));
    }

    // The daily exchange against the server stand-in: below its minimum the server refuses and
    // nothing moves; the points a claim paid are spent for crystals and the open window redraws.
    [Fact]
    public void TheDailyExchangeIsRefusedWithTooFewPointsAndOtherwiseSpendsThemForCrystals()
    {
        // World_ returns a running server. Stop in finally ends it even when an assert throws.
        GameServer.Server S = ServerTests.World_();
        try
        {
            const EPOINT_TYPE Daily = EPOINT_TYPE.POINT_DAILYACHIEVEPOINT;
            int Cristal = Global.HERO.Money.GetCurrency(EPOINT_TYPE.CRISTAL);
            // The call returns true because the request is sent; the hero holds no daily points,
            // so the server refuses the exchange.
            Assert.True(Global.NetworkMgr.ReqExchangePoint((ushort)Daily, 50));
            // The EXCHANGE lock is freed when the answer arrives, so waiting for it waits for the
            // refusal.
            Assert.True(ServerTests.Wait(() => !Global.NetworkMgr.IsNetLock(ENET_LOCK.EXCHANGE)));
            Assert.Equal(0, Global.HERO.Money.GetCurrency(Daily));
            Assert.Equal(Cristal, Global.HERO.Money.GetCurrency(EPOINT_TYPE.CRISTAL));

            // ProcessId 61 comes before AchieveId 6 here. Claiming that step pays the daily
            // points.
            Assert.True(Global.NetworkMgr.ReqRewardAchieve(61, 6));
            Assert.True(ServerTests.Wait(() => Global.HERO.Money.GetCurrency(Daily) == 50));
            CAchieveWindow Win = Global.WindowMgr.GetDynamicWindow<CAchieveWindow>(EWINDOW_ID.AchieveWindow);
            EngineHost.Frame();
            // The label shows the points held against the 50 the exchange needs.
            Assert.Equal("50/50", Win.m_DailyAchievePoint.text);
            Assert.True(EngineHost.Click("m_DailyExchangeBtn"));
            // Waiting on the label proves that the open window redrew after the exchange answer.
            Assert.True(ServerTests.Wait(() => Win.m_DailyAchievePoint.text == "0/50"));
            Assert.Equal(0, Global.HERO.Money.GetCurrency(Daily));
            Assert.Equal(Cristal + 100, Global.HERO.Money.GetCurrency(EPOINT_TYPE.CRISTAL));
        }
        finally { S.Stop(); }
    }

    internal static List<EEVENT_WIN_TYPE> Tabs(CEventWindow Win)
    {
        List<EEVENT_WIN_TYPE> Types = new List<EEVENT_WIN_TYPE>();
        // The tab types are read in grid order, which is the order the window sorted them.
        foreach (IReuseCellData Data in Win.m_TabGrid.DataList)
            Types.Add(((CEventTabCellData)Data).m_Type);
        return Types;
    }

    static void AchieveEvent()
    {
        // No achievement records go with this answer, only one event and one stage row. Event 7
        // sits at stage 1 with achievement 6.
        ANS_ACHIEVELIST List = new ANS_ACHIEVELIST() { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_ACHIEVELIST) };
        List.AchieveEventNum = 1;
        List.AchieveEventProcessNum = 1;
        World.Answer(List, new ACHIEVEEVENT_INFO() { EventIdx = 7, Process = 1, Banner = 3 },
                     new ACHIEVEEVENTPROCESS_INFO() { EventIdx = 7, AchieveId = 6, ProcessId = 61 });
    }

    [Fact]
    public void TheEventWindowBuildsItsTabsNewFirstAndOpensTheChosenOne()
    {
        Scene();
        Hero();
        // The month book has nothing to claim today, the week book has; event 7 (achievement 6,
        // stages 1 then 2) has its first stage reached.
        ANS_ATTENDLIST Attend = new ANS_ATTENDLIST() { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_ATTEND), AttendInfoNum = 2 };
        // The two attendance records are given in the order of their Ids; which book each is comes
        // from data/.
        World.Answer(Attend, new ATTEND_INFO() { Id = 1, Attend = 1, Recv = 0 }, new ATTEND_INFO() { Id = 2, Attend = 1, Recv = 1 });
        AchieveEvent();

        CEventWindow Win = Global.WindowMgr.GetDynamicWindow<CEventWindow>(EWINDOW_ID.EVENT);
        // The tabs are sorted by whether they have something new: week attendance and the event
        // first, then month attendance and the coupon.
        Assert.Equal(new List<EEVENT_WIN_TYPE> { EEVENT_WIN_TYPE.ATTENDANCE_WEEK, EEVENT_WIN_TYPE.ACHIEVE,
            EEVENT_WIN_TYPE.ATTENDANCE, EEVENT_WIN_TYPE.COUPON }, Tabs(Win));
        Assert.True(Win.m_WeekAttendWin.IsActive());        // the first tab is open
        Assert.False(Win.m_AttendanceWin.IsActive());

        // The event tab opens the event's stages; the month tab its book.
        Assert.True(EngineHost.Click("m_TabGrid/Cell1"));
        Assert.True(Win.m_AchieveEventWin.IsActive());
        Assert.False(Win.m_WeekAttendWin.IsActive());
        // Event 7 has two stages, so its grid has two cells.
        Assert.Equal(2, Win.m_AchieveEventWin.m_Grid.MaxCellData);
        Assert.True(EngineHost.Click("m_TabGrid/Cell2"));
        Assert.True(Win.m_AttendanceWin.IsActive());
        Assert.False(Win.m_AchieveEventWin.IsActive());
        // Only two day cells of the month book are shown for these records.
        Assert.Equal(2, Array.FindAll(Win.m_AttendanceWin.m_Days, d => d.gameObject.activeSelf).Length);
    }

    static string Tip()
    {
        CGameToolTip Tip = Global.WindowMgr.GetActiveWindow<CGameToolTip>(EWINDOW_ID.GAME_TOOLTIP);
        // Null stands for "no tooltip shown", so it can be told apart from a tooltip whose text is
        // empty.
        return Tip != null && Tip.IsActive() ? Tip.m_Text.text : null;
    }

    // Reward 1 is the Iron Sword and 50 daily points: a row's third slot is empty.
    [Fact]
    public void ARewardIconOpensItsTooltipAndAnEmptySlotOpensNothing()
    {
        Scene();
        Hero();
        // One row is enough, since only row 0's reward slots are clicked.
        AchieveList(Record(2, 0, 3));
        HeroTab();
        const string Row = "m_HeroAhcieve_Grid/Cell0/m_AchieveRwdIconPos";
        // World.Exceptions collects whatever the click throws, and tapping the empty third slot
        // must throw nothing.
        Assert.Empty(World.Exceptions(() => EngineHost.Click(Row + "[2]/Icon2D")));
        Assert.Null(Tip());
        EngineHost.Click(Row + "[0]/Icon2D");
        Assert.StartsWith("Iron Sword", Tip());

        // An event stage's icons, made with their handler and then given the cell as parent.
        AchieveEvent();
        CEventWindow Win = Global.WindowMgr.GetDynamicWindow<CEventWindow>(EWINDOW_ID.EVENT);
        // The tab index is looked up by type, because the tab order depends on what is new.
        Assert.True(EngineHost.Click("m_TabGrid/Cell" + Tabs(Win).IndexOf(EEVENT_WIN_TYPE.ACHIEVE)));
        // Stage cell 1's second reward icon is the daily-point reward, so its tooltip shows the
        // amount.
        Assert.True(EngineHost.Click("m_AchieveEventWin/m_Grid/Cell1/m_IconBack[1]/Icon2D"));
        Assert.Contains("50", Tip());
    }

    [Fact]
    public void TheMissionWindowListsTheMainQuestsOfAGiverWithTheirState()
    {
        Scene();
        Hero();
        // Giver 10: 101 rewarded, 102 in progress at 2 of 5, 103 not received; giver 20: 201.
        ANS_QUESTLIST Quests = new ANS_QUESTLIST() { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_QUESTLIST), QuestNum = 1, CompleteQuestNum = 1 };
        World.Answer(Quests, new QUEST_INFO() { QuestId = 102, State = (byte)EQUEST_STATE.QUEST_STATE_DOING, Progress = 2 },
                       new COMPLETEQUEST_INFO() { QuestId = 101 });

        CMissionWindow Win = Global.WindowMgr.GetDynamicWindow<CMissionWindow>(EWINDOW_ID.MISSION);
        // Two givers have main quests, 10 and 20, so the type grid has two cells.
        Assert.Equal(2, Win.m_TypeGrid.MaxCellData);
        Assert.Equal((ushort)10, Win.GetGroup());           // the giver of the quest in progress
        string[] Text = { "Defeat three wolves in the wolf den.\n3 / 3", "Defeat the wolves.\n2 / 5", "Clear the wolf den.\n0 / 8", "", "" };
        // Each entry is the index of the single background shown on that row; -1 means no
        // background is shown.
        int[] Back = { 3, 1, 0, -1, -1 };                   // complete, active, none, cleared
        for (int i = 0; i < Win.m_MissionInfo.Length; ++i)
        {
            CMissionInfo Row = Win.m_MissionInfo[i];
            // Carriage returns are stripped so only the title and the count line are compared.
            Assert.Equal(Text[i], Row.m_TitleLabel.text.Replace("\r", ""));
            for (int b = 0; b < Row.m_Back.Length; ++b)
                Assert.Equal(b == Back[i], Row.m_Back[b].activeSelf);
        }
        Assert.Equal("Healing Potion", Win.m_RewardItemName.text);     // the last quest's reward

        // Choosing the second giver redraws the rows with giver 20's single quest.
        Assert.True(EngineHost.Click("m_TypeGrid/Cell1"));
        Assert.Equal((ushort)20, Win.GetGroup());
        Assert.Equal("Cross the river.\n0 / 1", Win.m_MissionInfo[0].m_TitleLabel.text.Replace("\r", ""));
        // Rows past the giver's quests are left blank.
        Assert.Equal("", Win.m_MissionInfo[1].m_TitleLabel.text);
    }

    [Fact]
    public void AMissionClaimCoversTheScreenUntilTheAnswer()
    {
        Scene();
        Hero();
        ANS_QUESTLIST Quests = new ANS_QUESTLIST() { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_QUESTLIST), QuestNum = 1 };
        // Quest 101 is complete at 3, so its row offers the claim.
        World.Answer(Quests, new QUEST_INFO() { QuestId = 101, State = (byte)EQUEST_STATE.QUEST_STATE_COMPLETE, Progress = 3 });
        CMissionWindow Win = Global.WindowMgr.GetDynamicWindow<CMissionWindow>(EWINDOW_ID.MISSION);
        using (World.Peer Srv = new World.Peer())
        {
            // On row 0, the third type object is the claim button while the quest is complete.
            Assert.True(EngineHost.Click("m_MissionInfo[0]/m_TypeObject[2]"));
            Assert.Equal((ushort)101, Srv.Read<REQ_QUESTREWARD>(EPAKCETCMD.REQ_QUESTREWARD).QuestId);
            // The waiting window covers the screen from the request until the answer.
            Assert.True(Global.WindowMgr.WaitingWindow.gameObject.activeSelf);
        }
        World.Answer(new ANS_QUESTREWARD() { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_QUESTREWARD), QuestId = 101 });
        Assert.False(Global.WindowMgr.WaitingWindow.gameObject.activeSelf);
        // Redrawn after the change, the giver's page still lists only its three main quests.
        Assert.Equal("", Win.m_MissionInfo[3].m_TitleLabel.text);
        Assert.Equal("Healing Potion", Win.m_RewardItemName.text);
    }

    /// <summary>
    /// The bag's first position; the facts use Inven + 1 and Inven + 2 as the next bag slots.
    /// </summary>
    const ushort Inven = (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS;
    /// <summary>
    /// Both fishing and mining read the tool from this equip slot.
    /// </summary>
    const ushort ToolSlot = (ushort)EITEM_EQUIP.EQUIP_SLOT_LIVING_CONTENTS;

    [Fact]
    public void FishingRefusesWithoutARodAndOtherwiseAsksTheServer()
    {
        Scene();
        // A fishing rod (950) and a mining pick (951) in the bag.
        CHero Hero = ContentTests.Hero(Item(1, 950, Inven, 1), Item(2, 951, (ushort)(Inven + 1), 1));
        Vector3 Spot = new Vector3(12f, 0f, 34f);
        using (World.Peer Srv = new World.Peer())
        {
            // Without a rod in the tool slot nothing is sent, so the SKILL lock stays free and a
            // message appears instead.
            Hero.LivingContentsMgr.SetLivingContents(Spot, CLivingContentsManager.EType.Fishing);
            Assert.False(Global.NetworkMgr.IsNetLock(ENET_LOCK.SKILL));
            // Up to 30 frames are run until the dumped UI text contains the message.
            Assert.True(EngineHost.RunUntil(() => EngineHost.Dump(true).Contains("Equip a fishing rod to fish."), 30));

            // A pick in the tool slot does not fish.
            Global.ItemMgr.SwapItem((ushort)(Inven + 1), ToolSlot);
            Hero.LivingContentsMgr.SetLivingContents(Spot, CLivingContentsManager.EType.Fishing);
            Assert.False(Global.NetworkMgr.IsNetLock(ENET_LOCK.SKILL));

            // The rod now takes the tool slot.
            Global.ItemMgr.SwapItem(Inven, ToolSlot);
            Hero.LivingContentsMgr.SetLivingContents(Spot, CLivingContentsManager.EType.Fishing);
            REQ_STARTCHARACTERLIVINGCONTENTS Req = Srv.Read<REQ_STARTCHARACTERLIVINGCONTENTS>(EPAKCETCMD.REQ_START_CHARACTERLIVINGCONTENTS);
            Assert.Equal((ushort)950, Req.ItemId);
            Assert.Equal((ushort)0, Req.BaitPos);               // the rod takes no bait
            Assert.Equal(12f, Req.PosX);
            // The spot's x goes out as PosX and its z as PosY; its height is not sent.
            Assert.Equal(34f, Req.PosY);
            // The SKILL lock is held from the request until the answer; the next cast relies on
            // it.
            Assert.True(Global.NetworkMgr.IsNetLock(ENET_LOCK.SKILL));

            // While the answer is awaited a second cast sends nothing.
            Hero.LivingContentsMgr.SetLivingContents(Spot, CLivingContentsManager.EType.Fishing);
            Assert.True(Srv.Quiet());
        }
    }

    [Fact]
    public void MiningRunsOnTheServersAnswerAndARefusalEndsIt()
    {
        Scene();
        // Here the pick already sits in the tool slot, so mining asks at once.
        CHero Hero = ContentTests.Hero(Item(1, 951, ToolSlot, 1));
        using (World.Peer Srv = new World.Peer())
        {
            Hero.LivingContentsMgr.SetLivingContents(new Vector3(3f, 0f, 4f), CLivingContentsManager.EType.Mine);
            Assert.Equal((ushort)951, Srv.Read<REQ_STARTCHARACTERLIVINGCONTENTS>(EPAKCETCMD.REQ_START_CHARACTERLIVINGCONTENTS).ItemId);
        }
        // Rtn is left at its default, which the client treats as success.
        ANS_STARTCHARACTERLIVINGCONTENTS Ans = new ANS_STARTCHARACTERLIVINGCONTENTS() { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_START_CHARACTERLIVINGCONTENTS) };
        World.Answer(Ans);
        Assert.NotNull(Hero.Unit.m_AniContorl);                // the hero's model plays the clips
        EngineHost.RunFrames(30);                           // the start clip, then the casting loop
        Assert.False(Global.NetworkMgr.IsNetLock(ENET_LOCK.SKILL));
        // The clips have run, so the hero is now in the living-contents state with its window
        // open.
        Assert.True(Hero.ObjectState.IsLivingContents);
        Assert.True(Global.WindowMgr.IsActiveWindow(EWINDOW_ID.eWINDOW_ID_LIVING_CONTENTS));

        // The same answer is sent again with a failing Rtn, and the refusal ends the running
        // activity.
        Ans.Header.Rtn = -1;
        World.Answer(Ans);
        EngineHost.Frame();
        Assert.False(Hero.ObjectState.IsLivingContents);
        Assert.False(Global.WindowMgr.IsActiveWindow(EWINDOW_ID.eWINDOW_ID_LIVING_CONTENTS));
    }

    [Fact]
    public void ThePicksTooltipEquipsItInTheToolSlotInPlaceOfTheRod()
    {
        Scene();
        // The rod fills the tool slot and the pick lies in the bag.
        ContentTests.Hero(Item(1, 950, ToolSlot, 1), Item(2, 951, Inven, 1));
        using (World.Peer Srv = new World.Peer())
        {
            Global.ItemMgr.ShowToolTip(Global.ItemMgr.FindItem(Inven), EITEM_TOOL_TIP_TYPE.ITEM_TIP_BASIC);
            // The tooltip's fourth button equips the shown item.
            Assert.True(EngineHost.Click("PopUpRoot/m_PopUpUI/WINDOW_ITEM_INFO/m_CenterPos/ItemToolTip/m_TipButtons[3]"));
            REQ_EQUIPITEM Req = Srv.Read<REQ_EQUIPITEM>(EPAKCETCMD.REQ_EQUIP_ITEM);
            Assert.Equal(ToolSlot, Req.SrcPos);
            // The request runs from the occupied tool slot to the pick's bag slot, so the two
            // items trade places.
            Assert.Equal(Inven, Req.DestPos);
        }
        World.Answer(new ANS_EQUIPITEM { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_EQUIP_ITEM), SrcPos = ToolSlot, DestPos = Inven });
        // A few frames let the bag and the equip slots redraw from the answer.
        EngineHost.RunFrames(5);
        Assert.Equal((ushort)951, Global.ItemMgr.FindItem(ToolSlot).m_ItemDefID);
        Assert.Equal((ushort)950, Global.ItemMgr.FindItem(Inven).m_ItemDefID);
    }

    [Fact]
    public void TheGuideStartsAtItsSavedStepAndASkipSavesItComplete()
    {
        Scene();
        Hero();
        // Main quest 101 is under way; guide 1 (the first, started by quest 101) was left at its step.
        ANS_QUESTLIST Quests = new ANS_QUESTLIST() { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_QUESTLIST), QuestNum = 1 };
        World.Answer(Quests, new QUEST_INFO() { QuestId = 101, State = (byte)EQUEST_STATE.QUEST_STATE_DOING });
        // The guide is saved under "GD_" plus the character id as three comma-separated values,
        // the middle one being the step to resume at.
        PlayerPrefs.SetString("GD_77", string.Format("0,{0},1", (int)EGUIDE_STEP.ENHANCE_1));
        // Character 77's saved guide is read here, so the key above must match its id.
        Global.GameMgr.LoadCharacterData(77);

        Global.WindowMgr.ActiveWindow(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM, true);
        CGuideWindow Guide = Global.WindowMgr.GetDynamicWindow<CGuideWindow>(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM);
        // UpdateState reads the saved step and the running quest 101 to decide that the guide is
        // active.
        Guide.UpdateState();
        Assert.Equal(EGUIDE_STEP.ENHANCE_1, Guide.GetCurStep);
        Assert.True(Guide.IsGuide);
        Assert.True(Guide.m_GuidOpenBtn.gameObject.activeInHierarchy);

        // Skipping asks first; on yes the whole tutorial is saved complete and ends.
        Assert.True(EngineHost.Click("m_Top/m_SkipBtn"));
        // Only the confirmation box's yes button ends the guide; the skip button alone just asks.
        Assert.True(EngineHost.Click("m_YesButton"));
        Assert.Null(Global.GameMgr.m_GuideData);
        // The save is read back under the same key to show what was written.
        CGuideData Saved = new CGuideData("GD_77");
        Saved.LoadData();
        Assert.True(Saved.GuideComplete);
        Assert.Equal(EGUIDE_STEP.NONE, Saved.GuideStep);
        // One frame passes before the window is checked, because it closes only then.
        EngineHost.Frame();
        Assert.Null(Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM));
    }

    [Fact]
    public void TheBottomBarBindsASkillAndAPotionAndUsesThePotion()
    {
        Scene();
        // Skill 101 at level 1 is learned, and 40 potions (item 7) lie in the third bag slot.
        Hero(new[] { new SKILL_INFO() { SkillId = 101, Lev = 1 } }, Item(5, 7, (ushort)(Inven + 2), 40));
        CBottomWindow Bottom = Global.WindowMgr.GetDynamicWindow<CBottomWindow>(EWINDOW_ID.WINDOW_BOTTOM);
        Bottom.SetActiveWindow(true);

        // The skill is bound to bottom-bar slot 0 and then unbound from it, with the check
        // following each step.
        Bottom.BindSkill(Global.SkillMgr.GetHeroSkillLearnList(101), 0);
        Assert.True(Bottom.IsBindSkill(101));
        Bottom.UnBindSkill(0);
        Assert.False(Bottom.IsBindSkill(101));

        // The server puts the potion (item 7) on the HP slot.
        ANS_UPDATEQUICKSLOT Slot = new ANS_UPDATEQUICKSLOT() { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_UPDATE_QUICKSLOT) };
        // The server assigns item 7 to the HP quick slot, which the bar keeps as quick slot 0.
        Slot.QuickSlotInfo = new QUICKSLOT_INFO() { Pos = (byte)EQUICK_SLOT.QUICK_HP, Id = 7 };
        World.Answer(Slot);
        Assert.True(Bottom.IsQuickSlot(0, 7));
        // The count comes from the bag stack the slot points to.
        Assert.Equal("40", Bottom.m_QuickItemIcon[0].GetLabel(CIcon2D.ELABEL.COUNT).text);
        using (World.Peer Srv = new World.Peer())
        {
            Assert.True(EngineHost.Click(Bottom.m_QuickItemIcon[0].gameObject));
            REQ_USEITEM Req = Srv.Read<REQ_USEITEM>(EPAKCETCMD.REQ_USE_ITEM);
            // The use request names the bag position of the potion, not the quick slot.
            Assert.Equal(Inven + 2, Req.Pos);
        }
        // used: the slot shows what is left
        World.Answer(new ANS_USEITEM() { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_USE_ITEM), ItemInfo = Item(5, 7, (ushort)(Inven + 2), 39) });
        // The answer carries the stack now at 39, and the slot's count follows it.
        Assert.Equal("39", Bottom.m_QuickItemIcon[0].GetLabel(CIcon2D.ELABEL.COUNT).text);

        // Id 0 clears the HP slot in the same answer.
        Slot.QuickSlotInfo.Id = 0;
        World.Answer(Slot);
        Assert.False(Bottom.IsQuickSlot(0, 7));
    }

    [Fact]
    public void TheMessengerListsFriendsAndRefusesAnEmptyOrTooLongName()
    {
        Scene();
        Hero();
        ANS_FRIENDLIST Friends = new ANS_FRIENDLIST() { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_FRIENDLIST), FriendInfoNum = 2 };
        // Aria is online; Borin has bConnect left at 0.
        World.Answer(Friends, new FRIEND_INFO() { Idx = 11, szName = "Aria", Race = 1, Class = 1, Lev = 12, bConnect = 1 },
                        new FRIEND_INFO() { Idx = 12, szName = "Borin", Race = 1, Class = 1, Lev = 30 });

        CMessengerWindow Win = Global.WindowMgr.GetDynamicWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
        Assert.Equal(2, Win.m_Grid.MaxCellData);
        // The label shows the friends held against a limit of 50.
        Assert.Equal("2/50", Win.m_FriendCountLabel.text);
        Assert.Equal("Aria", GameObject.Find("m_Grid/Cell0/m_CharNameLabel").GetComponent<UILabel>().text);

        using (World.Peer Srv = new World.Peer())
        {
            // For each name the add box is opened again, filled and confirmed. The empty name and
            // the 33-character name are refused on the client.
            foreach (string Name in new[] { "", new string('x', 33), "Cedric" })
            {
                Assert.True(EngineHost.Click("m_UseBtn"));
                CMsgBoxEdit Box = UnityEngine.Object.FindObjectOfType<CMsgBoxEdit>();
                Box.m_Input.value = Name;
                Assert.True(EngineHost.Click(Box.m_OkButton));
                EngineHost.Frame();
            }
            Assert.True(EngineHost.Dump(true).Contains("Enter a name of 1 to 32 characters."));
            // Only Cedric was sent, and Quiet shows the refused names produced no request.
            REQ_INSERTFRIEND Req = Srv.Read<REQ_INSERTFRIEND>(EPAKCETCMD.REQ_INSERTFRIEND);
            Assert.Equal("Cedric", Req.FriendInfo.szName);      // the first request sent
            Assert.True(Srv.Quiet());
        }
        // the Facebook tab's page replaces the friend list
        Assert.True(EngineHost.Click("MessengerWindow/m_Toggle[2]"));
        Assert.False(Win.m_Grid.gameObject.activeInHierarchy);
        Assert.True(Win.m_FaceBookFriendGrid.gameObject.activeInHierarchy);
    }

    [Fact]
    public void TheMatchingButtonOpensTheDungeonPageWithTheWaitedDungeonChosen()
    {
        GameServer.Server S = ServerTests.World_();
        try
        {
            // the Captain's Trial (dungeon 2, a NORMAL kind) waits for a second player
            Assert.True(Global.NetworkMgr.ReqIndunEnter(2));
            // The server answers by putting the hero into matching for that dungeon.
            Assert.True(ServerTests.Wait(() => Global.InDungeonMgr.IsMatching));
            Assert.True(EngineHost.Click("WindowRoot/m_BaseUIRoot/EWINDOW_8/m_DungeonMatchingBtn"));
            CDungeonEnterWindow Win = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.WINDOW_DUNGEON_ENTER);
            Assert.True(Win != null && Win.IsActive());
            // The page opens on the NORMAL tab, because the waited dungeon is of that kind.
            Assert.True(Win.m_Tabs[(int)CDungeonEnterWindow.ETAB.NORMAL].value);
            Assert.Equal("Captain's Trial", Win.m_NameLabel.text);
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void TheSiegeWindowFromItsEventIconGoesWithTheBackKeyAndTheNextBackKeyOpensTheSystemMenu()
    {
        GameServer.Server S = ServerTests.World_();
        try
        {
            // Click returns false until the purchasing-guidance popup exists, so waiting on it
            // both waits for the popup and closes it.
            Assert.True(ServerTests.Wait(() => EngineHost.Click("PopUpRoot/m_PopUpUI/ID_PURCHASINGGUIDANCE_WINDOW/CloseBtn")));
            // once the new character's low-potion notice has closed on its own, it is off the back-key history too
            CBottomWindow Bar = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.EWINDOW_9);
            // The notice closes on its own; the fact waits for that before pressing back.
            Assert.True(ServerTests.Wait(() => !Bar.m_PotionNotice.activeSelf));
            Assert.True(EngineHost.Click("WindowRoot/m_BaseUIRoot/EWINDOW_8/m_EventBtn"));
            // The second event-dungeon icon opens the siege window.
            Assert.True(EngineHost.Click("WindowRoot/m_BaseUIRoot/EWINDOW_8/m_EventIcons/CEventIndunIcon#2"));
            CSiegeWindow Siege = Global.WindowMgr.GetActiveWindow<CSiegeWindow>(EWINDOW_ID.SIEGE);
            Assert.True(Siege != null && Siege.IsActive());
            EngineHost.RunFrames(1);
            // One frame lets the siege window fill its apply button.
            Assert.Equal("Apply", ServerTests.Text("WindowRoot/m_BaseUIRoot/SIEGE/m_ApplyBtn"));
            EngineHost.InjectKey(KeyCode.Escape);
            EngineHost.RunFrames(3);
            // The first Escape closes only the siege window and opens no system menu.
            Assert.Null(Global.WindowMgr.GetActiveWindow<CSiegeWindow>(EWINDOW_ID.SIEGE));
            Assert.Null(Global.WindowMgr.GetActiveWindow<CSystemMenuWindow>(EWINDOW_ID.ID_SYSTEMMENU_WINDOW));
            EngineHost.InjectKey(KeyCode.Escape);
            EngineHost.RunFrames(3);
            // With nothing left in the back-key history, the next Escape opens the system menu.
            Assert.NotNull(Global.WindowMgr.GetActiveWindow<CSystemMenuWindow>(EWINDOW_ID.ID_SYSTEMMENU_WINDOW));
        }
        finally { S.Stop(); }
    }
}
