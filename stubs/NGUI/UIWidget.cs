// Stand-in for NGUI's UIWidget (the base of every drawable NGUI element). There is no renderer:
// a widget keeps its colour, size, depth and pivot so that the game and the screen dump can read
// them back, and computes its corners and bounds from them.
using UnityEngine;

public class UIWidget : UIRect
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

    /// <summary>
    /// Offset of the pivot inside the rectangle: (0,0) bottom-left to (1,1) top-right.
    /// </summary>
    public Vector2 pivotOffset
    {
        get
        {
            float x = (mPivot == Pivot.TopLeft || mPivot == Pivot.Left || mPivot == Pivot.BottomLeft) ? 0f
                : (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) ? 1f : 0.5f;
            float y = (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight) ? 0f
                : (mPivot == Pivot.TopLeft || mPivot == Pivot.Top || mPivot == Pivot.TopRight) ? 1f : 0.5f;
            return new Vector2(x, y);
        }
    }

    /// <summary>
    /// Corners in the widget's own space: bottom-left, top-left, top-right, bottom-right.
    /// </summary>
    public Vector3[] localCorners
    {
        get
        {
            Vector2 po = pivotOffset;
            float x0 = -po.x * mWidth, y0 = -po.y * mHeight;
            float x1 = x0 + mWidth, y1 = y0 + mHeight;
            return new Vector3[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
        }
    }

    public override Vector3[] worldCorners
    {
        get
        {
            Vector3[] c = localCorners;
            Transform t = transform;
            for (int i = 0; i < 4; i++) c[i] = t.TransformPoint(c[i]);
            return c;
        }
    }

    /// <summary>
    /// Bounds of the widget's rectangle in the space of the given transform (its own space for
    /// null).
    /// </summary>
    public Bounds CalculateBounds(Transform relativeParent)
    {
        Vector3[] c = relativeParent == null ? localCorners : worldCorners;
        if (relativeParent != null)
            for (int i = 0; i < 4; i++) c[i] = relativeParent.InverseTransformPoint(c[i]);
        Vector3 min = c[0], max = c[0];
        for (int i = 1; i < 4; i++) { min = Vector3.Min(min, c[i]); max = Vector3.Max(max, c[i]); }
        return new Bounds((min + max) * 0.5f, max - min);
    }

    public Bounds CalculateBounds() { return CalculateBounds(null); }

    protected override void OnAnchor(float left, float bottom, float right, float top)
    {
        Transform t = transform;
        Vector3 scale = t.lossyScale;
        float sx = scale.x == 0f ? 1f : scale.x, sy = scale.y == 0f ? 1f : scale.y;
        width = Mathf.RoundToInt((right - left) / sx);
        height = Mathf.RoundToInt((top - bottom) / sy);
        Vector2 po = pivotOffset;
        Vector3 world = new Vector3(Mathf.Lerp(left, right, po.x), Mathf.Lerp(bottom, top, po.y), t.position.z);
        t.position = world;
    }
}
