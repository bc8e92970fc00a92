/*
 * Binds a recycled list row to a CMakeSlotData: each time the scroll view reuses the row,
 * UpdateData sets the icon, the product name and the selection mark from the data. Both click
 * paths end in OnClick, which passes the data back to the window stored in it.
 */
using UnityEngine;

/// <summary>
/// A recipe row of CMakingWindow's list: the product's icon and name, highlighted while it is the
/// chosen recipe. A click (on the row or its icon) chooses it (CMakingWindow.OnCellClick).
/// </summary>
public class CMakeSlotCell : UIReuseScrollViewCell
{
    public GameObject m_IconPos;
    public UILabel m_NameLabel;
    public UISprite m_Select;

    CIcon2D m_Icon;
    CMakeSlotData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        base.UpdateData(CellData);
        m_Data = CellData as CMakeSlotData;

        // The icon is created on the first fill only; recycled rows keep it and just receive new
        // icon data.
        if (m_Icon == null)
        {
            m_Icon = Global.WindowMgr.CreateItemIcon2D(m_IconPos, this, "OnIconClick").GetComponent<CIcon2D>();
            m_Icon.SetEventParent(gameObject);
        }

        m_Icon.SetIcon((EPROPERTY_TYPE)m_Data.m_Type, m_Data.m_ItemId, 0);
        // Cleared first, so a type other than ITEM or BOOTY, or an id missing from the tables,
        // leaves the name empty instead of showing the previous row's name.
        m_NameLabel.text = string.Empty;
        switch ((EPROPERTY_TYPE)m_Data.m_Type)
        {
            case EPROPERTY_TYPE.ITEM:
                SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef(m_Data.m_ItemId);
                if (ItemDef.HasValue)
                    m_NameLabel.text = IGlobal.DataMgr.GetNameText(ItemDef.Value.NameId);
                break;
            case EPROPERTY_TYPE.BOOTY:
                SBootyDEF? BootyDef = IGlobal.DataMgr.GetBootyDef(m_Data.m_ItemId);
                if (BootyDef.HasValue)
                    m_NameLabel.text = IGlobal.DataMgr.GetNameText(BootyDef.Value.NameId);
                break;
        }

        GlobalUtill.GameObjectActive(m_Select.gameObject, m_Data.m_bSelect);
    }

    public void OnClick()
    {
        if (m_Data != null && m_Data.m_Win != null)
            m_Data.m_Win.OnCellClick(m_Data);
    }

    public void OnIconClick(CBaseIcon Icon)
    {
        OnClick();
    }
}
