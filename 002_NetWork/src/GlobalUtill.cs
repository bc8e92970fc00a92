using UnityEngine;

/// <summary>
/// Small helpers shared by the windows and managers.
/// </summary>
public class GlobalUtill
{
    /// <summary>
    /// Shows or hides the object; a missing object is skipped and an object already in that state
    /// is left alone, so OnEnable/OnDisable run only on a real change.
    /// </summary>
    public static void GameObjectActive(GameObject obj, bool bActive)
    {
        if (obj == null || obj.activeSelf == bActive)
            return;

        obj.SetActive(bActive);
    }

    public static void GameObjectActive(Component com, bool bActive)
    {
        if (com == null)
            return;

        GameObjectActive(com.gameObject, bActive);
    }

    /// <summary>Puts the object and every object below it on Layer (so one camera sees them all).</summary>
    public static void SetChildLayer(Transform Root, int Layer)
    {
        if (Root == null)
            return;
        Root.gameObject.layer = Layer;
        for (int i = 0; i < Root.childCount; i++)
            SetChildLayer(Root.GetChild(i), Layer);
    }

    /// <summary>The host of the event images (banners and contents of CEventWindow), by service region.</summary>
    public static string GetEventCDN()
    {
        switch ((ELOCAL)GlobalLocal.Loacle)
        {
            case ELOCAL.SouthEastAsia_Test:
            case ELOCAL.SouthEastAsia:
            case ELOCAL.SouthEastAsia_ios_Test:
            case ELOCAL.SouthEastAsia_ios:
                return "http://cdn-sea.game.example/event";
            default:
                return "http://cdn.game.example/event";
        }
    }

    /// <summary>The character option that hides the model of an equipment slot (NONE: always shown).</summary>
    public static ECHARACTER_OPTION ConvertToCharacterOption(EITEM_EQUIP Slot)
    {
        switch (Slot)
        {
            case EITEM_EQUIP.EQUIP_SLOT_HEAD: return ECHARACTER_OPTION.CHARACTER_OPTION_OFF_ONLY_COSTUME_HAIR;
            case EITEM_EQUIP.EQUIP_SLOT_COS_HEAD: return ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_HAIR;
            case EITEM_EQUIP.EQUIP_SLOT_COS_BODY: return ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_BODY;
            case EITEM_EQUIP.EQUIP_SLOT_COS_LEG: return ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_SHOES;
            case EITEM_EQUIP.EQUIP_SLOT_COS_HAND: return ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_HAND;
            case EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON: return ECHARACTER_OPTION.CHARACTER_OPTION_OFF_COSTUME_REAR_WEAPON;
            default: return ECHARACTER_OPTION.NONE;
        }
    }

    /// <summary>The width of a character at FontSize: full width for CJK and Hangul, about half for the rest.</summary>
    static float CharWidth(char c, int FontSize)
    {
        bool wide = (c >= 0x1100 && c <= 0x11FF) || (c >= 0x2E80 && c <= 0xA4CF) || (c >= 0xAC00 && c <= 0xD7A3) || (c >= 0xF900 && c <= 0xFAFF) || (c >= 0xFF00 && c <= 0xFF60);
        return wide ? FontSize : FontSize * 0.55f;
    }

    /// <summary>
    /// How many characters of Str fit in Width at FontSize (NGUI colour codes such as [FF0000] and
    /// [-] take no room). A line is broken after its last space when it has one. When a colour is
    /// still open at the break, PrevString gets its code, for the caller to put in front of the
    /// next line. Always at least 1 for a non-empty string, so the caller's loop ends.
    /// </summary>
    public static int CutStringRevisebyWidth(string Str, int Width, ref string PrevString, Font CutFont, int FontSize)
    {
        if (string.IsNullOrEmpty(Str))
            return 0;
        if (FontSize <= 0)
            FontSize = CutFont != null ? CutFont.fontSize : 16;

        float used = 0f;
        int lastSpace = -1;
        string openColor = null;
        string colorAtSpace = null;
        int i = 0;
        while (i < Str.Length)
        {
            char c = Str[i];
            if (c == '[')
            {
                int close = Str.IndexOf(']', i);
                if (close > i)
                {
                    string code = Str.Substring(i, close - i + 1);
                    if (code == "[-]")
                    {
                        openColor = null;
                        i = close + 1;
                        continue;
                    }
                    if (code.Length == 8 && System.Text.RegularExpressions.Regex.IsMatch(code, "^\\[[0-9A-Fa-f]{6}\\]$"))
                    {
                        openColor = code;
                        i = close + 1;
                        continue;
                    }
                }
            }
            float w = CharWidth(c, FontSize);
            if (used + w > Width && i > 0)
            {
                int cut = i;
                string color = openColor;
                if (c != ' ' && lastSpace > 0)
                {
                    cut = lastSpace + 1;
                    color = colorAtSpace;
                }
                PrevString = color;
                return cut;
            }
            used += w;
            if (c == ' ')
            {
                lastSpace = i;
                colorAtSpace = openColor;
            }
            i++;
        }
        PrevString = null;
        return Str.Length;
    }
}
