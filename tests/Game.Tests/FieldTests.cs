using System.Collections.Generic;
using PacketDef;
using PacketDataDef;
using UnityEngine;
using Xunit;

// Issue 12: the field as a build holds it (the hero through the field load, the field scene's
// objects), the loading progress, the select list and the login's quit box.
public class FieldTests
{
    const string HUD = "WindowRoot/m_BaseUIRoot/EWINDOW_8/WindowBack/TopButtons/Home Button";

    // Exceptions the engine logs (a click handler's, an Update's) while Run runs.
    static List<string> Exceptions(System.Action Run)
    {
        List<string> Logged = new List<string>();
        Application.LogCallback Log = (Text, Stack, Type) => { if (Type == LogType.Exception) Logged.Add(Text); };
        Application.logMessageReceived += Log;
        try { Run(); }
        finally { Application.logMessageReceived -= Log; }
        return Logged;
    }

    [Fact]
    public void TheHeroOutlivesTheFieldLoadAndTheFieldsCameraAndMinimapFollowIt()
    {
        World.GameScene();
        CHero Me = World.Hero();
        EngineHost.RunFrames(2);
        Assert.True(Me.Unit != null && Me.Unit.LoadModelComplete);
        Assert.Same(Me.Unit.UnitTransform, Global.MiniMap.m_Target);
        Assert.Same(Me.Unit.UnitTransform, Global.CurrentCamera.Target);
        Assert.NotNull(GameObject.Find("Terrain"));
    }

    [Fact]
    public void TheHudsHeroMenuButtonOpensTheMenuWithTheGoldAndBackClosesIt()
    {
        Global.WindowMgr.ClearWindowID();
        World.GameScene();
        CHero Me = World.Hero();
        Me.Money.SetCurrency(EPOINT_TYPE.GOLD, 10000);
        CHeroMenuWindow Menu = null;
        List<string> Thrown = Exceptions(() =>
        {
            Assert.True(EngineHost.RunUntil(() => GameObject.Find(HUD) != null, 300));
            Assert.True(EngineHost.Click(HUD));
            Assert.True(EngineHost.RunUntil(() => (Menu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU)) != null, 300));
            Assert.True(EngineHost.RunUntil(() => Menu.m_Gold.GetComponent<UILabel>().text == "10,000", 300));
            Assert.True(EngineHost.Click(Menu.m_BtnBack));
            EngineHost.RunFrames(2);
        });
        Assert.Empty(Thrown);
        Assert.False(Menu.IsActive());
    }

    [Fact]
    public void AFieldLoadLetsTheOldFieldsActorsGoAndTheirPooledShadowsBackToThePool()
    {
        World.GameScene();
        CHero Me = World.Hero();
        CNpc Npc = Global.ObjectMgr.Net_CreateNpc(9, 1, new Vector3(3f, 0f, 3f), Vector3.forward);
        Assert.True(EngineHost.RunUntil(() => Npc.Unit.IsShadow && Me.Unit.IsShadow, 300));
        GameObject Shadow = Npc.Unit.transform.Find("Shadow").gameObject;

        Global.SceneMgr.LoadLevel_Scene(1000, true);       // the same field again, as a channel change loads it
        Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.LoadingFieldID == 0, 300));
        EngineHost.RunFrames(2);
        Assert.Null(Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_NPC, 9));
        Assert.True(Shadow != null && !Shadow.activeSelf);
        Assert.True(Me.Unit.IsShadow);
    }

    [Fact]
    public void TheLoadingWindowShowsTheFieldLoadsProgress()
    {
        World.GameScene();
        World.Hero();
        Global.SceneMgr.LoadLevel_Scene(1000, true);
        CLoadingWindow Loading = Global.WindowMgr.Win_Root.m_LoadingWindow.GetComponent<CLoadingWindow>();
        Assert.Equal("90%", Loading.m_Label.text);
        Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.LoadingFieldID == 0, 300));
        Assert.Equal("100%", Loading.m_Label.text);
        Assert.True(EngineHost.RunUntil(() => Loading.m_LoadingSlider.value == 1f, 300));
    }

    [Fact]
    public void ASecondCharacterRebuildsTheSelectListWithItsLabels()
    {
        const string SELECT = "WindowRoot/m_SystemUIRoot/ID_SELECT_WINDOW/m_Grid/";
        GameServer.Server S = ServerTests.Boot();
        try
        {
            ServerTests.SignIn();
            ServerTests.EnterServer();
            ServerTests.Create("First");
            EngineHost.Click("WindowRoot/m_SystemUIRoot/ID_SELECT_WINDOW/m_CreateBtn");
            ServerTests.Create("Second");
            Assert.True(EngineHost.RunUntil(() => GameObject.Find(SELECT + "Character1") != null, 300));
            Assert.Equal(new[] { "First Lv.1", "Second Lv.1" }, new[] { ServerTests.Text(SELECT + "Character0"), ServerTests.Text(SELECT + "Character1") });
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void ATapOnTheFieldsFishingSpotWalksTheHeroThereAndCastsTheRod()
    {
        World.GameScene();
        CHero Me = World.Hero(new[] { new ITEM_INFO { Idx = 1, ItemId = 950, Pos = (ushort)EITEM_EQUIP.EQUIP_SLOT_LIVING_CONTENTS, Amount = 1 } });
        using (World.Peer Srv = new World.Peer())
        {
            Assert.True(EngineHost.Tap(20f, 10f));
            Assert.True(EngineHost.RunUntil(() => Global.NetworkMgr.IsNetLock(ENET_LOCK.SKILL), 300));      // the cast awaits its answer
            REQ_MOVECHARACTER Move = Srv.Read<REQ_MOVECHARACTER>(EPAKCETCMD.REQ_MOVE_CHARACTER);
            REQ_STARTCHARACTERLIVINGCONTENTS Cast = Srv.Read<REQ_STARTCHARACTERLIVINGCONTENTS>(EPAKCETCMD.REQ_START_CHARACTERLIVINGCONTENTS);
            Assert.Equal((ushort)950, Cast.ItemId);
            Assert.InRange(Move.DestPosX, 16.5f, 17.5f);                     // to the spot's edge
            Assert.InRange(Me.Unit.UnitTransform.position.x, 16.5f, 17.5f);
        }
    }
}
