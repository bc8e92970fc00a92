/*
 * Fills one row of a reusable scroll list with a reward's icon, name and amount, looking up the
 * definition that matches the row's reward type (booty, item or point). UpdateData stores the
 * bound data, and OnIconClick later reads that stored data to open a tooltip. The icon is made on
 * the first bind and kept, so a recycled cell reuses it for every later row.
 */
using UnityEngine;

public class CDecomposeResultCell : UIReuseScrollViewCell
{
    public GameObject m_IconPos;
    public UILabel m_ItemNameLabel;
    public UILabel m_ItemCountLabel;
	
	/// <summary>
	/// Created on the first UpdateData call and kept for the life of the cell, so rebinding does
	/// not create another icon.
	/// </summary>
	CIcon2D m_Icon;
    CDecomposeResultData m_Data;

    /// <summary>
    /// Replaces m_Data on every bind, so OnIconClick always reports the row the cell shows now.
    /// </summary>
    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CDecomposeResultData;

        if (m_Icon == null)
        {
            // The string "OnIconClick" is the name of the method the icon calls back on this cell.
            m_Icon = Global.WindowMgr.CreateIcon2D(m_IconPos.gameObject, this, "OnIconClick").GetComponent<CIcon2D>();
        }

        switch ((EPROPERTY_TYPE)m_Data.m_RewardType)
        {
            case EPROPERTY_TYPE.BOOTY:
                SBootyDEF? sBooty = IGlobal.DataMgr.GetBootyDef(m_Data.m_RewardId);
                // When the lookup finds nothing, no widget is written and each keeps what the
                // previous row set.
                if (sBooty.HasValue)
                {
                    m_Icon.SetBooty(sBooty);
                    m_ItemNameLabel.text = IGlobal.DataMgr.GetNameText(sBooty.Value.NameId);

                    // Equal bounds show one count, so min 5 and max 5 give "x 5". Different bounds
                    // show a range, so 3 and 7 give "x 3 ~ 7".
                    if (m_Data.m_MinAmount == m_Data.m_MaxAmount)
                    {
                        m_ItemCountLabel.text = string.Format("x {0}", m_Data.m_MinAmount);
                    }
                    else
                    {
                        m_ItemCountLabel.text = string.Format("x {0} ~ {1}", m_Data.m_MinAmount, m_Data.m_MaxAmount);
                    }
                }
                break;

            case EPROPERTY_TYPE.ITEM:
                SItemDEF? sItem = IGlobal.DataMgr.GetItemDef(m_Data.m_RewardId);
                if (sItem.HasValue)
                {
                    m_Icon.SetItem(sItem);
                    m_ItemNameLabel.text = IGlobal.DataMgr.GetNameText(sItem.Value.NameId);

                    if (m_Data.m_MinAmount == m_Data.m_MaxAmount)
                    {
                        m_ItemCountLabel.text = string.Format("x {0}", m_Data.m_MinAmount);
                    }
                    else
                    {
                        m_ItemCountLabel.text = string.Format("x {0} ~ {1}", m_Data.m_MinAmount, m_Data.m_MaxAmount);
                    }
                }
                break;

            case EPROPERTY_TYPE.POINT:
                // For point rewards the reward id holds the point type, which is why it is cast to
                // EPOINT_TYPE. Point names come from GetGameText, not GetNameText.
                SPointDEF? sPoint = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)m_Data.m_RewardId);
                if (sPoint.HasValue)
                {
                    m_Icon.SetPoint(sPoint);
                    m_ItemNameLabel.text = IGlobal.DataMgr.GetGameText(sPoint.Value.NameId);

                    if (m_Data.m_MinAmount == m_Data.m_MaxAmount)
                    {
                        m_ItemCountLabel.text = string.Format("x {0}", m_Data.m_MinAmount);
                    }
                    else
                    {
                        m_ItemCountLabel.text = string.Format("x {0} ~ {1}", m_Data.m_MinAmount, m_Data.m_MaxAmount);
                    }
                }
                break;

            default:
                // 없는 타입일 경우만 예외 처리
                m_Icon.SetDefaultSprite();
                // Only the icon is reset here, and both labels keep their earlier text.
                break;
        }
    }

    public void OnIconClick(CBaseIcon Icon)
    {
        // Passes the stored type and id through as they are, with no definition lookup.
        Global.ItemMgr.ShowSimpleToolTip((EPROPERTY_TYPE)m_Data.m_RewardType, m_Data.m_RewardId);
    }
}
