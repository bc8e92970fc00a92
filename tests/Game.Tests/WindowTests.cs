/*
 * Checks the window manager in the first scene: which UI root a window id lands under, message,
 * number and timed boxes, the back key on a field, notice alarms and popups, the language and game
 * option windows, the dungeon page and the character select after a refused delete. Most tests
 * first call GameScene, which rebuilds the scene and empties the manager's window ids, display
 * stack and notices. Tests that change saved options or the language clear PlayerPrefs in finally,
 * so no later test starts with them. A second GameScene within a test stands for a restart that
 * reads the saved options back.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The window system as the first scene joins it.
public class WindowTests
{
    // The first scene. Global's managers live as long as the process, as in the game; a new scene
    // in the same test process drops what an earlier test's scene left in them.
    static void GameScene()
    {
        World.GameScene();
        // Empties the registered window ids, then pops the display stack a fixed 64 times without
        // checking its depth, then clears every notice.
        Global.WindowMgr.ClearWindowID();
        for (int i = 0; i < 64; i++)
            Global.WindowMgr.RemoveDisplayStack();
        Global.NoticeMgr.Clear();
    }

    [Fact]
    public void AWindowOpensByIdUnderItsRoot()
    {
        GameScene();
        // GetDynamicWindow loads the window by its id, puts it under the root its id range selects
        // and makes it active, as the next asserts check.
        CWindow Option = Global.WindowMgr.GetDynamicWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
        Assert.NotNull(Option);
        Assert.Equal("m_SystemUIRoot", Option.transform.parent.name);
        Assert.True(Global.WindowMgr.IsActiveWindow(EWINDOW_ID.GameOptionWindow));
    }

    [Fact]
    public void TheIdRangePicksTheRootAndItsBoundsLoadNothing()
    {
        GameScene();
        // Window_Language and NOTICELIST both land under the pop-up root, while the map lands
        // under the base root.
        Assert.Equal("m_PopUpUI", Global.WindowMgr.GetDynamicWindow<CWindow>(EWINDOW_ID.Window_Language).transform.parent.name);
        Assert.Equal("m_PopUpUI", Global.WindowMgr.GetDynamicWindow<CWindow>(EWINDOW_ID.NOTICELIST).transform.parent.name);
        CWindow Map = Global.WindowMgr.GetDynamicWindow<CWindow>(EWINDOW_ID.ID_MAP_WINDOW);
        Assert.Equal("m_BaseUIRoot", Map.transform.parent.name);
        // A second request returns the same instance while it lives.
        Assert.Same(Map, Global.WindowMgr.GetDynamicWindow<CWindow>(EWINDOW_ID.ID_MAP_WINDOW));
        // The login window (id 1, a bound) has a prefab but is the scene's own, not the manager's.
        Assert.Null(Global.WindowMgr.GetDynamicWindow<CWindow>(EWINDOW_ID.EWINDOW_1));

        // A window destroyed through the manager loads afresh.
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ID_MAP_WINDOW);
        // Unity destroys objects at the end of the frame, so a frame runs before the next request,
        // which must then load a new instance.
        EngineHost.Frame();
        CWindow Again = Global.WindowMgr.GetDynamicWindow<CWindow>(EWINDOW_ID.ID_MAP_WINDOW);
        Assert.NotNull(Again);
        Assert.NotSame(Map, Again);
    }

    // The first scene, named as a field scene so the game handles the back key as on a field.
    static void FieldScene()
    {
        GameScene();
        // FIELD_SCENE + 1000 is a name the game takes for a field scene; IsGameScene confirms this
        // before the test relies on the field's back key handling.
        EngineHost.SetSceneName(CSceneManager.FIELD_SCENE + 1000);
        Assert.True(Global.SceneMgr.IsGameScene());
    }

    [Fact]
    public void TheBackKeyClosesTheTopPopupThenItsWindow()
    {
        FieldScene();
        // With nothing open the back key brings up the system menu.
        EngineHost.InjectKey(KeyCode.Escape);
        // The injected key is read on the next frame, so each press is followed by Frame before
        // the checks.
        EngineHost.Frame();
        Assert.True(Global.WindowMgr.IsActiveWindow(EWINDOW_ID.ID_SYSTEMMENU_WINDOW));
        CWindow Menu = Global.WindowMgr.GetActiveWindow<CWindow>(EWINDOW_ID.ID_SYSTEMMENU_WINDOW);

        bool? Answer = null;
        // The box is opened for the menu, above it; the nullable Answer tells a callback that
        // never ran from a No.
        CMsgBox Box = Global.WindowMgr.CreateMsgBox("Leave?", EMSG_BOX_STYLE.EMSG_BOX_STYLE_YESNO, Menu, b => Answer = b);

        EngineHost.InjectKey(KeyCode.Escape);
        EngineHost.Frame();
        // The back key answers the top box with false and destroys it; Box == null uses Unity's
        // overloaded equality, which is true for a destroyed object.
        Assert.False(Answer);
        Assert.True(Box == null);
        Assert.True(Global.WindowMgr.IsActiveWindow(EWINDOW_ID.ID_SYSTEMMENU_WINDOW));

        // The next press reaches the menu itself and closes it, destroying its object as well.
        EngineHost.InjectKey(KeyCode.Escape);
        EngineHost.Frame();
        Assert.Null(Global.WindowMgr.GetActiveWindow<CWindow>(EWINDOW_ID.ID_SYSTEMMENU_WINDOW));
        Assert.True(Menu == null);
    }

    [Fact]
    public void AYesNoBoxCallsBackWithTheButtonPressed()
    {
        GameScene();
        bool? Answer = null;
        CMsgBox Box = Global.WindowMgr.CreateMsgBox("Sell the sword?", EMSG_BOX_STYLE.EMSG_BOX_STYLE_YESNO, null, b => Answer = b);
        // With no owner window the box still sits under the pop-up root, and the yes/no style
        // hides the OK button.
        Assert.Equal("m_PopUpUI", Box.transform.parent.name);
        Assert.False(Box.m_OkButton.activeSelf);
        Assert.True(EngineHost.Click(Box.m_YesButton));
        // The callback runs during the click, before any frame; the box is gone only after the
        // next frame.
        Assert.True(Answer);
        EngineHost.Frame();
        Assert.True(Box == null);

        Box = Global.WindowMgr.CreateMsgBox("Sell the shield?", EMSG_BOX_STYLE.EMSG_BOX_STYLE_YESNO, null, b => Answer = b);
        Assert.True(EngineHost.Click(Box.m_NoButton));
        Assert.False(Answer);
    }

    [Fact]
    public void InfoOnAFriendRequestLeavesItsBoxOpenToAcceptOrDecline()
    {
        GameScene();
        World.Hero();
        using (World.Peer Srv = new World.Peer())
        {
            // the server forwards Aria's request: its alarm opens the three-button box
            PacketDef.REQ_INSERTFRIEND Ask = new PacketDef.REQ_INSERTFRIEND { Header = new PacketDef.USERPACKET_HEADER(PacketDef.EPAKCETCMD.REQ_INSERTFRIEND) };
            // Index 11 is the requester's character; both the Info and the Accept packets must
            // carry it back.
            Ask.FriendInfo.Idx = 11;
            Ask.FriendInfo.szName = "Aria";
            World.Answer(Ask);
            // The request shows as a community alarm in the notice list; its alarm button and then
            // the first cell open the three-button box.
            CNoticeListWindow List = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NOTICELIST);
            Assert.True(EngineHost.Click(List.m_AlarmBtn[(int)ENoticeAlarmType.COMMUNITY].gameObject));
            Assert.True(EngineHost.Click(List.m_Grid.CellListData[0].gameObject));
            CMsgBox3Btn Box = UnityEngine.Object.FindObjectOfType<CMsgBox3Btn>();

            // Info asks for her character and leaves the box; Accept answers and closes it
            Assert.True(EngineHost.Click(Box.m_CenterButton));
            // Srv.Read takes the packet of the given command that the client sent; Info sends a
            // character view request for index 11.
            Assert.Equal(11ul, Srv.Read<PacketDef.REQ_VIEWCHARACTERINFO>(PacketDef.EPAKCETCMD.REQ_VIEWCHARACTERINFO).CharacterIdx);
            EngineHost.Frame();
            // A frame later the box must still exist and be active, since Info doesn't answer the
            // request.
            Assert.True(Box != null && Box.gameObject.activeSelf);
            Assert.True(EngineHost.Click(Box.m_RightButton));
            PacketDef.ANS_INSERTFRIEND Answer = Srv.Read<PacketDef.ANS_INSERTFRIEND>(PacketDef.EPAKCETCMD.ANS_INSERTFRIEND);
            // Accept sends the insert answer with the same index and bAccept 1, and the box is
            // gone after the next frame.
            Assert.Equal((11ul, (byte)1), (Answer.FriendInfo.Idx, Answer.bAccept));
            EngineHost.Frame();
            Assert.True(Box == null);
        }
    }

    [Fact]
    public void ATimedBoxAnswersNoWhenItsTimeRunsOut()
    {
        GameScene();
        bool? Answer = null;
        // Time.time is taken before the box opens, so the elapsed check covers the whole
        // countdown.
        float Opened = Time.time;
        CMsgBox Box = Global.WindowMgr.CreateMsgBox("Accept the duel?", 2f, EMSG_BOX_STYLE.EMSG_BOX_STYLE_YESNO, null, b => Answer = b);
        EngineHost.Frame();
        // After one frame the label reads 2 for a box given 2 s.
        Assert.Equal("2", Box.m_TimeLabel.text);
        // Expiry calls back with false, as No does; the range of 2 to 2.4 s allows for frame steps
        // past the deadline.
        Assert.True(EngineHost.RunUntil(() => Answer != null, 100));
        Assert.False(Answer);
        Assert.InRange(Time.time - Opened, 2f, 2.4f);
    }

    [Fact]
    public void ABoxOpenedForAWindowClosesWithItAndLeavesTheBackStack()
    {
        FieldScene();
        // The menu is opened directly, not by the back key, before the box is tied to it.
        CWindow Menu = Global.WindowMgr.GetDynamicWindow<CSystemMenuWindow>(EWINDOW_ID.ID_SYSTEMMENU_WINDOW);
        bool? Answer = null;
        CMsgBox Box = Global.WindowMgr.CreateMsgBox("Leave?", EMSG_BOX_STYLE.EMSG_BOX_STYLE_YESNO, Menu, b => Answer = b);

        // Hiding the owner window destroys its box without a callback, so Answer stays null.
        Global.WindowMgr.HideWindow(EWINDOW_ID.ID_SYSTEMMENU_WINDOW);
        EngineHost.Frame();
        Assert.True(Box == null);
        Assert.Null(Answer);

        // The back key now lands on the menu's own entry, not on the closed box.
        EngineHost.InjectKey(KeyCode.Escape);
        EngineHost.Frame();
        Assert.Null(Global.WindowMgr.GetActiveWindow<CWindow>(EWINDOW_ID.ID_SYSTEMMENU_WINDOW));
    }

    [Fact]
    public void ANumberBoxReturnsTheCountWithinItsMaximum()
    {
        GameScene();
        // Count and Ok are set only by the callback; its third argument isn't used here.
        ushort Count = 0;
        bool? Ok = null;
        CNumberBox Box = Global.WindowMgr.CreateNumberBox("How many?", IGlobal.DataMgr.GetItemDef(2), 5, null,
            (b, n, o) => { Ok = b; Count = n; });
        // A typed 3 is within the maximum of 5, so OK returns it unchanged.
        Box.m_CountInput.value = "3";
        Assert.True(EngineHost.Click(Box.m_OkButton));
        Assert.True(Ok);
        Assert.Equal((ushort)3, Count);

        // A typed count above the maximum, or plus pressed at it, stays at the maximum.
        Box = Global.WindowMgr.CreateNumberBox("How many?", IGlobal.DataMgr.GetItemDef(2), 5, null,
            (b, n, o) => { Ok = b; Count = n; });
        Box.m_CountInput.value = "40";
        EngineHost.Click(Box.m_PlusButton);
        EngineHost.Click(Box.m_OkButton);
        Assert.Equal((ushort)5, Count);

        // Minus stops at 1; cancel answers false.
        Box = Global.WindowMgr.CreateNumberBox("How many?", IGlobal.DataMgr.GetItemDef(2), 5, null,
            (b, n, o) => { Ok = b; Count = n; });
        EngineHost.Click(Box.m_MinusButton);
        Assert.Equal((ushort)1, Box.Count);
        // Box.Count reads the current value without closing the box; Cancel then calls back with
        // false.
        EngineHost.Click(Box.m_CancelButton);
        Assert.False(Ok);
    }

    [Fact]
    public void ANoticeAlarmShowsInTheNoticeListAndExpires()
    {
        GameScene();
        // The list is loaded with the second argument false; the test relies on the alarm added
        // next to make it active.
        CNoticeListWindow List = Global.WindowMgr.GetDynamicWindow<CNoticeListWindow>(EWINDOW_ID.NOTICELIST, false);
        float Added = Time.time;
        // A SYSTEM alarm with a life of 3 s; the list window and its SYSTEM button turn active at
        // once.
        Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.SYSTEM, default(ENoticeAlarmSubType), "Maintenance at noon", null, 3f);
        Assert.True(List.IsActive());
        GameObject SystemBtn = List.m_AlarmBtn[(int)ENoticeAlarmType.SYSTEM].gameObject;
        Assert.True(SystemBtn.activeSelf);

        // Clicking the type button opens m_List, whose grid holds a label with the alarm's text.
        Assert.True(EngineHost.Click(SystemBtn));
        Assert.True(List.m_List.activeSelf);
        Assert.Contains(List.m_Grid.GetComponentsInChildren<UILabel>(), l => l.text == "Maintenance at noon");

        // Once its only alarm expires the list window deactivates and no alarm remains; the range
        // of 3 to 4.2 s allows for frame steps.
        Assert.True(EngineHost.RunUntil(() => !List.IsActive(), 200));
        Assert.InRange(Time.time - Added, 3f, 4.2f);
        Assert.False(Global.NoticeMgr.IsNoticeAlarms());
    }

    [Fact]
    public void AnAlarmWithoutALifeStaysWhileOthersExpire()
    {
        GameScene();
        CNoticeListWindow List = Global.WindowMgr.GetDynamicWindow<CNoticeListWindow>(EWINDOW_ID.NOTICELIST, false);
        // The MAIL alarm gets no life argument, while the SYSTEM one gets 1 s.
        Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.MAIL, default(ENoticeAlarmSubType), "A letter arrived", null);
        Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.SYSTEM, default(ENoticeAlarmSubType), "Maintenance at noon", null, 1f);
        GameObject SystemBtn = List.m_AlarmBtn[(int)ENoticeAlarmType.SYSTEM].gameObject;
        Assert.True(EngineHost.Click(SystemBtn));

        // When the SYSTEM alarm expires its button hides and the open list closes, but the window
        // stays active for the MAIL button.
        Assert.True(EngineHost.RunUntil(() => !SystemBtn.activeSelf, 100));
        Assert.False(List.m_List.activeSelf);
        Assert.True(List.IsActive());
        Assert.True(List.m_AlarmBtn[(int)ENoticeAlarmType.MAIL].gameObject.activeSelf);
        // 300 more frames, about 10 s at the 30 frames a second the popup test counts, still leave
        // the alarm that has no life.
        EngineHost.RunFrames(300);
        Assert.True(Global.NoticeMgr.IsNoticeAlarm(ENoticeAlarmType.MAIL, default(ENoticeAlarmSubType)));
    }

    [Fact]
    public void APopupNoticeShowsAndLeavesAfterItsLife()
    {
        GameScene();
        // AddPopUpNotice makes the popup notice window active at once, with the text as a label
        // under m_PopUpNoticePos.
        Global.NoticeMgr.AddPopUpNotice("Level up!");
        CPopUpNoticeWindow Popup = Global.WindowMgr.GetActiveWindow<CPopUpNoticeWindow>(EWINDOW_ID.POPUP_NOTICE);
        Assert.True(Popup.IsActive());
        Func<bool> Shown = () => Popup.m_PopUpNoticePos.GetComponentsInChildren<UILabel>().Any(l => l.text == "Level up!");
        Assert.True(Shown());

        // The text is still shown after 90 frames and must go within 60 more, so the notice lasts
        // between 4 and 4.6 s in all.
        float Start = Time.time;
        EngineHost.RunFrames(90);      // 3 s
        Assert.True(Shown());
        Assert.True(EngineHost.RunUntil(() => !Shown(), 60));
        Assert.InRange(Time.time - Start, 4f, 4.6f);
    }

    [Fact]
    public void TheLanguageWindowAppliesALanguageAndReloadsPatchTexts()
    {
        GameScene();
        try
        {
            CLanguageSelectWindow Win = Global.WindowMgr.GetDynamicWindow<CLanguageSelectWindow>(EWINDOW_ID.Window_Language);
            // The title shows in the current language, English after GameScene.
            Assert.Equal("Select language", Win.m_Label.text);
            // The second language of the list is Thai.
            GameObject Thai = Win.m_Grid.transform.Find("Cell1").gameObject;
            Assert.Equal("ภาษาไทย", Thai.GetComponent<CLanguageSelectCell>().m_Label.text);
            // Clicking a language asks for confirmation with its name in the message; Single fails
            // if any other box is open under the pop-up root.
            Assert.True(EngineHost.Click(Thai));

            CMsgBox Confirm = Global.WindowMgr.PopUp_Root.m_PopUpUI.GetComponentsInChildren<CMsgBox>().Single();
            Assert.Equal("Change the language to ภาษาไทย?", Confirm.m_TextLabel.text);
            Assert.True(EngineHost.Click(Confirm.m_YesButton));

            // Yes selects the language, saves it under Language in PlayerPrefs, reloads the patch
            // texts and closes the window.
            Assert.Equal(ELANGUAGE_TYPE.tha, GlobalLocal.SelectLanguage);
            Assert.Equal((int)ELANGUAGE_TYPE.tha, PlayerPrefs.GetInt("Language", 0));
            Assert.Equal("เลือกภาษา", IGlobal.DataMgr.GetPatchText(30000));
            Assert.Null(Global.WindowMgr.GetActiveWindow<CWindow>(EWINDOW_ID.Window_Language));
        }
        finally
        {
            // Removes the saved language so later tests start in the default.
            PlayerPrefs.DeleteAll();
        }
    }

    // Korean chosen in the field (back to the login); the hero menu built before is built again in Korean.
    [Fact]
    public void AWindowBuiltBeforeALanguageChangeIsBuiltAgainInTheNewLanguage()
    {
        GameScene();
        World.Hero();
        const string Bag = "WindowBack/MainMenuBtns/Btns/BagButton";
        try
        {
            CWindow Menu = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
            Assert.Equal("Bag", Menu.transform.Find(Bag).GetComponent<CButtonControl>().m_Label.text);
            CLanguageSelectWindow Win = Global.WindowMgr.GetDynamicWindow<CLanguageSelectWindow>(EWINDOW_ID.Window_Language);
            // The Korean cell is found by its index in GetLanguageList, since cells are named Cell
            // plus that index.
            Assert.True(EngineHost.Click(Win.m_Grid.transform.Find("Cell" + Array.IndexOf(GlobalLocal.GetLanguageList(), ELANGUAGE_TYPE.kor)).gameObject));
            Assert.True(EngineHost.Click(Global.WindowMgr.PopUp_Root.m_PopUpUI.GetComponentsInChildren<CMsgBox>().Single().m_YesButton));
            // The new texts load over frames; the wait ends when interface text 911 returns the
            // expected text.
            Assert.True(EngineHost.RunUntil(() => IGlobal.DataMgr.GetInterFaceText(911) == "가방", 300));

            // Entering again with World.Hero rebuilds the menu as a new instance whose bag label
            // uses the new texts.
            World.Hero();
            CWindow Again = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
            Assert.NotSame(Menu, Again);
            Assert.Equal("가방", Again.transform.Find(Bag).GetComponent<CButtonControl>().m_Label.text);
        }
        finally
        {
            // Both the selected language and the saved prefs go back to English.
            GlobalLocal.SetSelectLanguage((int)ELANGUAGE_TYPE.eng);
            PlayerPrefs.DeleteAll();
        }
    }

    [Fact]
    public void OptionsSavedOnCloseComeBackAfterARestart()
    {
        GameScene();
        try
        {
            // SE is on in a fresh scene when no options are saved.
            Assert.True(Global.GameMgr.m_Option.SE);
            CGameOptionWindow Option = Global.WindowMgr.GetDynamicWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
            Assert.True(EngineHost.Click(Option.m_SEOnOffBtn.gameObject));
            // Closing the window saves the options; the frame lets the window's destruction
            // finish.
            Assert.True(EngineHost.Click(Option.transform.Find("CloseBtn").gameObject));
            EngineHost.Frame();
            Assert.Null(Global.WindowMgr.GetActiveWindow<CWindow>(EWINDOW_ID.GameOptionWindow));

            // The second GameScene acts as the restart: SE reads back off, the sound system
            // follows it, and the rebuilt window labels it OFF.
            GameScene();
            Assert.False(Global.GameMgr.m_Option.SE);
            Assert.False(IGlobal.SoundAction.IsSE);
            Option = Global.WindowMgr.GetDynamicWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
            Assert.Equal("OFF", Option.m_SEOnOff.text);
        }
        finally
        {
            PlayerPrefs.DeleteAll();
        }
    }

    [Fact]
    public void MinimapOffIsKeptAndEachTabButtonShowsItsOwnTab()
    {
        GameScene();
        World.Hero();
        try
        {
            CGameOptionWindow Option = Global.WindowMgr.GetDynamicWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
            // The graphics control m_TerrainLow sits on the second tab, so it is inactive in the
            // hierarchy while the first tab shows.
            Assert.False(Option.m_TerrainLow.gameObject.activeInHierarchy);
            Assert.True(EngineHost.Click(Option.m_EnableMinimapOFF.gameObject));
            Assert.True(EngineHost.Click(Option.m_BtnGameOption2.gameObject));
            Assert.True(Option.m_TabGameOption2.activeSelf);
            Assert.False(Option.m_TabGameOption.activeSelf);
            // the second tab holds what LoadDetail reads, the first what LoadNormal reads
            Assert.True(Option.m_TerrainLow.gameObject.activeInHierarchy);
            Assert.False(Option.m_EnableMinimapOFF.gameObject.activeInHierarchy);
            // the account's controls show on its tab alone, read from the options
            Assert.False(Option.m_EnableViewTimeNetworkON.gameObject.activeInHierarchy);
            // The account tab hides both game tabs and shows the network time toggle off and the
            // app version.
            Assert.True(EngineHost.Click(Option.m_BtnAccount.gameObject));
            Assert.False(Option.m_TerrainLow.gameObject.activeInHierarchy);
            Assert.True(Option.m_EnableViewTimeNetworkOFF.value);
            Assert.Equal(GlobalValue.AppVersion.ToString(), Option.m_GameVersion.text);
            Assert.True(EngineHost.Click(Option.transform.Find("CloseBtn").gameObject));
            EngineHost.Frame();

            // After the restart the minimap option reads off; once the hero enters, the minimap
            // stays disabled and the right-top bottom buttons move to the asserted position.
            GameScene();
            Assert.False(Global.GameMgr.m_Option.EnableMinimap);
            // the field entry after the restart: the minimap stays off, the right-top buttons take its room
            World.Hero();
            Assert.False(Global.MiniMap.IsEnable);
            Assert.Equal(new Vector3(0f, 69f, 0f), Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.WINDOW_ID_RIGHTTOPMENU).m_BottomBtns.localPosition);
        }
        finally
        {
            PlayerPrefs.DeleteAll();
        }
    }

    [Fact]
    public void TheDungeonPageShowsItsModesTabsAndTheChallengePageNamesNoDungeonWhereItHasNone()
    {
        GameScene();
        World.Hero();
        // One frame runs before the menu's page handlers are called directly.
        CHeroMenuWindow Menu = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
        EngineHost.Frame();
        Menu.OnShowDungeon();
        CDungeonEnterWindow Enter = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.WINDOW_DUNGEON_ENTER);
        // Of the five tabs the first three show for the dungeon page and the last two don't; the
        // name label holds name text 62001 and entry is enabled.
        Assert.Equal(new[] { true, true, true, false, false }, Enter.m_Tabs.Select(Tab => Tab.gameObject.activeInHierarchy));
        Assert.Equal(IGlobal.DataMgr.GetNameText(62001), Enter.m_NameLabel.text);
        Assert.True(Enter.m_EnterBtn.isEnabled);

        // the data holds no challenge dungeon: its two tabs show, no name, no entry
        Menu.OnBack();
        // OnBack returns to the menu before the challenge page opens the enter window again.
        Menu.OnShowChallenge();
        Enter = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.WINDOW_DUNGEON_ENTER);
        Assert.Equal(new[] { false, false, false, true, true }, Enter.m_Tabs.Select(Tab => Tab.gameObject.activeInHierarchy));
        Assert.False(Enter.m_NameLabel.gameObject.activeSelf);
        Assert.False(Enter.m_EnterBtn.isEnabled);
    }

    [Fact]
    public void AMusicVolumeChangeAloneIsSavedOnClose()
    {
        GameScene();
        try
        {
            CGameOptionWindow Option = Global.WindowMgr.GetDynamicWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
            // Only the BGM slider moves, yet closing must still save the options.
            Option.m_BGM.value = 0.5f;
            Assert.True(EngineHost.Click(Option.transform.Find("CloseBtn").gameObject));
            EngineHost.Frame();

            GameScene();
            // The volume of 0.5 reads back exactly after the restart.
            Assert.Equal(0.5f, Global.GameMgr.m_Option.BGMVolume);
        }
        finally
        {
            PlayerPrefs.DeleteAll();
        }
    }

    [Fact]
    public void TheFieldsMusicPlaysItsClipAndTheOptionsBgmOffStopsIt()
    {
        GameScene();
        World.Hero();
        try
        {
            AudioSource Music = null;
            // Waits for the BGM source to exist and play; the assignment inside the condition
            // keeps the source for the checks after it.
            Assert.True(EngineHost.RunUntil(() => (Music = IGlobal.SoundAction.m_BGMSource) != null && Music.isPlaying, 300));
            Assert.Equal("bgm_field", Music.clip.name);
            CGameOptionWindow Option = Global.WindowMgr.GetDynamicWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
            // The BGM toggle stops and restarts the same source within each click, with no frame
            // between.
            Assert.True(EngineHost.Click(Option.m_BGMOnOffBtn.gameObject));
            Assert.False(Music.isPlaying);
            Assert.True(EngineHost.Click(Option.m_BGMOnOffBtn.gameObject));
            Assert.True(Music.isPlaying);
        }
        finally
        {
            PlayerPrefs.DeleteAll();
        }
    }

    [Fact]
    public void DefaultResetsTheGameTabAndTheGraphicsTabKeepsItsToggles()
    {
        GameScene();
        World.Hero();
        CGameOptionWindow Option = Global.WindowMgr.GetDynamicWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
        try
        {
            // Effects are turned off on the graphics tab and the minimap off on the game tab;
            // Default then resets the game tab alone, so the minimap is on again while effects
            // stay off.
            Assert.True(EngineHost.Click(Option.m_BtnGameOption2.gameObject));
            EngineHost.Frame();
            Assert.True(EngineHost.Click(Option.m_EffectOff.gameObject));
            Assert.True(EngineHost.Click(Option.m_BtnGameOption.gameObject));
            EngineHost.Frame();
            Assert.True(EngineHost.Click(Option.m_EnableMinimapOFF.gameObject));
            Assert.True(EngineHost.Click(Option.transform.Find("DefaultBtn").gameObject));
            Assert.True(Global.GameMgr.m_Option.EnableMinimap && Option.m_EnableMinimapON.value && !Option.m_EnableMinimapOFF.value);
            Assert.True(!Global.GameMgr.m_Option.Effect && Option.m_EffectOff.value);
            // the potion line reads the 30 % the slider shows
            Assert.Equal(string.Format(IGlobal.DataMgr.GetInterFaceText(12007), 30), Option.m_AutoBattleText.text);
        }
        finally
        {
            PlayerPrefs.DeleteAll();
        }
    }

    [Fact]
    public void AfterARefusedDeleteStartEntersTheCharacterTheSelectWindowShows()
    {
        // Path prefixes for the select window and the message box.
        const string SELECT = "WindowRoot/m_SystemUIRoot/ID_SELECT_WINDOW/", MSGBOX = "PopUpRoot/m_PopUpUI/MsgBox/";
        GameServer.Server S = ServerTests.Boot();
        try
        {
            ServerTests.SignIn();
            ServerTests.EnterServer();
            ServerTests.Create("Alpha");
            // The create button on the select window makes a second character, which shows as
            // Character1.
            EngineHost.Click(SELECT + "m_CreateBtn");
            ServerTests.Create("Gamma");
            Assert.True(ServerTests.Wait(() => GameObject.Find(SELECT + "m_Grid/Character1") != null));
            // S.Command returns the console reply, which must contain founded for the guild to
            // exist.
            Assert.Contains("founded", S.Command("guild Gamma Wolves"));

            // Alpha, then Gamma; Gamma's delete is refused (a guild's master)
            EngineHost.Click(SELECT + "m_Grid/Character0");
            EngineHost.Click(SELECT + "m_Grid/Character1");
            // Delete asks for confirmation, and the refusal then comes as a box with an OK button.
            EngineHost.Click(SELECT + "m_DeleteBtn");
            Assert.True(ServerTests.Wait(() => GameObject.Find(MSGBOX + "m_YesButton") != null));
            EngineHost.Click(MSGBOX + "m_YesButton");
            Assert.True(ServerTests.Wait(() => GameObject.Find(MSGBOX + "m_OkButton") != null));
            EngineHost.Click(MSGBOX + "m_OkButton");
            // After the refusal the select window still names Gamma, and start must enter Gamma
            // rather than the first character.
            Assert.Equal("Gamma", ServerTests.Text(SELECT + "m_NameLabel"));

            EngineHost.Click(SELECT + "m_StartBtn");
            Assert.True(ServerTests.Wait(() => Global.HERO != null && Global.SceneMgr.IsGameScene()));
            Assert.Equal("Gamma", Global.HERO.ObjectIdentity.m_Name);
        }
        finally { S.Stop(); }
    }
}
