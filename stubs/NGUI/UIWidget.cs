// Stand-in for NGUI's UIWidget (the base of every drawable NGUI element). There is no renderer:
// a widget keeps its colour, size, depth and pivot so that the game and the screen dump can read
// them back.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    /// <summary>
    /// The point of the widget its position refers to.
    /// </summary>
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth = 0;

    /// <summary>
    /// Tint of the widget, alpha included.
    /// </summary>
    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    /// <summary>
    /// The alpha part of <see cref="color"/>.
    /// </summary>
    public float alpha
    {
        get { return mColor.a; }
        set
        {
            Color c = mColor;
            c.a = value;
            mColor = c;
        }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set { mPivot = value; }
    }

    /// <summary>
    /// Width in pixels; a widget is never narrower than 2, as in NGUI.
    /// </summary>
    public int width
    {
        get { return mWidth; }
        set { mWidth = value < 2 ? 2 : value; }
    }

    /// <summary>
    /// Height in pixels; a widget is never lower than 2, as in NGUI.
    /// </summary>
    public int height
    {
        get { return mHeight; }
        set { mHeight = value < 2 ? 2 : value; }
    }

    /// <summary>
    /// Drawing order among the widgets of a panel: higher is drawn on top.
    /// </summary>
    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }
}
