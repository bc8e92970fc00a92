/*
 * Defines the number-box styles and the box itself. Each CreateNumberBox overload stores its
 * callback, turns its item, booty, point or property arguments into display names and calls Setup.
 * Setup fixes the maximum, the unit price and the style and resets the count to 1. From then on
 * SetCount is the only place the count changes, whether from the buttons, typed input or Setup,
 * and it redraws the count and the price each time. OnAnswer passes the final count to whichever
 * callbacks are set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>How a number box shows its price line.</summary>
public enum ENUMBER_BOX_STYLE
{
    NONE = 0,       // count only
    BUY,            // count and the total price to pay
    SELL,           // count and the total price received
}

/// <summary>
/// Asks for a count between 1 and a maximum: minus/plus/max buttons and a typed value, with the
/// total price shown when the box has one. OK answers (true, count, the caller's object).
/// </summary>
public class CNumberBox : CPopupBox
{
    public UILabel m_TextLabel;
    public UILabel m_NameLabel;
    public UILabel m_PriceLabel;
    public UIInput m_CountInput;
    public UILabel m_CountLabel;
    public GameObject m_MinusButton;
    public GameObject m_PlusButton;
    public GameObject m_MaxButton;
    public GameObject m_OkButton;
    public GameObject m_CancelButton;

    /// <summary>
    /// Kept so that 1 &lt;= m_Count &lt;= m_MaxCount; Setup and SetCount enforce it.
    /// </summary>
    UInt16 m_Count = 1;
    UInt16 m_MaxCount = 1;
    /// <summary>
    /// Unit price; the shown total is this times the count unless a price callback is set.
    /// </summary>
    long m_Price = 0;
    string m_PriceName = string.Empty;
    object m_ReturnObject = null;
    UInt16 m_BootyId = 0;
    ENUMBER_BOX_STYLE m_Style = ENUMBER_BOX_STYLE.NONE;
    NumberBoxEvent m_BoxEvent;
    NumberBoxBootyEvent m_BootyEvent;
    NumberBoxGetPrice m_GetPrice;

    public override void Initialization()
    {
        base.Initialization();
        // Minus at 1 asks for 0, which the clamp in SetCount turns back into 1; plus at the
        // maximum likewise stays put.
        BindButton(m_MinusButton, () => SetCount(m_Count - 1));
        BindButton(m_PlusButton, () => SetCount(m_Count + 1));
        BindButton(m_MaxButton, () => SetCount(m_MaxCount));
        BindButton(m_OkButton, OnOkBtn);
        BindButton(m_CancelButton, () => Answer(false));
        if (m_CountInput != null)
            EventDelegate.Set(m_CountInput.onChange, OnInputChange);
    }

    public UInt16 Count { get { return m_Count; } }
    public UInt16 MaxCount { get { return m_MaxCount; } }

    void Setup(string Text, string Name, UInt16 MaxCount, long Price, string PriceName, object ReturnObject, ENUMBER_BOX_STYLE Style)
    {
        // A maximum of 0 becomes 1, so the box always offers at least one.
        m_MaxCount = (UInt16)Math.Max(1, (int)MaxCount);
        m_Price = Price;
        m_PriceName = PriceName ?? string.Empty;
        m_ReturnObject = ReturnObject;
        m_Style = Style;
        SetLabel(m_TextLabel, Text);
        SetLabel(m_NameLabel, Name);
        SetCount(1);
    }

    public void CreateNumberBoxbyPrice(string StrMsg, EPROPERTY_TYPE Type, ushort PriceId, long Price, ushort MaxCount, NumberBoxEvent BoxEvent, NumberBoxGetPrice GetPriceEvent)
    {
        m_BoxEvent = BoxEvent;
        // The callback takes the count and returns the total, replacing unit price times count.
        m_GetPrice = GetPriceEvent;
        Setup(StrMsg, string.Empty, MaxCount, Price, PropertyName(Type, PriceId), null, ENUMBER_BOX_STYLE.BUY);
    }

    public void CreateNumberBox(string StrMsg, SItemDEF? ItemDef, UInt16 MaxCount, NumberBoxEvent BoxEvent)
    {
        m_BoxEvent = BoxEvent;
        Setup(StrMsg, ItemDef != null ? ItemName(ItemDef.Value.Id) : string.Empty, MaxCount, 0, null, null, ENUMBER_BOX_STYLE.NONE);
    }

    public void CreateNumberBox(SItemDEF? ItemDef, EPOINT_TYPE Type, long Price, UInt16 MaxCount, object ReturnObject, ENUMBER_BOX_STYLE BoxStyle, NumberBoxEvent BoxEvent)
    {
        m_BoxEvent = BoxEvent;
        Setup(string.Empty, ItemDef != null ? ItemName(ItemDef.Value.Id) : string.Empty, MaxCount, Price, PointName(Type), ReturnObject, BoxStyle);
    }

    public void CreateNumberBox(SItemDEF? ItemDef, SItemDEF? PriceItem, long Price, UInt16 MaxCount, object ReturnObject, ENUMBER_BOX_STYLE BoxStyle, NumberBoxEvent BoxEvent)
    {
        m_BoxEvent = BoxEvent;
        Setup(string.Empty, ItemDef != null ? ItemName(ItemDef.Value.Id) : string.Empty, MaxCount, Price,
              PriceItem != null ? ItemName(PriceItem.Value.Id) : string.Empty, ReturnObject, BoxStyle);
    }

    public void CreateNumberBox(SItemDEF? ItemDef, SBootyDEF? PriceItem, long Price, UInt16 MaxCount, object ReturnObject, ENUMBER_BOX_STYLE BoxStyle, NumberBoxEvent BoxEvent)
    {
        m_BoxEvent = BoxEvent;
        Setup(string.Empty, ItemDef != null ? ItemName(ItemDef.Value.Id) : string.Empty, MaxCount, Price,
              PriceItem != null ? BootyName(PriceItem.Value.Id) : string.Empty, ReturnObject, BoxStyle);
    }

    /// <summary>How many of a collected booty to use: up to the amount the hero holds.</summary>
    public void CreateNumberBox(UInt16 BootyID, NumberBoxBootyEvent BoxEvent)
    {
        m_BootyId = BootyID;
        m_BootyEvent = BoxEvent;
        Setup(string.Empty, BootyName(BootyID), UInt16.MaxValue, 0, null, null, ENUMBER_BOX_STYLE.NONE);
    }

    public void CreateNumberBox(EPROPERTY_TYPE eType, UInt16 Id, EPROPERTY_TYPE eTPriceType, UInt16 PriceId, long Price, UInt16 MaxCount, object ReturnObject, ENUMBER_BOX_STYLE BoxStyle, NumberBoxEvent BoxEvent)
    {
        m_BoxEvent = BoxEvent;
        Setup(string.Empty, PropertyName(eType, Id), MaxCount, Price, PropertyName(eTPriceType, PriceId), ReturnObject, BoxStyle);
    }

    /// <summary>Sets the count, kept between 1 and the maximum, and refreshes the count and price.</summary>
    public void SetCount(int Count)
    {
        // Example: with a maximum of 10, 25 becomes 10 and -3 becomes 1.
        m_Count = (UInt16)Mathf.Clamp(Count, 1, m_MaxCount);
        string text = m_Count.ToString();
        SetLabel(m_CountLabel, text);
        // The input is written back only when its text differs. The rewrite fires onChange again,
        // and OnInputChange then finds the typed value equal to m_Count and stops.
        if (m_CountInput != null && m_CountInput.value != text)
            m_CountInput.value = text;
        RefreshPrice();
    }

    void OnInputChange()
    {
        int typed;
        // Text that does not parse, such as an empty field, leaves the count unchanged.
        if (m_CountInput != null && int.TryParse(m_CountInput.value, out typed) && typed != m_Count)
            SetCount(typed);
    }

    public long TotalPrice
    {
        // Example: a unit price of 150 and a count of 3 give 450.
        get { return m_GetPrice != null ? m_GetPrice(m_Count) : m_Price * m_Count; }
    }

    void RefreshPrice()
    {
        if (m_PriceLabel == null)
            return;
        // A NONE box shows no price line unless a price callback was given.
        if (m_Style == ENUMBER_BOX_STYLE.NONE && m_GetPrice == null)
            m_PriceLabel.text = string.Empty;
        else
            m_PriceLabel.text = (m_PriceName.Length > 0 ? m_PriceName + " " : string.Empty) + TotalPrice.ToString("N0");
    }

    public void OnOkBtn()
    {
        // Reads the input once more, so a value typed but not yet applied still counts before
        // answering.
        OnInputChange();
        Answer(true);
    }

    protected override void OnAnswer(bool bResult)
    {
        // Both callbacks are checked. Each receives the result and the count; the item-box
        // callback also gets the stored object, the booty callback the booty id.
        if (m_BoxEvent != null)
            m_BoxEvent(bResult, m_Count, m_ReturnObject);
        if (m_BootyEvent != null)
            m_BootyEvent(bResult, m_BootyId, m_Count);
    }
}
