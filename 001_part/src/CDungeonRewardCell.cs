/*
 * Shows one dungeon reward: an icon and a name chosen by the reward's type (item, booty, point or
 * experience). A click opens the tooltip that suits that type. UpdateData stores the bound data
 * and draws it, and OnIconClick and OnCellClick read the same stored data, so a click always acts
 * on the last bound row. A row without a reward clears the label and resets the icon.
 */
using UnityEngine;

public class CDungeonRewardCell : UIReuseScrollViewCell
{
    public GameObject m_RewardSprite;      // 보상 이미지
    /// <summary>
    /// Created on the first bind with a null callback name, then reused for every row.
    /// </summary>
    CIcon2D m_RewardIcon;
    public UILabel m_RewardLabel;          // 보상 이름

    CDungeonRewardCellData m_Data;


    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CDungeonRewardCellData;

        if (m_RewardIcon == null)
        {
            m_RewardIcon = Global.WindowMgr.CreateIcon2D(m_RewardSprite.gameObject, this, null).GetComponent<CIcon2D>();
        }

        SIndunReward? sReward = m_Data.m_IndunReward;
        // An empty reward blanks the label and shows the default sprite. It returns before the
        // switch, which reads .Value.
        if (!sReward.HasValue)
        {
            m_RewardLabel.text = string.Empty;
            m_RewardIcon.SetDefaultSprite();
            return;
        }

        switch((EINDUN_REWARDTYPE)m_Data.m_IndunReward.Value.Type)
        {
            case EINDUN_REWARDTYPE.ITEM:     // 장비 박스
                SItemDEF? sItem = IGlobal.DataMgr.GetItemDef(m_Data.m_IndunReward.Value.ItemId);
                if (sItem.HasValue)
                {
                    m_RewardIcon.SetItem(sItem);
                    m_RewardLabel.text = IGlobal.DataMgr.GetNameText(sItem.Value.NameId);
                }
                break;
            case EINDUN_REWARDTYPE.BOOTY:    // 보물 상자
                SBootyDEF? sBooty = IGlobal.DataMgr.GetBootyDef(m_Data.m_IndunReward.Value.ItemId);
                if (sBooty.HasValue)
                {
                    m_RewardIcon.SetBooty(sBooty);
                    m_RewardLabel.text = IGlobal.DataMgr.GetNameText(sBooty.Value.NameId);
                }
                break;
            case EINDUN_REWARDTYPE.POINT:    // 재화
                // For POINT rewards the ItemId field holds the point type.
                SPointDEF? sPoint = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)m_Data.m_IndunReward.Value.ItemId);
                if (sPoint.HasValue)
                {
                    m_RewardIcon.SetPoint(sPoint);
                    m_RewardLabel.text = IGlobal.DataMgr.GetGameText(sPoint.Value.NameId);
                }
                break;
            case EINDUN_REWARDTYPE.EXP:      // 경험치
                // Experience has no definition to look up, so a fixed sprite and interface text 13
                // are used.
                m_RewardIcon.SetBackSprite(EICON_SPRITE_ID.EICON_SPRITE_ID_EXP_LARGE);
                m_RewardLabel.text = IGlobal.DataMgr.GetInterFaceText(13);
                break;
        }
    }


    public void OnIconClick(CBaseIcon Icon)
    {
        OnCellClick();
    }

    public void OnCellClick()
    {
        // Ignores clicks that come before any bind or that land on an empty row.
        if (null == m_Data || false == m_Data.m_IndunReward.HasValue)
        {
            return;
        }

        switch ((EINDUN_REWARDTYPE)m_Data.m_IndunReward.Value.Type)
        {
            case EINDUN_REWARDTYPE.ITEM:     // 장비 박스
                SItemDEF? sToolTipItem = IGlobal.DataMgr.GetItemDef(m_Data.m_IndunReward.Value.ItemId);
                if (sToolTipItem.HasValue)
                {
                    Global.ItemMgr.ShowSimpleToolTip(sToolTipItem);
                }
                break;
            case EINDUN_REWARDTYPE.BOOTY:    // 보물 상자
                SBootyDEF? sToolTipBooty = IGlobal.DataMgr.GetBootyDef(m_Data.m_IndunReward.Value.ItemId);
                if (sToolTipBooty.HasValue)
                {
                    Global.BootyMgr.ShowToolTip(sToolTipBooty);
                }
                break;
            case EINDUN_REWARDTYPE.POINT:    // 재화
                // Point tooltips go through the static CCurrencyManager and need no looked-up
                // definition.
                CCurrencyManager.ShowToolTip((EPOINT_TYPE)m_Data.m_IndunReward.Value.ItemId);
                break;
            case EINDUN_REWARDTYPE.EXP:      // 경험치
                // Experience rows open no tooltip.
                break;
        }
    }

}
