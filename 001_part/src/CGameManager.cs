/*
 * Acts as the single persistent game controller: Awake registers the first instance in
 * Global.GameMgr and destroys later copies, then loads options, advice data and localized patch
 * text, while Start initializes the window manager, receive parser and game config. Update pumps
 * the receive parser and network each frame and routes the Escape key or IsOpenBackWindow requests
 * through guide, dungeon, scene and exit-prompt handling, with m_bExit remembering a pending exit
 * prompt. The pause and quit callbacks sync application state with the server and, by pause
 * length, quit or return to login. ClearGame and BackToLogin tear down objects, windows and
 * manager state, and GetIPAndPort rotates through server addresses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CGameManager : MonoBehaviour
{
    /// <summary>
    /// Hidden in the inspector; Awake copies it into both GlobalValue.Loacle and GlobalLocal.Loacle
    /// before the singleton check.
    /// </summary>
    [HideInInspector]
    public ELOCAL m_Locale;

    /// <summary>
    /// Selects the plugin work done in Awake, Start and BackToLogin (ANDROID_TSTORE and
    /// EPAYMENT_STORE_APPLE), and the IgawMgr session ending and starting on pause and quit
    /// (ANDROID_TSTORE only).
    /// </summary>
    public EPAYMENT_STORE m_StoreType;

    /// <summary>
    /// When true, GetIPAndPort parses m_Addr instead of using m_ConServerInfo.
    /// </summary>
    public bool m_DevServer;
    /// <summary>
    /// Comma-separated "host:port" entries, e.g. "a:1,b:2" yields two candidates for GetIPAndPort;
    /// each port must parse as an int.
    /// </summary>
    public string m_Addr = "127.0.0.1:10100";
    /// <summary>
    /// Entry count seen by the most recent GetIPAndPort call; GetIPAndPortCnt returns 0 until that
    /// first call.
    /// </summary>
    int m_AddrIdCnt = 0;
    /// <summary>
    /// Index of the last picked address; -1 means nothing picked yet, so the next pick is random.
    /// Shared by both address modes.
    /// </summary>
    int m_AddrId = -1;

    public CFPS m_FpsComponent;
    /// <summary>
    /// Desired FPS display state; Update compares it with the component's enabled flag each frame
    /// and shows or hides to match.
    /// </summary>
    public bool m_FPS = false;
    public CMiniDump m_MiniDump;
    public bool m_DebugWindow = false;
    public bool m_DebugNGUI = false;
    public bool m_FileLog = false;

    public SGameOption m_Option = new SGameOption();
    
    /// <summary>
    /// True while an exit prompt or back action is pending; a further back press while loaded, or
    /// any back press while not loaded, only pops the display stack instead of stacking another
    /// prompt.
    /// </summary>
    bool m_bExit = false;
    /// <summary>
    /// Write-only lock: when set, Escape is ignored once data is loaded. SkipGuide clears it.
    /// </summary>
    bool m_bLockESC = false;
    public bool LockESC { set { m_bLockESC = value; } }
    /// <summary>
    /// While set, Escape closes an open event-achievement window or skips the guide, and nothing
    /// else.
    /// </summary>
    public bool GuideLockESC { get; set; }

    /// <summary>
    /// Set by BackToLogin together with the two flags below.
    /// </summary>
    bool m_bIsBackLogin = false;
    public bool IsBackLogin { get { return m_bIsBackLogin; } set { m_bIsBackLogin = value; } }

    bool m_bIsBackLoginWebView = false;
    public bool IsBackLoginWebView { get { return m_bIsBackLoginWebView; } }

    bool m_bIsHideLogo = false;
    public bool IsHideLogo { get { return m_bIsHideLogo; } }

    string m_URL = string.Empty;
    string m_DownView = string.Empty;
    /// <summary>
    /// Start of the current pause; OnApplicationPause measures the resume gap against it.
    /// </summary>
    DateTime m_PauseTime;
    /// <summary>
    /// Guards the gift-list request in EndLoadLevel_ReqNetNetwork so it is sent once; ClearGame
    /// resets it.
    /// </summary>
    bool m_ReqNetNetwork = false;

    [HideInInspector]
    public SGameOption m_BackupOption;
    public CAdviceData m_AdviceData = new CAdviceData();
    public CGuideData m_GuideData;
	public CGameConfig m_GameConfig = new CGameConfig();
    public string m_Token = string.Empty;
    public ulong m_UserIdx = 0;
    /// <summary>
    /// Supplied by SetIPAndPort and read by GetIPAndPort when m_DevServer is false.
    /// </summary>
    public List<SConnectServerInfo> m_ConServerInfo;

    public bool m_RunInBackground = false;

    /// <summary>
    /// Set when GetUserId creates a new id; the next LoadCharacterData consumes it by resetting
    /// that character's guide data.
    /// </summary>
    bool m_bClearGuideData = false;

    public string DownView 
    {
        get
        {
            return m_DownView;
        }

        set
        {
            m_DownView = value;
        }
    }

    /// <summary>
    /// Builds the story page path from DownView by selected language; Korean falls through to the
    /// English path like the default, e.g. Thai gives DownView + "/th/story.html".
    /// </summary>
    public string DownViewFromLocal
    {
        get
        {
            switch( GlobalLocal.SelectLanguage )
            {
                case ELANGUAGE_TYPE.chn: return DownView + "/cn/story.html";
                case ELANGUAGE_TYPE.eng: return DownView + "/en/story.html";
                case ELANGUAGE_TYPE.idn: return DownView + "/id/story.html";
                case ELANGUAGE_TYPE.kor: return DownView + "/en/story.html";
                case ELANGUAGE_TYPE.tha: return DownView + "/th/story.html";
                case ELANGUAGE_TYPE.vnm: return DownView + "/vn/story.html";
                default: return DownView + "/en/story.html";
            }
        }
    }

    public string URL 
    {
        get
        {
            return m_URL;
        }

        set
        {
            m_URL = value;
        }
    }

    /// <summary>
    /// Same language-to-folder mapping as DownViewFromLocal, appending notice.html to URL instead.
    /// </summary>
    public string URLFromLocal
    {
        get
        {
            switch( GlobalLocal.SelectLanguage )
            {
                case ELANGUAGE_TYPE.chn: return URL + "/cn/notice.html";
                case ELANGUAGE_TYPE.eng: return URL + "/en/notice.html";
                case ELANGUAGE_TYPE.idn: return URL + "/id/notice.html";
                case ELANGUAGE_TYPE.kor: return URL + "/en/notice.html";
                case ELANGUAGE_TYPE.tha: return URL + "/th/notice.html";
                case ELANGUAGE_TYPE.vnm: return URL + "/vn/notice.html";
                default: return URL + "/en/notice.html";
            }
        }
    }
    
    /// <summary>
    /// Makes the same assignment of m_Option to m_BackupOption that Awake performs after loading
    /// options.
    /// </summary>
    public void SaveBackupGameOption()
    {
        m_BackupOption = m_Option;
    }

    void Awake()
    {
        // The locale and store globals are written before the singleton check, so a duplicate
        // instance still overwrites them before destroying itself.
        GlobalValue.Loacle = m_Locale;
        GlobalLocal.Loacle = m_Locale;
        GlobalLocal.StoreType = m_StoreType;
        
        // First instance wins; any later one destroys its own game object and returns before any
        // initialization below runs.
        if( Global.GameMgr == null )
        {
            Global.GameMgr = this;
        }
        else
        {
            Destroy( this.gameObject );
            return;
        }

        // Plugin setup runs only for the two listed stores and only when GlobalLocal.InitPlugins
        // allows it; InitStart follows in Start.
        switch(Global.GameMgr.m_StoreType)
        {
            case EPAYMENT_STORE.ANDROID_TSTORE:
            case EPAYMENT_STORE.EPAYMENT_STORE_APPLE:
            {
                if( GlobalLocal.InitPlugins )
                {
                    Global.IgawMgr.Init();
                }
            }
            break;
        }

        // Seeds the pause timestamp so a resume before any recorded pause still has a reference
        // time.
        m_PauseTime = DateTime.Now;

        GlobalValue.InitCommonLayerMaskField();

        // Falls back to components on the same object when the inspector references are empty.
        if( m_FpsComponent == null )
        {
            m_FpsComponent = this.GetComponent<CFPS>();
        }

        if( m_MiniDump == null )
        {
            m_MiniDump = this.GetComponent<CMiniDump>();
        }

        // Options get camera defaults, then saved values, then a shader check; the resolution is
        // computed only after loading so saved settings apply.
        m_Option.CameraDefault();
        m_Option.LoadData();
        m_Option.CheckShaderSupport();

        m_BackupOption = m_Option;

        m_AdviceData.LoadData();

        m_Option.CalcResolution();
        
        // Creates the GCM object as a child so it shares this object's lifetime; skipped if
        // Global.GCM already exists.
        if( Global.GCM == null )
        {
            GameObject GCMObject = new GameObject("GCM");
            GCMObject.AddComponent<CGCM>();
            GCMObject.transform.parent = transform;
        }

        m_UserIdx = 0;

        // Start and SetTimeOut also rely on this to keep the screen from sleeping.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        AndroidKeyboardManager.Install();

        // Diagonal in inches from pixel size and dpi, e.g. 1080x1920 at 440 dpi:
        // sqrt(1166400+3686400)≈2203 px, /440≈5.0 in, under 7, so the keyboard goes full screen
        // with resize mode. A dpi of 0 gives infinity, so the branch is skipped.
        float diagonalInches = Mathf.Sqrt( ( Screen.width * Screen.width ) + ( Screen.height * Screen.height ) ) / Screen.dpi;
        if( diagonalInches < 7f )
        {
            AndroidKeyboard.AdditionalOptions.fullScreen = true;
            AndroidKeyboard.AdditionalOptions.softInputMode = AndroidKeyboard.InputAdjustType.ADJUSTRESIZE;
        }

        // Language comes from the just-loaded options and must be set before the patch text list
        // for that language is loaded.
        GlobalLocal.SetSelectLanguage( m_Option.Language );
        IGlobal.DataMgr.LoadPatchTextList( GlobalLocal.SelectLanguage );
    }

    void Start()
    {
		// ResolutionIdx of -1 means no resolution was chosen, so it is calculated again.
		if( m_Option.ResolutionIdx == -1 )
		{
            Debug.Log( "Start Resolution" );
			m_Option.CalcResolution();
		}
		
        m_Option.CheckSystem();
        Global.WindowMgr.Init();
        Global.RecvParser.Init();
        
        // Keeps this manager alive across scene loads; duplicates created by later scenes are
        // removed in Awake.
        DontDestroyOnLoad( this );
        if( m_DebugNGUI )
        {
            Debug.LogWarning( "--------------------------------------------------------------------" );
            Debug.LogWarning( "[CHECK..............Enable -> NGUI Debug Mode ................CHECK]" );
            Debug.LogWarning( "--------------------------------------------------------------------" );
            gameObject.AddComponent<NGUIDebug>();
        }

        if( m_DebugWindow )
        {
            Debug.LogWarning( "--------------------------------------------------------------------" );
            Debug.LogWarning( "[CHECK..............Enable -> Debug Window    ................CHECK]" );
            Debug.LogWarning( "--------------------------------------------------------------------" );
            Global.WindowMgr.GetDynamicWindow<CDebugWindow>( EWINDOW_ID.ID_DEBUG_WINDOW );
        }

        // Second half of the plugin setup begun in Awake, under the same store and InitPlugins
        // conditions.
        switch (m_StoreType)
        {
            case EPAYMENT_STORE.ANDROID_TSTORE:
            case EPAYMENT_STORE.EPAYMENT_STORE_APPLE:
            {
                if( GlobalLocal.InitPlugins )
                {
                    Global.IgawMgr.InitStart();
                }
            }
            break;
        }

		// Config must be initialized before its data is loaded; OnApplicationQuit saves it.
		m_GameConfig.Init();
		m_GameConfig.LoadData();
    }
    
    void OnApplicationQuit()
    {
        // The quit flag is set before disconnecting and clearing the friend manager.
        GlobalValue.IsApplicationQuit = true;
        Global.NetworkMgr.Disconnect();
        Global.FriendMgr.EndWriteBlockList();
        Global.FriendMgr.Clear();

        // Only ANDROID_TSTORE ends an IgawMgr session on quit.
        switch (Global.GameMgr.m_StoreType)
        {
        case EPAYMENT_STORE.ANDROID_TSTORE: { Global.IgawMgr.EndSession(); } break;
        default: break;
        }
        
		// Game config is saved last, after network and friend teardown.
		if( m_GameConfig != null )
        {
			m_GameConfig.Save();
		}
    }

    /// <summary>
    /// On pause, records the time and reports state 1; on resume, reports state 0 and chooses an
    /// action by pause length.
    /// </summary>
    void OnApplicationPause( bool pauseStatus )
    {
        // ANDROID_TSTORE ends its IgawMgr session on pause and starts a new one on resume.
        switch( Global.GameMgr.m_StoreType )
        {
            case EPAYMENT_STORE.ANDROID_TSTORE:
            {
                if( pauseStatus )
                {
                    Global.IgawMgr.EndSession();
                }
                else
                {
                    Global.IgawMgr.StartSession();
                }
            }
            break;
        }

        Global.IronSourceMgr.OnApplicationPause( pauseStatus );

        if( pauseStatus )
        {
            m_PauseTime = DateTime.Now;
            Global.NetworkMgr.SynApplicationState(1);
        }
        else
        {
            Global.NetworkMgr.SynApplicationState(0);
            DateTime Now = DateTime.Now;
            // E.g. a 7-minute pause is 420000 ms: not over 600000, but over 300000, so a game or
            // select scene goes back to login; under 5 minutes only a lost connection does that.
            if ( ( Now - m_PauseTime ).TotalMilliseconds > 600000 )                                     //10분
            {
                AppliactionQuit();
            }
            else if( ( Now - m_PauseTime ).TotalMilliseconds > 300000 )                                //5분
            {
				if( Global.SceneMgr.IsGameScene() || Global.SceneMgr.IsSelectScene() )
				{
					Global.ChannelMgr.BackToLogin();
				}
            }
            else
            {
                if( !Global.NetworkMgr.IsConnected )
                {
					if( Global.SceneMgr.IsGameScene() || Global.SceneMgr.IsSelectScene() )
					{
						Global.ChannelMgr.BackToLogin();
					}
                }
            }
        }
    }

    /// <summary>
    /// Lets UI code request the same back handling as the Escape key; Update clears it as soon as
    /// it handles the request.
    /// </summary>
    public bool IsOpenBackWindow { get; set; }
    void Update()
    {
        // Frame delta from the sync timer drives the network update after the receive parser has
        // run.
        uint eplaseTime = CSyncTimer.g_Instance.DeltaTime;

        Global.RecvParser.Update();
        Global.NetworkMgr.Update( eplaseTime );

        // Compares the desired FPS flag with the component's enabled state, so toggling m_FPS at
        // runtime takes effect on the next frame.
        if( m_FpsComponent != null )
        {
            if( m_FPS && !m_FpsComponent.enabled )
            {
                m_FpsComponent.ShowFps();
            }

            if( !m_FPS && m_FpsComponent.enabled )
            {
                m_FpsComponent.HideFps();
            }
        }

        // Each asset bundle error is shown once as a popup and then cleared so it is not reposted
        // next frame.
        if( !string.IsNullOrEmpty( IGlobal.AssetBundleMgr.GetErrorText() ) )
        {
            string ErrorText = IGlobal.AssetBundleMgr.GetErrorText();
            Global.NoticeMgr.AddPopUpNotice( ErrorText );
            IGlobal.AssetBundleMgr.ClearErrorText();
        }

        // The X and C keys open purchasing guidance 1 and 2 respectively.
        if( Input.GetKeyDown( KeyCode.X ) )
        {
            CheckOpenPurchasingGuidance(1);
        }

        if( Input.GetKeyDown( KeyCode.C ) )
        {
            CheckOpenPurchasingGuidance(2);
        }
        
        // PC에서 뒤로가기 버튼 처리
        if( Input.GetKeyDown( KeyCode.Escape ) || IsOpenBackWindow == true )
        {
            // Cleared first so a UI back request is handled only once.
            IsOpenBackWindow = false;

            // After data has loaded, interface texts and in-game scene handling apply; before
            // that, the patch-text exit prompt below is used.
            if( IGlobal.DataMgr.m_bIsLoad == true )
            {
                // Guide lock takes priority: an open event-achievement window is closed via the
                // display stack, otherwise the guide is skipped.
                if( GuideLockESC == true )
                {
                    CEventAchieveWindow EventWindow = Global.WindowMgr.GetActiveWindow<CEventAchieveWindow>( EWINDOW_ID.ID_EVENTACHIEVE_WINDOW );
                    if( EventWindow != null )
                    {
                        Global.WindowMgr.PopDisplayStack( true, EWINDOW_ID.ID_NONE );
                    }
                    else
                    {
                        CGuideWindow Guide = Global.WindowMgr.GetDynamicWindow<CGuideWindow>( EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM );
                        if( Guide != null )
                        {
                            Guide.OnSkipGuide();
                        }
                    }
                    return;
                }

                if( m_bLockESC == true )
                {
                    return;
                }

                // A second back press while a prompt is pending just pops the display stack.
                if( m_bExit == true )
                {
                    Global.WindowMgr.PopDisplayStack( true, EWINDOW_ID.ID_NONE );
                    return;
                }

                // Set before branching; each branch that completes without leaving a prompt open
                // clears it again.
                m_bExit = true;
                if( Global.SceneMgr.IsGameScene() == true )
                {
					// Inside a dungeon the flag is cleared right away; the escape confirmation
					// opens only if no exit-dungeon window is shown and PopDisplayStack returns
					// true.
					if( Global.InDungeonMgr.IsInDun == true )
					{
						m_bExit = false;
						if(Global.WindowMgr.IsActiveWindow(EWINDOW_ID.ID_EXITDUNGEON_WINDOW) == false)
						{
							if ( Global.WindowMgr.PopDisplayStack( true, EWINDOW_ID.ID_NONE ) == true )
							{
								string Text = string.Empty;
								// Arena and normal dungeons use different confirmation texts.
								if ( Global.InDungeonMgr.Arena.IsArena == true )
									Text = IGlobal.DataMgr.GetInterFaceText( 743 );
								else
									Text = IGlobal.DataMgr.GetInterFaceText( 744 );

								CMsgBox ExitDungeon = Global.WindowMgr.CreateMsgBox( Text, EMSG_BOX_STYLE.EMSG_BOX_STYLE_YESNO, Global.WindowMgr.GetMsgBoxDefWindow(), delegate( bool bResult )
								{
									if( bResult == true )
									{
										Global.InDungeonMgr.EscapeGame();
									}
									else
									{
										// On No, the guide window is reactivated only when guide
										// data still exists, i.e. the guide is not complete.
										if(Global.GameMgr.m_GuideData != null)
											Global.WindowMgr.ActiveWindow(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM,false);
									}
								} );
							}
						}
					}
					else
					{
						if( !Global.WindowMgr.IsActiveWindow( EWINDOW_ID.ID_EXITDUNGEON_WINDOW ) )
						{ //버티컬 뷰어모드일 때는 뒤로가기 버튼 누르면 그냥 원래로 돌린다.
							if (Global.WindowMgr.ScreenModeIdex != 0)
							{
								Global.WindowMgr.SetScreenShotMode(0);
								Global.WindowMgr.ShowBaseWindow();
								if (Global.CurrentCamera != null)
								{
									Global.CurrentCamera.SetZoomOption();
								}
							}
							else
							{//Quick SKill모드 였으면 착용스킬/조정 UI모드로 돌린다.
								// Quick battle mode is switched off before any window popping is
								// considered.
								if (CSystemMenuWindow.s_bQuickBattleMode == true)
								{
									CSystemMenuWindow.SetOnOffQuickBattleUIMode();
								}
								else
								{
									// When PopDisplayStack returns true, the system menu is
									// toggled: opened if absent, destroyed if active.
									if ( Global.WindowMgr.PopDisplayStack( true, EWINDOW_ID.ID_NONE ) == true )
									{
										if( Global.WindowMgr.GetActiveWindow<CSystemMenuWindow>( EWINDOW_ID.ID_SYSTEMMENU_WINDOW ) == null )
										{
											Global.WindowMgr.GetDynamicWindow<CSystemMenuWindow>( EWINDOW_ID.ID_SYSTEMMENU_WINDOW );
										}
										else
										{
											Global.WindowMgr.DestroyDynamicWindow( EWINDOW_ID.ID_SYSTEMMENU_WINDOW );
										}
									}
								}
							}
							m_bExit = false;
						}
					}
                }
                else if( Global.SceneMgr.IsSelectScene() == true )
                {
                    // The select scene delegates back handling to its select window, if one is
                    // active.
                    m_bExit = false;
                    CSelectWindow Select = Global.WindowMgr.GetActiveWindow<CSelectWindow>( EWINDOW_ID.ID_SELECT_WINDOW );
                    if( Select != null )
                    {
                        Select.OnBackBtnClick();
                    }
                }
                else
                {
                    // Outside game and select scenes, an active server-select window goes back to
                    // login, else an active login-select window gets the back press; only when
                    // neither exists does the quit prompt open.
                    CServerSelectWindow pWindow = Global.WindowMgr.GetActiveWindow<CServerSelectWindow>(EWINDOW_ID.ID_SERVERSELECT_WINDOW);
                    CSelectLoginWindow pLoginWindow = Global.WindowMgr.GetActiveWindow<CSelectLoginWindow>(EWINDOW_ID.ID_SELECTLOGIN_WINDOW);
                    if( pWindow != null )
                    {
                        m_bExit = false;
                        pWindow.OnBtnBackToLogin();
                    }
                    else if( pLoginWindow != null )
                    {
                        m_bExit = false;
                        pLoginWindow.AndroidBackBtn();
                    }
                    else
                    {
                        // m_bExit stays true until the user answers; the callback restores the
                        // waiting window depth and quits on Yes.
                        CMsgBox ExitBox = Global.WindowMgr.CreateMsgBox( IGlobal.DataMgr.GetInterFaceText( 103 ), EMSG_BOX_STYLE.EMSG_BOX_STYLE_YESNO, Global.WindowMgr.GetMsgBoxDefWindow(), delegate(bool bResult)
                        {
                            if( Global.WindowMgr.WaitingWindow != null )
                            {
                                Global.WindowMgr.WaitingWindow.SetDeflutDepth();
                            }

                            if( bResult )
                            {
                                AppliactionQuit();
                            }

                            m_bExit = false;
                        });

                        // Places the waiting window one depth below the new box; the callback
                        // restores its default depth.
                        if( Global.WindowMgr.WaitingWindow != null )
                        {
                            Global.WindowMgr.WaitingWindow.SetDepth( ExitBox.GetDepth() - 1 );
                        }
                    }
                }
            }
            else
            {
                // Before data has loaded, a pending prompt is closed by popping the display stack.
                if (m_bExit == true)
                {
                    Global.WindowMgr.PopDisplayStack(true, EWINDOW_ID.ID_NONE);
                    return;
                }

                // bWeb records whether an active notice window showed a non-notice web page, so
                // that page can be restored if the user cancels.
                bool bWeb = false;
                CWebNoticeWindow Notice = Global.WindowMgr.GetActiveWindow<CWebNoticeWindow>(EWINDOW_ID.ID_NOTICE_WINDOW);
                if (Notice != null && Notice.IsActive() == true)
                {
                    if (Notice.WebType != EWEB_TYPE.NOTICE)
                    {
                        bWeb = true;
                    }

                    // The web view is closed and the window hidden so the quit prompt is not
                    // covered.
                    Notice.CloseWebView(false);
                    Notice.SetActiveWindow(false);
                }

                m_bExit = true;
                // Uses patch text because the patch text list is loaded in Awake, independent of
                // the m_bIsLoad data.
                CMsgBox pMsgBox = Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetPatchText(103), EMSG_BOX_STYLE.EMSG_BOX_STYLE_YESNO, Global.WindowMgr.GetMsgBoxDefWindow(), delegate(bool bResult)
                {
                    if (Global.WindowMgr.WaitingWindow != null)
                    {
                        Global.WindowMgr.WaitingWindow.SetDeflutDepth();
                    }

                    m_bExit = false;
                    if (bResult)
                    {
                        AppliactionQuit();
                    }
                    else
                    {
                        // On No, a non-notice web page is shown again in a freshly fetched notice
                        // window.
                        if (bWeb == true)
                        {
                            Notice = Global.WindowMgr.GetActiveWindow<CWebNoticeWindow>(EWINDOW_ID.ID_NOTICE_WINDOW);
                            if (Notice != null)
                            {
                                Notice.ShowWebView();
                                Notice.SetActiveWindow(true);
                            }
                        }
                    }
                });

                if (Global.WindowMgr.WaitingWindow != null)
                {
                    Global.WindowMgr.WaitingWindow.SetDepth(pMsgBox.GetDepth() - 1);
                }

                // Yes and No buttons are relabeled with patch texts 138 and 139 when they carry a
                // CButtonControl.
                CButtonControl ExitButton = pMsgBox.m_YesButton.GetComponent<CButtonControl>();
                if (ExitButton != null)
                {
                    ExitButton.SetText(IGlobal.DataMgr.GetPatchText(138));
                }

                ExitButton = pMsgBox.m_NoButton.GetComponent<CButtonControl>();
                if (ExitButton != null)
                {
                    ExitButton.SetText(IGlobal.DataMgr.GetPatchText(139));
                }
            }
        }
    }

    public void AppliactionQuit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Stops BGM except for the field transitions named below, always stops SFX, clears the hero's
    /// level state and opens the loading window.
    /// </summary>
    public void StartLoadLevel()
    {
        bool bBGMClear = true;

        //한마을과 던전으로 넘어갈 때 BGM을 바꾸지 않는다.
        if( Global.SceneMgr.CurrentFieldID == 1 )
        {
            bBGMClear = false;
        }

        //던전에서 한마을로 넘어갈 때 BGM을 바꾸지 않는다.
        if( Global.SceneMgr.CurrentFieldID == 2 && Global.SceneMgr.LoadingFieldID == 1 )
        {
            bBGMClear = false;
        }

        if( bBGMClear == true )
        {
            IGlobal.SoundAction.StopBGM();
        }

        IGlobal.SoundAction.StopSFX();

        if( Global.HERO != null )
        {
            Global.HERO.LoadLevelClear();
        }

        Global.WindowMgr.OpenLoadingWindow( true );
    }

    /// <summary>
    /// Enters the dungeon map with its server token and field id, or uses 0 and 0 outside a
    /// dungeon.
    /// </summary>
    public void EndLoadLevel_ReqNetNetwork()
    {
        if( Global.InDungeonMgr.IsInDun == true )
        {
            Global.NetworkMgr.ReqEnterMap(Global.InDungeonMgr.m_InDunServerToken, Global.InDungeonMgr.InDunFieldId);
        }
        else
        {
            Global.NetworkMgr.ReqEnterMap( 0, 0 );
        }

        // Gift list is requested on the first call only until ClearGame resets the flag.
        if( m_ReqNetNetwork == false )
        {
            m_ReqNetNetwork = true;
            Global.NetworkMgr.ReqGiftList();
        }
    }
    
    /// <summary>
    /// Returns the id stored in config.txt, creating and saving a new GUID when the read returns
    /// null.
    /// </summary>
    public string GetUserId()
    {
        Util.CConfigFile ConfigFile = new Util.CConfigFile("config.txt");

        string strId = ConfigFile.ReadStringFromFile();

        if( strId == null )
        {
            strId = Guid.NewGuid().ToString();
            ConfigFile.WriteStringToFile( strId );
            // A new id also resets advice data and stored GCM, account-type and registration
            // options, and marks guide data for clearing on the next character load.
            m_bClearGuideData = true;

			AdviceReset();
			// Only the last of these three saves passes true as its second argument.
			m_Option.SaveDataUseGCM(true, false);
            m_Option.SaveDataAccountType( EACCOUNT_TYPE.NONE, false );
			m_Option.SaveDataUseGCMRegID(null, true);
        }

        return strId;
    }

    /// <summary>
    /// Deleting the file makes the next GetUserId create a new id and reset the stored data with
    /// it.
    /// </summary>
    public void ClearUserId()
    {
        Util.CConfigFile ConfigFile = new Util.CConfigFile("config.txt");
        ConfigFile.DeleteFile();
    }

    public void SetIPAndPort( List<SConnectServerInfo> ConnList)
    {
        m_ConServerInfo = ConnList;
    }

    /// <summary>
    /// Picks the next server address round robin; the first pick is random among all entries.
    /// </summary>
    public SConnectServerInfo GetIPAndPort()
    {
        // Worked example with m_Addr "a:1,b:2,c:3": the first pick is random, say index 1 (b:2);
        // later calls give (1+1)%3=2 (c:3), then 0 (a:1), and so on.
        if( m_DevServer == true )
        {
            // The address string is split again on every call, so m_Addr changes take effect on
            // the next pick.
            string[] Token = m_Addr.Split(',');
            m_AddrIdCnt = Token.Length;
            if( m_AddrId < 0 )
            {
                m_AddrId = UnityEngine.Random.Range( 0, m_AddrIdCnt );
            }
            else
            {
                m_AddrId = ( ++m_AddrId ) % m_AddrIdCnt;
            }
            string[] Token2 = Token[m_AddrId].Split(':');
            SConnectServerInfo Info;
            Info.Ip = Token2[0];
            Info.Port = int.Parse( Token2[1] );
            return Info;
        }
        else
        {
            // Count is refreshed from the list each call; m_AddrId carries over between calls and
            // between modes.
            m_AddrIdCnt = m_ConServerInfo.Count;
            if(m_AddrId < 0)
                m_AddrId = UnityEngine.Random.Range(0, m_AddrIdCnt);
            else
                m_AddrId = (++m_AddrId) % m_AddrIdCnt;

            return m_ConServerInfo[m_AddrId];
        }
    }

    /// <summary>
    /// Count recorded by the most recent GetIPAndPort call.
    /// </summary>
    public int GetIPAndPortCnt()
    {
        return m_AddrIdCnt;
    }

    [ContextMenu("AdviceReset")]
    public void AdviceReset()
    {
        // Recreates and loads advice data if it is missing before resetting it.
        if( null == m_AdviceData )
        {
            m_AdviceData = new CAdviceData();
            m_AdviceData.LoadData();
    }

        m_AdviceData.ReSet();
    }

    /// <summary>
    /// Stores the character index, records it as the last connected character, then loads its guide
    /// data, block list and character options.
    /// </summary>
    public void LoadCharacterData( ulong CharacterIdx )
    {
        GlobalValue.CharacterIdx = CharacterIdx;

        CServerSelectWindow.WriteLastConnectChaIdx( CharacterIdx );
        
        // Guide data is keyed by character index, e.g. index 42 uses "GD_42".
        m_GuideData = new CGuideData( "GD_" + GlobalValue.CharacterIdx.ToString() );
        m_GuideData.LoadData();

        // A flag left by GetUserId for a new id resets this character's guide once, then is
        // cleared.
        if( m_bClearGuideData == true )
        {
            m_bClearGuideData = false;
            m_GuideData.Reset();
        }
        
        // Completed guides drop m_GuideData to null, so elsewhere null means no guide is running.
        CheckGuideComplete();

        // Friend data is cleared before the new character's block list is loaded.
        Global.FriendMgr.Clear();
        Global.FriendMgr.LoadBlockList(CharacterIdx);
        if (Global.GameMgr.m_GameConfig != null)
        {
            Global.GameMgr.m_GameConfig.m_CharacterOption.Init(CharacterIdx);
            Global.GameMgr.m_GameConfig.m_CharacterOption.LoadData();
        }
    }

    public void LoadServerData( ulong ServerIdx )
    {
        GlobalValue.ServerIdx = ServerIdx;
    }

    [ContextMenu("LanguageReset")]
    public void LanguageReset()
    {
        // -1 is written to the Language preference key.
        PlayerPrefs.SetInt("Language", -1);
    }

    [ContextMenu("AccountIDReset")]
    public void AccountIDReset()
    {
        // Writes -1 to the account type key and an empty social link.
        PlayerPrefs.SetInt("AccountType", -1);
        PlayerPrefs.SetString("SocialLink", string.Empty);
    }

    [ContextMenu("GuideReset")]
    public void GuideReset()
    {
        // Without loaded guide data a character index is required to build the key; index 0 logs a
        // warning and does nothing.
        if( null == m_GuideData )
        {
            if( GlobalValue.CharacterIdx == 0 )
            {
                Debug.LogWarning( "Check System" );
                return;
            }
            m_GuideData = new CGuideData( "GD_" + GlobalValue.CharacterIdx.ToString() );
        }
        m_GuideData.Reset();
        // An active guide window is reset too so it matches the cleared data.
        if( Global.WindowMgr != null )
        {
            CGuideWindow window = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM);
            if( window != null )
            {
                window.Reset();
            }
        }
    }
    
    /// <summary>
    /// Releases guide data once the guide is complete.
    /// </summary>
    public void CheckGuideComplete()
    {
        if( null!= m_GuideData && m_GuideData.GuideComplete == true )
        {
            m_GuideData = null;
        }
    }

    /// <summary>
    /// Clears both Escape locks so back handling resumes, then stores the last guide definition's
    /// id as completed and drops guide data.
    /// </summary>
    public void SkipGuide()
    {
        if( m_bLockESC == true )
        {
            m_bLockESC = false;
        }

        if( GuideLockESC == true )
        {
            GuideLockESC = false;
        }
        
        SGuideDef? GuideDef = IGlobal.DataMgr.GetGuideDef( (ushort)IGlobal.DataMgr.GetGuideMax() );
        m_GuideData.SaveCompleteGuide( GuideDef.Value.Id );
        m_GuideData = null;
    }

    /// <summary>
    /// Stops auto hunting and movement before deleting the hero object, then removes select and
    /// view models including the pet.
    /// </summary>
    public void ClearHeroModel( string Log )
    {
        if( string.IsNullOrEmpty( Log ) == false )
        {
            Debug.Log( "ClearHeroModel Call - " + Log.ToString() );
        }

        if( Global.HERO != null )
        {
            if( true == Global.HERO.ObjectState.IsAutoHunting )
            {
                if( null != Global.HERO.AutoManager )
                {
                    Global.HERO.AutoManager.StopAutoHunting();
                }
            }
            Global.HERO.MoveStop();
            // delete Model
            Global.ObjectMgr.DeleteObject( Global.HERO.GetObjectType(), Global.HERO.GetId() );
        }

        Global.SelectMgr.DeleteModel();
        if( Global.ViewCharacter != null )
        {
            Global.ViewCharacter.DeleteModel();
            Global.ViewCharacter.DeletePetModel();
        }
    }

    /// <summary>
    /// Tears down the hero, objects, party and windows, then reinitializes the per-session
    /// managers; used by ExitSelect and BackToLogin.
    /// </summary>
    public void ClearGame( string Log )
    {
		ClearHeroModel( Log );	

        // Models are deleted before objects and character monsters are removed.
        Global.ObjectMgr.DeleteModelAll(false);
		Global.ObjectMgr.RemoveAllObjects();
        Global.ObjectMgr.RemoveCharacterMonsterAll();

		Global.PartyMgr.ClearParty();
		CMapWindow map = Global.WindowMgr.GetActiveWindow<CMapWindow>( EWINDOW_ID.ID_MAP_WINDOW );
		if( map != null )
		{
			map.Close( true );
		}
        
        CSystemMsgWindow SystemMsg = Global.WindowMgr.GetActiveWindow<CSystemMsgWindow>( EWINDOW_ID.ID_SYSTEMMSG_WINDOW );
        if( SystemMsg != null )
        {
            SystemMsg.Clear();
        }

        // 가이드 초기화
        CGuideWindow Guide = Global.WindowMgr.GetActiveWindow<CGuideWindow>( EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM );
        // The guide window is destroyed rather than hidden so it is rebuilt on the next load.
        if( Guide != null )
        {
            Global.WindowMgr.DestroyDynamicWindow( EWINDOW_ID.EWINDOW_ID_GUIDE_SYSTEM );
        }

        // Windows are hidden, the NPC window closed separately, then the base window destroyed.
        Global.WindowMgr.HideWindowAll( null );
        // the NPC talk window's id is above HideWindowAll's scan (below EWINDOW_100)
        CNpcWindow Npc = Global.WindowMgr.GetActiveWindow<CNpcWindow>( EWINDOW_ID.WINDOW_NPC );
        if( Npc != null )
            Npc.Close();
        Global.WindowMgr.DestroyBaseWindow();
        
        Global.ChatMgr.DeleteBookmarkUserList();

        // 데이터 초기화
        Global.QuestMgr.Init();
        Global.ChannelMgr.Init();
        Global.ChatMgr.Init();
        Global.TerritoryMgr.Init();
        Global.ItemMgr.Init();
        Global.BootyMgr.Init();
        Global.VipMgr.Init();
        Global.InDungeonMgr.Reset();
        Global.CashShopMgr.Init();
        Global.FriendMgr.Clear();
        Global.NoticePopupMgr.Init();
        Global.FacebookMgr.InitFaceBook();

        // Allows EndLoadLevel_ReqNetNetwork to request the gift list again in the next session.
        m_ReqNetNetwork = false;
    }

    public void ExitSelect()
    {
        ClearGame("ExitSelect");
        // Reloads scene 2 after clearing the game.
        Global.SceneMgr.LoadLevel_Scene( 2, false );
    }

    /// <summary>
    /// Sets the back-to-login flags, disconnects before clearing the game, resets plugin and sound
    /// state, then loads the login scene.
    /// </summary>
    public void BackToLogin( bool IsBackLoginWebView = true )
    {
        m_bIsBackLoginWebView = IsBackLoginWebView;
        m_bIsHideLogo = true;

        m_bIsBackLogin = true;
        Global.SelectMgr.IsExitSelect = true;

        Global.NetworkMgr.Disconnect();
        ClearGame("ExitSelect: " + IsBackLoginWebView);

        switch( Global.GameMgr.m_StoreType )
        {
            case EPAYMENT_STORE.ANDROID_TSTORE:
            case EPAYMENT_STORE.EPAYMENT_STORE_APPLE:
            {
                Global.IgawMgr.FirstLoginInGame = true;
            }
            break;
        }

        // BGM is cleared only when leaving from a scene other than select.
        if( Global.SceneMgr.IsSelectScene() == false )
        {
            IGlobal.SoundAction.ClearBGM();
        }
        
        // Lets the purchasing guidance show again after the next login.
        Global.NoticePopupMgr.OpenOncePurchasingGuidance = false;

        IGlobal.AssetBundleMgr.ClearLoadType();

        Global.SceneMgr.LoadLoginScene();
    }
    
    /// <summary>
    /// Reapplies the never-sleep timeout set in Awake.
    /// </summary>
    public void SetTimeOut( string data )
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    /// <summary>
    /// Asks about night push with custom Yes/No labels; Yes stores NightPush 2 and No stores 1,
    /// then confirms and saves the GCM setting.
    /// </summary>
    public void SetNightPush()
    {
        CMsgBox NightPushMsgBox = Global.WindowMgr.CreateMsgBox( IGlobal.DataMgr.GetInterFaceText( 12083 ), EMSG_BOX_STYLE.EMSG_BOX_STYLE_YESNO, null, delegate( bool br )
        {
            if( true == br )
            {
                Global.GameMgr.m_Option.NightPush = 2;
                Global.WindowMgr.CreateMsgBox( IGlobal.DataMgr.GetInterFaceText( 12084 ), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, null);
            }
            else                    //No
            {
                Global.GameMgr.m_Option.NightPush = 1;
                Global.WindowMgr.CreateMsgBox( IGlobal.DataMgr.GetInterFaceText( 12085 ), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, null, null);
            }
            Global.GameMgr.m_Option.SaveDataUseGCM( Global.GameMgr.m_Option.UseGCM, true );
        });

        if( NightPushMsgBox != null )
        {
            CButtonControl Control = NightPushMsgBox.m_YesButton.GetComponent<CButtonControl>();
            if( Control != null )
            {
                Control.SetText( IGlobal.DataMgr.GetInterFaceText(12086) );
            }

            Control = NightPushMsgBox.m_NoButton.GetComponent<CButtonControl>();
            if( Control != null )
            {
                Control.SetText( IGlobal.DataMgr.GetInterFaceText ( 12087 ) );
            }
        }
    }

    /// <summary>
    /// Fetches the dynamic guidance window, creating it as needed, and shows the given guidance id.
    /// </summary>
    public void CheckOpenPurchasingGuidance( ushort GuidanceID )
    {
        CPurchasingGuidanceWindow Guidance = Global.WindowMgr.GetDynamicWindow<CPurchasingGuidanceWindow>( EWINDOW_ID.ID_PURCHASINGGUIDANCE_WINDOW );
        Guidance.ShowGuidance( GuidanceID );
    }
}
