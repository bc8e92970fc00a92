// Stand-in for NGUI's UISprite: a widget showing one named sprite of a UIAtlas. No pixels are
// drawn; the atlas, sprite name and fill amount (the shown part of a filled sprite, 0 to 1) are
// kept for the game to read back.
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] protected string mSpriteName = string.Empty;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    [SerializeField] float mFillAmount = 1f;

    /// <summary>
    /// The shown part of a filled sprite (cool-time dials, gauges), clamped to 0..1.
    /// </summary>
    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value ?? string.Empty; }
    }
}
