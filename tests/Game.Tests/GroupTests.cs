/*
 * Runs the hero menu's group features end to end: arena, guild, party, territory and the PvP duel.
 * Most facts boot a GameServer through ServerTests.World_ and stop it in finally. Other players
 * are GameServer.Bot connections entered on the server's TCP port; they send and expect packets
 * directly while the client is observed through its managers and UI labels. Server state is
 * changed only under S.Lock. DownedInTheDuel builds a PvP fall shared by two facts and runs their
 * checks while the duelist is still connected.
 */
using System;
using System.IO;
using System.Linq;
using PacketDef;
using PacketDataDef;
using UnityEngine;
using Xunit;

// The group content of the hero menu and the dungeons: the arena's ranking and rewards, the guild
// window's pages and its boss list, the territory list, and the spectator view of a hero fallen in
// PvP, against the server stand-in where the server takes part.
public class GroupTests
{
    /// <summary>
    /// These dungeon ids are sent as IndunId and to ReqIndunEnter.
    /// </summary>
    const ushort ARENA = 4, DUEL = 5;
    /// <summary>
    /// Hierarchy prefixes of the guild window and of its boss page, EWINDOW_32.
    /// </summary>
    const string GUILD = "WindowRoot/m_SystemUIRoot/GUILD_WIN/", BOSS = "WindowRoot/m_SystemUIRoot/EWINDOW_32/";

    /// <summary>
    /// Polls through WorldTests.Wait, ten seconds by default.
    /// </summary>
    static bool Wait(Func<bool> Cond, double Seconds = 10) { return WorldTests.Wait(Cond, Seconds); }

    static CHeroMenuWindow HeroMenu()
    {
        // The menu is fetched with GetDynamicWindow and then explicitly activated, so its Show
        // methods can open their windows.
        CHeroMenuWindow Menu = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
        Menu.SetActiveWindow(true);
        return Menu;
    }

    /// <summary>
    /// GameObject.Find returns null for a missing path, so callers inside a Wait check that the
    /// object exists first when it may not yet.
    /// </summary>
    static string Label(string Path) { return GameObject.Find(Path).GetComponent<UILabel>().text; }

    [Fact]
    public void TheArenaShowsItsRewardsAndRankingAndItsChallengeFightsTheOpponent()
    {
        GameServer.Server S = ServerTests.World_();
        try
        {
            using (GameServer.Bot B = GameServer.Bot.Enter(S.TcpPort, "bot-rival", "Rival"))
            {
                // the rival takes part first
                B.Send(new REQ_EVENTINDUN { Header = new USERPACKET_HEADER(EPAKCETCMD.REQ_ARENAEVENTSCORE), IndunId = ARENA });
                // The score answer shows the bot has joined before the hero's arena is awaited as
                // active.
                B.Expect<ANS_ARENAEVENTSCORE>(EPAKCETCMD.ANS_ARENAEVENTSCORE);
                Assert.True(Wait(() => Global.InDungeonMgr.Arena.IsActiveArena));
                HeroMenu().OnShowArena();
                CArenaWindow Arena = Global.WindowMgr.GetActiveWindow<CArenaWindow>(EWINDOW_ID.ARENA);
                Assert.True(Wait(() => Arena.Ranks.Count == 2));
                // Only active cells count, since the grid keeps unused cells inactive.
                Assert.Equal(new[] { "Hero", "Rival" }, Arena.m_RankGrid.CellListData.Where(c => c.gameObject.activeSelf).Select(c => ((CArenaRankCell)c).m_NameLabel.text));
                // the arena's rank ranges 1 and 2..10, each paying its indunreward row
                CArenaRewardCell[] Rewards = Arena.m_RewardGrid.CellListData.Where(c => c.gameObject.activeSelf).Cast<CArenaRewardCell>().ToArray();
                // One reward row per rank range; the second spans 2nd to 10th, its label split
                // over three lines.
                Assert.Equal(2, Rewards.Length);
                Assert.Equal("2nd\n~\n10th", Rewards[1].m_RankLabel.text);
                Assert.Equal("Healing Potion x1", Rewards[1].m_NameLabel.text);

                // Matching offers the rival together with its place in the ranking.
                Arena.OnBtnMatchingStart();
                Assert.True(Wait(() => Arena.m_MatchingGrid.CellListData.Any(c => c.gameObject.activeSelf)));
                Assert.Equal("Rival", ((CArenaRankCell)Arena.m_MatchingGrid.CellListData[0]).m_NameLabel.text);
                Assert.Equal("2nd", ((CArenaRankCell)Arena.m_MatchingGrid.CellListData[0]).m_RankLabel.text);   // its place in the ranking

                // its challenge: the hero fights in the arena, sees the result and comes back to its record and a new matching
                Assert.True(EngineHost.Click("WindowRoot/m_SystemUIRoot/ARENA/m_MatchingGrid/Cell0/SelectBtn"));
                Assert.True(Wait(() => Global.InDungeonMgr.Arena.IsArenaStart));
                CArenaResultWindow Result = null;
                // The fight and its result take longer, so this wait allows 20 seconds.
                Assert.True(Wait(() => (Result = Global.WindowMgr.GetActiveWindow<CArenaResultWindow>(EWINDOW_ID.ARENARESULT)) != null, 20));
                Assert.True(Result.m_WinObj.activeSelf);
                // A win shows a score of 10.
                Assert.Equal("10", Result.m_ScoreLabel.text);
                // Once out of the dungeon, the arena window is back with a 1/1 record and a fresh
                // matching.
                Assert.True(Wait(() => !Global.InDungeonMgr.IsInDun && (Arena = Global.WindowMgr.GetActiveWindow<CArenaWindow>(EWINDOW_ID.ARENA)) != null
                    && Arena.m_RecordLabel.text == "1/1" && Arena.m_MatchingGrid.CellListData.Any(c => c.gameObject.activeSelf), 20));
            }
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void AGuildsPagesShowItAndItsBossIsRecalledOnceForGoldFoughtAndPaysTheGuild()
    {
        GameServer.Server S = ServerTests.World_();
        try
        {
            // A server console command founds the guild Fellows led by Hero, and its reply
            // contains "founded".
            Assert.Contains("founded", S.Command("guild Hero Fellows"));
            // The guild info and its one boss reward entry must reach the client before the window
            // opens.
            Assert.True(Wait(() => Global.GuildMgr.GuildInfo.HasValue && Global.GuildMgr.BossRewardRecv.Count == 1));
            HeroMenu().OnShowGuild();
            CGuildWindow Guild = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GUILD_WIN);
            // One frame lets the window fill its labels.
            EngineHost.Frame();
            Assert.StartsWith("Fellows  Lv.1", Guild.m_InfoLabel.text);
            // Toggle 1 shows the member page, and tab 0 is hidden when it does.
            Assert.True(EngineHost.Click(GUILD + "m_Toggle[1]"));
            Assert.Equal("Hero  Lv.1  Online", Guild.m_MemberLabel.text);
            Assert.False(Guild.m_TabObj[0].activeSelf);
            Assert.True(EngineHost.Click(GUILD + "m_Toggle[2]"));
            Assert.Equal("Grey Wolf", Label(BOSS + "m_BossGrid/Cell0/m_NameLabel"));

            long Gold = Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD);
            EngineHost.Click(BOSS + "m_RecallBtn");                     // no boss chosen: the button is off
            // This waits one second for a change that must not happen; False confirms that no gold
            // was spent.
            Assert.False(Wait(() => Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD) != Gold, 1));
            Assert.True(EngineHost.Click(BOSS + "m_BossGrid/Cell0/SelectBtn"));
            Assert.True(EngineHost.Click(BOSS + "m_RecallBtn"));
            // With a boss chosen, the recall charges exactly GUILD_BOSS_PRICE.
            Assert.True(Wait(() => Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD) == Gold - GameServer.Server.GUILD_BOSS_PRICE));

            // the boss appears beside the hero in town; beaten, it pays the guild the row's 100 guild points, marked received
            Assert.True(Wait(() => Global.ObjectMgr.GetObjects(EOBJECT_TYPE.OBJECT_MONSTER).Any(m => !m.ObjectState.IsDie)));
            // The first living monster is the recalled boss.
            WorldTests.Kill(Global.ObjectMgr.GetObjects(EOBJECT_TYPE.OBJECT_MONSTER).First(m => !m.ObjectState.IsDie));
            Assert.True(Wait(() => Global.HERO.Money.GetCurrency(EPOINT_TYPE.GUILD_POINT) == 100 && Global.GuildMgr.BossRewardRecv[1]));
            Assert.True(Wait(() => !Global.ObjectMgr.GetObjects(EOBJECT_TYPE.OBJECT_MONSTER).Any()));     // it does not come back

            // once per guild: its reward received, the boss's recall button is off, and a recall asked all the same is refused
            HeroMenu().OnShowGuild();
            EngineHost.Frame();
            Assert.True(EngineHost.Click(GUILD + "m_Toggle[2]"));
            Assert.True(EngineHost.Click(BOSS + "m_BossGrid/Cell0/SelectBtn"));
            Assert.False(GameObject.Find(BOSS + "m_RecallBtn").GetComponent<UIButton>().isEnabled);
            Gold = Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD);
            // The request is sent past the disabled button; the server refuses it with ERR_EXISTS,
            // shown as its error text, and gold is unchanged.
            Assert.True(Global.NetworkMgr.ReqRecallGuildBoss(1));
            Assert.True(Wait(() => EngineHost.Dump(true).Contains(IGlobal.DataMgr.GetErrorText(GameServer.Server.ERR_EXISTS))));
            Assert.Equal(Gold, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void AGuildMembersRowTurnsOfflineWhenItLeavesAndOnlineWhenItComesBack()
    {
        GameServer.Server S = ServerTests.World_();
        try
        {
            Assert.Contains("founded", S.Command("guild Hero Fellows"));
            Assert.True(Wait(() => Global.GuildMgr.GuildInfo.HasValue));
            HeroMenu().OnShowGuild();
            CGuildWindow Guild = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GUILD_WIN);
            EngineHost.Frame();
            Assert.True(EngineHost.Click(GUILD + "m_Toggle[1]"));
            // In the first round the bot is invited and joins; in the second it enters again under
            // the same account and must show Online without another invite.
            for (int i = 0; i < 2; ++i)
            {
                using (GameServer.Bot B = GameServer.Bot.Enter(S.TcpPort, "bot-member", "Member"))
                {
                    if (i == 0)     // invited, it joins
                    {
                        // The invite is relayed to the bot, which accepts it with the ids it
                        // received.
                        Assert.True(Global.NetworkMgr.ReqInviteGuild(B.Character.Idx));
                        REQ_INVITEGUILD Ask = B.Expect<REQ_INVITEGUILD>(EPAKCETCMD.REQ_INVITEGUILD);
                        B.Send(new ANS_INVITEGUILD { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_INVITEGUILD), CharacterIdx = Ask.CharacterIdx, GuildIdx = Ask.GuildIdx, bAccept = 1 });
                    }
                    Assert.True(Wait(() => Guild.m_MemberLabel.text == "Hero  Lv.1  Online\nMember  Lv.1  Online"));
                }
                // Leaving the using block disconnects the bot, which turns its row Offline.
                Assert.True(Wait(() => Guild.m_MemberLabel.text == "Hero  Lv.1  Online\nMember  Lv.1  Offline"));
            }
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void APartyMembersRowTurnsOfflineWhenItLeavesAndOnlineWhenItComesBackWithItsParty()
    {
        // Cell1 is the second party row, the member's.
        const string ROW = "WindowRoot/m_BaseUIRoot/WINDOW_LEFTPARTY/m_Grid/Cell1/m_UserLevel";
        GameServer.Server S = ServerTests.World_();
        try
        {
            for (int i = 0; i < 2; ++i)
            {
                using (GameServer.Bot B = GameServer.Bot.Enter(S.TcpPort, "bot-member", "Member"))
                {
                    if (i == 0)     // invited, it joins
                    {
                        Assert.True(Global.NetworkMgr.ReqJoinParty(B.Character.Idx));
                        REQ_JOINPARTY Ask = B.Expect<REQ_JOINPARTY>(EPAKCETCMD.REQ_JOINPARTY);
                        B.Send(new ANS_JOINPARTY { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_JOINPARTY), MemberInfo = Ask.MemberInfo, bAccept = 1 });
                    }
                    // Both rounds expect a two-member party sync, so on re-entry the bot comes
                    // back into its party.
                    Assert.Equal(2, B.Expect<SYN_PARTYMEMBER>(EPAKCETCMD.SYN_PARTYMEMBER).MemberNum);
                    Assert.True(Wait(() => GameObject.Find(ROW) != null && Label(ROW) == "Lv.1 (Online)"));
                }
                Assert.True(Wait(() => Label(ROW) == "Lv.1 (Offline)"));
            }
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void TheTerritoryWindowListsTheManagersRowsAndMarksTheOnesThatCanBeUpgraded()
    {
        Global.WindowMgr.ClearWindowID();
        World.GameScene();
        // level 5 with the 30 healing potions grade 2 asks for
        World.Hero(new[] { new ITEM_INFO { Idx = 1, ItemId = 2, Pos = (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS, Amount = 30 } });
        // Grade 1 with a count of 2, shown as "Today 2".
        Global.TerritoryMgr.Set(new CHARACTER_TERRITORY { Type = 0, Grade = 1, Count = 2 });
        CTerritoryWindow Win = Global.WindowMgr.GetDynamicWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
        // Reads the first row's label fresh on each call, since the window updates it in place.
        Func<string> Line = () => ((CTerritoryCell)Win.m_Grid.CellListData[0]).m_Label.text;
        Assert.Equal("Territory 1  Grade 1/3  Today 2  Can be upgraded", Line());

        // grade 3 needs level 50; a running territory tells its time
        Global.TerritoryMgr.Set(new CHARACTER_TERRITORY { Type = 0, Grade = 2 });
        // The row is refreshed with UpdateLevelUp after each manager change.
        Win.UpdateLevelUp();
        Assert.Equal("Territory 1  Grade 2/3  Today 0", Line());
        // Type 0 is started with 90 seconds to run.
        Global.TerritoryMgr.Start(0, 90f);
        Win.UpdateLevelUp();
        Assert.EndsWith("In progress, 90s left", Line());
        // and counts down with the clock
        EngineHost.RunFrames(75);
        // After 75 more frames the row counts 88 seconds left.
        Assert.EndsWith("In progress, 88s left", Line());
    }

    [Fact]
    public void ATerritoryIsBuiltForItsPriceStartedAndPaysItsRewardWhenDone()
    {
        const string CELL = "WindowRoot/m_SystemUIRoot/TerritoryWindow/m_Grid/Cell0/";
        GameServer.Server S = ServerTests.World_();
        try
        {
            HeroMenu().OnShowTerritory();
            // A new hero's territory starts at grade 0 of 3 and can be upgraded.
            Assert.True(Wait(() => Label(CELL + "m_Label") == "Territory 1  Grade 0/3  Today 0  Can be upgraded"));
            long Gold = Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD);

            // nothing built yet starts nothing
            Assert.True(EngineHost.Click(CELL + "StartBtn"));
            // With nothing built, starting fails with ERR_NOT_FOUND's text.
            Assert.True(Wait(() => EngineHost.Dump(true).Contains(IGlobal.DataMgr.GetErrorText(GameServer.Server.ERR_NOT_FOUND))));
            // grade 1 for the 100 gold of its material list; grade 2 asks for level 5
            Assert.True(EngineHost.Click(CELL + "UpgradeBtn"));
            Assert.True(Wait(() => Label(CELL + "m_Label") == "Territory 1  Grade 1/3  Today 0"));
            Assert.Equal(Gold - 100, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));
            Assert.True(EngineHost.Click(CELL + "UpgradeBtn"));
            // Grade 2 needs level 5 and is refused with ERR_NOT_ENOUGH; gold stays at the first
            // charge.
            Assert.True(Wait(() => EngineHost.Dump(true).Contains(IGlobal.DataMgr.GetErrorText(GameServer.Server.ERR_NOT_ENOUGH))));
            Assert.Equal(Gold - 100, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));

            // started for its 10 s; no reward before it is done
            Assert.True(EngineHost.Click(CELL + "StartBtn"));
            Assert.True(Wait(() => Label(CELL + "m_Label").EndsWith("In progress, 10s left")));
            uint Potions = Global.ItemMgr.GetItemCount_Inven(2);
            Assert.True(EngineHost.Click(CELL + "RewardBtn"));
            // The reward request is over once the TERRITORY lock lifts, and the unchanged potion
            // count shows nothing was paid early.
            Assert.True(Wait(() => !Global.NetworkMgr.IsNetLock(ENET_LOCK.TERRITORY)));
            Assert.Equal(Potions, Global.ItemMgr.GetItemCount_Inven(2));

            // its time passes: the server tells, and the reward (10 healing potions) comes into the bag
            lock (S.Lock) S.State.Characters.Values.Single(c => c.Name == "Hero").TerritoryDone[0] = DateTime.UtcNow;
            Assert.True(Wait(() => Label(CELL + "m_Label").EndsWith("Reward waiting")));
            Assert.True(EngineHost.Click(CELL + "RewardBtn"));
            Assert.True(Wait(() => Global.ItemMgr.GetItemCount_Inven(2) == Potions + 10));
            // After the reward is collected, the row returns to its idle text.
            Assert.Equal("Territory 1  Grade 1/3  Today 0", Label(CELL + "m_Label"));
        }
        finally { S.Stop(); }
    }

    /// <summary>The hero and a duelist go into the duel grounds, the duelist's skills bring the hero down, then Then runs.</summary>
    static void DownedInTheDuel(Action<GameServer.Bot> Then)
    {
        // The server is stopped in finally even if a check in Then fails.
        GameServer.Server S = ServerTests.World_();
        try
        {
            using (GameServer.Bot B = GameServer.Bot.Enter(S.TcpPort, "bot-duel", "Duelist"))
            {
                // Setup runs inside the bot's using block, so Then still sees the duelist in the
                // dungeon.
                DownedInTheDuel(B);
                Then(B);
            }
        }
        finally { S.Stop(); }
    }

    static void DownedInTheDuel(GameServer.Bot B)
    {
        // both are matched for the duel grounds and go in
        Assert.True(Global.NetworkMgr.ReqIndunEnter(DUEL));
        // The bot's entry reports bMatching 1, putting it in the same matching as the hero.
        Assert.Equal(1, B.EnterIndun(DUEL).bMatching);
        Assert.True(Wait(() => Global.WindowMgr.GetActiveWindow<CDungeonReadyWindow>(EWINDOW_ID.LOGINDUNGEON) != null));
        // Both sides mark ready: the bot directly, the client through its ready window.
        B.Ready(true);
        Global.WindowMgr.GetActiveWindow<CDungeonReadyWindow>(EWINDOW_ID.LOGINDUNGEON).OnBtnReady();
        // The matching sync gives the bot the server token and field it then sends in
        // REQ_ENTERMAP.
        SYN_MATCHINGINDUN Done = B.Expect<SYN_MATCHINGINDUN>(EPAKCETCMD.SYN_MATCHINGINDUN);
        Assert.True(Wait(() => Global.InDungeonMgr.Pvp.IsPvp && Global.HERO != null));
        Global.HERO.AutoManager.StopAutoHunting();              // the hero only takes the blows
        B.Send(new REQ_ENTERMAP { Header = new USERPACKET_HEADER(EPAKCETCMD.REQ_ENTERMAP), Token = Done.Server.Token, FieldId = Done.Server.FieldId });
        B.Expect<ANS_ENTERMAP>(EPAKCETCMD.ANS_ENTERMAP);
        // The duelist must appear on the client before its skills can target the hero.
        Assert.True(Wait(() => Global.ObjectMgr.GetObjectByCharacterIdx(B.Character.Idx) != null));

        // outside a fight between players a skill hurts nobody; here the duelist's skills bring the hero down
        for (int i = 0; !Global.HERO.ObjectState.IsDie && i < 12; i++)
        {
            // Skills 101, 102 and 103 are used in turn, up to 12 times. Wait with an always-false
            // condition is a plain pause: 1.1 s after every third skill, 0.1 s otherwise.
            B.UseSkill((ushort)(101 + i % 3), (byte)EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, Global.HERO.GetId());
            Wait(() => false, i % 3 == 2 ? 1.1 : 0.1);
        }
        // Twelve hits without a fall fail the setup here.
        Assert.True(Global.HERO.ObjectState.IsDie);
    }

    [Fact]
    public void AHeroFallenInPvPWatchesTheOneStillFightingUntilRevived()
    {
        DownedInTheDuel(B =>
        {
            CPlayerViewWindow View = Global.WindowMgr.GetActiveWindow<CPlayerViewWindow>(EWINDOW_ID.EWINDOW_28);
            Assert.True(View != null && View.IsActive());
            Assert.True(Global.HERO.ObjectState.IsPlayerView);
            // The spectator view puts the camera on the duelist's unit.
            Assert.Equal(Global.ObjectMgr.GetObjectByCharacterIdx(B.Character.Idx).Unit.UnitTransform, Global.CurrentCamera.Target);

            // Reviving on the spot ends the spectator view: its window closes and IsPlayerView
            // goes false.
            Assert.True(Global.NetworkMgr.ReqRevive(CRevivalWindow.REVIVE_HERE));
            Assert.True(Wait(() => !Global.HERO.ObjectState.IsDie));
            Assert.Null(Global.WindowMgr.GetActiveWindow<CPlayerViewWindow>(EWINDOW_ID.EWINDOW_28));
            Assert.False(Global.HERO.ObjectState.IsPlayerView);
        });
    }

    [Fact]
    public void AFighterDownedInTheDuelGroundsLeavesAndStandsInTownNotDead()
    {
        DownedInTheDuel(B =>
        {
            ServerTests.LeaveTheDungeonByTheBackKey();
            Assert.False(Global.HERO.ObjectState.IsDie);
            // After leaving, the hero is alive at full HP with no low-HP filter showing, and it
            // can walk to a point in town.
            Assert.Equal(Global.HERO.ObjectStatus.m_MaxHP, Global.HERO.ObjectStatus.m_HP);
            Assert.False(Global.WindowMgr.GetActiveWindow<CFilterWindow>(EWINDOW_ID.EWINDOW_16).m_SpriteList[(int)EFILTER_ID.LOW_HP].gameObject.activeSelf);
            Vector3 To = new Vector3(28f, 0f, 26f);
            Global.HERO.MoveToPosition(To);
            Assert.True(Wait(() => Vector3.Distance(Global.HERO.Unit.GetPathFinderPos(), To) < 0.1f));
        });
    }

    [Fact]
    public void AHeroFallenWithNobodyLeftToWatchGetsNoSpectatorView()
    {
        Global.WindowMgr.ClearWindowID();
        World.GameScene();
        World.Hero();
        // PvP is flagged directly with no other player present, so after Die there is nobody to
        // watch.
        Global.InDungeonMgr.Pvp.IsPvp = true;
        Global.HERO.Die();
        Assert.Null(Global.WindowMgr.GetActiveWindow<CPlayerViewWindow>(EWINDOW_ID.EWINDOW_28));
        Assert.False(Global.HERO.ObjectState.IsPlayerView);
    }
}
