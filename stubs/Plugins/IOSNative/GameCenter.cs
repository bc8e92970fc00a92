// Stand-in for the Game Center part of the SA iOS Native plug-in (GameCenterManager, the GK_*
// models, IOSMessage). Game Center is a sign-in service here: authentication signs in the local
// user named by GAME_SIGNIN_USER ("id[:alias]") and fails without it. Achievements and
// leaderboard scores are kept for that user in memory. Results arrive on a later frame, as from
// the device.
using System;
using System.Collections.Generic;
using SA.Common.Models;
using UnityEngine;

public enum GK_TimeSpan
{
    TODAY,
    WEEK,
    ALL_TIME,
}

public enum GK_CollectionType
{
    GLOBAL,
    FRIENDS,
}

/// <summary>
/// The signed-in Game Center player.
/// </summary>
public class GK_Player
{
    public GK_Player(string id, string alias)
    {
        Id = id;
        Alias = alias;
    }

    public string Id { get; private set; }

    public string Alias { get; private set; }
}

/// <summary>
/// One achievement and the player's progress on it, in percent.
/// </summary>
public class GK_AchievementTemplate
{
    public string Id;
    public float Progress;
}

/// <summary>
/// A leaderboard score. DecimalFloat_2 reads the score as a number with two decimals.
/// </summary>
public class GK_Score
{
    public GK_Score(long score)
    {
        LongScore = score;
    }

    public long LongScore { get; private set; }

    public float DecimalFloat_2
    {
        get { return LongScore / 100f; }
    }
}

/// <summary>
/// A leaderboard as this device knows it: the local player's best score.
/// </summary>
public class GK_Leaderboard
{
    readonly Dictionary<string, long> m_BestScores = new Dictionary<string, long>();

    public GK_Leaderboard(string id)
    {
        Id = id;
    }

    public string Id { get; private set; }

    internal void Report(string playerId, long score)
    {
        long best;
        if (!m_BestScores.TryGetValue(playerId, out best) || score > best)
            m_BestScores[playerId] = score;
    }

    /// <summary>
    /// The signed-in player's best score; 0 when the player has reported none. Only the local
    /// player is known, so every time span and collection gives the same score.
    /// </summary>
    public GK_Score GetCurrentPlayerScore(GK_TimeSpan timeSpan, GK_CollectionType collection)
    {
        string playerId = GameCenterManager.Player != null ? GameCenterManager.Player.Id : string.Empty;
        long best;
        m_BestScores.TryGetValue(playerId, out best);
        return new GK_Score(best);
    }
}

public class GK_LeaderboardResult : Result
{
    public GK_LeaderboardResult(GK_Leaderboard leaderboard)
    {
        Leaderboard = leaderboard;
    }

    public GK_LeaderboardResult(GK_Leaderboard leaderboard, Error error) : base(error)
    {
        Leaderboard = leaderboard;
    }

    public GK_Leaderboard Leaderboard { get; private set; }
}

public static class GameCenterManager
{
    // GKErrorNotAuthenticated and GKErrorCancelled.
    const int ERROR_NOT_AUTHENTICATED = 6;
    const int ERROR_CANCELLED = 2;

    static GK_Player s_Player;
    static readonly List<GK_AchievementTemplate> s_Achievements = new List<GK_AchievementTemplate>();
    static readonly Dictionary<string, GK_Leaderboard> s_Leaderboards = new Dictionary<string, GK_Leaderboard>();

    public static event Action<Result> OnAuthFinished;
    public static event Action<Result> OnAchievementsLoaded;
    public static event Action<GK_LeaderboardResult> OnScoreSubmitted;
    public static event Action<GK_LeaderboardResult> OnLeadrboardInfoLoaded;
    public static event Action<GK_LeaderboardResult> OnScoresListLoaded;

    /// <summary>
    /// The signed-in player; null until authentication succeeds.
    /// </summary>
    public static GK_Player Player
    {
        get { return s_Player; }
    }

    /// <summary>
    /// The signed-in player's achievements, as submitted on this device.
    /// </summary>
    public static List<GK_AchievementTemplate> Achievements
    {
        get { return s_Achievements; }
    }

    internal static void ResetState()
    {
        s_Player = null;
        s_Achievements.Clear();
        s_Leaderboards.Clear();
    }

    /// <summary>
    /// Starts authenticating the local player. Returns true when authentication started:
    /// OnAuthFinished then reports it on a later frame, followed by OnAchievementsLoaded on
    /// success. Returns false when the player is already signed in, so nothing new is reported.
    /// </summary>
    public static bool Init()
    {
        if (s_Player != null)
            return false;

        EngineHost.Post(() =>
        {
            string id, alias, email;
            Result result;
            if (Plugins.SignInUser.TryGet(out id, out alias, out email))
            {
                s_Player = new GK_Player(id, alias);
                result = new Result();
                Debug.Log("[GameCenter] signed in as " + id);
            }
            else
            {
                s_Player = null;
                result = new Result(new Error(ERROR_CANCELLED, "No local Game Center user (" + Plugins.SignInUser.Variable + " is not set)"));
                Debug.Log("[GameCenter] authentication failed: no local user");
            }

            Action<Result> authHandler = OnAuthFinished;
            if (authHandler != null)
                authHandler(result);

            if (result.IsSucceeded)
            {
                Action<Result> achievementsHandler = OnAchievementsLoaded;
                if (achievementsHandler != null)
                    achievementsHandler(new Result());
            }
        });
        return true;
    }

    /// <summary>
    /// The Game Center achievements screen; there is no device screen, so it is logged.
    /// </summary>
    public static void ShowAchievements()
    {
        Debug.Log("[GameCenter] ShowAchievements: not available");
    }

    /// <summary>
    /// Records progress (percent) on an achievement for the signed-in player.
    /// </summary>
    public static void SubmitAchievement(float percent, string achievementId, bool isCompleteNotification)
    {
        if (s_Player == null)
        {
            Debug.Log("[GameCenter] SubmitAchievement ignored: not signed in");
            return;
        }

        GK_AchievementTemplate achievement = s_Achievements.Find(a => a.Id == achievementId);
        if (achievement == null)
        {
            achievement = new GK_AchievementTemplate();
            achievement.Id = achievementId;
            s_Achievements.Add(achievement);
        }
        achievement.Progress = Math.Min(100f, Math.Max(achievement.Progress, percent));
        Debug.Log(string.Format("[GameCenter] achievement {0}: {1}%", achievementId, achievement.Progress));
    }

    /// <summary>
    /// The leaderboard with this id, created empty on first use.
    /// </summary>
    public static GK_Leaderboard GetLeaderboard(string leaderboardId)
    {
        GK_Leaderboard leaderboard;
        if (!s_Leaderboards.TryGetValue(leaderboardId ?? string.Empty, out leaderboard))
        {
            leaderboard = new GK_Leaderboard(leaderboardId ?? string.Empty);
            s_Leaderboards[leaderboard.Id] = leaderboard;
        }
        return leaderboard;
    }

    /// <summary>
    /// Reports a score of the signed-in player; OnScoreSubmitted answers on a later frame.
    /// </summary>
    public static void ReportScore(double score, string leaderboardId)
    {
        GK_Leaderboard leaderboard = GetLeaderboard(leaderboardId);
        GK_LeaderboardResult result;
        if (s_Player == null)
        {
            result = NotAuthenticated(leaderboard);
        }
        else
        {
            leaderboard.Report(s_Player.Id, (long)Math.Round(score));
            result = new GK_LeaderboardResult(leaderboard);
        }
        PostLeaderboardResult(() => OnScoreSubmitted, result);
    }

    /// <summary>
    /// Loads a leaderboard's info; OnLeadrboardInfoLoaded answers on a later frame.
    /// </summary>
    public static void LoadLeaderboardInfo(string leaderboardId)
    {
        GK_Leaderboard leaderboard = GetLeaderboard(leaderboardId);
        GK_LeaderboardResult result = s_Player == null ? NotAuthenticated(leaderboard) : new GK_LeaderboardResult(leaderboard);
        PostLeaderboardResult(() => OnLeadrboardInfoLoaded, result);
    }

    /// <summary>
    /// Loads a range of a leaderboard's scores; OnScoresListLoaded answers on a later frame.
    /// Only the local player's score is known.
    /// </summary>
    public static void LoadScore(string leaderboardId, int startIndex, int length, GK_TimeSpan timeSpan, GK_CollectionType collection)
    {
        GK_Leaderboard leaderboard = GetLeaderboard(leaderboardId);
        GK_LeaderboardResult result = s_Player == null ? NotAuthenticated(leaderboard) : new GK_LeaderboardResult(leaderboard);
        PostLeaderboardResult(() => OnScoresListLoaded, result);
    }

    static GK_LeaderboardResult NotAuthenticated(GK_Leaderboard leaderboard)
    {
        return new GK_LeaderboardResult(leaderboard, new Error(ERROR_NOT_AUTHENTICATED, "The local player is not authenticated"));
    }

    // The handler is read when the answer arrives, so subscribers added meanwhile receive it.
    static void PostLeaderboardResult(Func<Action<GK_LeaderboardResult>> handler, GK_LeaderboardResult result)
    {
        EngineHost.Post(() =>
        {
            Action<GK_LeaderboardResult> call = handler();
            if (call != null)
                call(result);
        });
    }
}

/// <summary>
/// A native iOS message box. With no device screen the message goes to the log.
/// </summary>
public class IOSMessage
{
    IOSMessage(string title, string message)
    {
        Title = title;
        Message = message;
    }

    public string Title { get; private set; }

    public string Message { get; private set; }

    public static IOSMessage Create(string title, string message)
    {
        Debug.Log(string.Format("[iOS message] {0}: {1}", title, message));
        return new IOSMessage(title, message);
    }
}
