/*
 * Game Center account object. LoginGameCenter subscribes handlers to GameCenterManager events and
 * initializes it, and the auth event reports the outcome through a one-shot callback that
 * SignInProcess uses to fill m_UserInfo. Achievement progress is submitted only when it exceeds
 * the already loaded value. Score and leaderboard queries all target the single leaderboard id set
 * in InitGameCenter, so InitGameCenter (via Initprocess) must run before those calls.
 */
using UnityEngine;
using System;
using SA.Common.Models;


public class CGameCenterforiOS : AccountObject<CGameCenterforiOS>, IAccountObject 
{
    public bool bLogin { set; get; }

    protected UserInfo m_UserInfo;
    /// <summary>
    /// One-shot login result callback, set only when GameCenterManager.Init succeeds and cleared
    /// after OnIosAuthFinished invokes it.
    /// </summary>
    System.Action<bool> m_bCallBack;
    string m_szLeaderboardId;

    public void InitGameCenter()
    {
        bLogin = false;
        m_bCallBack = null;
        m_szLeaderboardId = "com.solbeno.theia_leaderboard_ID";
    }

    public void LoginGameCenter(System.Action<bool> bCallBack = null)
    {
        //이벤트 등록 해주어야 한다.
        GameCenterManager.OnAuthFinished += OnIosAuthFinished;
        GameCenterManager.OnAchievementsLoaded += OnAchievementsLoaded;
        GameCenterManager.OnScoreSubmitted += OnScoreSubmitted;
        GameCenterManager.OnLeadrboardInfoLoaded += OnLeadrboardInfoLoaded;
        GameCenterManager.OnScoresListLoaded += OnScoresListLoaded;
        // If Init fails, the caller hears false at once and no auth callback is kept.
        if (GameCenterManager.Init())
        {
            // GameCenter 초기화 성공
            m_bCallBack = bCallBack;
        }
        else
        {
            if (null != bCallBack)
                bCallBack(false);
        }
    }
    void HandleOnLeaderboardSetsInfoLoaded(SA.Common.Models.Result obj)
    {
    }
    
    public void OnIosAuthFinished(SA.Common.Models.Result Res)
    {
        if (Res.IsSucceeded)
        {
            bLogin = true;
        }
        else
        {
            bLogin = false;
        }
        
        // Passes the bLogin value just set, so the callback sees the same state that later bLogin
        // checks will see.
        if(null != m_bCallBack)
        {
            m_bCallBack(bLogin);
            m_bCallBack = null;
        }
    }

    public void Initprocess()
    {
        // Skipped once logged in, so InitGameCenter does not reset bLogin or drop a pending
        // callback.
        if (bLogin)
            return;

        InitGameCenter();

    }

    public void SignInProcess(Action<bool, string> SignInCall)
    {
        if (bLogin)
        {
            if(null != SignInCall)
            {
                SignInCall(true, null);
                SignInCall = null;
            }
            else
            {
                Debug.Log("SignInCall is null");
            }
        }

        LoginGameCenter((bool bRtn) =>
        {
            if (bRtn)
            {
                // Only a successful login sets ID; on failure the previous ID stays and only Name
                // and EMail change.
                m_UserInfo.ID = GameCenterManager.Player.Id;

                // An empty alias becomes "unknown", so Name is never left empty on success.
                if (string.IsNullOrEmpty(GameCenterManager.Player.Alias))
                    m_UserInfo.Name = "unknown";
                else
                    m_UserInfo.Name = GameCenterManager.Player.Alias;

                m_UserInfo.EMail = string.Empty;
            }
            else
            {
                if (null != GameCenterManager.Player)
                {
                    if (string.IsNullOrEmpty(GameCenterManager.Player.Alias))
                        m_UserInfo.Name = "unknown";
                    else
                        m_UserInfo.Name = GameCenterManager.Player.Alias;
                }
                else
                {
                    Debug.Log("GameCenterManager.Player is null");
                }

                m_UserInfo.EMail = string.Empty;
            }

            if (null != SignInCall)
            {
                // The error string is always null here; only the bool carries the outcome.
                SignInCall(bRtn, null);
                SignInCall = null;
            }
            else
            {
                Debug.Log("SignInCall is null");
            }
            return;
        });
    }
    
    public void SignOutProcess()
    {
    }
    
    public UserInfo? GetUserInfo()
    {
        return m_UserInfo;
    }

    public void DestroyProcess()
    {
    }

    void OnAchievementsLoaded(Result result)
    {
        if (result.IsSucceeded)
        {

        }
    }

    public void showGameCenterAchievements()
    {
        GameCenterManager.ShowAchievements();
    }

    public void SubmitAchievementsProgress(string szAchieveId, float fPRogress, bool isCompleteNotification)
    {
        if (IsAChievementPRogress(szAchieveId, fPRogress))
        {
            GameCenterManager.SubmitAchievement(fPRogress, szAchieveId, isCompleteNotification);
        }
    }

    bool IsAChievementPRogress(string szAchieveId, float fPRogress)
    {
        // Scans the achievements already loaded by GameCenterManager; an id not among them returns
        // false and nothing is submitted. Because the test is strictly greater, with stored
        // progress 50, submitting 50 returns false and submitting 75 returns true.
        for (int n = 0; n < GameCenterManager.Achievements.Count; n++)
        {
            GK_AchievementTemplate ach = GameCenterManager.Achievements[n];
            if (ach.Id == szAchieveId && fPRogress > ach.Progress)   // 달성률이 현재 디비에 저장되어 있는것 보다 클때.
            {
                return true;
            }
        }

        return false;
    }

    public void OnScoreSubmit(double fhiScore)
    {
        GameCenterManager.ReportScore(fhiScore, m_szLeaderboardId);
    }

    void OnScoreSubmitted(GK_LeaderboardResult result)
    {
        if (result.IsSucceeded)
        {

        }
    }

    public void OnLeaderboardInfoLoad()
    {
        GameCenterManager.LoadLeaderboardInfo(m_szLeaderboardId);
    }

    void OnLeadrboardInfoLoaded(GK_LeaderboardResult result)
    {
        // The handler unsubscribes itself, so only the first leaderboard info result after
        // LoginGameCenter is logged. Later OnLeaderboardInfoLoad calls go unheard until
        // LoginGameCenter subscribes again.
        GameCenterManager.OnLeadrboardInfoLoaded -= OnLeadrboardInfoLoaded;
        if (result.IsSucceeded)
        {
            GK_Score current = result.Leaderboard.GetCurrentPlayerScore(GK_TimeSpan.ALL_TIME, GK_CollectionType.GLOBAL);

            Debug.Log("double score representation: " + current.DecimalFloat_2);
            Debug.Log("long score representation: " + current.LongScore);
        }
    }

    public void OnScoresListLoad(int iStartIdx, int iLength)
    {
        // iStartIdx and iLength pass straight through as the range of all-time global scores to
        // load for the one leaderboard.
        GameCenterManager.LoadScore(m_szLeaderboardId, iStartIdx, iLength, GK_TimeSpan.ALL_TIME, GK_CollectionType.GLOBAL);
    }

    void OnScoresListLoaded(GK_LeaderboardResult res)
    {
        if (res.IsSucceeded)
        {
            GameCenterManager.GetLeaderboard(m_szLeaderboardId);
            IOSMessage.Create("Success", "Scores loaded");
        }
        else
        {
            IOSMessage.Create("Fail", "Failed to load scores");
        }
    }
}
