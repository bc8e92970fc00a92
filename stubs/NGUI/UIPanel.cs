// Stand-in for NGUI's UIPanel: the object that groups and clips the widgets below it. A panel
// keeps its depth (drawing order among panels) and clip region (baseClipRegion is
// centre x, y and size x, y; clipOffset shifts what the region shows, as a scroll view does).
// Its rectangle for anchoring is the clip region.
using UnityEngine;

public class UIPanel : UIRect
{
    [SerializeField] int mDepth = 0;
    [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] Vector2 mClipOffset = Vector2.zero;

    /// <summary>
    /// Drawing order among panels: higher is drawn on top.
    /// </summary>
    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    /// <summary>
    /// The clip rectangle before the offset: centre x, y and width, height.
    /// </summary>
    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    /// <summary>
    /// Offset of the shown part of the content inside the clip region.
    /// </summary>
    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }

    /// <summary>
    /// The clip rectangle in the panel's space, offset included: centre x, y and width, height.
    /// </summary>
    public Vector4 finalClipRegion
    {
        get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w); }
    }

    public override Vector3[] worldCorners
    {
        get
        {
            Vector4 r = finalClipRegion;
            float x0 = r.x - r.z * 0.5f, y0 = r.y - r.w * 0.5f, x1 = x0 + r.z, y1 = y0 + r.w;
            Transform t = transform;
            return new Vector3[] { t.TransformPoint(new Vector3(x0, y0, 0f)), t.TransformPoint(new Vector3(x0, y1, 0f)), t.TransformPoint(new Vector3(x1, y1, 0f)), t.TransformPoint(new Vector3(x1, y0, 0f)) };
        }
    }

    /// <summary>
    /// An anchored panel takes the anchored rectangle as its clip region.
    /// </summary>
    protected override void OnAnchor(float left, float bottom, float right, float top)
    {
        Transform t = transform;
        Vector3 lo = t.InverseTransformPoint(new Vector3(left, bottom, 0f));
        Vector3 hi = t.InverseTransformPoint(new Vector3(right, top, 0f));
        mClipRange = new Vector4((lo.x + hi.x) * 0.5f - mClipOffset.x, (lo.y + hi.y) * 0.5f - mClipOffset.y, hi.x - lo.x, hi.y - lo.y);
    }
}
