using UnityEngine;

/// <summary>
/// A pet of the pet inventory (CPetWindow's grid): its icon and name; a click shows the pet's
/// tooltip, where it is equipped or taken off.
/// </summary>
public class CPetCell : UIReuseScrollViewCell
{
    public GameObject m_IconPos;
    public UILabel m_NameLabel;

    CItemIcon2D m_Icon;
    CPetCellData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        base.UpdateData(CellData);
        m_Data = CellData as CPetCellData;
        if (m_Data == null || m_Data.m_PetItem == null)
            return;

        if (m_Icon == null)
            m_Icon = Global.WindowMgr.CreateItemIcon2D(m_IconPos, this).GetComponent<CItemIcon2D>();
        m_Icon.BindItem(m_Data.m_PetItem);
        m_NameLabel.text = IGlobal.DataMgr.GetNameText(m_Data.m_PetItem.ItemDef.Value.NameId);
    }

    public void OnIconClick(CBaseIcon Icon)
    {
        if (m_Data != null && m_Data.m_PetItem != null)
            Global.ItemMgr.ShowToolTip(m_Data.m_PetItem, EITEM_TOOL_TIP_TYPE.ITEM_TIP_BASIC);
    }
}
