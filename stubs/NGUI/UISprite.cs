// Stand-in for NGUI's UISprite: a widget showing one named sprite of a UIAtlas. No pixels are
// drawn; the atlas and sprite name are kept for the game to read back.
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

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value ?? string.Empty; }
    }
}
