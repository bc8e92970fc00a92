// Stand-in for NGUI's UITexture: a widget that shows a whole texture (event banners, downloaded
// pictures). With no renderer the texture is kept for the game to read back.
using UnityEngine;

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;

    /// <summary>
    /// The texture shown; setting it does not resize the widget, as in NGUI.
    /// </summary>
    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }
}
