/*
 * Tracks the player's VIP tier, derived from the grade of a VIP item: the common, rare, unique and
 * supremacy grades map to bronze through platinum, and any other grade clears the tier.
 */
using UnityEngine;

public class CVipManager
{
    private EVIP_TYPE m_VipType = EVIP_TYPE.IS_NONE;

	public CVipManager()
	{
	}

    public void Init()
    {
        m_VipType = EVIP_TYPE.IS_NONE;
    }

    public void SetVipType(CItem VipItem)
    {
        // A null item leaves the current tier unchanged.
        if (VipItem == null) { return; }

        switch (VipItem.GetItemGrade())
        {
            case EITEM_GRADE.ITEM_GRADE_COMMON: m_VipType = EVIP_TYPE.IS_BRONZE; break;
            case EITEM_GRADE.ITEM_GRADE_RARE: m_VipType = EVIP_TYPE.IS_SILVER; break;
            case EITEM_GRADE.ITEM_GRADE_UNIQUE: m_VipType = EVIP_TYPE.IS_GOLD; break;
            case EITEM_GRADE.ITEM_GRADE_SUPREMACY: m_VipType = EVIP_TYPE.IS_PLATINUM; break;
            default: m_VipType = EVIP_TYPE.IS_NONE; break;
        }
    }

    public EVIP_TYPE GetVipType()
    {
        return m_VipType;
    }

    public bool IsVip()
    {
        return ((m_VipType != EVIP_TYPE.IS_NONE) ? true : false);
    }

    /// <summary>
    /// VIP automatic movement needs both a tier and the global IsVipAutoMove setting.
    /// </summary>
    public bool IsVipMove()
    {
        if (m_VipType != EVIP_TYPE.IS_NONE)
        {
            return GlobalLocal.IsVipAutoMove;
        }

        return false;
    }
}
