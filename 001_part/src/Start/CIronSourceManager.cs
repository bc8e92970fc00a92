using UnityEngine;

/// <summary>
/// Rewarded video ads (IronSource SDK): started for the hero once it is loaded, told when the app
/// pauses, and asked to show a video from the right-top menu's video button. When no video can be
/// shown the player is told so.
/// </summary>
public class CIronSourceManager
{
    // The build's application key is not part of the source.
    const string APP_KEY = "";

    bool m_bInit = false;

    public bool IsVideoAvailable { get; private set; }

    public void InitStart(string UserId)
    {
        if (!m_bInit)
        {
            m_bInit = true;
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += (bool bAvailable) => IsVideoAvailable = bAvailable;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent += (IronSourceError Error) =>
            {
                Global.NoticeMgr.AddPopUpNotice(Error.getDescription());
            };
            IronSource.Agent.init(APP_KEY);
        }
        IronSource.Agent.setUserId(UserId);
    }

    public void OnApplicationPause(bool bPause)
    {
        if (m_bInit)
            IronSource.Agent.onApplicationPause(bPause);
    }

    public void ShowRewardedVideoButtonClicked()
    {
        IronSource.Agent.showRewardedVideo();
    }
}
