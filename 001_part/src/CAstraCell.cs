using UnityEngine;

/// <summary>
/// An astra of the astra window's list: its picture, name and level (0 until held); a click
/// shows it in the window's detail popup.
/// </summary>
public class CAstraCell : UIReuseScrollViewCell
{
    public UI2DSprite m_Image;
    public UILabel m_NameLabel;
    public UILabel m_LevelLabel;

    CAstraCellData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CAstraCellData;
        if (m_Data == null || m_Data.m_Def.HasValue == false)
            return;
        CBooty Booty = Global.BootyMgr.GetBooty(m_Data.m_Def.Value.Id);
        IGlobal.DataMgr.SetAtlasSprite2D(m_Data.m_Def.Value.ModelId, m_Image, true);
        m_NameLabel.text = IGlobal.DataMgr.GetNameText(m_Data.m_Def.Value.NameId);
        m_LevelLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(6500), Booty != null && Booty.GetAmount() > 0 ? Booty.GetLevel() : 0);
    }

    public void OnClick()
    {
        if (m_Data != null && m_Data.m_Win != null)
            m_Data.m_Win.ShowToolTip(m_Data.m_Def);
    }
}

/// <summary>
/// A skill row of the astra detail popup: the skill and whether the astra's level has it
/// unlocked, locked, or unlocks it at the next level.
/// </summary>
public class CAstraSkillInfoCell : UIReuseScrollViewCell
{
    public UILabel m_NameLabel;
    public GameObject m_Lock;
    public GameObject m_NextLock;

    public override void UpdateData(IReuseCellData CellData)
    {
        CAstraSkillInfoData Data = CellData as CAstraSkillInfoData;
        if (Data == null || Data.m_SkillInfo.HasValue == false)
            return;
        m_NameLabel.text = Data.m_SkillInfo.Value.Id.ToString();
        m_Lock.SetActive(Data.m_eUIType == CAstraSkillInfoData.EASTRA_SKILLINFO_UIYPE.ASTRA_SKILLINFO_TYPE_LOCK);
        m_NextLock.SetActive(Data.m_eUIType == CAstraSkillInfoData.EASTRA_SKILLINFO_UIYPE.ASTRA_SKILLINFO_TYPE_NEXTLOCK);
    }
}
