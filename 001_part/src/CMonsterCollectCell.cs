using UnityEngine;

/// <summary>
/// A map of the monster-collection window's map list: a click shows the map's monsters
/// (SetTab), the move button travels there (MoveMap); the map shown is marked.
/// </summary>
public class CMonsterCollectMapCell : UIReuseScrollViewCell
{
    public UILabel m_NameLabel;
    public UISprite m_Select;

    CMonsterCollectMapCellData m_Data;

    static CMonsterCollectWindow Window()
    {
        return Global.WindowMgr.GetActiveWindow<CMonsterCollectWindow>(EWINDOW_ID.WINDOW_MONSTER_COLLECT);
    }

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CMonsterCollectMapCellData;
        if (m_Data == null || m_Data.FieldDef.HasValue == false)
            return;
        m_NameLabel.text = IGlobal.DataMgr.GetNameText(m_Data.FieldDef.Value.NameId);
        CMonsterCollectWindow Win = Window();
        GlobalUtill.GameObjectActive(m_Select.gameObject, Win != null && Win.GetCurFieldId() == m_Data.FieldDef.Value.Id);
    }

    public void OnClick()
    {
        CMonsterCollectWindow Win = Window();
        if (Win != null && m_Data != null && m_Data.FieldDef.HasValue)
            Win.SetTab(m_Data.FieldDef.Value.Id);
    }

    public void OnMoveBtn()
    {
        CMonsterCollectWindow Win = Window();
        if (Win != null && m_Data != null && m_Data.FieldDef.HasValue)
            Win.MoveMap(m_Data.FieldDef.Value.Id);
    }
}

/// <summary>
/// A monster of the shown map: its picture, name, collected count and level (0 until collected);
/// a click opens its level-up page.
/// </summary>
public class CMonsterCollectCell : UIReuseScrollViewCell
{
    public UI2DSprite m_MonsterSprite;
    public UILabel m_NameLabel;
    public UILabel m_CountLabel;
    public CStartLevel m_Level;

    CMonsterCollectCellData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CMonsterCollectCellData;
        if (m_Data == null || m_Data.m_Def.HasValue == false)
            return;
        SBootyDEF Def = m_Data.m_Def.Value;
        bool bHeld = m_Data.m_Booty != null && m_Data.m_Booty.GetAmount() > 0;
        IGlobal.DataMgr.SetAtlasSprite2D(Def.ModelId, m_MonsterSprite);
        m_NameLabel.text = IGlobal.DataMgr.GetNameText(Def.NameId);
        m_CountLabel.text = bHeld ? m_Data.m_Booty.GetAmount().ToString() : "0";
        m_Level.SetMaxLevel(IGlobal.DataMgr.GetBootyExpMaxLev(Def.ExpTableId));
        m_Level.SetLevel(bHeld ? m_Data.m_Booty.GetLevel() : 0);
    }

    public void OnClick()
    {
        CMonsterCollectWindow Win = Global.WindowMgr.GetActiveWindow<CMonsterCollectWindow>(EWINDOW_ID.WINDOW_MONSTER_COLLECT);
        if (Win != null && m_Data != null)
            Win.SetLevelUpPage(m_Data.m_Def);
    }
}
