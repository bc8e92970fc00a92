// Stand-in for NGUI's UIProgressBar, UISlider and UIScrollBar. A bar keeps a value from 0 to 1
// (snapped to numberOfSteps when set), notifies onChange with UIProgressBar.current set when the
// value changes, and shows it by resizing its foreground widget. For the screen dump, text reads the value as a percentage.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    /// <summary>
    /// The bar whose onChange is running.
    /// </summary>
    public static UIProgressBar current;

    /// <summary>
    /// Number of values the bar can take; 0 or 1 means any value.
    /// </summary>
    public int numberOfSteps = 0;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected UIWidget mFG;
    [SerializeField] protected UIWidget mBG;
    [SerializeField] protected float mValue = 1f;

    // Full size of the foreground, taken the first time the value is shown.
    [System.NonSerialized] int mFullWidth = -1;

    /// <summary>
    /// The widget that grows with the value.
    /// </summary>
    public UIWidget foregroundWidget
    {
        get { return mFG; }
        set { mFG = value; }
    }

    /// <summary>
    /// The widget behind the foreground.
    /// </summary>
    public UIWidget backgroundWidget
    {
        get { return mBG; }
        set { mBG = value; }
    }

    /// <summary>
    /// The value from 0 to 1, snapped to the steps. Setting a different value shows it and runs
    /// onChange.
    /// </summary>
    public float value
    {
        get
        {
            if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
            return mValue;
        }
        set
        {
            float before = this.value;
            mValue = Mathf.Clamp01(value);
            float after = this.value;
            if (before == after) return;
            ForceUpdate();
            UIProgressBar previous = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = previous;
        }
    }

    /// <summary>
    /// The value as the screen dump shows it.
    /// </summary>
    public string text
    {
        get { return Mathf.RoundToInt(value * 100f) + "%"; }
    }

    protected virtual void Start()
    {
        ForceUpdate();
    }

    /// <summary>
    /// Shows the value: the foreground widget gets a width in proportion to its full width.
    /// </summary>
    public virtual void ForceUpdate()
    {
        if (mFG == null) return;
        if (mFullWidth < 0) mFullWidth = mFG.width;
        mFG.width = Mathf.Max(2, Mathf.RoundToInt(mFullWidth * value));
    }
}
