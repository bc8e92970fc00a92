/*
 * Keeps client settings and per-device records in PlayerPrefs. SGameOption loads every setting
 * with its constructor values as fallbacks and saves them in groups: SaveData for the sound,
 * effect and graphic values, and one small saver for each other value. The Calc methods turn
 * stored percents and indices into live engine settings. Until CheckSystem runs, IsSystemMemory1G
 * is false, so SetDefault and CalcResolution treat the device as a low-memory one. CGameConfig
 * holds the last server and character, per-character options keyed by character index, and dungeon
 * rejoin data; CAdviceData holds one flag per one-time advice.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The device's game settings (sound, effects, graphics, input, push, account), kept in
/// PlayerPrefs. CGameManager loads them at boot; the option window changes them and saves them
/// when it closes. A struct: CGameManager.m_BackupOption is a copy of the values.
/// </summary>
public struct SGameOption
{
    public struct ScreenSize
    {
        public int w;
        public int h;
        public ScreenSize(int W, int H) { w = W; h = H; }
    }

    public const int SCREEN_USER_MAX = 50;       // on-screen users at 100 %
    /// <summary>
    /// Indexed by FrameRateIdx; there are five rates, so valid indices are 0 to 4.
    /// </summary>
    static readonly int[] s_FrameRates = { 20, 30, 40, 50, 60 };
    /// <summary>
    /// Default zoom distances, one per camera view. They are only ever cloned and never handed out,
    /// so changes to CameraOptions leave the defaults intact.
    /// </summary>
    static readonly float[] s_CameraDefault = { 12f, 16f, 20f };

    public bool BGM, SE, SEOtherUser;
    public float BGMVolume, SEVolume;
    public bool Effect, EffectOtherUser, EffectMonster, EffectDamage;
    public bool PP_Bloom, PP_Color, PP_Vignette;
    public int TerrainViewLevel;                 // 0 near .. 2 far
    public int FrameRateIdx;                     // index of s_FrameRates
    public float GraphicQualityPercent;
    public int GraphicQualityNumber;             // quality level picked from the percent
    public bool autoQuality;
    public float ScreenUserCNTPercent;
    public int ScreenUserCNT;
    public bool EnableMapTouchMove, EnableMinimap, ViewTimeNetwork;
    public int ResolutionIdx;                    // -1: not chosen yet
    public bool UseGCM;
    public int NightPush;                        // 0 not asked, 1 on, 2 off
    public string GCMRegID;
    public EACCOUNT_TYPE AccountType;
    public bool SocialLink;
    public EACCOUNT_TYPE SocialLinkType;
    public string SocialLinkId;
    public int Language;                         // ELANGUAGE_TYPE chosen; 0 = not chosen yet (first run asks)
    public bool IsSystemMemory1G;                // more than 1 GB: the graphic quality may be raised
    public bool IsSupportColorGrading;
    public EDEVICE_MEMORY_LEVEL DevieMemoryLevel;
    /// <summary>
    /// An array inside a struct: copies of the struct share the same array, so editing an element
    /// through one copy changes the other, while assigning a new array to one copy does not.
    /// </summary>
    public float[] CameraOptions;                // zoom distances of the camera views
    public int CameraView;

    /// <summary>
    /// All defaults live here; LoadData and SetDefault read them from a fresh instance, so changing
    /// a default only needs this constructor.
    /// </summary>
    public SGameOption()
    {
        BGM = SE = SEOtherUser = true; BGMVolume = SEVolume = 1f;
        Effect = EffectOtherUser = EffectMonster = EffectDamage = true;
        PP_Bloom = PP_Color = PP_Vignette = false;
        TerrainViewLevel = 2; FrameRateIdx = 1; GraphicQualityPercent = 0.5f; GraphicQualityNumber = 0;
        // Half of SCREEN_USER_MAX, 25, matching the 0.5 percent.
        autoQuality = false; ScreenUserCNTPercent = 0.5f; ScreenUserCNT = SCREEN_USER_MAX / 2;
        EnableMapTouchMove = EnableMinimap = true; ViewTimeNetwork = false; ResolutionIdx = -1;
        UseGCM = true; NightPush = 0; GCMRegID = string.Empty;
        AccountType = EACCOUNT_TYPE.NONE; SocialLink = false; SocialLinkType = EACCOUNT_TYPE.NONE; SocialLinkId = string.Empty;
        Language = 0; IsSystemMemory1G = false; IsSupportColorGrading = false;
        DevieMemoryLevel = EDEVICE_MEMORY_LEVEL.NORMAL_SIZE; CameraOptions = (float[])s_CameraDefault.Clone(); CameraView = 0;
    }

    /// <summary>
    /// Bools are stored as int 1 or 0; any nonzero stored value reads as true, and a missing key
    /// gives the default.
    /// </summary>
    static bool GetBool(string Key, bool Default) { return PlayerPrefs.GetInt(Key, Default ? 1 : 0) != 0; }
    static void SetBool(string Key, bool Value) { PlayerPrefs.SetInt(Key, Value ? 1 : 0); }

    /// <summary>
    /// The settings the option window's Default shows again back to the defaults: the game tab's
    /// (sound, touch move, minimap) and the graphic quality. The Graphics tab's others, the
    /// account, push and language stay.
    /// </summary>
    public void SetDefault()
    {
        SGameOption def = new SGameOption();
        BGM = def.BGM; SE = def.SE; SEOtherUser = def.SEOtherUser; BGMVolume = def.BGMVolume; SEVolume = def.SEVolume;
        EnableMapTouchMove = def.EnableMapTouchMove; EnableMinimap = def.EnableMinimap;
        // A device with 1 GB or less (IsSystemMemory1G false) is reset to percent 0, the lowest
        // quality level, instead of the 0.5 default.
        GraphicQualityPercent = IsSystemMemory1G ? def.GraphicQualityPercent : 0f;
        autoQuality = def.autoQuality;
        // Applies the reset quality at once; this method writes nothing to PlayerPrefs.
        CalcGraphicQuality();
    }

    public void CameraDefault()
    {
        CameraOptions = (float[])s_CameraDefault.Clone();
        CameraView = 0;
    }

    /// <summary>The next camera view (they go round); its zoom is CameraOptions[index].</summary>
    public int NextCameraView()
    {
        // An empty or missing array is replaced with the defaults first, which also avoids a
        // modulo by zero.
        if (CameraOptions == null || CameraOptions.Length == 0)
            CameraDefault();
        // Example: with three views, view 2 goes to 0. The new view is saved at once.
        CameraView = (CameraView + 1) % CameraOptions.Length;
        PlayerPrefs.SetInt("Option_CameraView", CameraView);
        PlayerPrefs.Save();
        return CameraView;
    }

    public void LoadData()
    {
        // Each key falls back to this fresh instance's value when it is missing.
        SGameOption def = new SGameOption();
        BGM = GetBool("Option_BGM", def.BGM); SE = GetBool("Option_SE", def.SE); SEOtherUser = GetBool("Option_SEOtherUser", def.SEOtherUser);
        BGMVolume = PlayerPrefs.GetFloat("Option_BGMVolume", def.BGMVolume); SEVolume = PlayerPrefs.GetFloat("Option_SEVolume", def.SEVolume);
        Effect = GetBool("Option_Effect", def.Effect); EffectOtherUser = GetBool("Option_EffectOtherUser", def.EffectOtherUser);
        EffectMonster = GetBool("Option_EffectMonster", def.EffectMonster); EffectDamage = GetBool("Option_EffectDamage", def.EffectDamage);
        PP_Bloom = GetBool("Option_PP_Bloom", def.PP_Bloom); PP_Color = GetBool("Option_PP_Color", def.PP_Color); PP_Vignette = GetBool("Option_PP_Vignette", def.PP_Vignette);
        TerrainViewLevel = PlayerPrefs.GetInt("Option_TerrainViewLevel", def.TerrainViewLevel);
        FrameRateIdx = PlayerPrefs.GetInt("Option_FrameRateIdx", def.FrameRateIdx);
        GraphicQualityPercent = PlayerPrefs.GetFloat("Option_GraphicQuality", def.GraphicQualityPercent);
        autoQuality = GetBool("Option_AutoQuality", def.autoQuality);
        ScreenUserCNTPercent = PlayerPrefs.GetFloat("Option_ScreenUserCNT", def.ScreenUserCNTPercent);
        EnableMapTouchMove = GetBool("Option_MapTouchMove", def.EnableMapTouchMove);
        EnableMinimap = GetBool("Option_Minimap", def.EnableMinimap);
        ViewTimeNetwork = GetBool("Option_ViewTimeNetwork", def.ViewTimeNetwork);
        ResolutionIdx = PlayerPrefs.GetInt("Option_Resolution", def.ResolutionIdx);
        UseGCM = GetBool("Option_UseGCM", def.UseGCM);
        NightPush = PlayerPrefs.GetInt("Option_NightPush", def.NightPush);
        GCMRegID = PlayerPrefs.GetString("Option_GCMRegID", def.GCMRegID);
        AccountType = (EACCOUNT_TYPE)PlayerPrefs.GetInt("AccountType", (int)def.AccountType);
        // The social link is stored as a type and an id only; SocialLink is derived, and is true
        // only when both are present.
        SocialLinkType = (EACCOUNT_TYPE)PlayerPrefs.GetInt("SocialLinkType", (int)EACCOUNT_TYPE.NONE);
        SocialLinkId = PlayerPrefs.GetString("SocialLink", string.Empty);
        SocialLink = SocialLinkType != EACCOUNT_TYPE.NONE && SocialLinkId.Length > 0;
        Language = PlayerPrefs.GetInt("Language", def.Language);
        CameraView = PlayerPrefs.GetInt("Option_CameraView", 0);
        // A stored view beyond the camera array, or a missing array, falls back to view 0.
        if (CameraOptions == null || CameraView >= CameraOptions.Length)
            CameraView = 0;
        // Loading ends by deriving the quality level and the user count from their stored
        // percents; the quality level is also applied to QualitySettings here.
        CalcGraphicQuality();
        CalcScreenUserCNT();
    }

    /// <summary>Saves the settings of the option tab (sound, effects, graphics).</summary>
    public void SaveData()
    {
        // autoQuality, input, minimap, resolution, push, account and language are not written
        // here; each has its own saver below.
        SetBool("Option_BGM", BGM); SetBool("Option_SE", SE); SetBool("Option_SEOtherUser", SEOtherUser);
        PlayerPrefs.SetFloat("Option_BGMVolume", BGMVolume); PlayerPrefs.SetFloat("Option_SEVolume", SEVolume);
        SetBool("Option_Effect", Effect); SetBool("Option_EffectOtherUser", EffectOtherUser);
        SetBool("Option_EffectMonster", EffectMonster); SetBool("Option_EffectDamage", EffectDamage);
        SetBool("Option_PP_Bloom", PP_Bloom); SetBool("Option_PP_Color", PP_Color); SetBool("Option_PP_Vignette", PP_Vignette);
        PlayerPrefs.SetInt("Option_TerrainViewLevel", TerrainViewLevel);
        PlayerPrefs.SetInt("Option_FrameRateIdx", FrameRateIdx);
        PlayerPrefs.SetFloat("Option_GraphicQuality", GraphicQualityPercent);
        PlayerPrefs.SetFloat("Option_ScreenUserCNT", ScreenUserCNTPercent);
        PlayerPrefs.Save();
    }

    public void SaveAutoQuality() { SetBool("Option_AutoQuality", autoQuality); PlayerPrefs.Save(); }
    /// <summary>
    /// Saving the resolution also applies it at once through CalcResolution.
    /// </summary>
    public void SaveResolution() { PlayerPrefs.SetInt("Option_Resolution", ResolutionIdx); PlayerPrefs.Save(); CalcResolution(); }
    public void SaveDataInput() { SetBool("Option_MapTouchMove", EnableMapTouchMove); PlayerPrefs.Save(); }
    public void SaveDataMinimap() { SetBool("Option_Minimap", EnableMinimap); PlayerPrefs.Save(); }
    public void SaveViewTimeNetwork() { SetBool("Option_ViewTimeNetwork", ViewTimeNetwork); PlayerPrefs.Save(); }
    public void SaveLanguage() { PlayerPrefs.SetInt("Language", Language); PlayerPrefs.Save(); }

    /// <summary>
    /// With bSave false, only the PlayerPrefs values are set, and writing them to disk is left to a
    /// later PlayerPrefs.Save. NightPush is written together with the flag.
    /// </summary>
    public void SaveDataUseGCM(bool bUse, bool bSave = true)
    {
        UseGCM = bUse;
        SetBool("Option_UseGCM", UseGCM);
        PlayerPrefs.SetInt("Option_NightPush", NightPush);
        if (bSave)
            PlayerPrefs.Save();
    }

    public void SaveDataUseGCMRegID(string RegID, bool bSave = true)
    {
        GCMRegID = RegID ?? string.Empty;
        PlayerPrefs.SetString("Option_GCMRegID", GCMRegID);
        if (bSave)
            PlayerPrefs.Save();
    }

    /// <summary>True when the push token differs from the one the server was told.</summary>
    public bool IsChangeGCMData(string RegID)
    {
        // A null or empty token never counts as a change. Example: with A stored, B returns true
        // and A returns false.
        return string.IsNullOrEmpty(RegID) == false && RegID != GCMRegID;
    }

    public void SaveDataAccountType(EACCOUNT_TYPE Type, bool bSave = true)
    {
        AccountType = Type;
        PlayerPrefs.SetInt("AccountType", (int)Type);
        if (bSave)
            PlayerPrefs.Save();
    }

    /// <summary>Forgets the account (log out); with bSave the change is written at once.</summary>
    public void ClearAccountType(bool bSave)
    {
        SaveDataAccountType(EACCOUNT_TYPE.NONE, bSave);
    }

    /// <summary>The social account linked to the game account (type NONE / a null id unlinks).</summary>
    public void SaveSocialLink(EACCOUNT_TYPE Type, string UserId)
    {
        // Example: a type of NONE or an empty id clears the link, stores NONE and an empty id, and
        // saves at once.
        bool bLink = Type != EACCOUNT_TYPE.NONE && string.IsNullOrEmpty(UserId) == false;
        SocialLink = bLink;
        SocialLinkType = bLink ? Type : EACCOUNT_TYPE.NONE;
        SocialLinkId = bLink ? UserId : string.Empty;
        PlayerPrefs.SetInt("SocialLinkType", (int)SocialLinkType);
        PlayerPrefs.SetString("SocialLink", SocialLinkId);
        PlayerPrefs.Save();
    }

    public bool IsSocialLinkChange(EACCOUNT_TYPE Type, string UserId)
    {
        // A null UserId compares as empty, matching how SaveSocialLink stores an unlink.
        return SocialLinkType != Type || SocialLinkId != (UserId ?? string.Empty);
    }

    public void CalcFrameRate()
    {
        // The index is clamped into range before use, so a bad stored value picks the nearest
        // rate: 7 becomes 4, which is 60 fps.
        FrameRateIdx = Mathf.Clamp(FrameRateIdx, 0, s_FrameRates.Length - 1);
        Application.targetFrameRate = s_FrameRates[FrameRateIdx];
    }

    public float FrameRatePercent
    {
        // Maps the five rates onto 0..1 in steps of 0.25: index 1 (30 fps) gives 0.25 and index 4
        // gives 1.
        get { return FrameRateIdx * 0.25f; }
    }

    public void CalcGraphicQuality()
    {
        int levels = Mathf.Max(1, QualitySettings.names.Length);
        // Example: with 5 quality levels, percent 0.5 gives 0.5 * 4 = 2. With no levels defined,
        // levels is 1 and the result is always 0.
        GraphicQualityNumber = Mathf.Clamp(Mathf.RoundToInt(GraphicQualityPercent * (levels - 1)), 0, levels - 1);
        QualitySettings.SetQualityLevel(GraphicQualityNumber, true);
    }

    public void CalcScreenUserCNT()
    {
        // Example: 0.5 * 50 = 25 users; a percent of 0 gives 1, never 0.
        ScreenUserCNT = Mathf.Max(1, Mathf.RoundToInt(ScreenUserCNTPercent * SCREEN_USER_MAX));
    }

    /// <summary>The screen sizes offered: the native size and smaller ones of the same aspect.</summary>
    public List<ScreenSize> GetScreenSizeFromAndroid()
    {
        // Uses the larger of the display's current resolution and the window size as the full
        // size; if either dimension is not positive, null is returned.
        int w = Mathf.Max(Screen.currentResolution.width, Screen.width);
        int h = Mathf.Max(Screen.currentResolution.height, Screen.height);
        if (w <= 0 || h <= 0)
            return null;
        List<ScreenSize> list = new List<ScreenSize>();
        float[] scales = { 1f, 0.75f, 0.5f };
        foreach (float s in scales)
            list.Add(new ScreenSize(Mathf.RoundToInt(w * s), Mathf.RoundToInt(h * s)));
        return list;
    }

    public void CalcResolution()
    {
        List<ScreenSize> sizes = GetScreenSizeFromAndroid();
        if (sizes == null)
            return;
        if (ResolutionIdx < 0 || ResolutionIdx >= sizes.Count)
            ResolutionIdx = IsSystemMemory1G ? 0 : sizes.Count - 1;
        // The third argument requests full screen.
        Screen.SetResolution(sizes[ResolutionIdx].w, sizes[ResolutionIdx].h, true);
    }

    /// <summary>Colour grading needs the HDR render texture format.</summary>
    public void CheckShaderSupport()
    {
        IsSupportColorGrading = SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf);
        if (IsSupportColorGrading == false)
            PP_Color = false;
    }

    /// <summary>The device's memory class: a device of 1 GB or less keeps the graphic quality at its lowest.</summary>
    public void CheckSystem()
    {
        int mb = SystemInfo.systemMemorySize;
        // Example: 1024 MB gives false and LOW_SIZE, 2048 MB gives NORMAL_SIZE, and 4096 MB gives
        // HIGH_SIZE.
        IsSystemMemory1G = mb > 1024;
        DevieMemoryLevel = mb <= 1024 ? EDEVICE_MEMORY_LEVEL.LOW_SIZE : mb <= 3072 ? EDEVICE_MEMORY_LEVEL.NORMAL_SIZE : EDEVICE_MEMORY_LEVEL.HIGH_SIZE;
        // Re-applies the quality level and the user count from the current percents.
        CalcGraphicQuality();
        CalcScreenUserCNT();

        // The saved sound options reach the sound player here, at start-up; the option window
        // applies later changes itself.
        if (IGlobal.SoundAction != null)
        {
            IGlobal.SoundAction.IsBGM = BGM;
            IGlobal.SoundAction.IsSE = SE;
            IGlobal.SoundAction.BGMVolume = BGMVolume;
            IGlobal.SoundAction.SEVolume = SEVolume;
        }
    }
}

/// <summary>
/// Per-device and per-character game data kept in PlayerPrefs: the last server and character
/// (m_GameInfo), the character's options (m_CharacterOption) and the dungeon to rejoin
/// (m_IndunInfo).
/// </summary>
public class CGameConfig
{
    public class CGameInfo
    {
        public ushort m_LastServer = 0;
        public byte m_ServerNum = 0;

        public void LoadData()
        {
            m_LastServer = (ushort)PlayerPrefs.GetInt("GI_LastServer", 0);
        }

        public void SetLastServer(ushort Server)
        {
            m_LastServer = Server;
            PlayerPrefs.SetInt("GI_LastServer", Server);
            PlayerPrefs.Save();
        }

        public ulong GetLastCharacterIdx(ushort Server)
        {
            ulong idx;
            // The character index is a 64-bit value, wider than PlayerPrefs ints, so it is stored
            // as text under a key per server, such as GI_LastChar_12; a missing or unreadable
            // value gives 0.
            return ulong.TryParse(PlayerPrefs.GetString("GI_LastChar_" + Server, "0"), out idx) ? idx : 0;
        }

        public void SetLastCharacterIdx(ushort Server, ulong CharacterIdx)
        {
            PlayerPrefs.SetString("GI_LastChar_" + Server, CharacterIdx.ToString());
            PlayerPrefs.Save();
        }
    }

    /// <summary>The options of one character (auto battle, shown popups).</summary>
    public class CCharacterOption
    {
        ulong m_CharacterIdx = 0;
        public float m_AutoBattlePotionPercent = 0.3f;
        public bool m_AutoDungeon = true;
        public bool m_AutoCounterAttack = true;
        public bool m_bShowMaileage = false;
        string m_PurchasingGuidanceDay = string.Empty;
        readonly HashSet<string> m_QuestPopups = new HashSet<string>();

        /// <summary>
        /// Keys are per character: index 7 gives CO_7_Potion, so Init must run before LoadData or
        /// Save, or else index 0's keys are used.
        /// </summary>
        string Key(string Name) { return "CO_" + m_CharacterIdx + "_" + Name; }

        public void Init(ulong CharacterIdx)
        {
            m_CharacterIdx = CharacterIdx;
            // Init also resets every value, so LoadData, which uses the current values as
            // fallbacks, falls back to the defaults.
            SetDefault();
        }

        public void SetDefault()
        {
            m_AutoBattlePotionPercent = 0.3f;
            m_AutoDungeon = true;
            m_AutoCounterAttack = true;
            m_bShowMaileage = false;
            m_PurchasingGuidanceDay = string.Empty;
            m_QuestPopups.Clear();
        }

        public void LoadData()
        {
            m_AutoBattlePotionPercent = PlayerPrefs.GetFloat(Key("Potion"), m_AutoBattlePotionPercent);
            m_AutoDungeon = PlayerPrefs.GetInt(Key("AutoDungeon"), m_AutoDungeon ? 1 : 0) != 0;
            m_AutoCounterAttack = PlayerPrefs.GetInt(Key("CounterAttack"), m_AutoCounterAttack ? 1 : 0) != 0;
            m_bShowMaileage = PlayerPrefs.GetInt(Key("Maileage"), m_bShowMaileage ? 1 : 0) != 0;
            m_PurchasingGuidanceDay = PlayerPrefs.GetString(Key("Guidance"), string.Empty);
            m_QuestPopups.Clear();
            // Shown notices are stored as one comma-joined string of type:id pairs, such as
            // 2:15,2:16; empty pieces, as from an empty string, are skipped.
            foreach (string s in PlayerPrefs.GetString(Key("QuestPopup"), string.Empty).Split(','))
                if (s.Length > 0)
                    m_QuestPopups.Add(s);
        }

        public void Save()
        {
            PlayerPrefs.SetFloat(Key("Potion"), m_AutoBattlePotionPercent);
            PlayerPrefs.SetInt(Key("AutoDungeon"), m_AutoDungeon ? 1 : 0);
            PlayerPrefs.SetInt(Key("CounterAttack"), m_AutoCounterAttack ? 1 : 0);
            PlayerPrefs.SetInt(Key("Maileage"), m_bShowMaileage ? 1 : 0);
            PlayerPrefs.SetString(Key("Guidance"), m_PurchasingGuidanceDay);
            PlayerPrefs.SetString(Key("QuestPopup"), string.Join(",", m_QuestPopups));
            PlayerPrefs.Save();
        }

        /// <summary>"Do not show today" of the purchase guidance: true hides it for the rest of the day.</summary>
        public void SavePurchasingGuidance(bool bTodayNotOpen)
        {
            // The day is local time in yyyyMMdd form; on the next day the stored string no longer
            // matches and the guidance shows again.
            m_PurchasingGuidanceDay = bTodayNotOpen ? DateTime.Now.ToString("yyyyMMdd") : string.Empty;
            Save();
        }

        public bool IsTodayNotOpen_PurchasingGuidance()
        {
            return m_PurchasingGuidanceDay == DateTime.Now.ToString("yyyyMMdd");
        }

        /// <summary>True while the quest system notice (quest type, id) has not been shown.</summary>
        public bool IsQuestSystemPopupOpen(ushort QuestType, ushort Id)
        {
            // Membership in the set means the notice was shown. Example: after
            // SaveQuestSystemNoticePopup(2, 15), this returns false for 2, 15.
            return m_QuestPopups.Contains(QuestType + ":" + Id) == false;
        }

        public void SaveQuestSystemNoticePopup(ushort QuestType, ushort Id)
        {
            // Changes memory only; the set reaches PlayerPrefs on the next Save.
            m_QuestPopups.Add(QuestType + ":" + Id);
        }
    }

    /// <summary>The dungeon the character was in, to rejoin it after a restart.</summary>
    public class CIndunInfo
    {
        public ulong m_ServerToken;
        public DateTime m_EnterTime;
        public uint m_FieldId;
        public ushort m_IndunId;
        public ushort m_Port;
        public string m_Ip = string.Empty;

        public void Set(ulong ServerToken, DateTime EnterTime, uint FieldId, ushort IndunId, ushort Port, string Ip)
        {
            m_ServerToken = ServerToken;
            m_EnterTime = EnterTime;
            m_FieldId = FieldId;
            m_IndunId = IndunId;
            m_Port = Port;
            m_Ip = Ip ?? string.Empty;
        }

        public bool IsSet
        {
            // A token of 0, the value after a missing or unreadable load, means there is no
            // dungeon to rejoin.
            get { return m_ServerToken != 0; }
        }

        public void LoadData()
        {
            ulong token;
            long ticks;
            m_ServerToken = ulong.TryParse(PlayerPrefs.GetString("II_Token", "0"), out token) ? token : 0;
            // The enter time is stored as DateTime ticks in text, since they do not fit an int;
            // unreadable text gives DateTime.MinValue.
            m_EnterTime = long.TryParse(PlayerPrefs.GetString("II_Time", "0"), out ticks) ? new DateTime(ticks) : DateTime.MinValue;
            m_FieldId = (uint)PlayerPrefs.GetInt("II_Field", 0);
            m_IndunId = (ushort)PlayerPrefs.GetInt("II_Indun", 0);
            m_Port = (ushort)PlayerPrefs.GetInt("II_Port", 0);
            m_Ip = PlayerPrefs.GetString("II_Ip", string.Empty);
        }

        public void Save()
        {
            PlayerPrefs.SetString("II_Token", m_ServerToken.ToString());
            PlayerPrefs.SetString("II_Time", m_EnterTime.Ticks.ToString());
            // The field id goes through int; the unchecked casts keep all 32 bits, so values above
            // int.MaxValue come back unchanged.
            PlayerPrefs.SetInt("II_Field", (int)m_FieldId);
            PlayerPrefs.SetInt("II_Indun", m_IndunId);
            PlayerPrefs.SetInt("II_Port", m_Port);
            PlayerPrefs.SetString("II_Ip", m_Ip);
            PlayerPrefs.Save();
        }
    }

    public CGameInfo m_GameInfo = new CGameInfo();
    public CCharacterOption m_CharacterOption = new CCharacterOption();
    public CIndunInfo m_IndunInfo = new CIndunInfo();

    public void Init()
    {
        // Fresh instances drop any loaded values and the character index; m_CharacterOption still
        // needs its own Init and LoadData.
        m_GameInfo = new CGameInfo();
        m_CharacterOption = new CCharacterOption();
        m_IndunInfo = new CIndunInfo();
    }

    public void LoadData()
    {
        // Character options are not loaded here because their keys need a character index.
        m_GameInfo.LoadData();
        m_IndunInfo.LoadData();
    }

    public void Save()
    {
        // Game info is not saved here; its setters write their keys themselves.
        m_CharacterOption.Save();
        m_IndunInfo.Save();
    }
}

/// <summary>
/// The one-time advices (tutorial hints shown the first time a content is opened), kept in
/// PlayerPrefs.
/// </summary>
public class CAdviceData
{
    public enum EADVICE_NAME
    {
        EADVICE_NAME_MAKING = 0,
        EADVICE_NAME_MONSTER_COLLECT,
        EADVICE_NAME_MAX,
    }

    /// <summary>
    /// One flag per advice, sized by EADVICE_NAME_MAX, so a new advice must be added before that
    /// member.
    /// </summary>
    readonly bool[] m_Locked = new bool[(int)EADVICE_NAME.EADVICE_NAME_MAX];

    /// <summary>
    /// The key uses the member's name, such as Advice_EADVICE_NAME_MAKING, so renaming a member
    /// loses its stored flag.
    /// </summary>
    static string Key(EADVICE_NAME Name) { return "Advice_" + Name; }

    public void LoadData()
    {
        for (int i = 0; i < m_Locked.Length; i++)
            m_Locked[i] = PlayerPrefs.GetInt(Key((EADVICE_NAME)i), 0) != 0;
    }

    /// <summary>True while the advice has not been shown yet.</summary>
    public bool IsFirst(EADVICE_NAME Name)
    {
        return m_Locked[(int)Name] == false;
    }

    /// <summary>The advice was shown: it will not be shown again.</summary>
    public void FirstLock(EADVICE_NAME Name)
    {
        // Memory and PlayerPrefs are updated together and saved at once.
        m_Locked[(int)Name] = true;
        PlayerPrefs.SetInt(Key(Name), 1);
        PlayerPrefs.Save();
    }

    /// <summary>Shows every advice again.</summary>
    public void ReSet()
    {
        for (int i = 0; i < m_Locked.Length; i++)
        {
            m_Locked[i] = false;
            // Deleting the key makes LoadData read 0 again, so the advice also counts as unseen
            // after a restart.
            PlayerPrefs.DeleteKey(Key((EADVICE_NAME)i));
        }
        PlayerPrefs.Save();
    }
}
