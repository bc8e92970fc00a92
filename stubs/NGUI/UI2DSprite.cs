// Stand-in for NGUI's UI2DSprite: a widget showing a Unity Sprite instead of an atlas entry.
using UnityEngine;

public class UI2DSprite : UIWidget
{
    [SerializeField] protected Sprite mSprite;

    public Sprite sprite2D
    {
        get { return mSprite; }
        set { mSprite = value; }
    }
}
