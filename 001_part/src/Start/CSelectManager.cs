using System.Collections.Generic;
using PacketDataDef;
using UnityEngine;

/// <summary>
/// The characters of the select screen (ANS_CHARACTERLIST) and which one is selected. The
/// selection made before the last change is kept, so a failed request can roll it back. The
/// preview model of the selected character stands in the select scene until it is deleted.
/// </summary>
public class CSelectManager
{
    CHARACTERLIST_INFO[] m_Characters = null;
    List<CHARACTERITEMLIST_INFO>[] m_Items = null;
    CHARACTERWING_INFO[] m_Wings = null;

    ulong m_SelectIdx = 0;
    ulong m_PrevSelectIdx = 0;
    CCharacter m_Model = null;

    /// <summary>Set when the player leaves the game for login, so the select screen starts afresh.</summary>
    public bool IsExitSelect { get; set; }

    public void SetCharacters(CHARACTERLIST_INFO[] Characters, List<CHARACTERITEMLIST_INFO>[] Items, CHARACTERWING_INFO[] Wings)
    {
        m_Characters = Characters;
        m_Items = Items;
        m_Wings = Wings;
        IsExitSelect = false;
    }

    public void ClearCharacters()
    {
        m_Characters = null;
        m_Items = null;
        m_Wings = null;
        DeleteModel();
    }

    public int CharacterCount { get { return m_Characters == null ? 0 : m_Characters.Length; } }

    public CHARACTERLIST_INFO? GetCharacter(int Index)
    {
        if (m_Characters == null || Index < 0 || Index >= m_Characters.Length)
            return null;
        return m_Characters[Index];
    }

    public ulong GetSelectCharacterIdx()
    {
        return m_SelectIdx;
    }

    public void SelectCharacterIdx(ulong Idx)
    {
        m_PrevSelectIdx = m_SelectIdx;
        m_SelectIdx = Idx;
    }

    public void RevertSelectCharacterIdx()
    {
        m_SelectIdx = m_PrevSelectIdx;
    }

    /// <summary>Puts the preview of the character at Index into the select scene.</summary>
    public void CreateModel(int Index)
    {
        DeleteModel();

        CHARACTERLIST_INFO? Info = GetCharacter(Index);
        if (Info == null)
            return;

        // Made as the view model is (the race is its model list id, the gender picks the body),
        // wearing its items as another player's character does.
        m_Model = new CCharacter();
        CreateModelData Data = new CreateModelData();
        Data.m_Name = Info.Value.szName;
        Data.m_ModelId = Info.Value.Race;
        Data.m_Gender = (ECHARACTER_GENDER)Info.Value.Gender;
        Data.m_ModelType = EMODEL_TYPE.MODEL_PLAYER;
        Data.m_Pos = Vector3.zero;
        m_Model.Init(ref Data);
        m_Model.ObjectInfo.m_Race = Info.Value.Race;
        m_Model.ObjectInfo.m_Class = Info.Value.Class;
        m_Model.ObjectInfo.m_Gender = Info.Value.Gender;
        m_Model.ObjectInfo.m_Hair = Info.Value.Hair;
        if (m_Items != null && m_Items[Index] != null)
            foreach (CHARACTERITEMLIST_INFO Item in m_Items[Index])
                CObjectManager.Wear(m_Model, Item.ItemId, Item.Pos, Item.Enhanced, Data.m_Gender);
        CBaseModelControl.Create(m_Model, Data, ELayerName.Character.ToString());
        m_Model.Unit.gameObject.name = "SelectModel";
    }

    public void DeleteModel()
    {
        if (m_Model != null && m_Model.Unit != null)
            m_Model.Unit.Release();
        m_Model = null;
    }
}
