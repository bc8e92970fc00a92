/*
 * Shows one guild boss entry: the reward currency's icon and amount, the boss's name, level and
 * image, and a marker once its reward has been received. Selecting the cell hands the boss data,
 * this cell's selection sprite and the received flag to the owning guild boss window, and only
 * while that window is active.
 */
using UnityEngine;

public class CGuildBossCell : UIReuseScrollViewCell
{
    public UILabel m_PointLabel;                    // 보상 재화 갯수
    public UILabel m_NameLabel;                     // 보스명
    public UILabel m_BossLevLabel;                  // 보스 레벨
    public UI2DSprite m_BossImage;                  // 보스 이미지
    public UI2DSprite m_PointImage;                 // 재화 이미지
    public UISprite m_SelectSprite;                 // 선택
    public UISprite m_RewardRecv;                  // 보상 받음 이미지

    CGuildBossCellData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CGuildBossCellData;

        if(null == m_Data)
        {
            return;
        }

        if(null == m_Data.m_GuildBossData)
        {
            return;
        }

        SPointDEF? pointInfo = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)m_Data.m_GuildBossData.Value.PointType);
        if (pointInfo.HasValue)
        {
            // "{0:n0}" adds group separators and drops decimals, so 12345 becomes "12,345" under a
            // culture that uses commas.
            m_PointLabel.text = string.Format("{0:n0}", m_Data.m_GuildBossData.Value.PointBalance);
            IGlobal.DataMgr.SetAtlasSprite2D(pointInfo.Value.IconId, m_PointImage, true);
        }

        SMonsterDEF? monDef = IGlobal.DataMgr.GetMonsterDef(m_Data.m_GuildBossData.Value.MonsterId);
        if (monDef.HasValue)
        {
            m_NameLabel.text = IGlobal.DataMgr.GetNameText(monDef.Value.NameId);
            // Interface text 241 is a format string that receives the monster's level.
            m_BossLevLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(241), monDef.Value.Lev);
        }

        // The boss image comes from the boss data, not the monster definition, so it is set even
        // when the monster lookup fails.
        IGlobal.DataMgr.SetAtlasSprite2D(m_Data.m_GuildBossData.Value.ImageId, m_BossImage, true);

        if (m_Data.m_bRewardRecv)
        {
            m_RewardRecv.gameObject.SetActive(true);
        }
        else
        {
            m_RewardRecv.gameObject.SetActive(false);
        }

    }

    
    public void OnSelectBoss()
    {
        if (null == m_Data.m_GuildBossWin)
        {
            return;
        }

        if (false == m_Data.m_GuildBossWin.IsActive())
        {
            return;
        }
        // Hands over this cell's own selection sprite along with the boss data and the received
        // flag.
        m_Data.m_GuildBossWin.OnSelectBoss(m_Data.m_GuildBossData, m_SelectSprite, m_Data.m_bRewardRecv);
    }
}
