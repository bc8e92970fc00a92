// Stand-in for NGUI's UIToggle: a check box or radio button. A click flips it (a checked radio
// button stays checked); toggles sharing a non-zero group are exclusive, so checking one unchecks
// the others. Every change runs onChange with UIToggle.current set to the toggle, and shows or
// hides the activeSprite; a change made inside another toggle's onChange does not notify. For
// the screen dump, text reads "[x]" or "[ ]".
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    /// <summary>
    /// Every enabled toggle, so that a group can be searched.
    /// </summary>
    public static List<UIToggle> list = new List<UIToggle>();

    /// <summary>
    /// The toggle whose onChange is running.
    /// </summary>
    public static UIToggle current;

    /// <summary>
    /// Toggles with the same non-zero group are radio buttons: one of them is checked.
    /// </summary>
    public int group = 0;

    /// <summary>
    /// Shown while checked, hidden while unchecked.
    /// </summary>
    public UIWidget activeSprite;

    /// <summary>
    /// The state the toggle starts in.
    /// </summary>
    public bool startsActive = false;

    /// <summary>
    /// Whether a radio button can be unchecked by clicking it again.
    /// </summary>
    public bool optionCanBeNone = false;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    [System.NonSerialized] bool mIsActive = true;
    [System.NonSerialized] bool mStarted = false;
    bool mEnabled = true;

    /// <summary>
    /// Whether the toggle is checked. Setting it notifies onChange when the state changes.
    /// </summary>
    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone || !mStarted) Set(value, true);
        }
    }

    /// <summary>
    /// The check box as the screen dump shows it.
    /// </summary>
    public string text
    {
        get { return value ? "[x]" : "[ ]"; }
    }

    /// <summary>
    /// Whether the toggle takes clicks: its collider's state, else its own flag.
    /// </summary>
    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = GetComponent<Collider>();
            return col != null ? col.enabled : mEnabled;
        }
        set
        {
            mEnabled = value;
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
        }
    }

    void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    void OnDisable() { list.Remove(this); }

    void Start()
    {
        if (mStarted) return;
        // As in NGUI, the starting state is applied as a change, so onChange hears it.
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive);
    }

    void OnClick()
    {
        if (enabled && isEnabled)
            value = !value;
    }

    /// <summary>
    /// Checks or unchecks the toggle. Checking one of a group unchecks the others first. With
    /// notify, and no other toggle's onChange running, onChange runs with UIToggle.current set to
    /// this toggle. Before Start the state is
    /// only recorded; Start then applies it.
    /// </summary>
    public void Set(bool state, bool notify = true)
    {
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
            return;
        }
        if (mIsActive == state) return;

        if (state && group != 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                UIToggle other = list[i];
                if (other != this && other != null && other.group == group && other.mIsActive)
                    other.Set(false, notify);
            }
        }

        mIsActive = state;
        if (activeSprite != null)
            activeSprite.alpha = state ? 1f : 0f;

        // As in NGUI, a toggle changed by another toggle's onChange does not notify, so a
        // handler that sets other toggles is not re-entered.
        if (notify && current == null)
        {
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }
}
