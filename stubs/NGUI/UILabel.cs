// Stand-in for NGUI's UILabel. The text is stored and read back (the screen dump reads `text`).
// Not stock NGUI but called by the game: `defaultColor`, the colour the label had at Awake.
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
    static readonly Regex s_UrlTag = new Regex(@"\[url=([^\]]*)\]", RegexOptions.IgnoreCase);

    [SerializeField] protected string mText = string.Empty;
    [SerializeField] protected int mFontSize = 16;

    Color mDefaultColor = Color.white;
    bool mDefaultColorSet = false;

    void Awake()
    {
        RememberDefaultColor();
    }

    void RememberDefaultColor()
    {
        if (mDefaultColorSet)
            return;
        mDefaultColor = mColor;
        mDefaultColorSet = true;
    }

    /// <summary>
    /// The label's text; null is stored as an empty string.
    /// </summary>
    public string text
    {
        get { return mText; }
        set { mText = value ?? string.Empty; }
    }

    /// <summary>
    /// Size of the font in pixels (the height of one line).
    /// </summary>
    public int fontSize
    {
        get { return mFontSize; }
        set { mFontSize = Mathf.Clamp(value, 0, 256); }
    }

    /// <summary>
    /// The colour the label had when it woke up, so callers can restore it after tinting.
    /// </summary>
    public Color defaultColor
    {
        get
        {
            RememberDefaultColor();
            return mDefaultColor;
        }
    }

    /// <summary>
    /// The target of the [url=...] link under the given world position. With no renderer there
    /// is no glyph layout, so the first link of the text is the one hit; null when the text has no
    /// link.
    /// </summary>
    public string GetUrlAtPosition(Vector3 worldPos)
    {
        if (string.IsNullOrEmpty(mText))
            return null;

        Match match = s_UrlTag.Match(mText);
        if (!match.Success)
            return null;
        return match.Groups[1].Value;
    }
}
