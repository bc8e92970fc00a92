/*
 * Holds process-wide static settings for the client: bundle file names, session values filled in
 * at run time, and physics layer masks. The two data bundle names come from GlobalLocal's locale
 * default language and locale, not from the player's selected language, so changing the selection
 * never changes which bundle loads. The layer masks stay zero until InitCommonLayerMaskField runs,
 * so it must be called before any code reads them.
 */
using UnityEngine;

public class GlobalValue
{
    public static readonly string g_CommonDataBundleName = "cdatafile.unity3d";
    public static readonly string g_CommonMaterialEffectName = "commonmaterialeffect.unity3d";

    public static ERESOURCE_LOAD_TYPE ResurceLoadType;
    /// <summary>
    /// This field is separate from GlobalLocal.Loacle, and the bundle-name getters below read
    /// GlobalLocal.Loacle, not this one.
    /// </summary>
    public static ELOCAL Loacle;

    public static bool m_bServerChecking = false;               // 서버접속 중인가?
    public static float AppVersion;
    public static string AccountID;    // Server 아이디
    public static string EMail;        // e-mail
    public static string URLDownload;

    public static ulong ServerIdx = ulong.MaxValue;
    public static ulong CharacterIdx = 0;
    public static bool IsApplicationQuit = false;

    /// <summary>
    /// Korea and Oversea locales default to kor and get the base bundle, while the SEA locales
    /// default to eng and get the sea bundle. For example, SouthEastAsia gives eng, and the inner
    /// switch then returns datafile_sea.unity3d. An eng default under any other locale gives the
    /// eng bundle. A language with no case, such as fra, logs a warning and returns an empty
    /// string.
    /// </summary>
    public static string DataBundleName
    {
        get
        {
            switch (GlobalLocal.DefaultLanguage)
            {
                case ELANGUAGE_TYPE.kor: return "datafile.unity3d";
                case ELANGUAGE_TYPE.jpn: return "datafile_jpn.unity3d";
                case ELANGUAGE_TYPE.eng:
                    switch(GlobalLocal.Loacle)
                    {
                        case ELOCAL.SouthEastAsia_Test: return "datafile_sea.unity3d";
                        case ELOCAL.SouthEastAsia: return "datafile_sea.unity3d";
                        case ELOCAL.SouthEastAsia_ios_Test: return "datafile_sea.unity3d";
                        case ELOCAL.SouthEastAsia_ios: return "datafile_sea.unity3d";
                        default: return "datafile_eng.unity3d";
                    }

                case ELANGUAGE_TYPE.deu: return "datafile_deu.unity3d";

                case ELANGUAGE_TYPE.chn: return "datafile_sea.unity3d";
                case ELANGUAGE_TYPE.idn: return "datafile_sea.unity3d";
                case ELANGUAGE_TYPE.tha: return "datafile_sea.unity3d";
                case ELANGUAGE_TYPE.vnm: return "datafile_sea.unity3d";
            }

            Debug.LogWarning("Out of Range...");
            return string.Empty;
        }
    }

    /// <summary>
    /// Mirrors DataBundleName case for case, using the ddatafile prefix, so a new language or
    /// locale must be added to both getters to keep the pair matched.
    /// </summary>
    public static string DynamicDataBundleName
    {
        get
        {
            switch (GlobalLocal.DefaultLanguage)
            {
                case ELANGUAGE_TYPE.kor: return "ddatafile.unity3d";
                case ELANGUAGE_TYPE.jpn: return "ddatafile_jpn.unity3d";
                case ELANGUAGE_TYPE.eng:
                    switch (GlobalLocal.Loacle)
                    {
                        case ELOCAL.SouthEastAsia_Test: return "ddatafile_sea.unity3d";
                        case ELOCAL.SouthEastAsia: return "ddatafile_sea.unity3d";
                        case ELOCAL.SouthEastAsia_ios_Test: return "ddatafile_sea.unity3d";
                        case ELOCAL.SouthEastAsia_ios: return "ddatafile_sea.unity3d";
                        default: return "ddatafile_eng.unity3d";
                    }

                case ELANGUAGE_TYPE.deu: return "ddatafile_deu.unity3d";

                case ELANGUAGE_TYPE.chn: return "ddatafile_sea.unity3d";
                case ELANGUAGE_TYPE.idn: return "ddatafile_sea.unity3d";
                case ELANGUAGE_TYPE.tha: return "ddatafile_sea.unity3d";
                case ELANGUAGE_TYPE.vnm: return "ddatafile_sea.unity3d";
            }

            Debug.LogWarning("Out of Range...");
            return string.Empty;
        }
    }

    /// <summary>
    /// Each mask has a single bit set for its layer, and the protected setters mean only this class
    /// or a subclass assigns them.
    /// </summary>
    public static int MaskHero { get; protected set; }
    public static int MaskMonster { get; protected set; }
    public static int MaskNpc { get; protected set; }
    public static int MaskUnit { get; protected set; }
    public static int MaskTerrain { get; protected set; }
    public static int MaskDefault { get; protected set; }

    /// <summary>
    /// NameToLayer returns -1 for a layer name the project does not define, and C# masks the shift
    /// count to five bits, so 1 &lt;&lt; -1 gives 1 &lt;&lt; 31 instead of failing.
    /// </summary>
    public static void InitCommonLayerMaskField()
    {
        MaskHero = (1 << LayerMask.NameToLayer(ELayerName.Hero.ToString()));
        MaskMonster = 1 << LayerMask.NameToLayer(ELayerName.Monster.ToString());
        MaskNpc = (1 << LayerMask.NameToLayer(ELayerName.Npc.ToString()));
        MaskUnit = (1 << LayerMask.NameToLayer(ELayerName.Unit.ToString()));
        MaskTerrain = (1 << LayerMask.NameToLayer(ELayerName.Terrain.ToString()));        
        MaskDefault = (1 << LayerMask.NameToLayer("Default"));        
    }
}
