/*
 * Drives startup from the login screen. Start fills in the version and calls StartLogo, which
 * either shows the login button at once or plays logos through Co_UpdateInput before InitGame.
 * InitGame may first wait on language selection, then InitPatch either hands off to the CPatch
 * component or calls EnableLoginGUI. EnableLoginGUI preloads bundles through the shared
 * IGlobal.LoadCounter; CallbackEndLoadPreload advances that counter until its Complete callback
 * chains data and parts loading and finally shows the login button. The start button opens the
 * select-login window, whose sign-in callback, EntryServerConnect, takes the LOGIN network lock
 * and connects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CLoginWindow : CWindow
{
    public GameObject m_WindowBack;
    public TweenColor m_Logo1;
    public TweenColor m_Logo1Back;
    public TweenColor[] m_Logo2;
    public TweenColor m_Logo2Back;
    public UILabel m_LabelVersion;
    public UILabel m_LabelInformation;

    public UISprite m_Down;
    public UILabel m_DownloadBarText;
    public UISlider m_DownloadBar;

    public GameObject m_Login;

    public UIButton m_GameStartBtn;
    public UILabel m_GameStartLabel;

    public GameObject[] m_Title;

    /// <summary>
    /// Looked up once by the object name "PatchSystem". When it is null, InitPatch skips patching
    /// and loads assets directly.
    /// </summary>
    CPatch m_Patch = null;

    /// <summary>
    /// Counts preload progress steps for the information label; EnableLoginGUI sets it to 1 before
    /// loading starts.
    /// </summary>
    int LoadAssetProgressCnt = 0;
    /// <summary>
    /// Registers this window with the window manager. Every logo tween is disabled here so that
    /// nothing fades until Co_UpdateInput enables them. The login panel and download indicator are
    /// hidden, and the main camera is set to depth 0 until loading finishes.
    /// </summary>
    protected override void InitWindow()
    {
        Global.WindowMgr.LoginWindow = this;

        if (m_Logo1.enabled) m_Logo1.enabled = false;
        if (m_Logo1Back.enabled) m_Logo1Back.enabled = false;
        for (int i = 0; i < m_Logo2.Length; i++)
        {
            if (m_Logo2[i].enabled) m_Logo2[i].enabled = false;
        }
        
        if (m_Logo2Back.enabled) m_Logo2Back.enabled = false;
        if (m_Login.gameObject.activeSelf) m_Login.SetActive(false);

        if(m_Patch == null)
        {
            var obj = GameObject.Find("PatchSystem");
            if (obj != null)
                m_Patch = obj.GetComponent<CPatch>();
            else
                UnityEngine.Debug.LogError("PatchSystem null");
        }

        m_Down.gameObject.SetActive(false);

        SetMainCameraDepth(false);
    }

    protected override void Start()
    {
        // Without a patch component, the version text is built with zero server type and app
        // version and an uninspected flag.
        if(m_Patch != null)
            m_LabelVersion.text = GlobalLocal.GetBuildVer(Global.GameMgr.m_StoreType, m_Patch.m_ConnectPatchServerType, m_Patch.m_AppVersion, BuildNumber.Version, m_Patch.m_InspectionPass);
        else
            m_LabelVersion.text = GlobalLocal.GetBuildVer(Global.GameMgr.m_StoreType, 0, 0, BuildNumber.Version, false);
        StartLogo();
    }

    void StartLogo()
    {
        // Once data is already loaded, the logo backgrounds are hidden up front.
        if (IGlobal.DataMgr.m_bIsLoad)
        {
            m_Logo1Back.gameObject.SetActive(false);
            m_Logo2Back.gameObject.SetActive(false);
        }

        if (Global.GameMgr.IsBackLoginWebView)
            EnableWebNoticeGUI(false);

        Global.GameMgr.IsBackLogin = false;

        // When logos are hidden, the login button is shown directly and the method returns.
        // InitGame, and with it patching and preloading, is not reached from here.
        if (Global.GameMgr.IsHideLogo)
        {
            if (!m_Login.gameObject.activeSelf)
                SetLoginBtn(true);
            return;
        }
        // For these four locales, the CN and SCS logos are both shown and the NEW logo is moved
        // 380 units right. Other locales show CN only.
        switch ((ELOCAL)GlobalLocal.Loacle)
        {
            case ELOCAL.SPAIN:
            case ELOCAL.FRENCH:
            case ELOCAL.GERMAN:
            case ELOCAL.ITALY:
                GlobalUtill.GameObjectActive(m_Logo2[(int)EGAME_LOGO.CN].gameObject, true);
                m_Logo2[(int)EGAME_LOGO.NEW].transform.localPosition = new Vector3(380, 0, 0);
                m_Logo2[(int)EGAME_LOGO.CN].transform.localPosition = Vector3.zero;
                GlobalUtill.GameObjectActive(m_Logo2[(int)EGAME_LOGO.SCS].gameObject, true);
                break;
            default:
                GlobalUtill.GameObjectActive(m_Logo2[(int)EGAME_LOGO.CN].gameObject, true);
                break;
        }
        
        // NONE skips straight to InitGame. The two logo types start Co_UpdateInput by name, and
        // any other value does nothing further.
        switch (GlobalLocal.LogoType)
        {
            case ELOGO_TYPE.NONE:
                m_Logo1Back.gameObject.SetActive(false);
                m_Logo2Back.gameObject.SetActive(false);
                InitGame();
                break;
            case ELOGO_TYPE.CompanyOnly:
                m_Logo1Back.gameObject.SetActive(false);
                m_Logo2Back.gameObject.SetActive(true);
                StartCoroutine("Co_UpdateInput");
                break;

            case ELOGO_TYPE.GoogleLogo:
                m_Logo1Back.gameObject.SetActive(true);
                m_Logo2Back.gameObject.SetActive(true);
                StartCoroutine("Co_UpdateInput");
                break;
        }
    }

    System.Collections.IEnumerator Co_UpdateInput()
    {
        // Logos stay still for 3 s first. Each later wait uses a tween's duration so the fade
        // finishes before the next step; the group's wait uses the NEW element's duration.
        yield return new WaitForSeconds(3.0f);
        switch (GlobalLocal.LogoType)
        {
            case ELOGO_TYPE.CompanyOnly: 
                {
                    for (int i = 0; i < m_Logo2.Length; i++)
                    {
                        m_Logo2[i].enabled = true;
                    }
                    m_Logo2Back.enabled = true;
                    yield return new WaitForSeconds(m_Logo2[(int)EGAME_LOGO.NEW].duration);
                    for (int i = 0; i < m_Logo2.Length; i++)
                    {
                        m_Logo2[i].enabled = false;
                    }
                    yield return new WaitForSeconds(m_Logo2Back.duration);

                    m_Logo2Back.gameObject.SetActive(false);

                    InitGame();
                }
                break;
            // GoogleLogo fades logo 1 and its background, waits a further 1.5 s, then runs the
            // same company-logo sequence as CompanyOnly before InitGame.
            case ELOGO_TYPE.GoogleLogo:
                {
                    m_Logo1.enabled = true;
                    m_Logo1Back.enabled = true;
                    yield return new WaitForSeconds(m_Logo1.duration);
                    m_Logo1.enabled = false;
                    yield return new WaitForSeconds(m_Logo1Back.duration);

                    m_Logo1Back.gameObject.SetActive(false);

                    yield return new WaitForSeconds(1.5f);

                    for (int i = 0; i < m_Logo2.Length; i++)
                    {
                        m_Logo2[i].enabled = true;
                    }
                    m_Logo2Back.enabled = true;
                    yield return new WaitForSeconds(m_Logo2[(int)EGAME_LOGO.NEW].duration);
                    for (int i = 0; i < m_Logo2.Length; i++)
                    {
                        m_Logo2[i].enabled = false;
                    }
                    yield return new WaitForSeconds(m_Logo2Back.duration);
 
                    m_Logo2Back.gameObject.SetActive(false);
                    InitGame();
                }
                break;
        }
    }

    void InitGame()
    {
        // When a language must still be chosen, InitPatch runs only from the language window's
        // callback, and its bool argument is ignored.
        if (GlobalLocal.UseSelectLanguage && GlobalLocal.IsNotSelect)
        {
            CLanguageSelectWindow win = Global.WindowMgr.GetDynamicWindow<CLanguageSelectWindow>(EWINDOW_ID.Window_Language);

            if (win != null)
                win.SetCallBack((bool b) =>
                {
                    InitPatch();
                });
        }
        else
        {
            InitPatch();
        }
    }

    void InitPatch()
    {
        if (m_Patch == null)
        {
            EnableLoginGUI();
        }
        else
        {
            m_Patch.ConnectPatch();
        }
    }

    /// <summary>
    /// bStart selects PATCH_INFO, otherwise PATCH_INFO_BACK; the four European locales use
    /// URLFromLocal. On start, the CPatch component is destroyed and the reference cleared, so any
    /// later InitPatch would take the EnableLoginGUI path.
    /// </summary>
    public void EnableWebNoticeGUI(bool bStart = true)
    {
        CWebNoticeWindow win = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.ID_NOTICE_WINDOW);

        if (win != null)
        {
            EWEB_TYPE Type = EWEB_TYPE.PATCH_INFO;
            if(!bStart)
                Type = EWEB_TYPE.PATCH_INFO_BACK;

            switch ((ELOCAL)GlobalLocal.Loacle)
            {
                case ELOCAL.SPAIN:
                case ELOCAL.FRENCH:
                case ELOCAL.GERMAN:
                case ELOCAL.ITALY:
                    win.Init(Type, IGlobal.DataMgr.GetPatchText(200), Global.GameMgr.URLFromLocal);
                    break;
                default:
                    win.Init(Type, IGlobal.DataMgr.GetPatchText(200), Global.GameMgr.URL);
                    break;
            }
        }
        
        if (bStart)
        {
            if (m_Patch != null)
            {
                UnityEngine.GameObject.Destroy(m_Patch);
                m_Patch = null;
            }
        }
    }

    void SetLoginBtn(bool bSet)
    {
        if (bSet)
        {
            m_Login.SetActive(true);
            m_GameStartLabel.text = IGlobal.DataMgr.GetPatchText(104);
        }
        else
        {
            m_Login.SetActive(false);
        }
    }

    /// <summary>
    /// Each stage starts only from the previous stage's completion callback: bundle preload, then
    /// DataMgr.LoadAsset, then LoadAllParts, then the final setup. That setup destroys the load
    /// counter, initializes field movement, shows the login button and raises the camera depth.
    /// </summary>
    public void EnableLoginGUI()
    {
        Global.WindowMgr.WaitingWindow.SetActiveWindow(true);

        // Starts at 1 because LoadAssetProgress formats the label before incrementing;
        // PreloadAssetBundleSetDefault has already written the 0 case.
        LoadAssetProgressCnt = 1;
        
        PreloadAssetBundleSetDefault(LoadAssetProgress, ()=>
        {
            IGlobal.DataMgr.LoadAsset(() =>
            {
                Global.ObjectParts.LoadAllParts(() =>
                {
                    IGlobal.DestroyLoadCounter();
                    Global.FieldMoveMgr.Init();
                    SetLoginBtn(true);
                    SetMainCameraDepth(true);
                    Global.WindowMgr.WaitingWindow.SetActiveWindow(false);    //이제 필요없다.(병렬로딩중이니까 항상 종료처리해준다.)

                    // With no saved account type and outside the four European locales, the
                    // terms-of-service window opens when IsOpenFirstTOSWin is set.
                    if (Global.GameMgr.m_Option.AccountType == EACCOUNT_TYPE.NONE)
                    {
                        switch((ELOCAL)GlobalLocal.Loacle)
                        {
                            case ELOCAL.SPAIN:
                            case ELOCAL.FRENCH:
                            case ELOCAL.GERMAN:
                            case ELOCAL.ITALY:
                                break;
                            default:
                                if (GlobalLocal.IsOpenFirstTOSWin)
                                    Global.WindowMgr.GetDynamicWindow<CTOSWindow>(EWINDOW_ID.TOS);
                                break;
                        }
                    }
                });
            });
        });
    }

    public void LoadAssetProgress()
    {
        // Example: LoadCntMax 10 and a count of 3 format the value 30.
        m_LabelInformation.text = string.Format(IGlobal.DataMgr.GetPatchText(20000), (LoadAssetProgressCnt * 100f / IGlobal.LoadCounter.LoadCntMax));

        LoadAssetProgressCnt++;
    }

    public void CallbackEndLoadPreload(UnityEngine.Object res)
    {
        // A null result is treated as a failed load. The waiting window stops and a message box
        // quits the application on confirm, and the counter is not advanced, so Complete cannot
        // fire through this call.
        if (res == null)
        {
            Global.WindowMgr.WaitingWindow.Stop();

            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetPatchText(10006), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, (bool bResult) =>
                {
                    Global.GameMgr.AppliactionQuit();
                });
            return;
        }

        ++IGlobal.LoadCounter.CurLoadCnt;
        // Complete fires once the count reaches LoadCntMax, and then the information label is
        // hidden.
        if (IGlobal.LoadCounter.CurLoadCnt >= IGlobal.LoadCounter.LoadCntMax && IGlobal.LoadCounter.Complete != null)
        {
            IGlobal.LoadCounter.Complete();

            m_LabelInformation.gameObject.SetActive(false);
        }
    }

    public void CallbackEndLoadPreload_DynamicDataBundle(UnityEngine.Object res)
    {
        // Dynamic text data is loaded only when the bundle arrived.
        CallbackEndLoadPreload(res);

        //현재 동적데이터 번들은 모두 전역으로 쓰고 있기 때문에 로딩 시작할 때 Text 데이터 모두 로드함.
        if (res != null) IGlobal.DataMgr.LoadAssetDynamicText_All();
    }

    /// <summary>
    /// The shared counter and its callbacks are reset and registered before any load is issued,
    /// since each load reports back through CallbackEndLoadPreload. LoadCntMax of 10 matches the
    /// ten LoadSetCache calls below (one effect material, six parts, common, default and dynamic
    /// data), so adding or removing a load must change it too.
    /// </summary>
    public void PreloadAssetBundleSetDefault(Action Progress, Action EndPreload)
    {
        m_LabelInformation.gameObject.SetActive(true);
        m_LabelInformation.text = string.Format(IGlobal.DataMgr.GetPatchText(20000), 0.0f);
        IGlobal.LoadCounter.CurLoadCnt = 0;
        IGlobal.LoadCounter.LoadCntMax = 10;
        IGlobal.LoadCounter.Progress = Progress;
        IGlobal.LoadCounter.Complete = EndPreload;

        //이펙트머터리
        IGlobal.AssetBundleMgr.LoadSetCache(GlobalValue.g_CommonMaterialEffectName, null, CallbackEndLoadPreload);
        //파츠
        IGlobal.AssetBundleMgr.LoadSetCache("parts_dm.unity3d", null, CallbackEndLoadPreload);
        IGlobal.AssetBundleMgr.LoadSetCache("parts_dw.unity3d", null, CallbackEndLoadPreload);
        IGlobal.AssetBundleMgr.LoadSetCache("parts_em.unity3d", null, CallbackEndLoadPreload);
        IGlobal.AssetBundleMgr.LoadSetCache("parts_ew.unity3d", null, CallbackEndLoadPreload);
        IGlobal.AssetBundleMgr.LoadSetCache("parts_hm.unity3d", null, CallbackEndLoadPreload);
        IGlobal.AssetBundleMgr.LoadSetCache("parts_hw.unity3d", null, CallbackEndLoadPreload);
        //공통 데이터 번들
        IGlobal.AssetBundleMgr.LoadSetCache(GlobalValue.g_CommonDataBundleName, null, CallbackEndLoadPreload);
        //기본 데이터 번들
        IGlobal.AssetBundleMgr.LoadSetCache(GlobalValue.DataBundleName, null, CallbackEndLoadPreload);
        //동적 데이터 번들
        IGlobal.AssetBundleMgr.LoadSetCache(GlobalValue.DynamicDataBundleName, null, CallbackEndLoadPreload_DynamicDataBundle);
    }

    public void SetMainCameraDepth(bool b)
    {
        // Depth 3 is used once login is ready, 0 during logos and loading; nothing changes when
        // there is no main camera.
        if (UnityEngine.Camera.main != null)
        {
            if (b)  UnityEngine.Camera.main.depth = 3.0f;
            else    UnityEngine.Camera.main.depth = 0.0f;
        }
    }

    /// <summary>
    /// true opens the notice window on the download page, using the local URL for the four European
    /// locales. false closes the web view of an active notice window.
    /// </summary>
    public void SetPatch(bool bActive)
    {
        CWebNoticeWindow win = null;

        if (bActive)
        {
            win = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.ID_NOTICE_WINDOW);
            if (win != null && bActive)
            {
                switch ((ELOCAL)GlobalLocal.Loacle)
                {
                    case ELOCAL.SPAIN:
                    case ELOCAL.FRENCH:
                    case ELOCAL.GERMAN:
                    case ELOCAL.ITALY:
                        win.Init(EWEB_TYPE.PATCH_UPDATE, null, Global.GameMgr.DownViewFromLocal);
                        break;
                    default:
                        win.Init(EWEB_TYPE.PATCH_UPDATE, null, Global.GameMgr.DownView);
                        break;
                }
            }
        } else 
        {
            win = Global.WindowMgr.GetActiveWindow<CWebNoticeWindow>(EWINDOW_ID.ID_NOTICE_WINDOW);
            if (win != null)
            {
                win.CloseWebView();
            }
        }
    }

    public void SetLoginBtnLock(bool bLock)
    {
        // Locking hides the start button entirely rather than disabling it.
        m_GameStartBtn.gameObject.SetActive(!bLock);
    }

    /// <summary>
    /// Hides the start button, then sets up the select-login window with EntryServerConnect as its
    /// sign-in callback. A saved account type signs in automatically with that window's UI hidden;
    /// otherwise the sign-in buttons are shown.
    /// </summary>
    public void OnGameStartBtnClick()
    {
        if (Global.GameMgr == null)
            return;

        SetLoginBtnLock(true);

        CSelectLoginWindow win = Global.WindowMgr.GetDynamicWindow<CSelectLoginWindow>(EWINDOW_ID.ID_SELECTLOGIN_WINDOW);
        if (win != null)
        {
            win.SetSignInCallBack(EntryServerConnect);
            if (Global.GameMgr.m_Option.AccountType != EACCOUNT_TYPE.NONE)
            {
                win.StartSignOut = false;
                win.SetActiveUI(false);
                win.SignInProcess(Global.GameMgr.m_Option.AccountType);
            }
            else
            {
                win.StartSignOut = true;
                win.SetLoginBtn(true);
                win.SetActiveUI(true);
            }
        }
           
    }

    /// <summary>
    /// A failed sign-in shows the start button again. On success, a changed account type is saved.
    /// If the LOGIN lock is already held the call returns; otherwise it shows the waiting window,
    /// takes the lock and connects to the configured address, with the port cast to ushort.
    /// </summary>
    void EntryServerConnect(bool bSignIn, EACCOUNT_TYPE Type)
    {
        Global.AccountManager.AccLog("EntryServerConnect - " + bSignIn);

        if (!bSignIn)
        {
            SetLoginBtnLock(false);
            return;
        }

        if (Global.GameMgr.m_Option.AccountType != Type)
            Global.GameMgr.m_Option.SaveDataAccountType(Type, true);

        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.LOGIN))
            return;

        Global.WindowMgr.WaitingWindow.Play(true, true, false, null);

        var info = Global.GameMgr.GetIPAndPort();

        Global.NetworkMgr.NetLock(ENET_LOCK.LOGIN);
        Global.NetworkMgr.Connect((ushort)info.Port, info.Ip);
    }

    public void SetLabelInformation(uint PatchTextId)
    {
        m_LabelInformation.text = IGlobal.DataMgr.GetPatchText(PatchTextId);

        if (!m_LabelInformation.gameObject.activeSelf)
            m_LabelInformation.gameObject.SetActive(true);
    }

    public void DisableLabelInformation()
    {
        if (m_LabelInformation.gameObject.activeSelf)
            m_LabelInformation.gameObject.SetActive(false);
    }

    /// <summary>
    /// Formats the percent into patch text 111. Unlike SetLabelInformation, it does not activate
    /// the label.
    /// </summary>
    public void SetLabelInformationPercent(int percent)
    {
        m_LabelInformation.text = string.Format(IGlobal.DataMgr.GetPatchText(111), percent);
    }
}
