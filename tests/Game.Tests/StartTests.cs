/*
 * Drives the game's start from an empty persistent folder through the patch, login, server choice,
 * character creation and entry into the world, and also checks the character select and system
 * menu flows, against a game server started in the same process. Each test clicks objects by their
 * scene path, built from the root prefixes below. Each wait goes through EngineHost.RunUntil,
 * which advances the engine until the condition holds or its limit runs out. Start resets every
 * writable static of Global and IGlobal before it builds the scene, because those statics outlive
 * a test and loaded data would change how the patch step behaves.
 */
using System;
using System.IO;
using System.Reflection;
using PacketDef;
using PacketDataDef;
using UnityEngine;
using Xunit;

// The first scene as the start builds it, with the patch step, against the game server
// stand-in in-process (patch host, entry and session servers on free loopback ports).
public class StartTests
{
    /// <summary>
    /// Root prefixes of the scene hierarchy; a path is a prefix plus the window object's name and
    /// child path, as in POPUP + "MsgBox/m_YesButton".
    /// </summary>
    const string POPUP = "PopUpRoot/m_PopUpUI/";
    const string MAIN = "WindowRoot/m_MainUIRoot/";
    const string BASE = "WindowRoot/m_BaseUIRoot/";
    const string SYSTEM = "WindowRoot/m_SystemUIRoot/";

    /// <summary>
    /// Every wait here shares one limit of 3000 passed to EngineHost.RunUntil, and the callers
    /// assert its result, so a condition that never holds fails the test.
    /// </summary>
    static bool Wait(Func<bool> Cond) { return EngineHost.RunUntil(Cond, 3000); }
    /// <summary>
    /// GameObject.Find returns only active objects, so a hidden window counts as not shown.
    /// </summary>
    static bool Shown(string Path) { return Wait(() => GameObject.Find(Path) != null); }

    /// <summary>A fresh engine and program (as World does for its scenes), a first start with nothing downloaded, the scene the start builds, then the patch up to the login button.</summary>
    static void Start(GameServer.Server S, string Run)
    {
        // Drops a connection left by an earlier test before the engine resets, so the new scene
        // starts with no session.
        if (Global.NetworkMgr != null)
            Global.NetworkMgr.Disconnect();
        // After the engine reset, every static field declared on Global and IGlobal themselves
        // that is neither const nor readonly goes back to its default: zero for value types, null
        // for the rest.
        EngineHost.Reset();
        // IGlobal too (World keeps its data loaded): with the data loaded CPatch takes the start for a return to the login and skips the patch
        foreach (Type Holder in new[] { typeof(Global), typeof(IGlobal) })
            foreach (FieldInfo Field in Holder.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (Field.DeclaringType == Holder && !Field.IsLiteral && !Field.IsInitOnly)
                    Field.SetValue(null, Field.FieldType.IsValueType ? Activator.CreateInstance(Field.FieldType) : null);
        Plugins.Device.Reset();

        // The persistent folder lives under Run, which the caller deletes before and after, so the
        // patch finds nothing downloaded and shows the download size prompt.
        EngineHost.PersistentDataPath = Path.Combine(Run, "persistent");
        EngineHost.ResourcesRoot = Path.Combine(World.Root, "Resources");
        // Requests to the patch host name go to the server's HTTP port on loopback, which is why
        // GlobalValue.URLDownload below still starts with the host name.
        EngineHost.MapHost(GameServer.PatchHost.PATCH_HOST, "127.0.0.1:" + S.HttpPort);
        // The language is stored before the build so the preload reads the English texts the
        // assertions compare against.
        PlayerPrefs.SetInt("Language", (int)ELANGUAGE_TYPE.eng);
        // Builds the first scene for the region, with the entry address on the server's TCP port;
        // from here the patch runs as the waits below advance the engine.
        Scene.Build(ELOCAL.SouthEastAsia_Test, "127.0.0.1:" + S.TcpPort, true);

        // patch: the download size prompt, then the data load and the web notice
        Assert.True(Shown(POPUP + "MsgBox/m_YesButton"));
        EngineHost.Click(POPUP + "MsgBox/m_YesButton");
        Assert.True(Shown(MAIN + "ID_NOTICE_WINDOW/m_CloseBtn"));
        EngineHost.Click(MAIN + "ID_NOTICE_WINDOW/m_CloseBtn");
        // The login window exists before its m_Login panel shows, so the wait checks both; the
        // label then holds the preload's final count.
        Assert.True(Wait(() => Global.WindowMgr.LoginWindow != null && Global.WindowMgr.LoginWindow.m_Login.activeSelf));
        Assert.Equal("Loading data... 100%", Global.WindowMgr.LoginWindow.m_LabelInformation.text);     // the preload counted up
        Assert.StartsWith("http://" + GameServer.PatchHost.PATCH_HOST + "/", GlobalValue.URLDownload);
        // A character definition being found shows that the table data loaded, not only the
        // interface texts.
        Assert.NotNull(IGlobal.DataMgr.GetCharacterDef(1, 1));
        // the texts of the dynamic data bundle are in when the login button shows
        Assert.Equal("OK", IGlobal.DataMgr.GetInterFaceText(1));
    }

    [Fact]
    public void AfterTheSystemMenusCharacterSelectTheNextCharacterShowsItsChannel()
    {
        // The first wait expects the field's right-top menu to read 1ch; the finally stops the
        // server whatever the asserts do.
        GameServer.Server S = ServerTests.World_();
        try
        {
            // Looked up again on each call, because the right-top window is rebuilt when the scene
            // changes and a held reference could point at a destroyed one.
            Func<CRightTopWIndow> RightTop = () => Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.WINDOW_ID_RIGHTTOPMENU);
            Assert.True(ServerTests.Wait(() => RightTop() != null && RightTop().m_ChannelLabel.text == "1ch"));
            // EWINDOW_8 under the base root is the right-top menu, as the full start test asserts
            // by its component; its system menu button opens the system menu window.
            EngineHost.Click(BASE + "EWINDOW_8/m_SysMenuBtn");
            Assert.True(Shown(SYSTEM + "ID_SYSTEMMENU_WINDOW/CharacterSelectBtn"));
            EngineHost.Click(SYSTEM + "ID_SYSTEMMENU_WINDOW/CharacterSelectBtn");
            Assert.True(Shown(POPUP + "MsgBox/m_YesButton"));
            // Yes confirms leaving the field for the character select.
            EngineHost.Click(POPUP + "MsgBox/m_YesButton");
            Assert.True(ServerTests.Wait(() => GameObject.Find(SYSTEM + "ID_SELECT_WINDOW/m_Grid/Character0") != null));
            // Picks the first character and starts with it; the wait needs the game scene back
            // with the label reading 1ch again, so the label is filled in for the re-entered
            // character.
            EngineHost.Click(SYSTEM + "ID_SELECT_WINDOW/m_Grid/Character0");
            EngineHost.Click(SYSTEM + "ID_SELECT_WINDOW/m_StartBtn");
            Assert.True(ServerTests.Wait(() => Global.SceneMgr.IsGameScene() && RightTop() != null && RightTop().m_ChannelLabel.text == "1ch"));
            Assert.True(RightTop().m_ChannelBtn.gameObject.activeSelf);
        }
        finally { S.Stop(); }
    }

    [Fact]
    public void TheCharacterListStandsTheSelectedCharacterInItsRacesBodyAndItemsUntilItIsDeleted()
    {
        // World.Answer hands each packet and its records to the client, so no server takes part
        // here.
        World.GameScene();
        ANS_SELECTCHARACTERLIST List = new ANS_SELECTCHARACTERLIST();
        List.Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_CHARACTERLIST);
        // One character and one item record follow the header; the item's Idx 5 matches the
        // character's Idx 5, which ties the bow to that character.
        List.CharacterNum = 1;
        List.CharacterItemNum = 1;
        CHARACTERLIST_INFO Beast = new CHARACTERLIST_INFO { Idx = 5, szName = "Beasty", Race = 3, Class = 3, Gender = 1, Lev = 1 };
        CHARACTERITEMLIST_INFO Bow = new CHARACTERITEMLIST_INFO { Idx = 5, ItemId = 9, Pos = (ushort)EITEM_EQUIP.EQUIP_SLOT_RWEAPON };
        World.Answer(List, Beast, Bow);
        // The select model must show the Body_DW body with the bow in its right weapon slot under
        // it, within a limit of 300.
        Assert.True(EngineHost.RunUntil(() => GameObject.Find("SelectModel/Body_DW(Clone)/Weapon_Bow(Clone)") != null, 300));

        using (World.Peer Srv = new World.Peer())
        {
            ANS_DELETECHARACTER Deleted = new ANS_DELETECHARACTER();
            Deleted.Header = new USERPACKET_HEADER(EPAKCETCMD.ANS_DELETECHARACTER);
            Deleted.Idx = 5;
            // Deleting Idx 5, the only listed character, removes the whole select model within one
            // frame.
            World.Answer(Deleted);
            EngineHost.Frame();
            Assert.Null(GameObject.Find("SelectModel"));
        }
    }

    [Fact]
    public void PatchLoginCreateAndEnterTheWorld_BackKeyAsksToQuit()
    {
        // Ports of 0 let the server pick free ports, which Start reads back as HttpPort and
        // TcpPort.
        GameServer.Server S = GameServer.Server.Start(0, 0, Path.Combine(World.Root, "data"));
        // The run folder is named by process id, so separate test processes keep apart, and it is
        // deleted first so a leftover folder can't make the patch take data as already downloaded.
        string Run = Path.Combine(Path.GetTempPath(), "game-tests-start-" + Environment.ProcessId);
        if (Directory.Exists(Run)) Directory.Delete(Run, true);
        try
        {
            Start(S, Run);
            // the back key at the login window asks to quit; No stays
            EngineHost.InjectKey(KeyCode.Escape);
            Assert.True(Shown(POPUP + "MsgBox/m_NoButton"));
            Assert.Equal("Quit the game?", GameObject.Find(POPUP + "MsgBox/m_TextLabel").GetComponent<UILabel>().text);
            EngineHost.Click(POPUP + "MsgBox/m_NoButton");
            Assert.True(Wait(() => GameObject.Find(POPUP + "MsgBox") == null));
            // Pressing No must leave no quit request behind.
            Assert.False(EngineHost.QuitRequested);

            // The start button on the login panel of EWINDOW_1 leads to the login type choice,
            // where the guest button is clicked.
            EngineHost.Click(MAIN + "EWINDOW_1/m_Login/StartBtn");
            Assert.True(Shown(MAIN + "ID_SELECTLOGIN_WINDOW/m_UI/m_GuestBtn"));
            EngineHost.Click(MAIN + "ID_SELECTLOGIN_WINDOW/m_UI/m_GuestBtn");

            Assert.True(Shown(MAIN + "ID_SERVERSELECT_WINDOW/m_Grid/Server1"));
            // the terms from the data bundle, in the chosen language
            Assert.Equal("By playing you agree to the terms of service and the privacy policy.", GameObject.Find(SYSTEM + "TOS/Text").GetComponent<UILabel>().text);
            EngineHost.Click(SYSTEM + "TOS/m_AgreeBtn");
            // Two frames run after agreeing to the terms before the server grid is clicked.
            EngineHost.RunFrames(2);
            EngineHost.Click(MAIN + "ID_SERVERSELECT_WINDOW/m_Grid/Server1");
            EngineHost.Click(MAIN + "ID_SERVERSELECT_WINDOW/m_EnterBtn");

            Assert.True(Shown(SYSTEM + "CreateWindow/m_NameInput"));
            // The name is set directly on the input and the first class is picked; creation
            // returns to the select window with the new character as Character0.
            GameObject.Find(SYSTEM + "CreateWindow/m_NameInput").GetComponent<UIInput>().value = "Starter";
            EngineHost.Click(SYSTEM + "CreateWindow/m_ClassBtn[0]");
            EngineHost.Click(SYSTEM + "CreateWindow/m_CreateBtn");
            Assert.True(Shown(SYSTEM + "ID_SELECT_WINDOW/m_Grid/Character0"));
            EngineHost.Click(SYSTEM + "ID_SELECT_WINDOW/m_Grid/Character0");
            EngineHost.Click(SYSTEM + "ID_SELECT_WINDOW/m_StartBtn");

            // Entry counts as done when the hero exists, the scene is a game scene and EWINDOW_14
            // is gone from the main root; the name check proves the created character entered.
            Assert.True(Wait(() => Global.HERO != null && Global.SceneMgr.IsGameScene() && GameObject.Find(MAIN + "EWINDOW_14") == null));
            Assert.Equal("Starter", Global.HERO.ObjectIdentity.m_Name);
            // the base HUD: bottom bar, right-top menu, notice list
            Assert.True(Wait(() => GameObject.Find(BASE + "EWINDOW_9") != null && GameObject.Find(BASE + "EWINDOW_8") != null && GameObject.Find(POPUP + "EWINDOW_27") != null));
            // The component checks tie each window id to its window class: 9 the bottom bar, 8 the
            // right-top menu, 27 the notice list.
            Assert.NotNull(GameObject.Find(BASE + "EWINDOW_9").GetComponent<CBottomWindow>());
            Assert.NotNull(GameObject.Find(BASE + "EWINDOW_8").GetComponent<CRightTopWIndow>());
            Assert.NotNull(GameObject.Find(POPUP + "EWINDOW_27").GetComponent<CNoticeListWindow>());
        }
        finally
        {
            // Stops the server and removes the run folder even when an assertion fails.
            S.Stop();
            if (Directory.Exists(Run)) Directory.Delete(Run, true);
        }
    }
}
