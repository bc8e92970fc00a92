/*
 * Shows a selectable item as an icon with type, id and amount, and checks it while m_bSelect is
 * set.
 */
using System;
using UnityEngine;

public class CItemSelectCell : UIReuseScrollViewCell
{
	public GameObject m_Back;
	CIcon2D m_ItemIcon;

	CItemSelectCellData m_Data;

	public override void UpdateData(IReuseCellData CellData)
	{
		m_Data = CellData as CItemSelectCellData;

		if (null == m_ItemIcon)
		{
			m_ItemIcon = Global.WindowMgr.CreateIcon2D(m_Back.gameObject, this, "OnIconClick").GetComponent<CIcon2D>();
			m_ItemIcon.SetEventParent(gameObject);
		}

		m_ItemIcon.SetIcon((EPROPERTY_TYPE)m_Data.m_ItemType, m_Data.m_ItemId, m_Data.m_Amount);
		if (m_Data.m_bSelect)
		{
			m_ItemIcon.SetCheck(true);
		}
		else
		{
			m_ItemIcon.SetCheck(false);
		}

	}

	public void OnIconClick(CBaseIcon Icon)
	{
		if (null != m_Data.m_Win)
		{
			// The row index and data go to the window only when one is set, but the tooltip shows
			// in either case.
			m_Data.m_Win.SelectItem(m_Data.Index, m_Data.m_Data);
		}
		Global.ItemMgr.ShowSimpleToolTip((EPROPERTY_TYPE)(int)m_Data.m_ItemType, m_Data.m_ItemId, 0);
	}
}
