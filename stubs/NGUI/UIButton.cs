// Stand-in for NGUI's UIButton (with the colour part NGUI keeps in UIButtonColor). It reacts to
// the "OnClick" message the input sends: an enabled button runs its onClick delegates, a disabled
// one ignores the click. Enabling and disabling toggles the collider and swaps the colour and
// sprite of the button's widget, as NGUI does on screen.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    /// <summary>
    /// Delegates run when the button is clicked.
    /// </summary>
    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>
    /// Sprite shown while the button is disabled; empty keeps the normal sprite.
    /// </summary>
    public string disabledSprite = string.Empty;

    /// <summary>
    /// Colour of the button's widget while it is disabled.
    /// </summary>
    public Color disabledColor = Color.grey;

    /// <summary>
    /// Whether the sprite is snapped to its pixel size when the state sprite changes; with no
    /// renderer it is only kept for the game to read and clear.
    /// </summary>
    public bool pixelSnap = false;

    [SerializeField] string mNormalSprite = string.Empty;

    // The widget that shows the state: on the button's own object, else the first sprite below it.
    [System.NonSerialized] UIWidget mWidget;

    bool mInitDone = false;
    bool mEnabled = true;
    Color mStartingColor = Color.white;
    Color mDefaultColor = Color.white;

    void Awake()
    {
        Init();
    }

    void Init()
    {
        if (mInitDone)
            return;

        // A button built in code may get its widget after Awake; the colours are then taken on
        // first use.
        UIWidget widget = FindWidget();
        if (widget == null)
            return;
        mInitDone = true;

        mStartingColor = widget.color;
        mDefaultColor = widget.color;
        UISprite sprite = widget as UISprite;
        if (sprite != null && string.IsNullOrEmpty(mNormalSprite))
            mNormalSprite = sprite.spriteName;
    }

    UIWidget FindWidget()
    {
        if (mWidget != null)
            return mWidget;

        mWidget = GetComponent<UIWidget>();
        if (mWidget == null)
            mWidget = GetComponentInChildren<UISprite>();
        return mWidget;
    }

    /// <summary>
    /// Whether the button takes clicks. Setting it enables or disables the collider, so input no
    /// longer reaches the button, and shows the disabled colour and sprite.
    /// </summary>
    public bool isEnabled
    {
        get
        {
            if (!enabled)
                return false;
            Collider col = GetComponent<Collider>();
            if (col != null)
                return col.enabled;
            return mEnabled;
        }
        set
        {
            Init();
            mEnabled = value;
            Collider col = GetComponent<Collider>();
            if (col != null)
                col.enabled = value;
            ApplyState();
        }
    }

    /// <summary>
    /// Sprite shown while the button is enabled.
    /// </summary>
    public string normalSprite
    {
        get
        {
            Init();
            return mNormalSprite;
        }
        set
        {
            Init();
            mNormalSprite = value ?? string.Empty;
            ApplyState();
        }
    }

    /// <summary>
    /// Colour of the button's widget while it is enabled.
    /// </summary>
    public Color defaultColor
    {
        get
        {
            Init();
            return mDefaultColor;
        }
        set
        {
            Init();
            mDefaultColor = value;
            ApplyState();
        }
    }

    /// <summary>
    /// The text of the button's label, for the screen dump and callers that name buttons.
    /// </summary>
    public string text
    {
        get
        {
            UILabel label = GetComponentInChildren<UILabel>();
            return label != null ? label.text : string.Empty;
        }
        set
        {
            UILabel label = GetComponentInChildren<UILabel>();
            if (label != null)
                label.text = value;
        }
    }

    /// <summary>
    /// Makes sure the colour the widget had at start is recorded, so ResetDefaultColor can return
    /// to it.
    /// </summary>
    public void CacheDefaultColor()
    {
        Init();
    }

    /// <summary>
    /// Returns the default colour to the one the widget had at start and shows it.
    /// </summary>
    public void ResetDefaultColor()
    {
        Init();
        mDefaultColor = mStartingColor;
        ApplyState();
    }

    void ApplyState()
    {
        UIWidget widget = FindWidget();
        if (widget == null)
            return;

        bool enabledNow = isEnabled;
        widget.color = enabledNow ? mDefaultColor : disabledColor;

        UISprite sprite = widget as UISprite;
        if (sprite != null)
        {
            if (!enabledNow && !string.IsNullOrEmpty(disabledSprite))
                sprite.spriteName = disabledSprite;
            else if (!string.IsNullOrEmpty(mNormalSprite))
                sprite.spriteName = mNormalSprite;
        }
    }

    void OnClick()
    {
        if (!isEnabled)
            return;

        EventDelegate.Execute(onClick);
    }
}
