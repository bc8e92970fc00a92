// Stand-in for the IronSource ads SDK (IronSource.Agent and the IronSourceEvents callbacks). No
// ad network is reachable here: every call is logged, no rewarded video is ever available, and
// asking to show one answers through onRewardedVideoAdShowFailedEvent with IronSource's "no ads
// to show" error on the next frame, as the SDK's callbacks arrive.
using System;
using UnityEngine;

public class IronSourceError
{
    public IronSourceError(int errorCode, string errorDescription)
    {
        code = errorCode;
        description = errorDescription;
    }

    public int code { get; private set; }
    public string description { get; private set; }
    public string getDescription() { return description; }
    public override string ToString() { return code + " : " + description; }
}

public static class IronSourceEvents
{
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    internal static void AvailabilityChanged(bool available)
    {
        Action<bool> e = onRewardedVideoAvailabilityChangedEvent;
        if (e != null) e(available);
    }

    internal static void ShowFailed(IronSourceError error)
    {
        Action<IronSourceError> e = onRewardedVideoAdShowFailedEvent;
        if (e != null) e(error);
    }
}

public class IronSource
{
    // IronSource's error code for a show call with no ad loaded.
    const int ERROR_NO_ADS_TO_SHOW = 509;

    static readonly IronSource s_Agent = new IronSource();

    public static IronSource Agent { get { return s_Agent; } }

    bool m_Initialized;
    string m_UserId = string.Empty;

    IronSource() { }

    public void init(string appKey)
    {
        m_Initialized = true;
        Log("init " + appKey + " (no ad network here: rewarded videos are never available)");
        EngineHost.Post(() => IronSourceEvents.AvailabilityChanged(false));
    }

    public void setUserId(string userId)
    {
        m_UserId = userId ?? string.Empty;
        Log("setUserId " + m_UserId);
    }

    public void onApplicationPause(bool isPaused) { Log("onApplicationPause " + isPaused); }

    public void showRewardedVideo() { showRewardedVideo(null); }

    public void showRewardedVideo(string placementName)
    {
        Log("showRewardedVideo " + (placementName ?? "(default)") + (m_Initialized ? "" : " before init") + ": no ads to show");
        EngineHost.Post(() => IronSourceEvents.ShowFailed(new IronSourceError(ERROR_NO_ADS_TO_SHOW, "No ads to show")));
    }

    static void Log(string call)
    {
        Debug.Log("[IronSource] " + call);
    }
}
