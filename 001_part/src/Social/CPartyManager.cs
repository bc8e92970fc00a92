using System.Collections.Generic;
using PacketDataDef;
using UnityEngine;

/// <summary>
/// The hero's party: its members (as the server sends them) and its leader. The left party window
/// shows the members; characters in view who are members wear the party icon on their name card.
/// </summary>
public class CPartyManager
{
    /// <summary>Atlas sprite of the party mark on a member's name card.</summary>
    const uint PartyIconAtlasId = 680;
    static readonly Vector2 PartyIconSize = new Vector2(32f, 32f);

    List<PARTYMEMBER_INFO> m_PartyList = new List<PARTYMEMBER_INFO>();
    ulong m_PartyOwnerIdx = 0;

    /// <summary>True while the hero is in a party.</summary>
    public bool IsParty { get { return m_PartyList.Count > 0; } }

    /// <summary>Character index of the party leader (0 without a party).</summary>
    public ulong PartyOwnerIdx { get { return m_PartyOwnerIdx; } }

    /// <summary>True when the hero leads the party.</summary>
    public bool IsPartyOwner
    {
        get
        {
            return IsParty && Global.HERO != null && m_PartyOwnerIdx == Global.HERO.ObjectIdentity.m_Idx;
        }
    }

    /// <summary>The members in the order the server sent them.</summary>
    public List<PARTYMEMBER_INFO> PartyList { get { return m_PartyList; } }

    public void SetPartyOwner(ulong OwnerIdx)
    {
        m_PartyOwnerIdx = OwnerIdx;
    }

    /// <summary>Adds a member, or replaces the row of the same character.</summary>
    public void InsertParty(PARTYMEMBER_INFO Member)
    {
        UpdateParty(Member);
    }

    public PARTYMEMBER_INFO? GetParty(ulong Idx)
    {
        int i = m_PartyList.FindIndex(p => p.Idx == Idx);
        if (i < 0)
            return null;
        return m_PartyList[i];
    }

    /// <summary>Stores a member's changed row (name, race, country, level, connection).</summary>
    public void UpdateParty(PARTYMEMBER_INFO Member)
    {
        int i = m_PartyList.FindIndex(p => p.Idx == Member.Idx);
        if (i >= 0)
            m_PartyList[i] = Member;
        else
            m_PartyList.Add(Member);
    }

    /// <summary>A member left or was removed; the hero leaving ends the party.</summary>
    public void DeleteParty(ulong Idx)
    {
        if (Global.HERO != null && Global.HERO.ObjectIdentity.m_Idx == Idx)
        {
            ClearParty();
            return;
        }
        m_PartyList.RemoveAll(p => p.Idx == Idx);
        if (m_PartyList.Count <= 1)
            ClearParty();
    }

    /// <summary>Ends the party: no members, no leader.</summary>
    public void ClearParty()
    {
        m_PartyList.Clear();
        m_PartyOwnerIdx = 0;
    }

    /// <summary>Shows the party mark on a character's name card when the character is a member.</summary>
    public void SetPartyIcon(CCharacter Character, bool bShow)
    {
        if (Character == null || Character.Unit == null || Character.Unit.NameCard == null)
            return;

        bool isMember = GetParty(Character.ObjectIdentity.m_Idx) != null;
        Character.Unit.NameCard.SetIcon(PartyIconAtlasId, bShow && isMember, PartyIconSize);
    }

    /// <summary>Refreshes the left party window from the member list.</summary>
    public void UIReset()
    {
        CLeftPartyWindow win = Global.WindowMgr.GetActiveWindow<CLeftPartyWindow>(EWINDOW_ID.WINDOW_LEFTPARTY);
        if (win != null)
            win.UpdateParty();
    }
}
