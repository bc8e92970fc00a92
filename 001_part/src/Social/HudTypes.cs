/// <summary>
/// Interface texts the HUD names instead of numbering them (ids of the interface text table).
/// </summary>
public enum ETEXT_ID : uint
{
    LEFT_QUEST_ERROR_1 = 7300,          // auto hunting needs a weapon
    SKILL_ROTATION_CANCEL = 7301,       // auto hunting: skill rotation off, the chosen skill is used
    CANT_TRANMSFORM_IN_CONTENTS = 7302, // no transform during living contents
    EMELICY10 = 7303,                   // cannot walk to the potion merchant inside a dungeon
    PET_UPDATE_ABILITY = 7304,          // pet revive button: the pet's time left
    PET_REVIVE = 7305,                  // pet revive confirmation
    DAY_HOUR = 7306,                    // "{0}d {1}h"
    HOUR_MIN = 7307,                    // "{0}h {1}m"
    MIN_SEC = 7308,                     // "{0}m {1}s"
    SEC = 7309,                         // "{0}s"
    VEHICLE_ON_TXT = 7310,              // mount
    VEHICLE_OFF_TXT = 7311,             // dismount
    LEFT_QUEST_COMPLETE = 7312,         // left quest cell: the reward waits
    LEFT_QUEST_RECV = 7313,             // left quest cell: the quest waits to be received
    LEFT_QUEST_DOING = 6104,            // left quest cell: the quest is in progress
}

/// <summary>NPC function types (SNpcFunc.FuncId).</summary>
public enum ENPC_MENU_TYPE : ushort
{
    NONE = 0,
    QUEST = 1,
    SHOP = 2,
    WAREHOUSE = 3,
}

/// <summary>Kinds of NPC shop (SNpcFunc.Attrib bits of a SHOP function).</summary>
public enum ENPC_SHOP_TYPE : uint
{
    NORMAL = 1 << 0,
    QUICK = 1 << 1,         // the potion shop the HUD opens directly for VIPs
}

/// <summary>STransformSkillDEF.Type.</summary>
public enum ETRANSFORM_SKILL_TYPE : byte
{
    PASSIVE = 0,
    ACTIVE = 1,             // shown on the transform skill bar
}
