using System;

// Actor, animation, effect, influence and dynamic-pool enums and delegates.

/// <summary>
/// Kind of a world object (CBaseObject.ObjectIdentity.m_Type; INFLUENCE_INFO.CasterType).
/// </summary>
public enum EOBJECT_TYPE : byte
{
    OBJECT_NONE = 0,
    OBJECT_HERO,                    // the player's own character
    OBJECT_TYPE_CHARACTER,          // another player
    OBJECT_MONSTER,
    OBJECT_NPC,
    MY_UNIT,                        // a summon owned by the hero
}

/// <summary>PvP mode of a character (CHARACTER_INFO.PvpState, ANS/SYN_CHANGE_PVPSTATE).</summary>
public enum EOBJECT_PVPSTATE : byte
{
    PEACE = 0,                      // cannot attack or be attacked by players
    PVP = 1,                        // fights other PvP players
}

/// <summary>
/// Server state of a character (CHARACTER_INFO.State, ANS/SYN_CHANGE_STATE).
/// </summary>
public enum EOBJECT_STATE : uint
{
    STATE_NONE = 0,                 // on foot
    STATE_FISHING = 10,
    STATE_MINING = 11,
    STATE_RIDING = 20,              // mounted
}

/// <summary>
/// Status values kept by CObjectStatusEx (the hero's stat panel).
/// </summary>
public enum ESTATUS_TYPE
{
    PHY_ATTACK = 0,
    PHY_DEFENSE,
    MAG_ATTACK,
    MAG_DEFENSE,
    HIT,
    DODGE,
    CRITICAL,
    CRITICAL_ATTACK,
    CRITICAL_BLOCK,
    PHY_ATTACK_BLOCK,
    MAG_ATTACK_BLOCK,
    HP_ATTACK,
    MP_ATTACK,
    ABSORB_HP,
    ABSORB_MP,
    BLOCK_DISORDER,
    NEGLECT_RATE,
    PENETRATE_RATE,
    OBJECT_DAMAGE,
    OBJECT_DAMAGEBLOCK,
    TRUEDAMAGE,
    SKILLCOOLTIME,
    CS_STAT_MOVE_SPEED,
    CS_STAT_ATTACK_SPEED,
    MAX,
}

/// <summary>
/// Appearance option bits of a character (CHARACTER_INFO.Options). A set bit hides a piece.
/// </summary>
[Flags]
public enum ECHARACTER_OPTION : uint
{
    NONE = 0,
    CHARACTER_OPTION_OFF_ONLY_COSTUME_HAIR = 0x01,      // no helmet at all (base and costume head)
    CHARACTER_OPTION_OFF_COSTUME_HAIR = 0x02,           // costume head hidden: base head shown
    CHARACTER_OPTION_OFF_COSTUME_BODY = 0x04,
    CHARACTER_OPTION_OFF_COSTUME_SHOES = 0x08,
    CHARACTER_OPTION_OFF_COSTUME_HAND = 0x10,
    CHARACTER_OPTION_OFF_COSTUME_REAR_WEAPON = 0x20,    // costume weapon hidden
    CHARACTER_OPTION_OFF_COSTUME_SHIELD = 0x40,         // costume off-hand (shield) hidden
    CHARACTER_OPTION_OFF_COSTUME_FACE = 0x80,
    CHARACTER_OPTION_OFF_COSTUME_BACK = 0x100,
}

/// <summary>Common animation a model asks its CAniControl for (indexer).</summary>
public enum EAnimationType
{
    Idle = 0,
    Run,
    Die,
    Hit,
    CritcalHit,
}

/// <summary>What the current clip of a model is doing (CAniControl.GetAnimationState).</summary>
public enum EAnimationState
{
    Attack = 0,
    AttackAnimation80_Over,
    Move,
    Hit,
    Other,
}

/// <summary>
/// Fixed animation ids, named after their clips. They follow 0x10001 in the order of
/// CAniControl's clip-name table (player idle 65552..55, run 65556..63, hit 65548..51; NPC idle
/// 65538..41; non-player move 65542); the non-player hit clip is id 1.
/// </summary>
public enum ECommonAnimationID : uint
{
    None = 0,
    Hit = 1,

    Idle = 65537,
    Idle1,
    Idle2,
    Idle3,
    Idle4,
    Run,                            // 65542
    Die,
    Die11,
    Die12,
    Die13,
    Die14,
    Hit11,                          // 65548
    Hit12,
    Hit13,
    Hit14,
    Idle11,                         // 65552
    Idle12,
    Idle13,
    Idle14,
    Run11,                          // 65556
    Run12,
    Run13,
    Run14,
    Run21,
    Run22,
    Run23,
    Run24,                          // 65563
    Stun11,
    Select11,
    Select12,
    Select13,
    Select11_Choose,
    Select12_Choose,
    Select13_Choose,
    fishing_attack,
    fishing_die,
    fishing_hit,
    fishing_idle,
    fishing_run,
    fishing_skill00,
    fishing_skill01,
    fishing_skill02,
    fishing_skill03,
}

public enum EAniEventType
{
    Cancel = 0,
    Complete,
    Return,
}

public delegate void AniEndEvent(uint AniID, string AniName, EAniEventType AniEventType);
public delegate void AniReturnEvent(uint AniID, string AniName, EAniEventType AniEventType);

/// <summary>Which clip table a model uses.</summary>
public enum EMODEL_TYPE
{
    MODEL_PLAYER = 0,
    MODEL_MONSTER,
    MODEL_NPC,
}

/// <summary>
/// Attach points and base body parts of a character model; the name is the child object's name.
/// </summary>
public enum ECHAR_PARTS
{
    NONE = -1,
    hair = 0,
    face,
    body,
    hand,
    foot,
    R_Weapon_Dummy,
    L_Weapon_Dummy,
    Back_Dummy,
    foot_Dummy,
    MAX,
}

/// <summary>How the shadow and the target ring are sized for a model.</summary>
public enum ESHADOW_ATTACH_TYPE
{
    Default = 0,
    FootStep_TargetEffScaleType3,
}

/// <summary>Kind of a reward or material entry (item, point, booty).</summary>
public enum EPROPERTY_TYPE : byte
{
    NONE = 0,
    ITEM = 1,
    POINT = 2,
    BOOTY = 3,
}

/// <summary>SMonsterDEF.Class.</summary>
public enum EMONSTER_CLASS : byte
{
    EMONSTER_NORMAL = 0,
    EMONSTER_BOSS,
    EMONSTER_SKILL,                 // a skill's summoned object
    EMONSTER_NONET,                 // client-only, never on the minimap
    DROP_EXP,
    DROP_ZENNY,
}

/// <summary>SMonsterDEF.Attrib bits.</summary>
[Flags]
public enum EMONSTER_ATTRIB : byte
{
    ATTRIB_SHOW_NAME = 0x01,
}

/// <summary>SInfluenceDEF.Attrib bits.</summary>
[Flags]
public enum EINFLUENCE_ATTRIB : uint
{
    GID = 0x01,                     // stacks: the value counts overlaps of Rate
    AUTO_SCALE_GID = 0x02,          // effect scaled to the model
}

/// <summary>SInfluenceDEF.UpdateUIType: which UI refreshes with the influence.</summary>
public enum EINFLUENCE_UI_UPDATE : ushort
{
    NONE = 0,
    HERO_STATE = 1,
    STATUS = 2,
}

public enum EDYNAMIC_POOL_STATE
{
    EmptyPool = 0,                  // never added
    LoadAsset,                      // added, prefab still loading
    Complete,                       // ready to spawn
}

public enum EDYNAMIC_POOL_TYPE
{
    File = 0,                       // prefab from a FileList entry
}

/// <summary>When an effect attached to a mount plays.</summary>
public enum EPLAY_TYPE
{
    All = 0,
    OnlyRun,
}

/// <summary>SVehicleDef.Attrib bits.</summary>
[Flags]
public enum EnumVehicleAttrib : uint
{
    SummonSFXLoop = 0x01,
    RunSFXLoop = 0x02,
}

/// <summary>What a CTimerWindow counts down.</summary>
public enum ETIMERWIN_TYPE
{
    NONE = 0,
    IDUN_REMAIN_TIME,
}

public delegate void CallBackEffectEnd(object Rtn);
