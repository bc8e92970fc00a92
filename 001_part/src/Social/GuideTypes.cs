/// <summary>
/// Steps of the tutorial (CGuideWindow). The values are fixed: NextStep adds one to go to the
/// next step and picks a guide's step handler by value range, so each guide's steps are
/// consecutive. 1..16 hold the first (enhance) guide and the states of the quest-arrow detector.
/// </summary>
public enum EGUIDE_STEP
{
    NONE = 0,

    // first guide: open the guide, NPC talk, end
    ENHANCE_1 = 1,
    ENHANCE_2 = 2,
    ENHANCE_3 = 3,

    // quest-arrow detector (CGuideWindow.m_CurQuestStep)
    MAIN_QUEST_DETECT_OPENED = 4,
    MAIN_QUEST_DETECT_CLOSED = 5,
    MAIN_QUEST_OPENED_DETECT_TWEEN_PLAY = 6,
    MAIN_QUEST_OPENED_DETECT_TWEEN_CLOSED = 7,
    MAIN_QUEST_DETECT_CLICK_NONE = 8,
    MAIN_QUEST_DETECT_CLICK_AGENT = 9,
    MAIN_QUEST_DETECT_CLICK_MAP_MOVE = 10,
    MAIN_QUEST_DETECT_CLICK_NPC = 11,
    MAIN_QUEST_DETECT_CLICK_ALARM = 12,
    MAIN_QUEST_DETECT_NPC_QUEST_BTN_WAIT = 13,
    MAIN_QUEST_DETECT_NPC_QUEST_BTN_ACTIVE = 14,

    // quest navigation guide
    SIXTEENTH_COMPLETE_1 = 17,
    SIXTEENTH_COMPLETE_2 = 18,
    SIXTEENTH_COMPLETE_3 = 19,
    SIXTEENTH_COMPLETE_4 = 20,

    // equipment guide
    FIRST_COMPLETE_1 = 21,
    FIRST_COMPLETE_2 = 22,
    FIRST_COMPLETE_3 = 23,
    FIRST_COMPLETE_4 = 24,
    FIRST_COMPLETE_5 = 25,
    FIRST_COMPLETE_6 = 26,
    FIRST_COMPLETE_7 = 27,
    FIRST_COMPLETE_8 = 28,

    // quick slot guide
    SECOND_COMPLETE_1 = 29,
    SECOND_COMPLETE_2 = 30,
    SECOND_COMPLETE_3 = 31,
    SECOND_COMPLETE_4 = 32,
    SECOND_COMPLETE_5 = 33,
    SECOND_COMPLETE_6 = 34,
    SECOND_COMPLETE_7 = 35,
    SECOND_COMPLETE_8 = 36,

    // skill learning guide
    THIRD_COMPLETE_1 = 37,
    THIRD_COMPLETE_2 = 38,
    THIRD_COMPLETE_3 = 39,
    THIRD_COMPLETE_4 = 40,
    THIRD_COMPLETE_5 = 41,
    THIRD_COMPLETE_6 = 42,
    THIRD_COMPLETE_7 = 43,
    THIRD_COMPLETE_8 = 44,
    THIRD_COMPLETE_9 = 45,
    THIRD_COMPLETE_10 = 46,
    THIRD_COMPLETE_11 = 47,
    THIRD_COMPLETE_12 = 48,
    THIRD_COMPLETE_13 = 49,

    // enhance guide
    FOURTH_COMPLETE_1 = 50,
    FOURTH_COMPLETE_2 = 51,
    FOURTH_COMPLETE_3 = 52,
    FOURTH_COMPLETE_4 = 53,
    FOURTH_COMPLETE_5 = 54,
    FOURTH_COMPLETE_6 = 55,
    FOURTH_COMPLETE_7 = 56,
    FOURTH_COMPLETE_8 = 57,
    FOURTH_COMPLETE_9 = 58,
    FOURTH_COMPLETE_10 = 59,
    FOURTH_COMPLETE_11 = 60,

    // decompose guide
    FIFTH_COMPLETE_1 = 61,
    FIFTH_COMPLETE_2 = 62,
    FIFTH_COMPLETE_3 = 63,
    FIFTH_COMPLETE_4 = 64,
    FIFTH_COMPLETE_5 = 65,
    FIFTH_COMPLETE_6 = 66,
    FIFTH_COMPLETE_7 = 67,
    FIFTH_COMPLETE_8 = 68,
    FIFTH_COMPLETE_9 = 69,
    FIFTH_COMPLETE_10 = 70,

    // wing guide
    UITUTORIAL_1 = 71,
    UITUTORIAL_2 = 72,
    UITUTORIAL_3 = 73,
    UITUTORIAL_4 = 74,
    UITUTORIAL_5 = 75,
    UITUTORIAL_6 = 76,
    UITUTORIAL_7 = 77,

    // territory guide
    SIXTH_COMPLETE_1 = 78,
    SIXTH_COMPLETE_2 = 79,
    SIXTH_COMPLETE_3 = 80,
    SIXTH_COMPLETE_4 = 81,
    SIXTH_COMPLETE_5 = 82,
    SIXTH_COMPLETE_6 = 83,

    // dungeon guide
    SEVENTH_COMPLETE_1 = 84,
    SEVENTH_COMPLETE_2 = 85,
    SEVENTH_COMPLETE_3 = 86,
    SEVENTH_COMPLETE_4 = 87,
    SEVENTH_COMPLETE_5 = 88,
    SEVENTH_COMPLETE_6 = 89,
    SEVENTH_COMPLETE_7 = 90,

    // event dungeon guide
    EIGHTH_COMPLETE_1 = 91,
    EIGHTH_COMPLETE_2 = 92,
    EIGHTH_COMPLETE_3 = 93,
    EIGHTH_COMPLETE_4 = 94,
    EIGHTH_COMPLETE_5 = 95,
    EIGHTH_COMPLETE_6 = 96,
    EIGHTH_COMPLETE_7 = 97,

    // astra guide
    NINTH_COMPLETE_1 = 98,
    NINTH_COMPLETE_2 = 99,
    NINTH_COMPLETE_3 = 100,
    NINTH_COMPLETE_4 = 101,
    NINTH_COMPLETE_5 = 102,
    NINTH_COMPLETE_6 = 103,
    NINTH_COMPLETE_7 = 104,

    // craft guide
    TENTH_COMPLETE_1 = 105,
    TENTH_COMPLETE_2 = 106,
    TENTH_COMPLETE_3 = 107,
    TENTH_COMPLETE_4 = 108,
    TENTH_COMPLETE_5 = 109,
    TENTH_COMPLETE_6 = 110,
    TENTH_COMPLETE_7 = 111,

    // transform button guide
    ELEVENTH_COMPLETE_1 = 112,
    ELEVENTH_COMPLETE_2 = 113,
    ELEVENTH_COMPLETE_3 = 114,
    ELEVENTH_COMPLETE_4 = 115,
    ELEVENTH_COMPLETE_5 = 116,
    ELEVENTH_COMPLETE_6 = 117,

    // link button guide
    TWELFTH_COMPLETE_1 = 118,
    TWELFTH_COMPLETE_2 = 119,
    TWELFTH_COMPLETE_3 = 120,
    TWELFTH_COMPLETE_4 = 121,
    TWELFTH_COMPLETE_5 = 122,
    TWELFTH_COMPLETE_6 = 123,

    // monster collection guide
    THIRTEENTH_COMPLETE_1 = 124,
    THIRTEENTH_COMPLETE_2 = 125,
    THIRTEENTH_COMPLETE_3 = 126,
    THIRTEENTH_COMPLETE_4 = 127,
    THIRTEENTH_COMPLETE_5 = 128,
    THIRTEENTH_COMPLETE_6 = 129,
    THIRTEENTH_COMPLETE_7 = 130,

    // pet guide
    FOURTEENTH_COMPLETE_1 = 131,
    FOURTEENTH_COMPLETE_2 = 132,
    FOURTEENTH_COMPLETE_3 = 133,
    FOURTEENTH_COMPLETE_4 = 134,
    FOURTEENTH_COMPLETE_5 = 135,
    FOURTEENTH_COMPLETE_6 = 136,

    // descent guide
    FIFTEENTH_COMPLETE_1 = 137,
    FIFTEENTH_COMPLETE_2 = 138,
    FIFTEENTH_COMPLETE_3 = 139,
    FIFTEENTH_COMPLETE_4 = 140,
    FIFTEENTH_COMPLETE_5 = 141,
    FIFTEENTH_COMPLETE_6 = 142,
    FIFTEENTH_COMPLETE_7 = 143,
}

/// <summary>Where CGuideWindow.SetPosArrow points the guide arrow.</summary>
public enum EARROW_TYPE
{
    ARROW_LEFT_QUEST_WINDOW,
    ARROW_RIGHT,
    ARROW_SECOND,
    ARROW_AGENT_CLICK,
    ARROW_NPC_WINDOW,
    ARROW_GUIDE_OPEN_BTN,
    ARROW_MAIN_NPC,
}

/// <summary>What the NPC window is showing (CNpcWindow.NpcWinType).</summary>
public enum ENPC_WIN_TYPE
{
    NONE = 0,
    NORMAL_TRADEMARK,       // the NPC's talk with its quest and menu buttons
    ITEM_EMBLEM,            // the talk opened from an item (emblem) instead of an NPC
}
