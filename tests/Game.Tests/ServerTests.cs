/*
 * Drives the client's real managers and windows through sign-in, server choice, character creation
 * and map entry against an in-process game server on a free loopback port, then checks what each
 * request changes on both sides. Boot, SignIn, EnterServer, Create, StartHero and World_ build on
 * one another in that order, and each waits for the window or state the step before it produces.
 * Every test owns its server and stops it in finally. Server state is read under S.Lock, and bots
 * connect as extra clients to give the server other characters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The client's own requests, handlers, windows and managers against the game server
// stand-in in-process on free loopback ports.
public class ServerTests
{
    /// <summary>
    /// Hierarchy path prefixes for GameObject.Find; the helpers append a child name such as
    /// m_Grid/Character0.
    /// </summary>
    const string SELECT = "WindowRoot/m_SystemUIRoot/ID_SELECT_WINDOW/";
    const string CREATE = "WindowRoot/m_SystemUIRoot/CreateWindow/";
    const string SERVERS = "WindowRoot/m_MainUIRoot/ID_SERVERSELECT_WINDOW/";
    const string MSGBOX = "PopUpRoot/m_PopUpUI/MsgBox/";

    /// <summary>
    /// Runs the engine until Cond holds, with the limit of 10000 passed to RunUntil, and returns
    /// RunUntil's result; callers wrap it in Assert.True so the test fails rather than going on in
    /// the wrong state.
    /// </summary>
    internal static bool Wait(Func<bool> Cond) { return EngineHost.RunUntil(Cond, 10000); }
    /// <summary>
    /// Waits until the client releases the given network lock, which the tests take as the sign
    /// that the locked request has been answered and handled.
    /// </summary>
    static bool Unlocked(ENET_LOCK Lock) { return Wait(() => !Global.NetworkMgr.IsNetLock(Lock)); }

    /// <summary>The first scene (data loaded), the entry address the patch list would give, and a guest sign-in that connects as the login window does.</summary>
    internal static GameServer.Server Boot()
    {
        // The server reads its data from the data directory under World.Root; S.TcpPort gives the
        // port it actually listens on, which the client is pointed at two lines below.
        GameServer.Server S = GameServer.Server.Start(0, -1, Path.Combine(World.Root, "data"));
        World.GameScene();
        // A one-entry connection list, so that GetIPAndPort in SignIn returns this server's
        // loopback address.
        Global.GameMgr.SetIPAndPort(new List<SConnectServerInfo> { new SConnectServerInfo { Ip = "127.0.0.1", Port = S.TcpPort } });
        return S;
    }

    internal static void SignIn()
    {
        Global.AccountManager.Init(EACCOUNT_TYPE.GUEST);
        bool bSigned = false;
        // bSigned is asserted as soon as SignIn returns, so the guest sign-in must complete its
        // callback before SignIn returns.
        Global.AccountManager.SignIn(b => bSigned = b);
        Assert.True(bSigned);
        SConnectServerInfo Info = Global.GameMgr.GetIPAndPort();
        // The LOGIN lock is taken before connecting, as the login window does.
        Global.NetworkMgr.NetLock(ENET_LOCK.LOGIN);
        Global.NetworkMgr.Connect((ushort)Info.Port, Info.Ip);
        // The first entry in the server select window appearing means the connection is made and
        // the server list has arrived.
        Assert.True(Wait(() => GameObject.Find(SERVERS + "m_Grid/Server1") != null));
    }

    internal static void EnterServer()
    {
        // Only clicks; no wait. Callers wait for the window that the Enter button leads to.
        EngineHost.Click(SERVERS + "m_Grid/Server1");
        EngineHost.Click(SERVERS + "m_EnterBtn");
    }

    internal static void Create(string Name)
    {
        Assert.True(Wait(() => GameObject.Find(CREATE + "m_NameInput") != null));
        GameObject.Find(CREATE + "m_NameInput").GetComponent<UIInput>().value = Name;
        // The first class button is always chosen, so every character these tests create has the
        // same class.
        EngineHost.Click(CREATE + "m_ClassBtn[0]");
        EngineHost.Click(CREATE + "m_CreateBtn");
        // Character0 appearing in the select window is the sign that creation finished. When the
        // list already has a character, Character0 may be a different one.
        Assert.True(Wait(() => GameObject.Find(SELECT + "m_Grid/Character0") != null));
    }

    /// <summary>A new character, Hero, started from the select window (the field is still on its way).</summary>
    internal static GameServer.Server StartHero()
    {
        GameServer.Server S = Boot();
        SignIn();
        EnterServer();
        Create("Hero");
        // Returns as soon as Start is clicked, without waiting for the field; World_ does that
        // waiting.
        EngineHost.Click(SELECT + "m_Grid/Character0");
        EngineHost.Click(SELECT + "m_StartBtn");
        return S;
    }

    /// <summary>Logs in, makes a character and enters the map through the windows.</summary>
    internal static GameServer.Server World_()
    {
        GameServer.Server S = StartHero();
        // in the field, the loading window closed
        Assert.True(Wait(() => Global.HERO != null && Global.SceneMgr.IsGameScene() && GameObject.Find("WindowRoot/m_MainUIRoot/EWINDOW_14") == null));
        // the event list (its arena opens) asks for the PvP matching state under the dungeon lock: settled once answered
        Assert.True(Wait(() => Global.InDungeonMgr.Arena.IsActiveArena && !Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON)));
        // A few more frames run after both conditions hold, before the test body begins.
        EngineHost.RunFrames(5);
        return S;
    }

    /// <summary>
    /// The hero leaves its dungeon from the back key and the box's Yes, once the new character's
    /// low-potion notice (the first back key's) has closed, and stands in town (field 1000), the
    /// loading window closed.
    /// </summary>
    internal static void LeaveTheDungeonByTheBackKey()
    {
        CBottomWindow Bar = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.EWINDOW_9);
        // Waits for the low-potion notice to close first, because while it is open the back key
        // closes the notice instead of offering to leave.
        Assert.True(Wait(() => !Bar.m_PotionNotice.activeSelf));
        EngineHost.InjectKey(KeyCode.Escape);
        // Wait retries the click until it returns true, which covers the frames before the message
        // box's Yes button exists.
        Assert.True(Wait(() => EngineHost.Click(MSGBOX + "m_YesButton")));
        Assert.True(Wait(() => !Global.InDungeonMgr.IsInDun && Global.HERO != null && Global.SceneMgr.CurrentFieldID == 1000 && Global.SceneMgr.IsGameScene()
            && GameObject.Find("WindowRoot/m_MainUIRoot/EWINDOW_14") == null));
        EngineHost.RunFrames(5);
    }

    /// <summary>
    /// Text of the first UILabel at or under Path; a path that matches nothing makes
    /// GameObject.Find return null and this line throw.
    /// </summary>
    internal static string Text(string Path) { return GameObject.Find(Path).GetComponentInChildren<UILabel>().text; }

    [Fact]
    public void LoginGivesServerListAndCharacterList()
    {
        GameServer.Server S = Boot();
        try
        {
            // the account already has a character on server 1
            using (GameServer.Bot B = GameServer.Bot.Enter(S.TcpPort, Global.GameMgr.GetUserId(), "Elder")) { }
            SignIn();
            // The server entry's label begins with the first server group's name as the server
            // holds it.
            Assert.StartsWith(S.State.ServerGroups[0].Value, Text(SERVERS + "m_Grid/Server1"));
            Assert.Contains("(1)", Text(SERVERS + "m_Grid/Server1"));
            EnterServer();
            Assert.True(Wait(() => GameObject.Find(SELECT + "m_Grid/Character0") != null));
            Assert.Equal("Elder Lv.1", Text(SELECT + "m_Grid/Character0"));
            // No second row, so Elder is the account's only character.
            Assert.Null(GameObject.Find(SELECT + "m_Grid/Character1"));
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void CreateThenDeleteCharacter()
    {
        GameServer.Server S = Boot();
        try
        {
            SignIn();
            EnterServer();
            Create("Maker");
            Assert.StartsWith("Maker", Text(SELECT + "m_Grid/Character0"));
            // S.Lock is held while reading server state, so the server cannot change the character
            // table during the check.
            lock (S.Lock) Assert.Contains(S.State.Characters.Values, c => c.Name == "Maker");
            // the name again is refused, and the box says so with the code; then Boss, who founds a guild
            EngineHost.Click(SELECT + "m_CreateBtn");
            Assert.True(Wait(() => GameObject.Find(CREATE + "m_NameInput") != null));
            GameObject.Find(CREATE + "m_NameInput").GetComponent<UIInput>().value = "Maker";
            EngineHost.Click(CREATE + "m_CreateBtn");
            Assert.True(Wait(() => GameObject.Find(MSGBOX + "m_OkButton") != null));
            // The duplicate name is refused and the box shows the code -5 that came back.
            Assert.Equal("The character could not be created. (-5)", Text(MSGBOX + "m_TextLabel"));
            EngineHost.Click(MSGBOX + "m_OkButton");
            Create("Boss");
            // The server's console command makes Boss master of a new guild, which the delete
            // attempt at the end relies on.
            Assert.Contains("founded", S.Command("guild Boss Bosses"));

            // Character0 is still Maker here, as the delete box text below confirms.
            EngineHost.Click(SELECT + "m_Grid/Character0");
            Assert.Equal("Dawn Village", Text(SELECT + "m_MapLabel"));
            EngineHost.Click(SELECT + "m_DeleteBtn");
            Assert.True(Wait(() => GameObject.Find(MSGBOX + "m_YesButton") != null));
            Assert.Equal(string.Format(IGlobal.DataMgr.GetInterFaceText(3181), "Maker"), Text(MSGBOX + "m_TextLabel"));
            EngineHost.Click(MSGBOX + "m_YesButton");
            // After the delete the list has one row, so Boss has moved up to Character0.
            Assert.True(Wait(() => GameObject.Find(SELECT + "m_Grid/Character1") == null && GameObject.Find(SELECT + "m_Grid/Character0") != null));
            lock (S.Lock) Assert.DoesNotContain(S.State.Characters.Values, c => c.Name == "Maker");
            // a guild's master is not deleted: the box says so with the error text
            EngineHost.Click(SELECT + "m_Grid/Character0");
            EngineHost.Click(SELECT + "m_DeleteBtn");
            Assert.True(Wait(() => GameObject.Find(MSGBOX + "m_YesButton") != null));
            EngineHost.Click(MSGBOX + "m_YesButton");
            Assert.True(Wait(() => GameObject.Find(MSGBOX + "m_OkButton") != null));
            Assert.Equal("The character could not be deleted. (The request could not be carried out.)", Text(MSGBOX + "m_TextLabel"));
            lock (S.Lock) Assert.Contains(S.State.Characters.Values, c => c.Name == "Boss");
        }
        finally { S.Stop(); }
    }

    /// <summary>
    /// Scans only slots 24 to 79, the bag range these tests use, and returns the first item Pick
    /// accepts, or null. Lower slots such as 4 are never scanned.
    /// </summary>
    internal static CItem FindBag(Func<CItem, bool> Pick)
    {
        for (ushort p = 24; p < 80; ++p) { CItem I = Global.ItemMgr.FindItem(p); if (I != null && Pick(I)) return I; }
        return null;
    }

    /// <summary>
    /// Adds up GetItemCount over every bag stack with that definition id, so an item split over
    /// several slots is counted once in total; 0 when there is none.
    /// </summary>
    internal static long BagCount(ushort ItemId)
    {
        long N = 0;
        for (ushort p = 24; p < 80; ++p) { CItem I = Global.ItemMgr.FindItem(p); if (I != null && I.m_ItemDefID == ItemId) N += I.GetItemCount(); }
        return N;
    }

    [Fact]
    public void EquipSwapsTheSlots()
    {
        GameServer.Server S = World_();
        try
        {
            CItem Worn = Global.ItemMgr.FindItem(4);
            // The first bag item whose definition Type is 1. The test fails here if the new
            // character's bag has none.
            CItem Weapon = FindBag(I => I.ItemDef.HasValue && I.ItemDef.Value.Type == 1);
            // Ids and the source slot are recorded before the request, because after the swap slot
            // 4 and From hold each other's items.
            long WornIdx = Worn.m_IDX, WeaponIdx = Weapon.m_IDX; ushort From = Weapon.m_SlotPos;
            Assert.True(Global.NetworkMgr.ReqEquipItem(4, From));
            Assert.True(Unlocked(ENET_LOCK.ITEM));
            Assert.Equal(WeaponIdx, Global.ItemMgr.FindItem(4).m_IDX);
            // The item that was worn now sits in the slot the new one came from: a swap, not an
            // unequip to an empty slot.
            Assert.Equal(WornIdx, Global.ItemMgr.FindItem(From).m_IDX);
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void AWornItemExtractedOrThrownAwayLeavesItsSlotAndTheGearScore()
    {
        GameServer.Server S = World_();
        try
        {
            ushort Body = (ushort)EITEM_EQUIP.EQUIP_SLOT_BODY, Weapon = (ushort)EITEM_EQUIP.EQUIP_SLOT_RWEAPON;
            Assert.True(Global.NetworkMgr.ReqEquipItem(FindBag(I => I.m_ItemDefID == 901).m_SlotPos, Body));
            // Equipping the body item raises the score from 20 to 40, with 20 per worn item, so
            // the weapon already counts 20 before this.
            Assert.True(Wait(() => Global.HERO.ObjectStatus.ItemScore == 40 && !Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM)));      // 20 a worn item
            Assert.True(Global.NetworkMgr.ReqExtractingItem(Body));
            // Extracting the body item empties its slot and takes its 20 back off the score.
            Assert.True(Wait(() => Global.ItemMgr.FindItem(Body) == null && Global.HERO.ObjectStatus.ItemScore == 20 && !Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM)));
            Assert.True(Global.NetworkMgr.ReqRemoveItem(Weapon));
            // Throwing the worn weapon away empties its slot as well and brings the score to 0.
            // This wait does not check the ITEM lock.
            Assert.True(Wait(() => Global.ItemMgr.FindItem(Weapon) == null && Global.HERO.ObjectStatus.ItemScore == 0));
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void ACharactersCardShowsItsGuild()
    {
        GameServer.Server S = World_();
        try
        {
            // The guild is founded from the server console after the hero is already in the map,
            // so the card must show server state and not state cached at login.
            Assert.Contains("founded", S.Command("guild Hero Fellows"));
            // The hero views its own card by its own index.
            Assert.True(Global.NetworkMgr.ReqViewCharacterInfo(Global.HERO.ObjectIdentity.m_Idx));
            Assert.True(Wait(() => Global.WindowMgr.GetActiveWindow<CCharacterInfoWindow>(EWINDOW_ID.CharacterInfoWindow) != null));
            Assert.Contains("Fellows", Global.WindowMgr.GetActiveWindow<CCharacterInfoWindow>(EWINDOW_ID.CharacterInfoWindow).m_InfoLabel.text);
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void TheSnsFriendsInvitedComeOnTheFirstPageTheClientAsksFor()
    {
        GameServer.Server S = World_();
        try
        {
            // One friend, fb2003, is invited as a Facebook account, so the first page the client
            // asks for must hold exactly that one.
            Assert.True(Global.NetworkMgr.ReqInsertSocialFriend(EACCOUNT_TYPE.FACEBOOK, "fb2003"));
            bool bDone = false;
            Global.FriendMgr.ReqSocialFriendInfo(b => bDone = b);
            Assert.True(Wait(() => bDone));
            Assert.Equal(1, Global.FriendMgr.GetSocialFriendCount());
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void ClaimAchievementReward()
    {
        GameServer.Server S = World_();
        try
        {
            // the day's first entry counts for the running event's login achievement (6): its first step (61) is paid
            Assert.Equal(1u, Global.AchieveMgr.GetAchieve(6).Value.Progress);
            Assert.True(Global.NetworkMgr.ReqRewardAchieve(61, 6));
            Assert.True(Unlocked(ENET_LOCK.ACHIEVE));
            // A paid step becomes the achievement's ProcessId, here 61.
            Assert.Equal(61, Global.AchieveMgr.GetAchieve(6).Value.ProcessId);
            // a step not reached is not: "Reach level 10" at level 1
            Assert.Equal(1u, Global.AchieveMgr.GetAchieve(1).Value.Progress);
            Assert.True(Global.NetworkMgr.ReqRewardAchieve(11, 1));
            // A refused claim still releases the ACHIEVE lock, so the wait ends, but ProcessId
            // stays 0.
            Assert.True(Unlocked(ENET_LOCK.ACHIEVE));
            Assert.Equal(0, Global.AchieveMgr.GetAchieve(1).Value.ProcessId);
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void SecondClientAppearsInTheMap()
    {
        GameServer.Server S = World_();
        try
        {
            uint Id;
            using (GameServer.Bot B = GameServer.Bot.Enter(S.TcpPort, "bot-visitor", "Visitor"))
            {
                // The id is taken while the bot exists, so it can be checked again after the bot
                // is disposed.
                Id = B.Character.Id;
                Assert.True(Wait(() => Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, Id) is CCharacter));
                Assert.Equal("Visitor", Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, Id).ObjectIdentity.m_Name);
            }
            // Disposing the bot closes its connection, and the hero's view must then drop the
            // visitor.
            Assert.True(Wait(() => Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, Id) == null));
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void AnotherCharacterGoingIntoADungeonLeavesTheTownsView()
    {
        GameServer.Server S = World_();
        try
        {
            using (GameServer.Bot B = GameServer.Bot.Enter(S.TcpPort, "bot-diver", "Diver"))
            {
                Assert.True(Wait(() => Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, B.Character.Id) is CCharacter));
                // Once the bot goes into the dungeon, the hero in town must stop seeing it.
                B.EnterDungeonMap(1);   // the wolf den
                Assert.True(Wait(() => Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_TYPE_CHARACTER, B.Character.Id) == null));
            }
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void AHeroLeavingTheWolfDenStandsInTownWhereItWentIn()
    {
        GameServer.Server S = World_();
        try
        {
            // A point close to the wolf den's start, where the hero waits until it has arrived and
            // stopped before going in.
            Vector3 Near = new Vector3(28f, 0f, 26f);
            Global.HERO.MoveToPosition(Near);
            Assert.True(Wait(() => Vector3.Distance(Global.HERO.Unit.GetPathFinderPos(), Near) < 0.1f && !Global.HERO.IsMove()));
            Assert.True(Global.NetworkMgr.ReqIndunEnter(1));    // the wolf den: the hero stands at its start (30, 30)
            // Field 2001 is the wolf den's field as these tests see it.
            Assert.True(Wait(() => Global.InDungeonMgr.IsInDun && Global.HERO != null && Global.SceneMgr.CurrentFieldID == 2001));
            EngineHost.RunFrames(10);
            LeaveTheDungeonByTheBackKey();
            // The hero is back at the point it entered from, not at the town's default start; on
            // failure the message gives the actual position.
            Assert.True(Vector3.Distance(Global.HERO.Unit.GetPathFinderPos(), Near) < 0.1f, Global.HERO.Unit.GetPathFinderPos().ToString());
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void ASendThatFailsInALoopOverTheMapLeavesTheServerServingAndTellsTheOthers()
    {
        // Only bots connect here; the client does not log in.
        GameServer.Server S = GameServer.Server.Start(0, -1, Path.Combine(World.Root, "data"));
        try
        {
            using (GameServer.Bot Stayer = GameServer.Bot.Enter(S.TcpPort, "bot-stayer", "Stayer"))
            using (GameServer.Bot Leaver = GameServer.Bot.Enter(S.TcpPort, "bot-leaver", "Leaver"))
            {
                // The server-side connection of the leaving bot, used below to send to the map as
                // that connection.
                GameServer.Connection Gone = S.ConnectionOf(Leaver.Character.Idx);
                byte[] Beat = GameServer.Server.Pack(new PacketDef.SYN_HEARTBEAT { Header = new PacketDef.USERPACKET_HEADER(PacketDef.EPAKCETCMD.SYN_HEARTBEAT) });
                // Holding the server's lock keeps the server from processing the leaver's packets
                // and close while the sends below run.
                lock (S.Lock)
                {
                    // the leaver's packet waits for the lock, so the server reads its close only later
                    Leaver.Send(new PacketDef.SYN_HEARTBEAT { Header = new PacketDef.USERPACKET_HEADER(PacketDef.EPAKCETCMD.SYN_HEARTBEAT) });
                    Thread.Sleep(200);
                    Leaver.Close();
                    // The first send meets the closed socket and, per the comment, is answered by
                    // a reset, so the second send to the same connection fails.
                    S.SendToMap(Gone, Beat, true);          // answered by a reset
                    Thread.Sleep(200);
                    S.SendToMap(Gone, Beat, true);          // its send fails
                }
                // After the lock is released, the stayer is told that the leaver's character has
                // left.
                Assert.Equal(Leaver.Character.Id, GameServer.Server.Read<PacketDef.SYN_CHARACTEROUT>(Stayer.WaitFor(PacketDef.EPAKCETCMD.SYN_EXIT_CHARACTER)).Id);
                // A third bot can still enter, which shows the server kept serving after the
                // failed send.
                using (GameServer.Bot Third = GameServer.Bot.Enter(S.TcpPort, "bot-third", "Third")) { }
            }
        }
        finally { S.Stop(); }
    }
}
