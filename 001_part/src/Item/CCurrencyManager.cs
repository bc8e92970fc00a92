using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero's currencies and points (HERO.Money): balance per EPOINT_TYPE and, for points that
/// refill over time, when the next refill comes. Static helpers name a point and show its tooltip.
/// </summary>
public class CCurrencyManager
{
    public class CCurrencyData
    {
        public long m_Point;
        public float m_EndTime;         // Time.time of the next refill (0: none pending)
    }

    Dictionary<EPOINT_TYPE, CCurrencyData> m_Currency = new Dictionary<EPOINT_TYPE, CCurrencyData>();

    /// <summary>Sets a balance; InitTime is the seconds until the next refill (0: none).</summary>
    public void SetCurrency(EPOINT_TYPE Type, long Balance, float InitTime = 0f)
    {
        CCurrencyData Data;
        if (m_Currency.TryGetValue(Type, out Data) == false)
        {
            Data = new CCurrencyData();
            m_Currency.Add(Type, Data);
        }
        Data.m_Point = Balance;
        Data.m_EndTime = (InitTime > 0f) ? Time.time + InitTime : 0f;

        CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
        if (HeroMenu != null)
            HeroMenu.UpdatePoint(Type);
    }

    public int GetCurrency(EPOINT_TYPE Type)
    {
        CCurrencyData Data;
        if (m_Currency.TryGetValue(Type, out Data) == false)
            return 0;
        if (Data.m_Point > int.MaxValue) return int.MaxValue;
        return (int)Data.m_Point;
    }

    public CCurrencyData GetCurrencyData(EPOINT_TYPE Type)
    {
        CCurrencyData Data;
        m_Currency.TryGetValue(Type, out Data);
        return Data;
    }

    /// <summary>
    /// True when the hero holds at least Need of the point; otherwise false, with a "not enough"
    /// notice when bNotice is set.
    /// </summary>
    public bool CheckPoint(EPOINT_TYPE Type, long Need, bool bNotice)
    {
        long Have = 0;
        CCurrencyData Data;
        if (m_Currency.TryGetValue(Type, out Data))
            Have = Data.m_Point;
        if (Have >= Need)
            return true;

        if (bNotice)
            Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(TEXT_NOT_ENOUGH_POINT), GetPointName(Type)));
        return false;
    }

    /// <summary>Ancient coins are items: the inventory count of every ancient-coin item.</summary>
    public int GetAncientCoin()
    {
        return (int)Global.ItemMgr.GetItemCount_Inven(EITEM_TYPE.ITEM_TYPE_SPECIAL, EITEM_SUBTYPE.ITEM_SUBTYPE_ANCIENT_COIN);
    }

    public void Clear()
    {
        m_Currency.Clear();
    }

    // interface text "{0} is not enough."
    const uint TEXT_NOT_ENOUGH_POINT = 196;

    public static string GetPointName(EPOINT_TYPE Type)
    {
        SPointDEF? Def = IGlobal.DataMgr.GetPointDef(Type);
        if (Def.HasValue == false)
            return string.Empty;
        return IGlobal.DataMgr.GetNameText(Def.Value.NameId);
    }

    /// <summary>The point's name and description in the game tooltip.</summary>
    public static void ShowToolTip(EPOINT_TYPE Type)
    {
        ShowToolTip(Type, 0);
    }

    /// <summary>As ShowToolTip, with the amount given (when not 0).</summary>
    public static void ShowToolTip(EPOINT_TYPE Type, long Amount)
    {
        SPointDEF? Def = IGlobal.DataMgr.GetPointDef(Type);
        if (Def.HasValue == false)
            return;

        System.Text.StringBuilder SB = new System.Text.StringBuilder();
        SB.Append(IGlobal.DataMgr.GetNameText(Def.Value.NameId));
        if (Amount != 0)
            SB.AppendFormat(" x {0:n0}", Amount);
        SB.AppendLine();
        SB.Append(IGlobal.DataMgr.GetGameText(Def.Value.NameId));
        CGameToolTip.Show(SB.ToString(), Def.Value.IconId);
    }

    // interface text "Experience"
    const uint TEXT_EXP = 189;

    /// <summary>The experience reward tooltip.</summary>
    public static void ShowToolTipExp(long Exp)
    {
        CGameToolTip.Show(string.Format("{0} x {1:n0}", IGlobal.DataMgr.GetInterFaceText(TEXT_EXP), Exp));
    }
}
