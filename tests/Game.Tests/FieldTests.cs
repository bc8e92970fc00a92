/*
 * Drives the game client in its field scene through World and EngineHost, checking the hero,
 * windows, drop items, quests and fishing across frames, taps and clicks. Most facts build the
 * field with World.GameScene and World.Hero, then step frames until a condition holds. Where
 * server answers matter, a World.Peer reads the requests the client sends and World.Answer feeds
 * packets back in. A few facts boot a full GameServer through ServerTests and stop it in finally.
 * Window state lives in the shared Global.WindowMgr, so facts that look up active windows clear
 * its window ids first.
 */
using System.Collections.Generic;
using PacketDef;
using PacketDataDef;
using UnityEngine;
using Xunit;

// The field as a build holds it (the hero through the field load, the field scene's
// objects), the loading progress, the select list and the login's quit box.
public class FieldTests
{
    /// <summary>
    /// This full hierarchy path is passed to GameObject.Find, so a renamed node anywhere along it
    /// breaks the menu facts.
    /// </summary>
    const string HUD = "WindowRoot/m_BaseUIRoot/EWINDOW_8/WindowBack/TopButtons/Home Button";

    [Fact]
    public void TheHeroOutlivesTheFieldLoadAndTheFieldsCameraAndMinimapFollowIt()
    {
        World.GameScene();
        CHero Me = World.Hero();
        // Two frames let the model load complete before the follow targets are read.
        EngineHost.RunFrames(2);
        Assert.True(Me.Unit != null && Me.Unit.LoadModelComplete);
        // The minimap and the camera must hold the very transform the hero's unit owns, so both
        // keep following the hero after the field load.
        Assert.Same(Me.Unit.UnitTransform, Global.MiniMap.m_Target);
        Assert.Same(Me.Unit.UnitTransform, Global.CurrentCamera.Target);
        Assert.NotNull(GameObject.Find("Terrain"));
    }

    [Fact]
    public void TheHudsHeroMenuButtonOpensTheMenuWithTheGoldAndBackClosesIt()
    {
        // Clearing the window ids keeps windows opened by an earlier fact from being found active
        // here.
        Global.WindowMgr.ClearWindowID();
        World.GameScene();
        CHero Me = World.Hero();
        // 10000 gold is expected to appear with a thousands separator, as "10,000".
        Me.Money.SetCurrency(EPOINT_TYPE.GOLD, 10000);
        CHeroMenuWindow Menu = null;
        // World.Exceptions runs these steps and returns the exception texts raised meanwhile, so
        // an error in the menu's own code fails the Empty check even if the asserts pass.
        List<string> Thrown = World.Exceptions(() =>
        {
            Assert.True(EngineHost.RunUntil(() => GameObject.Find(HUD) != null, 300));
            Assert.True(EngineHost.Click(HUD));
            // The lambda assigns Menu as a side effect, so the window can be checked after the
            // wait.
            Assert.True(EngineHost.RunUntil(() => (Menu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU)) != null, 300));
            Assert.True(EngineHost.RunUntil(() => Menu.m_Gold.GetComponent<UILabel>().text == "10,000", 300));
            Assert.True(EngineHost.Click(Menu.m_BtnBack));
            EngineHost.RunFrames(2);
        });
        Assert.Empty(Thrown);
        // After the back button, the same window object reports inactive rather than being gone.
        Assert.False(Menu.IsActive());
    }

    [Fact]
    public void AFieldLoadClosesTheHeroMenuAndTheMapNamesTheNewField()
    {
        Global.WindowMgr.ClearWindowID();
        World.GameScene();
        World.Hero();
        CHeroMenuWindow Menu = null;
        Assert.True(EngineHost.RunUntil(() => GameObject.Find(HUD) != null, 300));
        Assert.True(EngineHost.Click(HUD));
        Assert.True(EngineHost.RunUntil(() => (Menu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU)) != null, 300));

        Global.SceneMgr.LoadLevel_Scene(2001, true);       // the wolf den, as the dungeon entry loads it
        // CurrentFieldID changes only once the load has gone through, so waiting on it puts the
        // answer packet after the switch.
        Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.CurrentFieldID == 2001, 300));
        // A header alone is enough for this answer to close the menu and make the map window name
        // the new field.
        World.Answer(new ANS_ENTERMAP { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_ENTERMAP) });
        Assert.False(Menu.IsActive());
        Assert.Equal("Wolf Den", GameObject.Find("WindowRoot/m_BaseUIRoot/ID_MAP_WINDOW/m_FieldNameLabel").GetComponent<UILabel>().text);
    }

    [Fact]
    public void AFieldLoadLetsTheOldFieldsActorsGoAndTheirPooledShadowsBackToThePool()
    {
        World.GameScene();
        CHero Me = World.Hero();
        // The NPC with id 9 is placed at (3, 0, 3) facing forward; Shows judges it visible by its
        // active shadow.
        CNpc Npc = Global.ObjectMgr.Net_CreateNpc(9, 1, new Vector3(3f, 0f, 3f), Vector3.forward);
        Assert.True(EngineHost.RunUntil(() => Shows(Npc) && Shows(Me), 300));
        // The shadow is held across the load because, as a pooled object, it outlives its unit.
        GameObject Shadow = Npc.Unit.transform.Find("Shadow").gameObject;

        Global.SceneMgr.LoadLevel_Scene(1000, true);       // the same field again, as a channel change loads it
        // LoadingFieldID returning to 0 marks the load as finished.
        Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.LoadingFieldID == 0, 300));
        EngineHost.RunFrames(2);
        Assert.Null(Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_NPC, 9));
        // Unity's != null shows the shadow was not destroyed, and inactive shows it went back to
        // the pool.
        Assert.True(Shadow != null && !Shadow.activeSelf);
        Assert.True(Shows(Me));
    }

    /// <summary>
    /// A unit counts as shown when its child "Shadow" exists and is active; a unit without that
    /// child reads as not shown.
    /// </summary>
    static bool Shows(CBaseObject Unit)
    {
        Transform Shadow = Unit.Unit.transform.Find("Shadow");
        return Shadow != null && Shadow.gameObject.activeSelf;
    }

    [Fact]
    public void TheLoadingWindowShowsTheFieldLoadsProgress()
    {
        World.GameScene();
        World.Hero();
        Global.SceneMgr.LoadLevel_Scene(1000, true);
        CLoadingWindow Loading = Global.WindowMgr.Win_Root.m_LoadingWindow.GetComponent<CLoadingWindow>();
        // Right after LoadLevel_Scene, before any frame runs, the label already reads 90%. It
        // reads 100% once loading ends, and the slider reaches 1 after that.
        Assert.Equal("90%", Loading.m_Label.text);
        Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.LoadingFieldID == 0, 300));
        Assert.Equal("100%", Loading.m_Label.text);
        Assert.True(EngineHost.RunUntil(() => Loading.m_LoadingSlider.value == 1f, 300));
    }

    [Fact]
    public void ASecondCharacterRebuildsTheSelectListWithItsLabels()
    {
        // Select cells are named Character0, Character1 and so on in list order under this grid.
        const string SELECT = "WindowRoot/m_SystemUIRoot/ID_SELECT_WINDOW/m_Grid/";
        GameServer.Server S = ServerTests.Boot();
        try
        {
            ServerTests.SignIn();
            ServerTests.EnterServer();
            ServerTests.Create("First");
            // The select window's create button leads back to character creation for the second
            // character.
            EngineHost.Click("WindowRoot/m_SystemUIRoot/ID_SELECT_WINDOW/m_CreateBtn");
            ServerTests.Create("Second");
            Assert.True(EngineHost.RunUntil(() => GameObject.Find(SELECT + "Character1") != null, 300));
            // Each label joins name and level, for example "First Lv.1", in creation order.
            Assert.Equal(new[] { "First Lv.1", "Second Lv.1" }, new[] { ServerTests.Text(SELECT + "Character0"), ServerTests.Text(SELECT + "Character1") });
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void ATapOnTheFieldsFishingSpotWalksTheHeroThereAndCastsTheRod()
    {
        World.GameScene();
        // Item 950 in the living-contents equip slot is the tool the fishing spot uses.
        CHero Me = World.Hero(new[] { new ITEM_INFO { Idx = 1, ItemId = 950, Pos = (ushort)EITEM_EQUIP.EQUIP_SLOT_LIVING_CONTENTS, Amount = 1 } });
        using (World.Peer Srv = new World.Peer())
        {
            // The tap at (20, 10) hits the spot; the client walks to it and then starts the cast.
            Assert.True(EngineHost.Tap(20f, 10f));
            Assert.True(EngineHost.RunUntil(() => Global.NetworkMgr.IsNetLock(ENET_LOCK.SKILL), 300));      // the cast awaits its answer
            // Both requests are read from the peer: the move gives the destination, and the cast
            // carries the tool's item id.
            REQ_MOVECHARACTER Move = Srv.Read<REQ_MOVECHARACTER>(EPAKCETCMD.REQ_MOVE_CHARACTER);
            REQ_STARTCHARACTERLIVINGCONTENTS Cast = Srv.Read<REQ_STARTCHARACTERLIVINGCONTENTS>(EPAKCETCMD.REQ_START_CHARACTERLIVINGCONTENTS);
            Assert.Equal((ushort)950, Cast.ItemId);
            Assert.InRange(Move.DestPosX, 16.5f, 17.5f);                     // to the spot's edge
            Assert.InRange(Me.Unit.UnitTransform.position.x, 16.5f, 17.5f);
        }
    }

    // A cast without bait (the chosen ration taken back); the gathering window's empty bait icon opens the choice again.
    [Fact]
    public void TheGatheringWindowsEmptyBaitIconOpensTheBaitChoiceAgain()
    {
        const string Select = "PopUpRoot/m_PopUpUI/EWINDOW_85/";
        Global.WindowMgr.ClearWindowID();
        World.GameScene();
        // Item 7, two in the inventory, is the ration offered as bait.
        CHero Me = World.Hero(new[] { World.Item(1, 950, (ushort)EITEM_EQUIP.EQUIP_SLOT_LIVING_CONTENTS, 1), World.Item(2, 7, (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS, 2) });
        using (World.Peer Srv = new World.Peer())
        {
            // SetLivingContents starts fishing at the spot directly, which opens the bait window
            // EWINDOW_85.
            Me.LivingContentsMgr.SetLivingContents(new Vector3(20f, 0f, 10f), CLivingContentsManager.EType.Fishing);
            EngineHost.RunFrames(2);
            // Clicking the chosen cell's icon takes the ration back, so OK sends BaitPos 0,
            // meaning no bait.
            Assert.True(EngineHost.Click(Select + "m_Grid/Cell0/m_Back/Icon2D"));
            Assert.True(EngineHost.Click(Select + "OkButton"));
            Assert.Equal((ushort)0, Srv.Read<REQ_STARTCHARACTERLIVINGCONTENTS>(EPAKCETCMD.REQ_START_CHARACTERLIVINGCONTENTS).BaitPos);
        }
        // The answer arrives after the peer is disposed; it closes the bait window, which is gone
        // one frame later.
        World.Answer(new ANS_STARTCHARACTERLIVINGCONTENTS { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_START_CHARACTERLIVINGCONTENTS) });
        EngineHost.Frame();
        Assert.Null(GameObject.Find(Select));
        // The bait icon of the living contents window reopens EWINDOW_85.
        Assert.True(EngineHost.Click("WindowRoot/m_SystemUIRoot/eWINDOW_ID_LIVING_CONTENTS/m_IconBack/Icon2D"));
        Assert.NotNull(GameObject.Find(Select));
    }

    [Fact]
    public void AnItemAFullBagLeftOnTheGroundIsPickedUpWhenTheHeroWalksOverIt()
    {
        World.GameScene();
        CHero Me = World.Hero();
        // The drop lands 4 across and 2 deep from the hero's path position.
        Vector3 At = Me.Unit.GetPathFinderPos() + new Vector3(4f, 0f, 2f);
        using (World.Peer Srv = new World.Peer())
        {
            Global.ItemMgr.InvenMaxSize = (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS;       // no room: the ration stays where it lands
            World.Answer(new SYN_SPAWNDROPITEMLIST { Header = new USERPACKET_HEADER(EPAKCETCMD.SYN_SPAWN_DROPITEMLIST), DropItemNum = 1 },
                new DROPITEM_INFO { Id = 9, Type = (ushort)EPROPERTY_TYPE.ITEM, ItemId = 7, Amount = 1, PosX = At.x, PosY = At.z, LifeTime = 60 });
            // A drop counts as ready once its box collider is enabled; the pattern match binds the
            // drop to D.
            Assert.True(EngineHost.RunUntil(() => Global.ItemMgr.GetDropItem(9) is SDropItem D && D.ItemObject.GetComponent<BoxCollider>().enabled, 300));
            // With no room, Quiet confirms that no pick request left the client.
            Assert.True(Srv.Quiet());
            Global.ItemMgr.InvenMaxSize = (ushort)EITEM_SLOT_POS.SLOT_TOTAL_INVEN;     // room made
            // The tap walks the hero onto the drop; on arrival the drop leaves the item manager,
            // and the move and pick requests follow.
            Assert.True(EngineHost.Tap(At.x, At.z));
            Assert.True(EngineHost.RunUntil(() => Global.ItemMgr.GetDropItem(9) == null, 300));
            Srv.Read<REQ_MOVECHARACTER>(EPAKCETCMD.REQ_MOVE_CHARACTER);
            Assert.Equal(9u, Srv.Read<REQ_PICKITEM>(EPAKCETCMD.REQ_PICK_ITEM).Id);
        }
    }

    [Fact]
    public void TheHeroReachingTheSpotOfAPositionQuestReportsIt()
    {
        World.GameScene();
        World.Hero();
        using (World.Peer Srv = new World.Peer())
        {
            // quest 302: reach (24, 24) in field 1000
            World.Answer(new ANS_ADDQUEST { Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_ADDQUEST), QuestInfo = new QUEST_INFO { QuestId = 302, State = (byte)EQUEST_STATE.QUEST_STATE_DOING } });
            // The quest's position marker gets its effect only once the quest is added, so the tap
            // waits for it.
            Assert.True(EngineHost.RunUntil(() => Global.QuestMgr.GetQuestPos(302).Effect != null, 300));
            Assert.True(EngineHost.Tap(24f, 24f));
            // bPick turns true when the hero reaches (24, 24), which sends REQ_QUESTPROCESS with
            // the quest id.
            Assert.True(EngineHost.RunUntil(() => Global.QuestMgr.GetQuestPos(302).bPick, 300));
            Srv.Read<REQ_MOVECHARACTER>(EPAKCETCMD.REQ_MOVE_CHARACTER);
            Assert.Equal((ushort)302, Srv.Read<REQ_QUESTPROCESS>(EPAKCETCMD.REQ_QUESTPROCESS).Id);
        }
    }

    [Fact]
    public void ANewHeroWalksToTheFishingSpotAndItsCatchComesIntoTheBag()
    {
        GameServer.Server S = null;
        try
        {
            // the starter kit's rod is held in the tool slot, and the hero wears it as it comes in
            Assert.Empty(World.Exceptions(() => S = ServerTests.World_()));
            // The ration count is taken before fishing so that one catch can be measured against
            // it.
            long Rations = ServerTests.BagCount(7);
            const ushort TOOL = (ushort)EITEM_EQUIP.EQUIP_SLOT_LIVING_CONTENTS;
            // The server's state is changed only while holding S.Lock, since the server runs
            // alongside the test.
            lock (S.Lock) S.State.FindByName("Hero").ItemAt(TOOL).Durability = 1;      // the rod's last point
            Vector3 Near = new Vector3(20f, 0f, 16f);                   // near enough for the spot to show
            Global.HERO.MoveToPosition(Near);
            // The tap below counts only once the hero stands within 0.1 of Near.
            Assert.True(ServerTests.Wait(() => Vector3.Distance(Global.HERO.Unit.GetPathFinderPos(), Near) < 0.1f));
            Assert.True(EngineHost.Tap(20f, 11f));
            // the rod takes bait: the bait window offers a ration (two caught, one spent)
            Assert.True(ServerTests.Wait(() => EngineHost.Click("PopUpRoot/m_PopUpUI/EWINDOW_85/OkButton")));
            // The bag gains one ration net: two caught, one spent as bait.
            Assert.True(ServerTests.Wait(() => ServerTests.BagCount(7) == Rations + 1));
            // the cast wore the rod out: the loop's next cast is refused
            Assert.True(ServerTests.Wait(() => Global.ItemMgr.FindItem(TOOL).GetDurability() == 0));
            Assert.True(ServerTests.Wait(() => EngineHost.Dump(true).Contains("The tool is worn out.")));
            // The refused cast leaves the bag at Rations + 1.
            Assert.Equal(Rations + 1, ServerTests.BagCount(7));
        }
        finally { S?.Stop(); }
    }

    [Fact]
    public void TheHerosLevelUpChangesItsLevelAndExperience()
    {
        World.GameScene();
        CHero Me = World.Hero();
        // The level-up sync carries Lev, Exp and MaxExp, and the hero's info takes level 6 and
        // MaxExp 3600 as soon as Answer returns.
        World.Answer(new SYN_CHARACTERLEVELUP { Header = new USERPACKET_HEADER(EPAKCETCMD.SYN_UPDATE_CHARACTER_LEVELUP), Id = Me.GetId(), Lev = 6, Exp = 15, MaxExp = 3600 });
        Assert.Equal(6, Me.ObjectInfo.m_Lev);
        Assert.Equal(3600ul, Me.ObjectInfo.m_MaxExp);
    }
}
