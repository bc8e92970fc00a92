// Stand-in for NGUI's UIScrollBar: a slider whose value is the scroll position (0 = top or left,
// 1 = bottom or right). Its foreground is the thumb: the value moves the thumb along the
// background (down a tall bar, right along a wide one) instead of resizing it.
using UnityEngine;

public class UIScrollBar : UISlider
{
    public override void ForceUpdate()
    {
        if (mFG == null || mBG == null) return;
        Vector3 pos = mFG.transform.localPosition;
        Vector3 bg = mBG.transform.localPosition;
        if (mBG.height >= mBG.width)
        {
            float travel = Mathf.Max(0f, mBG.height - mFG.height);
            pos.y = bg.y + travel * (0.5f - value);
        }
        else
        {
            float travel = Mathf.Max(0f, mBG.width - mFG.width);
            pos.x = bg.x + travel * (value - 0.5f);
        }
        mFG.transform.localPosition = pos;
    }
}
