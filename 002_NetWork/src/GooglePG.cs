/*
 * Bridges achievements and leaderboards to the Android activity over JNI: each call fetches the
 * static currentActivity from com.unity3d.player.UnityPlayer and invokes a named Java method on
 * it. Character levels map to EACHIEVE_INDEX values, and GetAchievementId turns those into
 * locale-specific id strings chosen by GlobalLocal.Loacle. Loading achievements is asynchronous:
 * LoadAchievements stores a one-shot callback, and CallbackGPGLoadAchievements hands the result
 * text to it once and then clears it.
 */
using UnityEngine;
using System;

public class GooglePG : MonoBehaviour
{

    /// <summary>
    /// The enum is cast to int and used as the index in GetAchievementId, so member order must
    /// match the id switch cases 0 to 5.
    /// </summary>
    public enum EACHIEVE_INDEX : int
    {
        Level10 = 0,
        Level20,
        Level30,
        Level40,
        Level50,
        Level60,
    }

    /// <summary>
    /// Holds only one pending callback, so a second LoadAchievements call before the result arrives
    /// replaces the first.
    /// </summary>
    Action<string>	m_CallbackAchievements = null;
    readonly string NAME_CLASS = "com.unity3d.player.UnityPlayer";

    void Awake()
    {
        // Keeps this object, and any pending achievements callback, alive across scene loads.
        DontDestroyOnLoad(this);
        // The Unity editor has no Android activity, so the JNI lookup is skipped there.
        if (Application.isEditor)
        {
            return;
        }
        {
            // The activity is only checked and a warning logged; nothing is stored, and each later
            // call looks it up again.
            using (var unityClass = new AndroidJavaClass(NAME_CLASS))
            using (var unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                if (unityActivity == null)
                {
                    Debug.LogWarning("unityActivity == null");
                    return;
                }
            }
        }
    }

    public void AchievementCharacterLevelCheck(int CurLevel)
    {
        // Matches exact levels only: level 30 unlocks Level30 alone, and level 25 unlocks nothing,
        // so a level skipped over is never unlocked here.
        switch (CurLevel)
        {
            case 10: // 레벨 10 이상
                AchievementUnlock(EACHIEVE_INDEX.Level10); break;
            case 20: // 레벨 20 이상
                AchievementUnlock(EACHIEVE_INDEX.Level20); break;
            case 30: // 레벨 30 이상
                AchievementUnlock(EACHIEVE_INDEX.Level30); break;
            case 40: // 레벨 40 이상
                AchievementUnlock(EACHIEVE_INDEX.Level40); break;
            case 50: // 레벨 50 이상
                AchievementUnlock(EACHIEVE_INDEX.Level50); break;
            case 60: // 레벨 60 이상
                AchievementUnlock(EACHIEVE_INDEX.Level60); break;
        }
    }

    /// <summary>
    /// Cumulative: level 35 sends unlocks for Level10, Level20 and Level30, resending any that were
    /// already unlocked.
    /// </summary>
    public void AchievementLevelAllCheck(int CurLevel)
    {
        if (CurLevel >= 10) // 레벨 10 이상
            AchievementUnlock(EACHIEVE_INDEX.Level10);
        if (CurLevel >= 20) // 레벨 20 이상
            AchievementUnlock(EACHIEVE_INDEX.Level20);
        if (CurLevel >= 30) // 레벨 30 이상
            AchievementUnlock(EACHIEVE_INDEX.Level30);
        if (CurLevel >= 40) // 레벨 40 이상
            AchievementUnlock(EACHIEVE_INDEX.Level40);
        if (CurLevel >= 50) // 레벨 50 이상
            AchievementUnlock(EACHIEVE_INDEX.Level50);
        if (CurLevel >= 60) // 레벨 60 이상
            AchievementUnlock(EACHIEVE_INDEX.Level60);
    }

    string GetAchievementId(int id)
    {
        // Any locale not listed falls through to the final return null.
        switch (GlobalLocal.Loacle)
        {
            case ELOCAL.Korea_Test:
            case ELOCAL.Korea_ENP:
                switch (id)
                {
                    case 0: // 레벨 10 이상
                        return "ACHIEVEMENT_ID_KR_LEVEL10";
                    case 1: // 레벨 20 이상
                        return "ACHIEVEMENT_ID_KR_LEVEL20";
                    case 2: // 레벨 30 이상
                        return "ACHIEVEMENT_ID_KR_LEVEL30";
                    case 3: // 레벨 40 이상
                        return "ACHIEVEMENT_ID_KR_LEVEL40";
                    case 4: // 레벨 50 이상
                        return "ACHIEVEMENT_ID_KR_LEVEL50";
                    case 5: // 레벨 60 이상
                        return "ACHIEVEMENT_ID_KR_LEVEL60";
                }
                break;
            case ELOCAL.SouthEastAsia_Test:            
            case ELOCAL.SouthEastAsia:
                switch (id)
                {
                    case 0: // 레벨 10 이상
                        return "ACHIEVEMENT_ID_SEA_LEVEL10";
                    case 1: // 레벨 20 이상
                        return "ACHIEVEMENT_ID_SEA_LEVEL20";
                    case 2: // 레벨 30 이상
                        return "ACHIEVEMENT_ID_SEA_LEVEL30";
                    case 3: // 레벨 40 이상
                        return "ACHIEVEMENT_ID_SEA_LEVEL40";
                    case 4: // 레벨 50 이상
                        return "ACHIEVEMENT_ID_SEA_LEVEL50";
                    case 5: // 레벨 60 이상
                        return "ACHIEVEMENT_ID_SEA_LEVEL60";
                }
                break;
        }
        // Reached for an unlisted locale or an index outside 0 to 5.
        return null;
    }

    /// <summary>
    /// Reverse lookup: a match at index i gives (i + 1) * 10, so the id at index 2 yields 30;
    /// returns 0 when no index matches.
    /// </summary>
    public int GetAchievementLevel(string Id)
    {
        // The bound 6 equals the number of enum members and of id cases per locale.
        for(int i=0; i < 6; i++)
        {
            if (GetAchievementId(i) == Id)
                return (i + 1) * 10;
        }
        return 0;
    }

    void AchievementUnlock(EACHIEVE_INDEX AchieveIdx)
    {
        using (var unityClass = new AndroidJavaClass(NAME_CLASS))
        using (var unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            // The enum index selects the id for the current locale, which is passed straight to
            // the Java method.
            unityActivity.Call("GPGAchievementUnlock", GetAchievementId((int)AchieveIdx));
        }
    }

    public void OpenUIAchievement()
    {
        using (var unityClass = new AndroidJavaClass(NAME_CLASS))
        using (var unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            unityActivity.Call("GPGAchievement");
        }
    }

    public void LoadAchievements(Action<string> callback)
    {
        // A null callback is rejected before storing, so any earlier pending callback stays in
        // place.
        if (callback == null)
        {
            Debug.LogWarning("GPGLoadAchievements callback == null");
            return;
        }
        m_CallbackAchievements = callback;

        using (var unityClass = new AndroidJavaClass(NAME_CLASS))
        using (var unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            unityActivity.Call("GPGLoadAchievements");
        }
    }

    public void CallbackGPGLoadAchievements( string text)
    {
        if (m_CallbackAchievements != null)
        {
            // The field is cleared before the callback runs, so it fires once, and a
            // LoadAchievements call made inside it can register a new callback without that
            // callback being wiped.
            Action<string>	callback				= m_CallbackAchievements;
            m_CallbackAchievements	= null;
            callback( text);
        }
    }

    public void LeaderboardSubmitScroe(string leaderboardID, int Score)
    {
        using (var unityClass = new AndroidJavaClass(NAME_CLASS))
        using (var unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            unityActivity.Call("GPGSubmitScore", leaderboardID, Score);
        }
    }


    public void OpenUILeaderboard(string leaderboardID = "")  // no id: the list of all leaderboards
    {
        using (var unityClass = new AndroidJavaClass(NAME_CLASS))
        using (var unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            // The empty-string default is passed through to Java as is, not converted to null.
            unityActivity.Call("GPGLeaderboard", leaderboardID);
        }
    }
}
