using System;
using System.Collections.Generic;

/// <summary>
/// Restriction bits of an object (SYN_UPDATE_CHARACTER_RESTRICT / _MONSTER_RESTRIC). A stun also
/// stops attacks and item use.
/// </summary>
[Flags]
public enum ERESTRICT : uint
{
    NONE = 0,
    MOVE_STOP = 0x01,
    ATTACK_STOP = 0x02,
    ITEM_STOP = 0x04,
    STUN = 0x08,
}

/// <summary>Who an object is: server id, character index, name and kind.</summary>
public class CObjectIdentity
{
    public uint m_Id;
    public ulong m_Idx;
    public string m_Name = string.Empty;
    public EOBJECT_TYPE m_Type;
    public ulong m_GuildId;
}

/// <summary>What an object is: race, class, level, size and speeds as the server sent them.</summary>
public class CObjectInfo
{
    public ushort m_Race;
    public ushort m_Class;
    public byte m_Gender;
    public byte m_Hair;
    public byte m_Face;
    public byte m_Country;
    public ushort m_Lev;
    public ulong m_Exp;
    public ulong m_MaxExp;
    public ushort m_FieldId;
    public float m_Size;
    public float m_MoveSpeed;
    public float m_AttackSpeed;
    public ushort m_TransformId;
    public ushort m_TransformLev;
    public float m_LifeTime_sec;        // remaining life of a summon, in seconds
}

/// <summary>
/// The state flags of an object: life, restrictions, activities and the appearance options.
/// </summary>
public class CObjectState
{
    ECHARACTER_OPTION m_CharacterOption;
    uint m_Restric;

    public bool IsDie;
    public bool IsAttack;
    public bool IsTransform;
    public bool IsLivingContents;
    public bool IsAutoHunting;
    public bool IsAutoMove;
    public bool IsMapchange;
    public bool IsPlayerView;
    public bool IsAttackFollow;
    public EOBJECT_PVPSTATE PVPState;

    // State the object was created in (CHARACTER_INFO.State): restored once the model is ready.
    public bool m_CreateVehicle;
    public uint m_CreateLivingContents;

    public bool IsStun { get { return (m_Restric & (uint)ERESTRICT.STUN) != 0; } }
    public bool IsMoveStop { get { return (m_Restric & ((uint)ERESTRICT.MOVE_STOP | (uint)ERESTRICT.STUN)) != 0; } }
    public bool IsAttackStop { get { return (m_Restric & ((uint)ERESTRICT.ATTACK_STOP | (uint)ERESTRICT.STUN)) != 0; } }
    public bool IsItemStop { get { return (m_Restric & ((uint)ERESTRICT.ITEM_STOP | (uint)ERESTRICT.STUN)) != 0; } }
    public uint Restric { get { return m_Restric; } }

    public void SetRestric(uint Restric)
    {
        m_Restric = Restric;
    }

    /// <summary>Applies the server state: 20 rides, 10 and 11 are fishing and mining.</summary>
    public void SetCreateState(uint State)
    {
        m_CreateVehicle = State == (uint)EOBJECT_STATE.STATE_RIDING;
        IsLivingContents = State == (uint)EOBJECT_STATE.STATE_FISHING || State == (uint)EOBJECT_STATE.STATE_MINING;
        m_CreateLivingContents = IsLivingContents ? State : 0;
    }

    public bool IsCharacterOptionFlag(ECHARACTER_OPTION Option)
    {
        return Option != ECHARACTER_OPTION.NONE && (m_CharacterOption & Option) == Option;
    }

    public ECHARACTER_OPTION GetCharacterOption()
    {
        return m_CharacterOption;
    }

    public void SetCharacterOption(ECHARACTER_OPTION Option)
    {
        m_CharacterOption = Option;
    }

    /// <summary>The option bits that differ between the current options and NewOption.</summary>
    public ECHARACTER_OPTION CheckChaOption(ECHARACTER_OPTION NewOption)
    {
        return m_CharacterOption ^ NewOption;
    }
}

/// <summary>HP, MP and TP of an object and the hero's score parts.</summary>
public class CObjectStatus
{
    public int m_HP;
    public int m_MaxHP;
    public int m_MP;
    public int m_MaxMP;
    public int m_TP;
    public int m_MaxTP;

    public uint LevScore;
    public uint ItemScore;
    public uint SkillScore;
    public uint WingScore;
    public uint AstraScore;
}

/// <summary>The computed stats of the hero, one value per ESTATUS_TYPE.</summary>
public class CObjectStatusEx
{
    readonly Dictionary<ESTATUS_TYPE, float> m_Status = new Dictionary<ESTATUS_TYPE, float>();

    public void SetStatus(ESTATUS_TYPE Type, float Value)
    {
        m_Status[Type] = Value;
    }
}

/// <summary>What an object needs to build its model: filled by the object manager, and
/// Init writes the object itself back (m_BaseObject).</summary>
public struct CreateModelData
{
    public CBaseObject m_BaseObject;
    public uint m_Id;
    public string m_Name;
    public uint m_ModelId;              // model list id (monster and NPC defs, race for characters)
    public ECHARACTER_GENDER m_Gender;
    public EMODEL_TYPE m_ModelType;
    public UnityEngine.Vector3 m_Pos;
    public UnityEngine.Vector3 m_Dir;
}
