/*
 * Holds the client-side state of an arena event: the hero's rank figures, the paging position of
 * the ranking list, a cached opponent list for matching, and two flags for whether the player is
 * in the arena and whether a match is running. The request methods check the dungeon network lock,
 * send a request and show the waiting window. Their answers come back through SetHeroInfo,
 * AddRanking, AddMatchingList and the UI reset methods, which push the stored data into the arena
 * window only when that window is active. The state methods from WaitState to DestroyState flip
 * the two flags and drive the hero, camera, timer and result windows as a match is entered, run
 * and closed.
 */
using System.Collections.Generic;
// Arena
public class CArena
{
    /// <summary>
    /// Rows per ranking page; ReqPage divides the number of rows shown in the UI by this to tell
    /// how many pages are already loaded.
    /// </summary>
    const int ViewRankCount = 20;
    /// <summary>
    /// The hero figures are stored here by SetHeroInfo and copied into the window by RankUIReset,
    /// but only when that method is asked to update info.
    /// </summary>
    uint m_HeroRank = 0;
    uint m_HeroRankRate = 0;
    uint m_HeroScore = 0;
        uint m_HeroWin = 0;
        uint m_HeroTotal = 0;

    ushort m_ArenaId;       // 필드 id
    bool m_bActiveArena;   // 벤컨스를 활성화할것인가
    bool m_bMaxPage;           // 랭킹리스트가 마지막인가
    ushort m_CurPage;
    float m_LifeTime;
    float m_LifeStartTime;

    /// <summary>
    /// Created on the first AddMatchingList and afterwards only cleared, so it is null until the
    /// first entry and may later be empty; ReqMatching treats both cases as having no cached
    /// opponents.
    /// </summary>
    List<PacketDataDef.ARENAEVENTCHARACTER_INFO> m_MatchingList = null;

    bool m_IsArena = false;
    public bool IsArena { get { return m_IsArena; } }

    bool m_IsArenaStart = false;
    public bool IsArenaStart { get { return m_IsArenaStart; } }

    public ushort ArenaId
    {
        get
        {
            return m_ArenaId;
        }
        set
        {
            m_ArenaId = value;
        }
    }

    public bool IsActiveArena
    {
        get
        {
            return m_bActiveArena;
        }
        set
        {
            m_bActiveArena = value;
        }
    }

    public float ArenaLifeTime
    {
        get
        {
            return m_LifeTime;
        }
        set
        {
            m_LifeTime = value;
            // Setting the duration also stamps the start with Time.time, so the two values
            // describe the same period; e.g. 180 set at Time.time 50 covers 50 to 230.
            m_LifeStartTime = UnityEngine.Time.time;
        }
    }

    public float ArenaLifeStartTime
    {
        get
        {
            return m_LifeStartTime;
        }
    }

    public bool IsMaxPage
    {
        get
        {
            return m_bMaxPage;
        }
        set
        {
            m_bMaxPage = value;
        }
    }


    public ushort CurPage
    {
        get
        {
            return m_CurPage;
        }
        set
        {
            m_CurPage = value;
        }
    }


    public List<PacketDataDef.ARENAEVENTCHARACTER_INFO> MatchingList
    {
        get
        {
            return m_MatchingList;
        }
    }

    /// <summary>
    /// Resets the hero figures, paging, lifetime and both flags, and empties the opponent list;
    /// ArenaId and IsActiveArena keep their values.
    /// </summary>
    public void Init()
    {
        m_HeroRank = 0;
        m_HeroRankRate = 0;
        m_HeroScore = 0;
        m_HeroWin = 0;
        m_HeroTotal = 0;
        m_bMaxPage = false;
        m_CurPage = 0;
        m_LifeTime = 0.0f;
        m_LifeStartTime = 0.0f;
        m_IsArena = false;
        m_IsArenaStart = false;
        RemoveAllMatchingList();

    }

	public void SetHeroInfo(uint HeroRank, uint HeroRankRate,uint HeroScore,uint HeroWin,uint HeroTotal)
	{
      m_HeroRank = HeroRank;
       m_HeroScore = HeroScore;
      m_HeroWin =HeroWin;
        m_HeroTotal = HeroTotal;
        m_HeroRankRate =HeroRankRate ;
    }

    public void AddMatchingList(PacketDataDef.ARENAEVENTCHARACTER_INFO Info)
    {
        if(m_MatchingList == null)
        {
            m_MatchingList = new List<PacketDataDef.ARENAEVENTCHARACTER_INFO>();
        }

        m_MatchingList.Add(Info);
    }

    public void RemoveAllMatchingList()
    {
        if(m_MatchingList != null)
        {
            m_MatchingList.Clear();
        }
    }

    public void AddRanking(PacketDataDef.ARENAEVENTRANK_INFO Info)
    {
        // Rows go straight to the arena window; when it is not active the row is dropped, since
        // nothing is stored here.
        CArenaWindow Wnd = Global.WindowMgr.GetActiveWindow<CArenaWindow>(EWINDOW_ID.ARENA);
        if (Wnd)
        {
            Wnd.AddRank(Info);
        }
    }

    /// <summary>
    /// Pass true to also copy the stored hero figures into the window before it rebuilds its rank
    /// list.
    /// </summary>
    public void RankUIReset(bool bUpdateInfo)
    {
        CArenaWindow Wnd = Global.WindowMgr.GetActiveWindow<CArenaWindow>(EWINDOW_ID.ARENA);
        if (Wnd)
        {
            if(bUpdateInfo)
            {
                Wnd.SetHeroInfo(m_HeroRank, m_HeroRankRate, m_HeroScore, m_HeroWin, m_HeroTotal);
            }

            Wnd.UpdateRankUI();
        }
    }

    public void ReqPage(uint UIRankCount)
    {
        // Integer division counts the whole pages already shown. E.g. 40 rows with CurPage 2 gives
        // 2 <= 2, so nothing is sent; with CurPage 1 it gives 2 > 1, so page 2 is requested.
        // CurPage itself is not advanced here.
        if (UIRankCount/CArena.ViewRankCount <= m_CurPage)
        {
            return;
        }

        if (m_bMaxPage)
        {
            return;
        }

        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
        {
            return;
        }

        // Asks for the page after the current one and shows the waiting window.
        Global.NetworkMgr.ReqArenaEventRanking(ArenaId, (ushort)(m_CurPage + 1));
        Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
    }

    public void ReqInfo()
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
        {
            return;
        }

        CArenaWindow Wnd = Global.WindowMgr.GetActiveWindow<CArenaWindow>(EWINDOW_ID.ARENA);
        if (Wnd)
        {
            // The window is emptied before the score request is sent, so the answer is applied to
            // a cleared view.
            Wnd.Clear();
        }
        Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
        Global.NetworkMgr.ReqArenaEventScore(ArenaId);
    }

    public void ReqMatching()
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
        {
            return;
        }

        // A non-empty cached list is shown again without a network request; only a null or empty
        // list triggers a matching request.
        if (m_MatchingList != null && m_MatchingList.Count != 0)
            MatchingUIReset();
        else
        {
            Global.NetworkMgr.ReqArenaEventMatching(ArenaId);
            Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
        }
    }

    public void MatchingUIReset()
    {
        CArenaWindow Wnd = Global.WindowMgr.GetActiveWindow<CArenaWindow>(EWINDOW_ID.ARENA);
        if (Wnd)
        {
            Wnd.SetMatchingInfo();
        }
    }

    /// <summary>
    /// m_IsArena follows the login answers: true after the dungeon login and false after the
    /// session login; EndLoadArena, EndLoadSession and WaitState also set it.
    /// </summary>
    public void AnsLoginInDun()
    {
        m_IsArena = true;
    }

    public void AnsLoginSession()
    {
        m_IsArena = false;
    }
    public void EndLoadArena()
    {
        m_IsArena = true;
        // Clearing the camera target and turning off target search detaches the field camera from
        // any target while the fixed arena view below is applied.
        if (Global.CurrentCamera != null)
        {
            Global.CurrentCamera.Target = null;
            Global.CurrentCamera.TargetSearch = false;
        }

        if(UnityEngine.Camera.main == null)
        {
            return;
        }

        // The screen size is turned into an aspect ratio and matched within 0.001 to 16:9, 16:10
        // or 4:3, each with its own position and field of view. E.g. 1920x1080 gives 1.7778 and
        // takes the first branch, and 2560x1600 gives 1.6 and takes the second. Any other ratio
        // uses the 16:9 settings.
        float aspect = (float)UnityEngine.Screen.width / UnityEngine.Screen.height;

        if(UnityEngine.Mathf.Abs(aspect - 1.7777778f) < 0.001f)
        {
            UnityEngine.Camera.main.transform.position = new UnityEngine.Vector3(60.5f, 3.0f, 49.0f);
            UnityEngine.Camera.main.transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, 0);
            UnityEngine.Camera.main.farClipPlane = 60.0f;
            UnityEngine.Camera.main.nearClipPlane = 9.0f;
            UnityEngine.Camera.main.fieldOfView = 25.0f;
        }
        else if(UnityEngine.Mathf.Abs(aspect - 1.6f) < 0.001f)
        {
            UnityEngine.Camera.main.transform.position = new UnityEngine.Vector3(60.5f, 3.5f, 45f);
            UnityEngine.Camera.main.transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, 0);
            UnityEngine.Camera.main.farClipPlane = 60.0f;
            UnityEngine.Camera.main.nearClipPlane = 9.0f;
            UnityEngine.Camera.main.fieldOfView = 25.0f;
        }
        else if(UnityEngine.Mathf.Abs(aspect - 1.3333334f) < 0.001f)
        {
            UnityEngine.Camera.main.transform.position = new UnityEngine.Vector3(60.5f, 3.8f, 43);
            UnityEngine.Camera.main.transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, 0);
            UnityEngine.Camera.main.farClipPlane = 60.0f;
            UnityEngine.Camera.main.nearClipPlane = 9.0f;
            UnityEngine.Camera.main.fieldOfView = 30.0f;
        }
        else
        {
            UnityEngine.Camera.main.transform.position = new UnityEngine.Vector3(60.5f, 3.0f, 49.0f);
            UnityEngine.Camera.main.transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, 0);
            UnityEngine.Camera.main.farClipPlane = 60.0f;
            UnityEngine.Camera.main.nearClipPlane = 9.0f;
            UnityEngine.Camera.main.fieldOfView = 25.0f;
        }

    }

    /// <summary>
    /// Turns target search back on and reopens the arena window's matching view after returning to
    /// the session; the camera part is skipped when the scene has no field camera.
    /// </summary>
    public void EndLoadSession()
    {
        m_IsArena = false;
        if (Global.CurrentCamera != null)
            Global.CurrentCamera.TargetSearch = true;
        CHeroMenuWindow heroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
        // Without a hero menu window the method stops here, so neither the arena view nor the
        // matching button is reopened.
        if (heroMenuWindow == null)
        {
            return;
        }

        if(heroMenuWindow.IsActive() == false)
        {
            heroMenuWindow.SetActiveWindow(true);
        }

        // The arena part of the hero menu is shown first, so the arena window can then be found as
        // active and its matching start triggered.
        heroMenuWindow.OnShowArena();
        CArenaWindow Wnd = Global.WindowMgr.GetActiveWindow<CArenaWindow>(EWINDOW_ID.ARENA);
        if(Wnd != null)
        {
            Wnd.OnBtnMatchingStart();
        }
    }

    /// <summary>
    /// Marks the player as in the arena, hides the base windows in favour of the hero state window
    /// and stops manual movement; EndState and DestroyState turn movement back on.
    /// </summary>
    public void WaitState()
    {
        m_IsArena = true;
        Global.WindowMgr.HideBaseWindow();
        Global.WindowMgr.ShowWindow(EWINDOW_ID.WINDOW_HERO_STATE);
        Global.HERO.InputMoveStop = true;
    }
    public void BeginState()
    {
        m_IsArenaStart = true;
    }

    /// <summary>
    /// Starts the match by turning on skill rotation and auto hunting while stopping automatic item
    /// use, then starts the remaining-time timer with RunTime.
    /// </summary>
    public void RunState(float RunTime)
    {
        m_IsArenaStart = true;
        Global.HERO.AutoManager.SKillRotation = true;
        Global.HERO.AutoManager.AutoHunting();
        Global.HERO.AutoManager.StopAutoUseItem();
        
        CTimerWindow Wnd = Global.WindowMgr.GetDynamicWindow<CTimerWindow>(EWINDOW_ID.TIMER);
        Wnd.SetTime(ETIMERWIN_TYPE.IDUN_REMAIN_TIME, RunTime);
    }

    /// <summary>
    /// Ends the match: clears the running flag, returns movement, stops auto hunting, shows the
    /// result window with the outcome, rewards and score, and stops the timer.
    /// </summary>
    public void EndState(bool Result,float TimeOut,PacketDataDef.INDUNREWARD_INFO[] Info,uint Score)
    {
        m_IsArenaStart = false;
        Global.HERO.InputMoveStop = false;
        Global.HERO.AutoManager.StopAutoHunting();

        CArenaResultWindow ResultWindow = Global.WindowMgr.GetDynamicWindow<CArenaResultWindow>(EWINDOW_ID.ARENARESULT);
        if (ResultWindow != null)
        {
            if (ResultWindow.IsActive() == false)
            {
                ResultWindow.SetActiveWindow(true);
            }

            ResultWindow.ShowResult(Result,TimeOut,Info,Score);
        }

        CTimerWindow Wnd = Global.WindowMgr.GetActiveWindow<CTimerWindow>(EWINDOW_ID.TIMER);
        if (Wnd != null)
        {
            Wnd.StopTime();
        }
    }
    
    /// <summary>
    /// Repeats the timer stop and the movement release, checking HERO for null, then destroys the
    /// result window, so it has the same end effect whether or not EndState ran first.
    /// </summary>
    public void DestroyState()
    {
        CTimerWindow Wnd = Global.WindowMgr.GetActiveWindow<CTimerWindow>(EWINDOW_ID.TIMER);
        if (Wnd != null)
        {
            Wnd.StopTime();
        }
        if(Global.HERO != null)
        {
            Global.HERO.InputMoveStop = false;
        }
        
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ARENARESULT);

        m_IsArenaStart = false;
        
    }
}
