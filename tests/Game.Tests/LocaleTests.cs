using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Issue 13: the locale branches of the start that the first commit wrote. Issue 26: the texts the
// window prefabs carry follow the chosen language.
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
        World.GameScene();
        try
        {
            // Thai chosen, as the language window does it in the game
            GlobalLocal.SetSelectLanguage((int)ELANGUAGE_TYPE.tha);
            IGlobal.DataMgr.LoadAssetDynamicText_All();
            Assert.True(EngineHost.RunUntil(() => IGlobal.DataMgr.GetInterFaceText(2) != "Cancel", 300));

            // the field's hero (the bottom bar builds its experience label from it)
            World.Hero();
            GameObject Root = new GameObject("UI Root");
            Func<EWINDOW_ID, string[], GameObject[]> Open = (Id, Paths) =>
            {
                Transform Window = ((GameObject)IGlobal.ResMgr.LoadWindow(Id, Root)).transform;
                return Paths.Length == 0 ? new[] { Window.gameObject } : Paths.Select(Path => Window.Find(Path).gameObject).ToArray();
            };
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
                .Concat(Open(EWINDOW_ID.EVENT, new[] { "m_ViewEventBtn/Label", "m_CouponWin/m_SendBtn/Label" }))
                .Concat(Open(EWINDOW_ID.EWINDOW_9, new[] { "m_PotionNotice/Label" }))
                .Concat(Open(EWINDOW_ID.WINDOW_MONSTER_COLLECT, new[] { "m_HelpPanel/Label", "LevelUp/LevelUpButton" }))
                .Concat(Open(EWINDOW_ID.EWINDOW_18, new[] { "m_SendBtn" }))
                .Concat(Open(EWINDOW_ID.DungeonWindow, new[] { "m_ExitObj/ExitBtn" }))
                .Concat(Open(EWINDOW_ID.MessengerWindow, new[] { "m_UseBtn/Label", "m_FaceBookBack/m_FaceBookRefreshBtn/Label", "m_FaceBookBack/m_ListInfo" }))
                .ToArray();
            // the windows' code shows these (the notice alarms, the potion notice, the help panel, the Facebook page)
            foreach (GameObject Place in Places)
                for (Transform T = Place.transform; T != Root.transform; T = T.parent)
                    T.gameObject.SetActive(true);
            foreach (Transform Alarm in Notices.transform)
                Alarm.gameObject.SetActive(true);
            EngineHost.RunFrames(3);

            // every label there but the close buttons' "X" and the name "Facebook" (a button's caption is the label its CButtonControl took)
            UILabel[] Labels = Places.SelectMany(Place => Place.GetComponentsInChildren<UILabel>())
                .Distinct().Where(Label => Label.text != "X" && Label.text != "Facebook" && !Written.Contains(Label) && (Label.transform.parent.GetComponent<CButtonControl>() == null || Label.transform.parent.GetComponent<CButtonControl>().m_Label == Label))
                .ToArray();
            Assert.True(Labels.Length > 110);
            Assert.All(Labels, Label => Assert.Matches(@"\p{IsThai}", Label.text ?? ""));
            Assert.Matches(@"^\p{IsThai}+ ", Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.WINDOW_BOTTOM).m_ExpLabel.text);
            // a button the prefab gives its label and itself gets no blank stand-ins for them
            Assert.All(Places.SelectMany(Place => Place.GetComponentsInChildren<CButtonControl>()), Button => Assert.Null(Button.transform.Find("m_Label")));

            // a market filter's label hides with its filter
            Market[2].SetActive(false);
            Assert.False(Market[2].transform.parent.parent.GetComponent<CItemMarketWindow>().m_Popup_Grade_Label.gameObject.activeInHierarchy);
        }
        finally
        {
            GlobalLocal.SetSelectLanguage((int)ELANGUAGE_TYPE.eng);
        }
    }
}
