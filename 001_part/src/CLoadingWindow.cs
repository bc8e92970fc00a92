/*
 * Loading screen. On init it sizes the title sprite and picks a random loading image and tooltip.
 * Progress is set either with a tween (UpdateLoading) or instantly (SetLoading). The loading
 * image's atlas texture is released when the window deactivates or is destroyed.
 */
using UnityEngine;

public class CLoadingWindow : CWindow
{
    public UI2DSprite m_LoadingBack;
    public UISprite m_Title;
    public UILabel m_Label;
    public UILabel m_ToolTipLabel;
    public TweenSlider m_LoadingSlider;

    uint m_LoadImgAtlasId;

    protected override void InitWindow()
    {
        SetLoading();
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (!bActive)
        {
            m_LoadingBack = null;
            RemoveLoadingTexture();
        }
    }

    void OnDestroy()
    {
        RemoveLoadingTexture();
    }

    void RemoveLoadingTexture()
    {
        // An id of 0 means nothing is held. The id is reset only when removal reports success, so
        // a failed removal is tried again on the next deactivate or destroy.
        if (m_LoadImgAtlasId != 0 && IGlobal.AssetBundleMgr.RemoveAtlasTexture(m_LoadImgAtlasId))
            m_LoadImgAtlasId = 0;
    }

    void SetLoading()
    {
        if (!m_Title.gameObject.activeSelf)
            m_Title.gameObject.SetActive(true);

        IGlobal.DataMgr.SetAtlasSprite(GlobalLocal.LoginTitleAtlasId, m_Title);

        // Only title ids 1 to 3 get fixed sizes; any other id keeps the widget's current size.
        switch (GlobalLocal.LoginTitleAtlasId)
        {
            case 1:
                m_Title.width = 240;
                m_Title.height = 112;
                break;
            case 2:
                m_Title.width = 200;
                m_Title.height = 131;
                break;
            case 3:
                m_Title.width = 180;
                m_Title.height = 138;
                break;
        }

        SLoadingInfo? LoadingInfo = IGlobal.DataMgr.GetRandomLoadingInfo();
        if (LoadingInfo.HasValue)
        {
            m_ToolTipLabel.text = LoadingInfo.Value.ToolTipText;
            m_LoadImgAtlasId = LoadingInfo.Value.ImageId;
            if (!m_LoadingBack.gameObject.activeSelf)
                m_LoadingBack.gameObject.SetActive(true);
            IGlobal.DataMgr.SetAtlasSprite2D(LoadingInfo.Value.ImageId, m_LoadingBack, false);
        }
    }

    public void UpdateLoading(string str, float fProgress)
    {
        m_Label.text = str;

        float Time = 0f;
        // The tween duration is 0 (an instant snap) unless progress advances: 0.1 s when it
        // reaches 1, otherwise 0.5 s. Example: slider at 0.3, progress 0.6 gives a 0.5 s tween.
        if (m_LoadingSlider.value < fProgress)
        {
            if (fProgress >= 1.0f)
                Time = 0.1f;
            else
                Time = 0.5f;
        }

        TweenSlider.Begin(m_LoadingSlider.gameObject, Time, fProgress);
    }

    public void SetLoading(string str, float fProgress)
    {
        m_Label.text = str;
        m_LoadingSlider.value = fProgress;
    }
}
