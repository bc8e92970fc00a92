/*
 * Renders one alchemy recipe as a reusable list row. It shows the item for ItemIdEx with its name,
 * the material for ItemId with the required amount, and a check mark that turns green or red
 * depending on whether the inventory holds enough of the material. A selection mark is shown when
 * the open alchemy window's item has the material's definition id. Tapping either icon shows that
 * item's tooltip and then calls OnClick, which puts a matching inventory item into the active
 * window only when the inventory holds enough.
 */
using UnityEngine;

public class CAlchemyListCell : UIReuseScrollViewCell
{
    public GameObject m_IconPos;
    private CIcon2D m_Icon;

    public UILabel  m_NameLabel;

    public GameObject m_NeedIconPos;
    private CIcon2D m_NeedIcon;


    public UILabel m_NeedCountLabel;
    public UISprite m_Select;
    public UISprite m_CheckSprite;
    public UILabel m_CheckLabel;

    private CAlchemyListCellData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CAlchemyListCellData;

        // Both icons are created once per cell and kept across reuse.
        if (m_Icon == null)
        {
            m_Icon = Global.WindowMgr.CreateIcon2D(m_IconPos.gameObject, this, "OnIconClick").GetComponent<CIcon2D>();
            m_Icon.SetEventParent(gameObject);
        }
        if (m_NeedIcon == null)
        {
            m_NeedIcon = Global.WindowMgr.CreateIcon2D(m_NeedIconPos.gameObject, this, "OnNeedIconClick").GetComponent<CIcon2D>();
            m_NeedIcon.SetEventParent(gameObject);
            m_NeedIcon.SetSize(45, 45);
        }

        // The recipe and both item definitions are checked in turn, and any missing one clears the
        // row and stops.
        if (m_Data.m_Def.HasValue == false)
        {
            Clear();    
            return;
        }

        SItemDEF? Def = IGlobal.DataMgr.GetItemDef(m_Data.m_Def.Value.ItemIdEx);

        if (Def.HasValue == false)
        {
            Clear();
            return;
        }

        SItemDEF? NeedDef = IGlobal.DataMgr.GetItemDef(m_Data.m_Def.Value.ItemId);

        if (NeedDef.HasValue == false)
        {
            Clear();
            return;
        }

        CAlchemyWindow window = Global.WindowMgr.GetActiveWindow<CAlchemyWindow>(EWINDOW_ID.EWID_ALCHEMY);

        // The selection mark is on only when an alchemy window is active, holds an item, and that
        // item's definition id equals the recipe's ItemId. In every other case it is off.
        if (null != window && window.Item != null) 
        {
            if (window.Item.m_ItemDefID == m_Data.m_Def.Value.ItemId)
            {
                m_Select.gameObject.SetActive(true);
            }
            else
            {
                m_Select.gameObject.SetActive(false);
            }
        }
        else
        {
            m_Select.gameObject.SetActive(false);
        }

        m_Icon.SetItem(Def, 0);
        m_NameLabel.text = IGlobal.DataMgr.GetNameText(Def.Value.NameId);


        m_NeedIcon.SetItem(NeedDef, 0, true);
        m_NeedCountLabel.text = string.Format("X {0}", m_Data.m_Def.Value.Amount);


        // The inventory count is cast to long and compared with Amount. For example, holding 3
        // with Amount 5 shows red, and holding 5 shows green.
        if ((long)Global.ItemMgr.GetItemCount_Inven(m_Data.m_Def.Value.ItemId) >= m_Data.m_Def.Value.Amount)
        {
            m_CheckSprite.color = Color.green;
            m_CheckLabel.color = Color.green;
            m_CheckLabel.text = IGlobal.DataMgr.GetInterFaceText(370);
        }
        else
        {
            m_CheckSprite.color = Color.red;
            m_CheckLabel.color = Color.red;
            m_CheckLabel.text = IGlobal.DataMgr.GetInterFaceText(371);
        }
    }

    /// <summary>
    /// Clear leaves the selection mark and the check colours and text as they were.
    /// </summary>
    private void Clear()
    {
        m_Icon.SetDefaultSprite();
        m_NeedIcon.SetDefaultSprite();
        m_NameLabel.text = string.Empty;
        m_NeedCountLabel.text = string.Empty;
    }


    public void OnClick()
    {
        CAlchemyWindow window = Global.WindowMgr.GetActiveWindow<CAlchemyWindow>(EWINDOW_ID.EWID_ALCHEMY);

        if (null != window && window.IsActive())
        {
            // This repeats the check-mark test, so a tap only acts when the row shows green.
            ulong itemCnt = Global.ItemMgr.GetItemCount_Inven(m_Data.m_Def.Value.ItemId);

            
            if ((long)itemCnt >= m_Data.m_Def.Value.Amount)
            {
                CItem pItem = Global.ItemMgr.Find_Inven_DefID_Count(m_Data.m_Def.Value.ItemId, false);
                if (pItem != null)
                {
                    window.SetItem(pItem, false);
                }
            }
        }
    }

    /// <summary>
    /// Shows the tooltip for the ItemIdEx item, then tries the same selection as a row tap.
    /// </summary>
    public void OnIconClick(CBaseIcon Icon)
    {
        SItemDEF? Def = IGlobal.DataMgr.GetItemDef(m_Data.m_Def.Value.ItemIdEx);

        if (Def.HasValue)
        {
            Global.ItemMgr.ShowSimpleToolTip(Def);
        }

        OnClick();
    }

    /// <summary>
    /// Shows the tooltip for the material (ItemId), then tries the same selection as a row tap.
    /// </summary>
    public void OnNeedIconClick(CBaseIcon Icon)
    {
        SItemDEF? Def = IGlobal.DataMgr.GetItemDef(m_Data.m_Def.Value.ItemId);

        if (Def.HasValue)
        {
            Global.ItemMgr.ShowSimpleToolTip(Def);
        }
        OnClick();
    }
}
