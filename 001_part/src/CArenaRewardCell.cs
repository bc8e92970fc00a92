/*
 * Renders one arena reward tier as a reusable list row. The rank text is chosen by the reward's
 * Type: Type 0 uses ranks with suffixes, and other types use interface templates with plain
 * numbers. A single rank is shown when MinRank equals MaxRank, and a range otherwise. The icon and
 * name line then come from the reward kind (item, booty, point or experience), with the name and
 * MinAmount filled into one template. The icon has no tap handler.
 */
using System.Text;
using UnityEngine;

public class CArenaRewardCell : UIReuseScrollViewCell
{
    public UILabel  m_RankLabel;
    public UILabel  m_NameLabel;
    public GameObject m_ItemPos;
    private CIcon2D m_Icon;

    private CArenaRewardCellData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CArenaRewardCellData;

        if (m_Icon == null)
        {
            // Created once per cell with no click target, so tapping it does nothing.
            m_Icon = Global.WindowMgr.CreateIcon2D(m_ItemPos.gameObject, null, null).GetComponent<CIcon2D>();
            m_Icon.SetSize(70, 70);
        }

        StringBuilder sb = new StringBuilder();

        // For Type 0, equal ranks show one suffixed rank. Otherwise MinRank and MaxRank appear on
        // separate lines with a "~" line between them.
        if (m_Data.m_ArenaReward.Type == 0)
        {
            if (m_Data.m_ArenaReward.MinRank == m_Data.m_ArenaReward.MaxRank)
            {
                sb.Append(m_Data.m_ArenaReward.MinRank.DisplayWithSuffix());
            }
            else
            {
                sb.AppendFormat("{0}\n~\n{1}", m_Data.m_ArenaReward.MinRank.DisplayWithSuffix(),
                    m_Data.m_ArenaReward.MaxRank.DisplayWithSuffix());
            }

            m_RankLabel.text = sb.ToString();
        }
        else
        {
            // Other types fill interface template 757 with one rank or template 758 with both, as
            // plain numbers.
            if (m_Data.m_ArenaReward.MinRank == m_Data.m_ArenaReward.MaxRank)
            {
                sb.AppendFormat(IGlobal.DataMgr.GetInterFaceText(757), m_Data.m_ArenaReward.MinRank);
            }
            else
            {
                sb.AppendFormat(IGlobal.DataMgr.GetInterFaceText(758), m_Data.m_ArenaReward.MinRank,
                    m_Data.m_ArenaReward.MaxRank);
            }

            m_RankLabel.text = sb.ToString();
        }

        // The builder is emptied so that it can be reused for the reward name.
        if (sb.Length > 0)
            sb.Remove(0, sb.Length);

        // When a definition lookup fails, the icon and name label are left unchanged and keep the
        // previous row's content. Types not listed here also leave both unchanged.
        switch ((EINDUN_REWARDTYPE) m_Data.m_IndunReward.Type)
        {
            case EINDUN_REWARDTYPE.ITEM:
            {
                SItemDEF? Def = IGlobal.DataMgr.GetItemDef(m_Data.m_IndunReward.ItemId);

                if (Def.HasValue)
                {
                    m_Icon.SetItem(Def, 0);

                    sb.AppendFormat(IGlobal.DataMgr.GetInterFaceText(746),
                        IGlobal.DataMgr.GetNameText(Def.Value.NameId), m_Data.m_IndunReward.MinAmount);
                    m_NameLabel.text = sb.ToString();
                }
            }
                break;
            case EINDUN_REWARDTYPE.BOOTY:
            {
                SBootyDEF? Def = IGlobal.DataMgr.GetBootyDef(m_Data.m_IndunReward.ItemId);

                if (Def.HasValue)
                {
                    m_Icon.SetBooty(Def);

                    sb.AppendFormat(IGlobal.DataMgr.GetInterFaceText(746),
                        IGlobal.DataMgr.GetNameText(Def.Value.NameId), m_Data.m_IndunReward.MinAmount);
                    m_NameLabel.text = sb.ToString();
                }
            }
                break;
            case EINDUN_REWARDTYPE.POINT:
            {
                // For point rewards, ItemId is read as a point type.
                SPointDEF? Def = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE) m_Data.m_IndunReward.ItemId);

                if (Def.HasValue)
                {
                    m_Icon.SetPoint(Def);

                    sb.AppendFormat(IGlobal.DataMgr.GetInterFaceText(746),
                        IGlobal.DataMgr.GetGameText(Def.Value.NameId), m_Data.m_IndunReward.MinAmount);
                    m_NameLabel.text = sb.ToString();
                }
            }
                break;
            case EINDUN_REWARDTYPE.EXP:
            {
                // Experience needs no lookup: it uses the large experience sprite and interface
                // text 13 as the name.
                m_Icon.SetBackSprite(EICON_SPRITE_ID.EICON_SPRITE_ID_EXP_LARGE);
                sb.AppendFormat(IGlobal.DataMgr.GetInterFaceText(746), IGlobal.DataMgr.GetInterFaceText(13),
                    m_Data.m_IndunReward.MinAmount);
                m_NameLabel.text = sb.ToString();
            }
                break;
        }
    }
}
