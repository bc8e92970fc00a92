using UnityEngine;

/// <summary>
/// The party panel on the left of the HUD: one CLeftPartyCell per member of Global.PartyMgr.
/// Without a party it shows only its empty note.
/// </summary>
public class CLeftPartyWindow : CWindow
{
    public UIReuseGrid m_Grid;
    public GameObject m_NoParty;

    protected override void InitWindow()
    {
        base.InitWindow();
        m_Grid.InitData();
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
            UpdateParty();
    }

    /// <summary>Lists the members again (the party changed).</summary>
    public void UpdateParty()
    {
        m_Grid.ClearItem(false);

        for (int i = 0; i < Global.PartyMgr.PartyList.Count; ++i)
        {
            CLeftPartyData data = new CLeftPartyData();
            data.m_PartyData = Global.PartyMgr.PartyList[i];
            m_Grid.AddItem(data, false);
        }

        m_Grid.UpdateAllCellData();
        GlobalUtill.GameObjectActive(m_NoParty, Global.PartyMgr.IsParty == false);
    }
}
