using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The locale branches of the start that the first commit wrote. The texts the window prefabs
// carry follow the chosen language, their buttons' words too, and a window's tabs show one at a
// time.
public class LocaleTests
{
    [Fact]
    public void EuropeanBuildsOpenNoTermsWindowOnTheFirstStart()
    {
        World.GameScene();
        GlobalLocal.Loacle = ELOCAL.SPAIN;
        Global.GameMgr.m_Option.ClearAccountType(false);   // a first start: no account chosen yet
        // data/ holds the tables as the South-East Asian bundles; this build names them without the suffix
        string Dir = Path.Combine(Path.GetTempPath(), "game-tests-eu-" + Environment.ProcessId);
        Directory.CreateDirectory(Dir);
        foreach (string File in Directory.GetFiles(World.Bundles))
            System.IO.File.Copy(File, Path.Combine(Dir, Path.GetFileName(File).Replace("_sea", "")), true);
        GlobalValue.URLDownload = new Uri(Dir).AbsoluteUri;

        // Without a patch system the login window loads the assets and then shows its button;
        // for other locales the terms window opens in the same step (StartTests agrees to it).
        Global.SceneMgr.CreateLoginWindow();
        Assert.True(EngineHost.RunUntil(() => Global.WindowMgr.LoginWindow != null && Global.WindowMgr.LoginWindow.m_Login.activeSelf, 3000));
        EngineHost.RunFrames(3);
        Assert.Null(GameObject.Find("WindowRoot/m_SystemUIRoot/TOS"));
        Directory.Delete(Dir, true);
    }

    [Fact]
    public void TheWindowsPrefabTextsShowInTheChosenLanguage()
    {
        // the field's hero: the bottom bar builds its experience label from it
        InThai(() =>
        {
            GameObject Root = new GameObject("UI Root");
            Func<EWINDOW_ID, string[], GameObject[]> Open = (Id, Paths) => Load(Root, Id.ToString(), Paths);
            GameObject Notices = Open(EWINDOW_ID.EWINDOW_27, new string[0])[0];
            GameObject[] Market = Open(EWINDOW_ID.ITEM_MARKET, new[] { "m_Sell/m_SellInfoLabel", "m_Info/m_InfoErrLabel", "m_Buy/m_Popup_Grade", "m_Tab[0]", "m_Tab[1]", "m_Tab[2]" });
            // the options window whole, its Option 2 tab shown too, but for the labels its code writes (values, ON/OFF)
            GameObject[] OptionTabs = Open(EWINDOW_ID.GameOptionWindow, new[] { "m_TabGameOption2", "m_TabAccount", "m_TabRestore" });
            GameObject Option2 = OptionTabs[0];
            CGameOptionWindow Options = Option2.transform.parent.GetComponent<CGameOptionWindow>();
            UILabel[] Written = typeof(CGameOptionWindow).GetFields().Where(Field => Field.FieldType == typeof(UILabel))
                .Select(Field => (UILabel)Field.GetValue(Options)).ToArray();
            GameObject[] Places = new[] { Notices, Market[0], Market[1], Market[3], Market[4], Market[5], Options.gameObject }.Concat(OptionTabs)
                .Concat(Open(EWINDOW_ID.WINDOW_HERO_MENU, new[] { "WindowBack/MainMenuBtns", "m_BtnBack" }.Concat(new[] { "Summon", "Factory", "Magic", "Community", "Blacksmith" }.Select(Panel => "WindowBack/MainMenuBtns/Btns/" + Panel)).ToArray()))
                .Concat(Open(EWINDOW_ID.WINDOW_DUNGEON_ENTER, new[] { "m_DungeonTabRoot", "m_ChallengeTabRoot", "m_EnterBtn" }))
                .Concat(Open(EWINDOW_ID.ID_SYSTEMMENU_WINDOW, new string[0]))
                .Concat(Open(EWINDOW_ID.RevivalWindow, new string[0]))
                .Concat(Open(EWINDOW_ID.ID_PURCHASINGGUIDANCE_WINDOW, new[] { "m_ExplainLabel", "m_ToggleToday/Label" }))
                .Concat(Open(EWINDOW_ID.EVENT, new[] { "m_ViewEvent/m_ViewEventBtn/Label", "m_CouponWin/m_SendBtn/Label" }))
                .Concat(Open(EWINDOW_ID.EWINDOW_9, new[] { "m_PotionNotice/Label" }))
                .Concat(Open(EWINDOW_ID.WINDOW_MONSTER_COLLECT, new[] { "m_HelpPanel/Label", "LevelUp/LevelUpButton" }))
                .Concat(Open(EWINDOW_ID.EWINDOW_18, new[] { "m_SendBtn" }))
                .Concat(Open(EWINDOW_ID.DungeonWindow, new[] { "m_ExitObj/ExitBtn" }))
                .Concat(Open(EWINDOW_ID.MessengerWindow, new[] { "m_UseBtn/Label", "m_FaceBookBack/m_FaceBookRefreshBtn/Label", "m_FaceBookBack/m_ListInfo" }))
                .ToArray();
            // the windows' code shows these (the notice alarms, the potion notice, the help panel, the Facebook page)
            foreach (Transform Alarm in Notices.transform)
                Alarm.gameObject.SetActive(true);
            Assert.True(ThaiLabels(Root, Places, Written) > 110);
            Assert.Matches(@"^\p{IsThai}+ ", Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.WINDOW_BOTTOM).m_ExpLabel.text);

            // a market filter's label hides with its filter
            Market[2].SetActive(false);
            Assert.False(Market[2].transform.parent.parent.GetComponent<CItemMarketWindow>().m_Popup_Grade_Label.gameObject.activeInHierarchy);
        });
    }

    /// <summary>An instance of the prefab Resources/Windows/Name under Root; with Paths, those objects of it.</summary>
    static GameObject[] Load(GameObject Root, string Name, params string[] Paths)
    {
        Transform Window = NGUITools.AddChild(Root, (GameObject)Resources.Load("Windows/" + Name)).transform;
        return Paths.Length == 0 ? new[] { Window.gameObject } : Paths.Select(Path => Window.Find(Path).gameObject).ToArray();
    }

    /// <summary>
    /// Shows Places (as their windows' code does) and checks their labels read Thai, but the close, count and help
    /// buttons' "X", "+", "-", "?", the name "Facebook" and the labels the code writes (Written); a button's caption
    /// is the label its CButtonControl took, and no CButtonControl there got blank stand-ins for its button or label.
    /// Gives the number of labels checked.
    /// </summary>
    static int ThaiLabels(GameObject Root, GameObject[] Places, UILabel[] Written = null)
    {
        foreach (GameObject Place in Places)
            for (Transform T = Place.transform; T != Root.transform; T = T.parent)
                T.gameObject.SetActive(true);
        EngineHost.RunFrames(3);
        string[] Kept = { "X", "+", "-", "?", "Facebook" };
        UILabel[] Labels = Places.SelectMany(Place => Place.GetComponentsInChildren<UILabel>())
            .Distinct().Where(Label => !Kept.Contains(Label.text) && (Written == null || !Written.Contains(Label)) && (Label.transform.parent.GetComponent<CButtonControl>() == null || Label.transform.parent.GetComponent<CButtonControl>().m_Label == Label))
            .ToArray();
        Assert.All(Labels, Label => Assert.True(Regex.IsMatch(Label.text ?? "", @"\p{IsThai}"), Label.transform.parent.name + "/" + Label.name + ": " + Label.text));
        Assert.All(Places.SelectMany(Place => Place.GetComponentsInChildren<CButtonControl>(true)),
                   Button => Assert.True(Button.transform.Find("m_Button") == null && (Button.transform.Find("m_Label") == null || Button.transform.Find("m_Label") == Button.m_Label.transform), Button.name));
        return Labels.Length;
    }

    /// <summary>
    /// Runs Test in a new first scene (the window manager and the achievements as a new login leaves them) with Thai
    /// chosen, as the language window does it in the game, and the hero in the field; English again after.
    /// </summary>
    static void InThai(Action Test)
    {
        Global.WindowMgr.ClearWindowID();
        World.GameScene();
        Global.AchieveMgr.Init();
        try
        {
            GlobalLocal.SetSelectLanguage((int)ELANGUAGE_TYPE.tha);
            IGlobal.DataMgr.LoadAssetDynamicText_All();
            Assert.True(EngineHost.RunUntil(() => IGlobal.DataMgr.GetInterFaceText(2) != "Cancel", 300));
            World.Hero();
            Test();
        }
        finally
        {
            GlobalLocal.SetSelectLanguage((int)ELANGUAGE_TYPE.eng);
        }
    }

    [Fact]
    public void TheBoxesShopsAndItemWindowsButtonsShowInTheChosenLanguage()
    {
        InThai(() =>
        {
            GameObject Root = new GameObject("UI Root");
            GameObject[] Places = Load(Root, "SHOP", "m_MounthPayWin/m_MounthPayInfo[0]/m_BuyBtn", "m_ShopBtns[0]")
                .Concat(Load(Root, "Cells/CCashShopCell", "m_BuyBtn"))
                .Concat(Load(Root, "MsgCashShopBox", "m_WithdrawNotice", "m_BuyButton", "m_CancelButton"))
                .Concat(Load(Root, "NumberBox", "m_MaxButton", "m_OkButton", "m_CancelButton", "m_PlusButton"))
                .Concat(new[] { "MsgBoxPoint", "MsgBoxEdit", "MsgBoxEditCheck" }.SelectMany(Box => Load(Root, Box, "m_OkButton", "m_CancelButton")))
                .Concat(new[] { "MsgItemBox", "MsgSystemNoticeBox" }.SelectMany(Box => Load(Root, Box, "m_OkButton")))
                .Concat(Load(Root, "WindowEffectConsign", "m_GreatSuccess", "m_Success", "m_CloseButton"))
                .Concat(Load(Root, "EWINDOW_85", "OkButton", "CloseButton"))
                .Concat(Load(Root, "EWID_ITEM_WORKSHOP_MENU"))
                .Concat(Load(Root, "EWID_ALCHEMY", "AlchemyButton"))
                .Concat(Load(Root, "EWID_RACE_CHG", "Race_1", "Race_2", "Race_3"))
                .Concat(Load(Root, "EWID_COUNTRY_SELECT", "OkButton", "Country_1"))
                .Concat(Load(Root, "WINDOW_SKILL_LEARN", "m_SkillBuiltIn/m_OkButton", "m_LearnButton"))
                .Concat(Load(Root, "WINDOW_WING"))
                .Concat(Load(Root, "WINDOW_ASTRA", "m_Popup/m_EquipBtn", "m_Popup/MoveToNPCBtn", "m_Popup/GradeUpBtn", "m_Popup/LevelUpBtn", "m_GuideButton"))
                .Concat(Load(Root, "MAKING", "MakeButton", "CountMax", "EquipButton", "EquipInitButton", "HelmetButton", "WindowBack/Help/HelpBtn"))
                .Concat(Load(Root, "Parts/ItemToolTip", "m_Tap", "m_Delete", "m_TipButtons[0]"))
                .Concat(Load(Root, "ITEM_MARKET", "m_ToolTip/m_TabBtn[0]", "m_ToolTip/m_TabBtn[4]"))
                .Concat(Load(Root, "Cells/CMonsterCollectMapCell", "m_MoveBtn"))
                .Concat(Load(Root, "EWINDOW_9", "m_AutoHunting", "m_AutoMove"))
                .Concat(new[] { NGUITools.AddChild(Root, (GameObject)Resources.Load("UI/Cells/PaymentLogCell")) })
                .ToArray();
            // the code writes the payment log's product, date and order, the shop tab's name and the tooltip button's
            UILabel[] Written = Places.SelectMany(Place => Place.GetComponentsInChildren<UILabel>(true))
                .Where(Label => Label.name.StartsWith("m_") && Label.name.EndsWith("Label") || Label.transform.parent.name == "m_ShopBtns[0]" || Label.transform.parent.name == "m_TipButtons[0]").ToArray();
            Assert.True(ThaiLabels(Root, Places, Written) > 50);
        });
    }

    [Fact]
    public void TheEventAndAchievementWindowsShowOneTabAndItsOwnButtonsInTheChosenLanguage()
    {
        InThai(() =>
        {
            // the events window opens on the attendance book; its gift Buy hides with the gift picture there and on the coupon tab
            CEventWindow Events = Global.WindowMgr.GetDynamicWindow<CEventWindow>(EWINDOW_ID.EVENT);
            EngineHost.RunFrames(3);
            Assert.True(Events.m_AttendanceWin.IsActive());
            Assert.False(Events.m_ViewEventBtn.gameObject.activeInHierarchy);
            Assert.True(EngineHost.Click("m_TabGrid/Cell" + (Events.m_TabGrid.MaxCellData - 1)));
            Assert.True(Events.m_CouponWin.IsActive());
            Assert.False(Events.m_ViewEventBtn.gameObject.activeInHierarchy);
            Events.SetActiveWindow(false);

            // the achievement tabs: the daily one checked on the first open, then the one chosen, one at a time
            CAchieveWindow Achieve = Global.WindowMgr.GetDynamicWindow<CAchieveWindow>(EWINDOW_ID.AchieveWindow);
            EngineHost.RunFrames(3);
            Func<UIToggle[]> Checked = () => Achieve.m_Toggle.Where(Tab => Tab.value).ToArray();
            Assert.Equal(new[] { Achieve.m_Toggle[0] }, Checked());
            Assert.True(EngineHost.Click("m_Toggle[2]"));
            Assert.Equal(new[] { Achieve.m_Toggle[2] }, Checked());
            Assert.True(Achieve.m_HeroAchieveObj.activeSelf);
            Assert.True(EngineHost.Click("m_Toggle[0]") && EngineHost.Click("m_Toggle[0]"));
            Assert.Equal(new[] { Achieve.m_Toggle[0] }, Checked());
            Assert.True(Achieve.m_DailyAchieveObj.activeSelf);
            Assert.True(ThaiLabels(Achieve.transform.parent.gameObject, new[] { Achieve.m_Toggle[0].gameObject, Achieve.m_Toggle[2].gameObject }
                .Concat(Achieve.m_HeroToggle.Select(Tab => Tab.gameObject)).ToArray()) >= 7);
        });
    }
}
