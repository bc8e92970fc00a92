/*
 * Renders one arena ranking entry as a reusable list row. UpdateData fills the race and class
 * marks, score, ranked position, name, gear score and, when country selection is on, the country.
 * It then asks the arena manager for a page using the row's id. The info button requests the
 * player's character view, and the select button sends a challenge request and shows a waiting
 * window if the request was sent.
 */
using System.Text;

public class CArenaRankCell : UIReuseScrollViewCell
{
    public UILabel m_NameLabel;
    public UILabel m_RankLabel;
    public UILabel m_RankPointLabel;
    public UISprite m_ClassMark;
    public UISprite m_RaceMark;
    public UILabel  m_GearScoreLabel;

    public UI2DSprite m_CountrySprite;
    public UILabel m_CountryLabel;

    CArenaRankCellData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CArenaRankCellData;
        // The race mark's atlas id is 300 plus Race when Gender is 0, and 400 plus Race otherwise.
        // For example, race 3 with gender 1 uses 403. The class mark uses 99 plus Class.
        if( m_Data.m_Info.Gender == 0 )
            IGlobal.DataMgr.SetAtlasSprite(300 + m_Data.m_Info.Race, m_RaceMark );// 사진
        else
            IGlobal.DataMgr.SetAtlasSprite(400 + m_Data.m_Info.Race, m_RaceMark);// 사진

        IGlobal.DataMgr.SetAtlasSprite(99 + m_Data.m_Info.Class, m_ClassMark );// 사진
        
        m_RankPointLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(724), m_Data.m_Info.Score);
        m_RankLabel.text      = m_Data.m_Info.Rank.DisplayWithSuffix();

        // One builder is reused: it is cleared after the name and then filled with the gear score
        // text.
        StringBuilder sb = new StringBuilder();
        sb.Append(m_Data.m_Info.szName);
        m_NameLabel.text = sb.ToString();

        sb.Clear();
        sb.AppendFormat(IGlobal.DataMgr.GetInterFaceText(723), m_Data.m_Info.GearScore);
        m_GearScoreLabel.text = sb.ToString();

        // The country is shown only when the feature is on and a definition is found. Otherwise
        // the sprite and label are emptied so a reused row shows no stale country.
        if( GlobalLocal.UseSelectCountry )
        {
            SCountryDef? country = IGlobal.DataMgr.GetCountryDef(m_Data.m_Info.Country);

            if( country != null )
            {
                IGlobal.DataMgr.SetAtlasSprite2D(country.Value.AtlasId, m_CountrySprite );
                m_CountryLabel.text = country.Value.Name;
            }
            else
            {
                m_CountrySprite.sprite2D = null;
                m_CountryLabel.text = string.Empty;
            }            
        }
        else
        {
            m_CountrySprite.sprite2D = null;
            m_CountryLabel.text = string.Empty;
        }

        // This runs on every UpdateData, so each time the row is filled it asks for the page with
        // this row's id.
        Global.InDungeonMgr.Arena.ReqPage((uint)m_Data.m_Id);
    }
    
    public void OnInfoBtnClick()
    {
        // The request is skipped while the VIEW network lock is held.
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.VIEW) == false)
            Global.NetworkMgr.ReqViewCharacterInfo(m_Data.m_Info.Idx);
    }

    /// <summary>The matching row's challenge: the fight against this opponent (ANS_SELECTARENACHARACTER answers).</summary>
    public void OnSelectBtnClick()
    {
        // The waiting window is played only when the request call returns true.
        if (Global.NetworkMgr.ReqSelectArenaCharacter(Global.InDungeonMgr.Arena.ArenaId, m_Data.m_Info.Idx))
            Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
    }
}
