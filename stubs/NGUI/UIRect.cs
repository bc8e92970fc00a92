// Stand-in for NGUI's UIRect, the base of UIWidget and UIPanel: a rectangle that can be anchored
// to another object. Each edge's anchor names a target transform, a relative point on the
// target's rectangle (0 = left/bottom edge, 1 = right/top edge) and an absolute pixel offset.
// UpdateAnchors moves and resizes the rectangle to its anchors, as NGUI does each frame.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    [System.Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative = 0f;
        public int absolute = 0;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }

        /// <summary>
        /// The anchor's position along one axis of the target's rectangle, in world space;
        /// lower/upper are the target's world edges on that axis.
        /// </summary>
        internal float Position(float lower, float upper)
        {
            return Mathf.Lerp(lower, upper, relative) + absolute;
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    /// <summary>
    /// Whether any edge has an anchor target.
    /// </summary>
    public bool isAnchored
    {
        get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; }
    }

    /// <summary>
    /// Corners of the rectangle in world space: bottom-left, top-left, top-right, bottom-right.
    /// </summary>
    public abstract Vector3[] worldCorners { get; }

    /// <summary>
    /// Forgets cached anchor state after targets change. The stand-in keeps no cache beyond the
    /// anchor points themselves, so this only makes sure every anchor point exists.
    /// </summary>
    public void ResetAnchors()
    {
        if (leftAnchor == null) leftAnchor = new AnchorPoint(0f);
        if (rightAnchor == null) rightAnchor = new AnchorPoint(1f);
        if (bottomAnchor == null) bottomAnchor = new AnchorPoint(0f);
        if (topAnchor == null) topAnchor = new AnchorPoint(1f);
    }

    /// <summary>
    /// Places the rectangle on its anchors: each anchored edge goes to its target's edge point
    /// plus the absolute offset; an edge without a target stays where it is.
    /// </summary>
    public void UpdateAnchors()
    {
        ResetAnchors();
        if (!isAnchored)
            return;

        Vector3[] mine = worldCorners;
        float left = mine[0].x, bottom = mine[0].y, right = mine[2].x, top = mine[2].y;

        float l, b, r, t;
        if (Edges(leftAnchor.target, out l, out b, out r, out t)) left = leftAnchor.Position(l, r);
        if (Edges(rightAnchor.target, out l, out b, out r, out t)) right = rightAnchor.Position(l, r);
        if (Edges(bottomAnchor.target, out l, out b, out r, out t)) bottom = bottomAnchor.Position(b, t);
        if (Edges(topAnchor.target, out l, out b, out r, out t)) top = topAnchor.Position(b, t);

        OnAnchor(left, bottom, right, top);
    }

    /// <summary>
    /// World edges of an anchor target: its UIRect's corners, or its position for a plain object.
    /// </summary>
    static bool Edges(Transform target, out float left, out float bottom, out float right, out float top)
    {
        left = bottom = right = top = 0f;
        if (target == null)
            return false;
        UIRect rect = target.GetComponent<UIRect>();
        if (rect != null)
        {
            Vector3[] c = rect.worldCorners;
            left = c[0].x; bottom = c[0].y; right = c[2].x; top = c[2].y;
        }
        else
        {
            Vector3 p = target.position;
            left = right = p.x;
            bottom = top = p.y;
        }
        return true;
    }

    /// <summary>
    /// Moves and resizes the rectangle so that its world edges are the given ones.
    /// </summary>
    protected abstract void OnAnchor(float left, float bottom, float right, float top);
}
