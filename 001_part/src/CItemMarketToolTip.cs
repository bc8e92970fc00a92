/*
 * Shows an item's details in a market pop-up and drives buying, selling or plain viewing of that
 * item. SetItemToolTip is the entry point. It clears the old state, stores the item, then fills
 * the header (SetInfo_Item), the ability area (SetTab) and the price and button area (SetMode), in
 * that order. The tab toggles call OnTab0 to OnTab4, which refill the ability area from the stored
 * m_Item. The price input handlers work out the seller's net amount, and OnOkBtn asks for
 * confirmation before sending a buy or sell request. One StringBuilder is shared by every
 * text-building method, so each one clears it before use.
 */
using System;
using System.Globalization;
using UnityEngine;

public class CItemMarketToolTip : CWindow
{
    /// <summary>
    /// Chooses what SetMode shows and what OnOkBtn does: Buy confirms a purchase of m_Data, Sell
    /// takes a price typed by the user, and Info hides every price control and the OK button.
    /// </summary>
    public enum EType
    {
        Buy,
        Sell,
        Info,
    }


    public UILabel m_ItemName;
    public UISprite m_ItemIconPos;
    private CIcon2D m_ItemIcon;
    public UILabel m_ItemType;
    public UILabel m_ItemClass;
    public UILabel m_ItemLv;
    public UILabel m_ItemItemGearscore;
    public UILabel m_ItemGrade;
    public UILabel m_OtherLabel;

    public UISlider m_ReforgeEXP;
    public UILabel m_ReforgeEXPLabel;

    public GameObject m_Tap;
    /// <summary>
    /// Toggles indexed 0 to 4; ResetTab enables 1 to 4 from item data, and OnTab0 to OnTab4 match
    /// these indices.
    /// </summary>
    public UIToggle[] m_TabBtn;

    public GameObject m_Ability;
    public UILabel m_AbilityTitle;
    public UIPanel m_AbilityView;
    public GameObject m_AbilityViewGrid;
    public UILabel m_AbilityLabel;

    public GameObject m_Socket;
    public UILabel[] m_SocketLabel;
    public UISprite[] m_SocketIconPos;
    /// <summary>
    /// Built in InitWindow with one icon per m_SocketIconPos entry; the loops index this array and
    /// m_SocketLabel with the same counter, so both arrays must be the same length.
    /// </summary>
    private CIcon2D[] m_SocketIcon;

    public GameObject   m_PriceInfo;
    public UILabel      m_PirceTypeLable;
    public UILabel      m_PriceLable;
    public GameObject   m_PriceIconBack;
    private CIcon2D     m_PriceIcon;

    public GameObject m_PirceInput;
    public UIInput      m_PirceAddInput;
    public UILabel      m_PirceInputLable;
    public GameObject   m_PriceInputIconBack;
    private CIcon2D     m_PriceInputIcon;

    public CButtonControl m_Ok;
    public UILabel m_InfoLabel;

    /// <summary>
    /// Kept when the shown item changes, so ResetTab tries to reopen the tab the user last picked
    /// and falls back only when that tab is disabled for the new item.
    /// </summary>
    private int m_SelectTapIdx = 0;

    private CItem m_Item;
    public CItem Item { get { return m_Item; } }

    /// <summary>
    /// Opaque payload from the caller; in Buy mode OnOkBtn casts it to
    /// PacketDataDef.MARKETITEM_INFO, and in Sell mode it is not read.
    /// </summary>
    private object m_Data;
    public object Data { get { return m_Data; } }

    private EType m_Type;
    private Int64 m_Price;
    /// <summary>
    /// Price the user typed for a sale, in whole currency units; OnOkBtn sends this value in the
    /// sell request.
    /// </summary>
    private Int64 m_InputPrice;
    /// <summary>
    /// Despite the name, this holds what remains of m_InputPrice after the market fee is taken off;
    /// it is shown in m_PriceLable and in the sell confirmation text.
    /// </summary>
    private Int64 m_Commission;

    protected System.Text.StringBuilder SB = new System.Text.StringBuilder();

    /// <summary>
    /// Creates the 2D icons under their placeholder objects, then blanks the window. The two price
    /// icons are created only when still null, so a second run does not add more of them.
    /// </summary>
    protected override void InitWindow()
    {
        m_ItemIcon = Global.WindowMgr.CreateIcon2D(m_ItemIconPos.gameObject).GetComponent<CIcon2D>();
        m_ItemIcon.SetDepth(20);
        m_SocketIcon = new CIcon2D[m_SocketIconPos.Length];
        for (int i = 0; i < m_SocketIconPos.Length; ++i)
        {
            m_SocketIcon[i] = Global.WindowMgr.CreateIcon2D(m_SocketIconPos[i].gameObject).GetComponent<CIcon2D>();
            m_SocketIcon[i].SetSize(40, 40);
            m_SocketIcon[i].SetDepth(20);
        }
        if (m_PriceIcon == null)
        {
            m_PriceIcon = Global.WindowMgr.CreateIcon2D(m_PriceIconBack).GetComponent<CIcon2D>();
            m_PriceIcon.SetSize(45, 45);
            m_PriceIcon.SetDepth(20);
        }

        if (m_PriceInputIcon == null)
        {
            m_PriceInputIcon = Global.WindowMgr.CreateIcon2D(m_PriceInputIconBack).GetComponent<CIcon2D>();
            m_PriceInputIcon.SetSize(45, 45);
            m_PriceInputIcon.SetDepth(20);
        }
        
       
        // m_Item is still null here, so this only blanks the texts and hides the tab bar and the
        // socket panel.
        Clear(true);
    }
    /// <summary>
    /// Deselects the previous item's linked icon only when bSelectClear is true. ClearInfo and
    /// ClearAbility(true) still run every time, so the header and ability texts are always blank
    /// afterwards.
    /// </summary>
    private void Clear(bool bSelectClear = true)
    {
        if (bSelectClear == true && m_Item != null && m_Item.LinkIcon != null)
        {
            m_Item.LinkIcon.SetSelect(false);
        }
        m_Item = null;

        ClearInfo();
        ClearAbility(true);
        m_Tap.gameObject.SetActive(false);
    }

    private void ClearInfo()
    {
        m_ItemName.text = string.Empty;
        m_ItemType.text = string.Empty;
        m_ItemClass.text = string.Empty;
        m_ItemLv.text = string.Empty;
        m_ItemItemGearscore.text = string.Empty;
        m_ItemGrade.text = string.Empty;

        if (m_ItemIcon != null)
        {
            m_ItemIcon.Reset(true);
        }
    }
    /// <summary>
    /// DisableSocket false leaves m_Socket's active state alone so SetCraftAbility can decide it
    /// after filling the slots; the slot texts and icons are reset either way.
    /// </summary>
    private void ClearAbility(bool DisableSocket)
    {
        m_AbilityTitle.text = string.Empty;
        m_AbilityLabel.text = string.Empty;
        if (DisableSocket)
        {
            m_Socket.SetActive(false);
        }
        for (int i = 0; i < m_SocketLabel.Length; ++i)
        {
            m_SocketLabel[i].text = string.Empty;
            m_SocketIcon[i].SetDefaultSprite();
        }
    }
    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
    }
    /// <summary>
    /// Reads Item, so m_Item must be set before this runs. The market definition for the item's id
    /// decides whether selling is offered at all.
    /// </summary>
    private void SetMode(EType Type, Int64 Price)
    {
        m_InputPrice = 0;
        m_Commission = 0;

        SItemMarket? MarketDef = IGlobal.DataMgr.GetItemMarket(Item.ItemDef.Value.Id);
        switch (Type)
        {
            case EType.Buy:
                {
                    GlobalUtill.GameObjectActive(m_Ok.gameObject, true);
                    GlobalUtill.GameObjectActive(m_PriceInfo, true);
                    GlobalUtill.GameObjectActive(m_PirceInput, false);
                    if (MarketDef.HasValue)
                    {
                        // The n0 format adds group separators and no decimals; under a culture
                        // that uses commas, a price of 1234567 shows as 1,234,567.
                        m_PriceLable.text = string.Format("{0:n0}", Price);
                        m_PirceTypeLable.text = IGlobal.DataMgr.GetInterFaceText(1705);
                        // Without a market definition the Buy branch leaves the price text and
                        // icon as they were, but it still shows the OK button.
                        m_PriceIcon.SetPointSprite((EPOINT_TYPE)MarketDef.Value.PriceId);
                    }
                    m_InfoLabel.text = string.Empty;

                    m_Ok.SetText(1701);
                }
                break;
            case EType.Sell:
                {
                    if (MarketDef.HasValue == true)
                    {
                        GlobalUtill.GameObjectActive(m_PriceInfo, true);
                        GlobalUtill.GameObjectActive(m_PirceInput, true);
                        m_PriceIcon.SetPointSprite((EPOINT_TYPE)MarketDef.Value.PriceId);
                        // The net amount starts at "0" and is refilled by OnInputChange and
                        // OnInputSubmit as the user types.
                        m_PriceLable.text = "0";
                        m_PirceTypeLable.text = IGlobal.DataMgr.GetInterFaceText(1706);

                        m_PriceInputIcon.SetPointSprite((EPOINT_TYPE)MarketDef.Value.PriceId);
                        m_PirceAddInput.value = "0";
                        m_PirceInputLable.text = IGlobal.DataMgr.GetInterFaceText(1705);

                        GlobalUtill.GameObjectActive(m_Ok.gameObject, true);
                        m_Ok.SetText(1704);
                        m_Ok.Key = EBtnControlKey.key_4;

                        SB.Clear();
                        // Stackable items (Amount above 1) get an extra notice line and a blank
                        // line before the fee-rate line.
                        if (m_Item.ItemDef.Value.Amount > 1)
                        {
                            SB.AppendLine(IGlobal.DataMgr.GetInterFaceText(1725));
                            SB.AppendLine();
                        }
                        SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(1711), MarketDef.Value.BuyFreeRate);
                        m_InfoLabel.text = SB.ToString();
                    }
                    else
                    {
                        // The item has no market entry, so it cannot be listed: price rows and the
                        // OK button are hidden and only a notice is shown.
                        GlobalUtill.GameObjectActive(m_PriceInfo, false);
                        GlobalUtill.GameObjectActive(m_PirceInput, false);

                        GlobalUtill.GameObjectActive(m_Ok.gameObject, false);

                        m_InfoLabel.text = IGlobal.DataMgr.GetInterFaceText(1710);
                    }
                }
                break;
            case EType.Info:
                {

                    GlobalUtill.GameObjectActive(m_Ok.gameObject, false);
                    GlobalUtill.GameObjectActive(m_PriceInfo, false);
                    GlobalUtill.GameObjectActive(m_PirceInput, false);

                    m_PirceTypeLable.text = IGlobal.DataMgr.GetInterFaceText(1705);
                    m_InfoLabel.text = string.Empty;
                }
                break;
        }
    }
    /// <summary>
    /// The linked icon stays selected when the same item is shown again, because Clear gets false
    /// in that case. The fields are stored before the three fill steps, because SetTab and SetMode
    /// read m_Item through Item.
    /// </summary>
    public void SetItemToolTip(EType Type, CItem Item, SItemOwner? ItemOwner, int Price, object Data)
    {
        Clear(m_Item == Item ? false : true);

        m_Item = Item;
        m_Data = Data;
        m_Type = Type;
        m_Price = Price;

        SetInfo_Item(Item, ItemOwner);
        // SetTab dispatches on item type. Weapon, armor, glove, shield and accessory types get the
        // tab bar, and ResetTab chooses which tab is on; this method writes no ability text for
        // those types itself. A rune shows its combined abilities when it has an AbilityId, then
        // the tooltip text. Every other type shows only the tooltip text. Nothing happens when
        // ItemDef is null.
        SetTab(m_Item);
        SetMode(m_Type, m_Price);
    }
    private void SetTab(CItem Item)
    {
        if (Item.ItemDef.HasValue)
        {
            switch ((EITEM_TYPE)Item.ItemDef.Value.Type)
            {
                case EITEM_TYPE.ITEM_TYPE_WEAPON:
                case EITEM_TYPE.ITEM_TYPE_ARMOR:
                case EITEM_TYPE.ITEM_TYPE_GLOVE:
                case EITEM_TYPE.ITEM_TYPE_SHIELD:
                case EITEM_TYPE.ITEM_TYPE_ACC:
                    m_Tap.gameObject.SetActive(true);
                    AbilityViewExtend(false);
                    ResetTab(Item.ItemDef);
                    break;
                case EITEM_TYPE.ITEM_TYPE_RUNE:
                    m_Tap.gameObject.SetActive(false);
                    if (Item.ItemDef.Value.AbilityId > 0)
                    {
                        SetAllAbility(m_Item);
                    }
                    // IsTab false makes SetToolTip keep the ability text just written and add the
                    // tooltip after it; Clear already emptied the label, so other types get only
                    // the tooltip.
                    SetToolTip(Item.ItemDef, false);
                    break;
                default:
                    m_Tap.gameObject.SetActive(false);
                    SetToolTip(Item.ItemDef, false);
                    break;
            }
        }
    }
    /// <summary>
    /// Works like the CItem overload but from a bare definition, so it shows the definition's base
    /// abilities and never uses ResetTab.
    /// </summary>
    private void SetTab(SItemDEF? Def)
    {
        if (Def.HasValue)
        {
            switch ((EITEM_TYPE)Def.Value.Type)
            {
                case EITEM_TYPE.ITEM_TYPE_WEAPON:
                case EITEM_TYPE.ITEM_TYPE_ARMOR:
                case EITEM_TYPE.ITEM_TYPE_GLOVE:
                case EITEM_TYPE.ITEM_TYPE_SHIELD:
                case EITEM_TYPE.ITEM_TYPE_ACC:
                    m_Tap.gameObject.SetActive(true);
                    AbilityViewExtend(false);
                    SetBaseAbility(Def);
                    break;
                case EITEM_TYPE.ITEM_TYPE_RUNE:
                    m_Tap.gameObject.SetActive(false);
                    if (Def.Value.AbilityId > 0)
                    {
                        SetBaseAbility(Def);
                    }
                    SetToolTip(Def, false);
                    break;
                default:
                    m_Tap.gameObject.SetActive(false);
                    SetToolTip(Def, false);
                    break;
            }
        }
    }
    /// <summary>
    /// Passes both the current and the default gear score to the three-argument overload, then adds
    /// durability and the reforge bar. The overload also sets the icon from the definition;
    /// SetItem(Item) runs after it, so the instance's icon data replaces that.
    /// </summary>
    private void SetInfo_Item(CItem Item, SItemOwner? ItemOwner)
    {
        SetInfo_Item(Item.ItemDef, Global.ItemMgr.Calculate_ItemGearscore(Item, ItemOwner),
            Global.ItemMgr.Calculate_ItemGearscore_Default(Item, ItemOwner)
            );
        SetOther(Item);

        if(m_ItemIcon != null)
        {
            m_ItemIcon.SetItem(Item);
        }
        if ( Item.ItemReforgeDef.HasValue )
        {
            if(Item.ItemDef.Value.SubType == 304) //ACC_TYPE_BELT
            {
                m_ReforgeEXP.gameObject.SetActive(true);
                m_ReforgeEXPLabel.text = string.Format("[ffffff]{0} / {1}", m_Item.GetReforgeExp(), m_Item.ItemReforgeDef.Value.Exp);
                if(m_Item.ItemReforgeDef.Value.Exp > 0)
                {
                    // Fill ratio of reforge progress, e.g. 30 of 120 exp gives 0.25; the Exp > 0
                    // check avoids dividing by zero.
                    m_ReforgeEXP.value = (float)m_Item.GetReforgeExp() / (float)m_Item.ItemReforgeDef.Value.Exp;
                }
                else
                {
                    m_ReforgeEXP.value = 0f;
                }

            }
        }
    }
    private void SetInfo_Item(SItemDEF? Def, SItemOwner? ItemOwner)
    {
        // A default gear score of 0 turns off the comparison part of the gear score line.
        SetInfo_Item(Def, Global.ItemMgr.Calculate_ItemGearscore(Def, ItemOwner),0);
    }
    /// <summary>
    /// Requires Def to have a value, since Value is read with no check. The reforge bar is hidden
    /// here, so only the CItem overload can show it again.
    /// </summary>
    private void SetInfo_Item(SItemDEF? Def, float ItemGearscore, float DefaultItemGearscore)
    {
        ClearInfo();

        if (m_ItemIcon != null)
        {
            m_ItemIcon.SetItem(Def, 0, true);
        }

        m_ReforgeEXP.gameObject.SetActive(false);

        SB.Clear();

        m_ItemName.text = IGlobal.DataMgr.GetNameText(Def.Value.NameId);
        // Only weapon, armor, shield and accessory types show a grade; gloves and all other types
        // get an empty grade text.
        switch ((EITEM_TYPE)Def.Value.Type)
        {
            case EITEM_TYPE.ITEM_TYPE_WEAPON:
            case EITEM_TYPE.ITEM_TYPE_ARMOR:
            case EITEM_TYPE.ITEM_TYPE_SHIELD:
            case EITEM_TYPE.ITEM_TYPE_ACC:
                m_ItemGrade.text = SetItemGrade((EITEM_GRADE)Def.Value.Grade);
                break;
            default:
                m_ItemGrade.text = string.Empty;
                break;
        }
        SB.Clear();
        // The type name's text id is 120000 plus SubType, e.g. SubType 304 reads text 120304.
        SB.AppendFormat("{0} : {1}", IGlobal.DataMgr.GetInterFaceText(499), IGlobal.DataMgr.GetInterFaceText((UInt32)(120000 + Def.Value.SubType)));
        m_ItemType.text = SB.ToString();

        SItemLimit? Limit = IGlobal.DataMgr.GetItemLimit(Def.Value.LimitId);
        if (Limit.HasValue == true)
        {
            if (Limit.Value.Class != 0)
            {
                SB.Clear();
                // The class name's text id is 100 times Class plus 10000, e.g. Class 3 reads name
                // 10300; a Class of 0 leaves the class text empty.
                SB.AppendFormat("{0} : {1}", IGlobal.DataMgr.GetInterFaceText(11), IGlobal.DataMgr.GetNameText((UInt32)(100 * Limit.Value.Class + 10000)));
                m_ItemClass.text = SB.ToString();
            }
            // Three level forms: only MinLev 10 gives "10", only MaxLev 30 gives "~ 30", both give
            // "10 ~ 30"; both zero gives an empty text.
            if ( Limit.Value.MinLev != 0 && Limit.Value.MaxLev == 0 )
            {
                SB.Clear();
                SB.AppendFormat("{0} : {1}", IGlobal.DataMgr.GetInterFaceText(200), Limit.Value.MinLev);
                m_ItemLv.text = SB.ToString();
            }
            else if ( Limit.Value.MinLev == 0 && Limit.Value.MaxLev != 0 )
            {
                SB.Clear();
                SB.AppendFormat("{0} : ~ {1}", IGlobal.DataMgr.GetInterFaceText(200), Limit.Value.MaxLev);
                m_ItemLv.text = SB.ToString();
            }
            else if ( Limit.Value.MinLev != 0 && Limit.Value.MaxLev != 0 )
            {
                SB.Clear();
                SB.AppendFormat("{0} : {1} ~ {2}", IGlobal.DataMgr.GetInterFaceText(200), Limit.Value.MinLev, Limit.Value.MaxLev);
                m_ItemLv.text = SB.ToString();
            }
            else
            {
                m_ItemLv.text = string.Empty;
            }
        }

        // A gear score of 0 leaves the line empty. With a current score of 120 and a default of
        // 100, the line shows 120, then 100 in white, then the difference 20 in green. When the
        // two scores are equal, only the current score is shown.
        if (ItemGearscore != 0)
        {
            SB.Clear();
            SB.Append("[FFBB00]");
            SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(199), ItemGearscore);

            if(DefaultItemGearscore != 0 && DefaultItemGearscore != ItemGearscore)
            {
                SB.Append("[FFFFFF] ");
                SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(3700), DefaultItemGearscore);

                SB.Append("[00FF00] ");
                SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(3400), ItemGearscore - DefaultItemGearscore);
            }

            m_ItemItemGearscore.text = SB.ToString();
        }
    }
    /// <summary>
    /// Adds a durability line only when the definition has a positive maximum, e.g. "… : 1,200 /
    /// 1,500"; otherwise the label is blank.
    /// </summary>
    private void SetOther(CItem Item)
    {
        m_OtherLabel.text = string.Empty;
        SB.Clear();
        if ( Item.ItemDef.Value.Durability > 0)
        {
            SB.AppendFormat("{0} : {1:n0} / {2:n0}", IGlobal.DataMgr.GetInterFaceText(530), Item.GetDurability(), Item.ItemDef.Value.Durability);
            SB.AppendLine();
        }
        m_OtherLabel.text = SB.ToString();
    }
    public void SetAbilityViewDepth(int nDepth)
    {
        m_AbilityView.depth = nDepth;
    }
    /// <summary>
    /// Switches between a 300-wide and a 380-wide clip area. The wide form shifts the clip offset
    /// and the grid by the same 50 units so the content stays lined up with the clip. The narrow
    /// form is used with the tab bar, the wide one without it.
    /// </summary>
    private void AbilityViewExtend(bool bExtend)
    {
        if (bExtend == false)
        {
            m_AbilityView.baseClipRegion = new Vector4(0, 0, 300, 230);
            m_AbilityView.clipOffset = Vector2.zero;
            m_AbilityView.transform.localPosition = Vector3.zero;
            m_AbilityViewGrid.transform.localPosition = new Vector3(0, 115, 0);
            m_AbilityLabel.width = 300;
        }
        else
        {
            m_AbilityView.baseClipRegion = new Vector4(0, 0, 380, 230);
            m_AbilityView.clipOffset = new Vector2(50, 0);
            m_AbilityView.transform.localPosition = Vector3.zero;
            m_AbilityViewGrid.transform.localPosition = new Vector3(50, 115, 0);
            m_AbilityLabel.width = 380;
        }
    }
    /// <summary>
    /// IsTab true is the tab-4 path: the ability area is wiped and the narrow view is used. IsTab
    /// false keeps the ability text already in m_AbilityLabel, so a rune shows its abilities above
    /// the tooltip. This method reads the label before overwriting it, so the order of calls
    /// decides what gets kept.
    /// </summary>
    private void SetToolTip(SItemDEF? Def, bool IsTab = true)
    {
        SB.Clear();
        if (IsTab == true)
        {
            ClearAbility(true);
            AbilityViewExtend(false);
        }
        else
        {
            AbilityViewExtend(true);

            if (string.IsNullOrEmpty(m_AbilityLabel.text) == false)
            {
                SB.Append(m_AbilityLabel.text);
                // Closes any open NGUI colour tag from the ability text so it does not colour the
                // tooltip text after it.
                SB.Append("[-]");
                SB.AppendLine();
            }
        }
        
        SB.Append(IGlobal.DataMgr.GetGameText(Def.Value.ToolTipId));
        SB.Append("[-]");
        if (Def.Value.SubToolTipId != 0)
        {
            SB.AppendLine();
            SB.Append(IGlobal.DataMgr.GetGameText(Def.Value.SubToolTipId));
        }
        m_AbilityTitle.text = IGlobal.DataMgr.GetInterFaceText(244);
        m_AbilityLabel.text = SB.ToString();
        
    }
    /// <summary>
    /// Maps the four known grades to their display text; any other grade value gives an empty
    /// string.
    /// </summary>
    private string SetItemGrade(EITEM_GRADE Grade)
    {
        UInt32 StrID = 0;
        switch (Grade)
        {
            case EITEM_GRADE.ITEM_GRADE_COMMON: StrID = 480; break;
            case EITEM_GRADE.ITEM_GRADE_RARE: StrID = 481; break;
            case EITEM_GRADE.ITEM_GRADE_UNIQUE: StrID = 482; break;
            case EITEM_GRADE.ITEM_GRADE_SUPREMACY: StrID = 483; break;
            default: return string.Empty;
        }
        return IGlobal.DataMgr.GetInterFaceText(StrID);
    }
    /// <summary>
    /// Used for bare definitions: the title is set only when there is ability text, and the tab bar
    /// is hidden afterwards.
    /// </summary>
    private void SetBaseAbility(SItemDEF? Def)
    {
        ClearAbility(true);

        m_AbilityLabel.text = Global.ItemMgr.Str_GetItemAbility(Def);
        if (m_AbilityLabel.text.Length > 0)
        {
            m_AbilityTitle.text = IGlobal.DataMgr.GetInterFaceText(145);
        }
        m_Tap.gameObject.SetActive(false);
    }
    /// <summary>
    /// Tab 1 content: the instance's base abilities under their own title, with the tab bar left as
    /// it is.
    /// </summary>
    private void SetBaseAbility(CItem Item)
    {
        ClearAbility(true);

        m_AbilityLabel.text = Global.ItemMgr.Str_GetItemAbility(Item);
        m_AbilityTitle.text = IGlobal.DataMgr.GetInterFaceText(146);
    }
    /// <summary>
    /// Tab 2 content: the title is set first, so an item with no polishing data shows the title
    /// over an empty list.
    /// </summary>
    private void SetAddAbility(CItem Item)
    {
        ClearAbility(true);
        m_AbilityTitle.text = IGlobal.DataMgr.GetInterFaceText(147);

        var Data = Item.GetItemPolishingAbility();
        if (Data == null)
        {
            return;
        }

        m_AbilityLabel.text = Global.ItemMgr.Str_GetAddAbility(Item);
    }
    /// <summary>
    /// Tab 3 content: fills one socket slot per option item. It needs m_Item and its definition;
    /// Item is expected to be the same object, which holds for OnTab3. The socket panel is shown
    /// when any slot has option data, even if that slot ends up hidden.
    /// </summary>
    private void SetCraftAbility(CItem Item)
    {
        ClearAbility(false);
        bool bCheckSocket = false;

        if (m_Item == null)
        {
            return;
        }
        if (m_Item.ItemDef == null)
        {
            return;
        }

        for (int i = 0; i < m_SocketIcon.Length; ++i)
        {
            CItem.OptionItem? Data = Item.GetOptionItem(i);
            if (Data == null)
            {
                continue;
            }

            bCheckSocket = true;

            UInt16 OptionItemId = Data.Value.OptionItemId;
            SItemCraft? CraftDef = IGlobal.DataMgr.GetItemCraft(m_Item.ItemDef.Value.CraftId, m_Item.ItemDef.Value.Grade);
            if (CraftDef == null)
            {
                continue;
            }
            // The option item that equals the craft definition's own ItemId is hidden instead of
            // listed; an ItemId of 0 turns this check off.
            if (CraftDef.Value.ItemId != 0)
            {
                if (OptionItemId == CraftDef.Value.ItemId)
                {
                    GlobalUtill.GameObjectActive(m_SocketIcon[i].gameObject, false);
                    GlobalUtill.GameObjectActive(m_SocketLabel[i].gameObject, false);
                    continue;
                }
            }

            GlobalUtill.GameObjectActive(m_SocketIcon[i].gameObject, true);
            GlobalUtill.GameObjectActive(m_SocketLabel[i].gameObject, true);

            SItemDEF? Cdef = IGlobal.DataMgr.GetItemDef(OptionItemId);
            if (Cdef == null)
            {
                continue;
            }

            m_SocketIcon[i].SetBackSprite(Cdef.Value.IconId);

            SB.Clear();

            // Checks ability types 0 to 35. Each non-zero value is scaled by a factor read as text
            // id 3500 plus the index and formatted with text id 3300 plus the index; e.g. a value
            // of 5 with a factor of 0.1 formats 0.5.
            for (int AbilityIdx = 0; AbilityIdx < 36; ++AbilityIdx)
            {
                float fValue = Item.GetCraftAbility((EITEMABILITY_TYPE)AbilityIdx, i);
                if (fValue != 0)
                {
                    float fRate = Convert.ToSingle(IGlobal.DataMgr.GetInterFaceText((UInt32)(3500 + AbilityIdx)));
                    SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((UInt32)(3300 + AbilityIdx)), fValue * fRate);
                    SB.Append("\n");
                }
            }

            if(SB.Length != 0)
            {
                m_SocketLabel[i].text = SB.ToString(); 
            }
        }
        // Runs after the loop because ClearAbility(false) left the panel's state alone; with no
        // option data the panel stays hidden.
        m_Socket.SetActive(bCheckSocket);

        // Gloves never show the last socket label, even when an option filled it.
        if (m_Item.ItemDef.Value.Type == (int)EITEM_TYPE.ITEM_TYPE_GLOVE)
        {
            if (m_SocketLabel[m_SocketLabel.Length - 1].gameObject.activeSelf == true)
            {
                m_SocketLabel[m_SocketLabel.Length - 1].gameObject.SetActive(false);
            }
        }
        m_AbilityTitle.text = IGlobal.DataMgr.GetInterFaceText(148);
    }
    /// <summary>
    /// Tab 0 content and the rune view: returns early when there is no polishing data, which leaves
    /// both the title and the label empty.
    /// </summary>
    private void SetAllAbility(CItem Item)
    {
        ClearAbility(true);

        var Data = Item.GetItemPolishingAbility();
        if (Data == null)
        {
            return;
        }

        m_AbilityLabel.text = Global.ItemMgr.Str_GetAllAbility(Item);
        m_AbilityTitle.text = IGlobal.DataMgr.GetInterFaceText(145);
    }
    private void SetTabEnabled(UIToggle Toggle, bool bEnabled)
    {
        Toggle.isEnabled = bEnabled;
    }
    /// <summary>
    /// Turns every toggle off quietly, then enables tabs 1 to 4 from the definition's ids; tab 0 is
    /// never disabled here. If the remembered tab is now disabled, it falls back to tab 0 when any
    /// enhance, polish, reforge, decompose or craft id is set, to tab 4 when only tooltip ids are
    /// set, and otherwise to tab 0. For example, with tab 3 remembered and a new item with
    /// EnhanceId 5 and CraftId 0, tab 3 is disabled, so tab 0 is picked.
    /// </summary>
    private void ResetTab(SItemDEF? ItemDef)
    {
        for (int i = 0; i < m_TabBtn.Length; ++i)
        {
            m_TabBtn[i].Set(false, true);
        }

        bool bEnabled = ItemDef.Value.EnhanceId > 0 ? true : false;
        SetTabEnabled(m_TabBtn[1], bEnabled);
        bEnabled = (ItemDef.Value.PolishingId > 0 || ItemDef.Value.ReforgeId > 0 || ItemDef.Value.DecomposeId > 0) ? true : false;
        SetTabEnabled(m_TabBtn[2], bEnabled);
        bEnabled = ItemDef.Value.CraftId > 0 ? true : false;
        SetTabEnabled(m_TabBtn[3], bEnabled);
        bEnabled = (ItemDef.Value.ToolTipId > 0 || ItemDef.Value.SubToolTipId != 0) ? true : false;
        SetTabEnabled(m_TabBtn[4], bEnabled);

        if (m_TabBtn[m_SelectTapIdx].isEnabled == false)
        {
            if (ItemDef.Value.EnhanceId > 0 ||
                ItemDef.Value.PolishingId > 0 ||
                ItemDef.Value.ReforgeId > 0 ||
                ItemDef.Value.DecomposeId > 0 ||
                ItemDef.Value.CraftId > 0)
            {
                m_SelectTapIdx = 0;
            }
            else if (ItemDef.Value.ToolTipId > 0 ||
                ItemDef.Value.SubToolTipId > 0)
            {
                m_SelectTapIdx = 4;
            }
            else
            {
                m_SelectTapIdx = 0;
            }
        }
        else if (m_SelectTapIdx == 0)
        {
            if (ItemDef.Value.EnhanceId == 0)
            {
                if (ItemDef.Value.PolishingId == 0)
                {
                    if (ItemDef.Value.ReforgeId == 0)
                    {
                        if (ItemDef.Value.DecomposeId == 0)
                        {
                            if (ItemDef.Value.CraftId == 0)
                            {
                                if (ItemDef.Value.ToolTipId > 0 ||
                                    ItemDef.Value.SubToolTipId > 0)
                                {
                                    m_SelectTapIdx = 4;
                                }
                            }
                        }
                    }
                }
            }
        }

        m_TabBtn[m_SelectTapIdx].Set(true, true);
    }

    /// <summary>
    /// NGUI calls toggle handlers for the toggle being turned off as well, so the value check lets
    /// only the newly active tab refill the ability area.
    /// </summary>
    public void OnTab0()
    {
        if (UIToggle.current == null)
        {
            return;
        }
        if (UIToggle.current.value == false)
        {
            return;
        }

        m_SelectTapIdx = 0;
        SetAllAbility(m_Item);
    }
    public void OnTab1()
    {
        if (UIToggle.current == null)
        {
            return;
        }
        if (UIToggle.current.value == false)
        {
            return;
        }
        m_SelectTapIdx = 1;
        SetBaseAbility(m_Item);
    }
    public void OnTab2()
    {
        if (UIToggle.current == null)
        {
            return;
        }
        if (UIToggle.current.value == false)
        {
            return;
        }
        m_SelectTapIdx = 2;
        SetAddAbility(m_Item);
    }
    public void OnTab3()
    {
        if (UIToggle.current == null)
        {
            return;
        }
        if (UIToggle.current.value == false)
        {
            return;
        }

        m_SelectTapIdx = 3;
        SetCraftAbility(m_Item);
    }
    public void OnTab4()
    {
        if (UIToggle.current == null)
        {
            return;
        }
        if (UIToggle.current.value == false)
        {
            return;
        }

        m_SelectTapIdx = 4;
        SetToolTip(m_Item.ItemDef, true);
    }
    /// <summary>
    /// Clears with deselection so the item's linked icon is not left highlighted after the window
    /// closes.
    /// </summary>
    public void OnBtnClose()
    {
        Clear(true);
        SetActiveWindow(false);
    }
    /// <summary>
    /// Both branches only open a confirmation box; the market request is sent from its callback,
    /// and only when the user confirms.
    /// </summary>
    public void OnOkBtn()
    {
        switch (m_Type)
        {
            case EType.Buy:
                {
                    if (m_Data == null)
                    {
                        return;
                    }

                    PacketDataDef.MARKETITEM_INFO Info = (PacketDataDef.MARKETITEM_INFO)m_Data;
                    string sText = string.Format(IGlobal.DataMgr.GetInterFaceText(1715),
                        IGlobal.DataMgr.GetNameText(m_Item.ItemDef.Value.NameId));
                    Global.WindowMgr.CreateMsgBoxPoint(null, sText, (EPOINT_TYPE)Info.PriceId, Info.Price, this,
                        (b) => {
                            if (b == true)
                            {
                                // The lambda captures the Info copy made above, so a later change
                                // of m_Data does not change which listing or price is requested.
                                Global.ItemMarketMgr.ReqBuyItemInMarket(Info.Idx, Info.Price);
                            }
                        });
                }
                
                break;
            case EType.Sell:

                // IsSell shows its own pop-up notice when it refuses, so nothing more is shown
                // here.
                if(IsSell() == false)
                {
                    return;
                }

                SItemMarket? MarketDef = IGlobal.DataMgr.GetItemMarket(m_Item.ItemDef.Value.Id);
                if (MarketDef.HasValue == false)
                {
                    return;
                }
                string sText2 = string.Format(IGlobal.DataMgr.GetInterFaceText(1714),
                    IGlobal.DataMgr.GetNameText(m_Item.ItemDef.Value.NameId),
                    m_InputPrice,
                    CCurrencyManager.GetPointName((EPOINT_TYPE)MarketDef.Value.PriceId),
                    m_Commission,
                    CCurrencyManager.GetPointName((EPOINT_TYPE)MarketDef.Value.PriceId)
                    );
                Global.WindowMgr.CreateMsgBox(sText2, EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK, this,
                    (b) => {
                        if (b == true)
                        {
                            // Reads m_Item and m_InputPrice when the box is confirmed, not when it
                            // is opened.
                            Global.ItemMarketMgr.ReqSellItemInMarket(m_Item, m_InputPrice);
                        }
                    }
                    );
                break;
        }
    }
    /// <summary>
    /// Checks in a fixed order and stops at the first failure, showing one notice. It refuses items
    /// with options, polishing abilities, the endurance span type, or durability below the
    /// definition's maximum, and also refuses when the market listing count has reached its limit.
    /// </summary>
    private bool IsSell()
    {
        if (m_Item.GetOptionCount() > 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(1729));
            return false;
        }
        if (m_Item.GetPolishingAbilityCount() > 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(1728));
            return false;
        }

        if (m_Item.ItemDef.Value.SpanType == (int)EITEM_SPAN_TYPE.SPAN_TYPE_ENDURANCE)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(1726));
            return false;
        }
        if (m_Item.GetDurability() != m_Item.ItemDef.Value.Durability)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(1727));
            return false;
        }

        if(Global.ItemMarketMgr.MaxItemCount <=  Global.ItemMarketMgr.ItemCount)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText((short)EResultCode.RESULT_ERROR_ITEMMARKET_MAXMARKETCOUNT));
            return false;
        }
        return true;
    }

    /// <summary>
    /// Finishes the price entry: empty, unparsable or non-positive text sets the price and net
    /// amount to 0. Otherwise it re-formats the input with group separators and computes the net
    /// amount. The parse allows thousands separators of the current culture, so text re-formatted
    /// here, such as "1,234", parses back to 1234.
    /// </summary>
    public void OnInputSubmit()
    {
        if (String.IsNullOrEmpty(m_PirceAddInput.value) == true)
        {
            m_PriceLable.text = "0";
            m_InputPrice = 0;
            m_Commission = 0;
            return;
        }

        Int64 InputPrice;
        if (Int64.TryParse(m_PirceAddInput.value, NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out InputPrice) == false)
        {
            InputPrice = 0;
        }
        if (InputPrice <= 0)
        {
            m_PriceLable.text = "0";
            m_InputPrice = 0;
            m_Commission = 0;
            return;
        }

        SItemMarket? Def = IGlobal.DataMgr.GetItemMarket(m_Item.ItemDef.Value.Id);
        if (Def.HasValue == true)
        {
            m_PirceAddInput.value = string.Format("{0:n0}", InputPrice);
            m_InputPrice = InputPrice;
            // Net amount is the price minus a fee of at least 1: for price 10000 and rate 5 the
            // fee is floor(500) = 500, giving 9500; for price 10 the fee floor(0.5) = 0 is raised
            // to 1, giving 9.
            m_Commission = InputPrice - Mathf.Max(1, Mathf.FloorToInt( InputPrice * (Def.Value.BuyFreeRate * 0.01f)));
            m_PriceLable.text = string.Format("{0:n0}", m_Commission);
        }
        else
        {
            m_PriceLable.text = "0";
            m_InputPrice = 0;
            m_Commission = 0;
        }
    }
    /// <summary>
    /// Same calculation as OnInputSubmit, run while typing. Here empty or non-positive input resets
    /// only the shown amount and m_Commission, while m_InputPrice keeps its last value.
    /// </summary>
    public void OnInputChange()
    {
        if (String.IsNullOrEmpty(m_PirceAddInput.value) == true)
        {
            m_PriceLable.text = "0";
            m_Commission = 0;
            return;
        }

        Int64 InputPrice;
        if (Int64.TryParse(m_PirceAddInput.value, NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out InputPrice) == false)
        {
            InputPrice = 0;
        }
        if (InputPrice <= 0)
        {
            m_PriceLable.text = "0";
            m_Commission = 0;
            return;
        }

        SItemMarket? Def = IGlobal.DataMgr.GetItemMarket(m_Item.ItemDef.Value.Id);
        if (Def.HasValue == true)
        {
            // Writing the formatted text back into the input can raise this change handler again;
            // the text then parses to the same number, so the result does not change.
            m_PirceAddInput.value = string.Format("{0:n0}", InputPrice);
            m_InputPrice = InputPrice;
            m_Commission = InputPrice - Mathf.Max(1, Mathf.FloorToInt(InputPrice * (Def.Value.BuyFreeRate * 0.01f)));
            m_PriceLable.text = string.Format("{0:n0}", m_Commission);
        }
        else
        {
            m_PriceLable.text = "0";
            m_Commission = 0;
        }
    }
}
