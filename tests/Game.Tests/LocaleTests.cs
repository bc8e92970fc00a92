using System;
using System.IO;
using UnityEngine;
using Xunit;

// Issue 13: the locale branches of the start that the first commit wrote.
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
}
