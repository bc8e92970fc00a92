using UnityEngine;

/// <summary>
/// The actor area's managers of Global: world objects, skills, input, effects and their pools,
/// buffs, instance dungeons and territories (plain managers, made on first access), and the
/// scene objects that register themselves when they wake: the minimap, the field camera, the
/// menu camera staging and the navigation map. The buff manager ticks every frame, so it lives
/// on its own persistent object.
/// </summary>
public partial class Global
{
    static CObjectManager g_ObjectManager = null;
    static CSkillManager g_SkillManager = null;
    static CInputManager g_InputManager = null;
    static CEffectManager g_EffectManager = null;
    static CDynamicPoolManager g_DynamicPoolManager = null;
    static CInfluenceManager g_InfluenceManager = null;
    static CInDungeonManager g_InDungeonManager = null;
    static CTerritoryManager g_TerritoryManager = null;
    static CNaviMap g_NaviMap = null;

    public static CObjectManager ObjectMgr
    {
        get
        {
            if (g_ObjectManager == null)
                g_ObjectManager = new CObjectManager();
            return g_ObjectManager;
        }
    }

    public static CSkillManager SkillMgr
    {
        get
        {
            if (g_SkillManager == null)
                g_SkillManager = new CSkillManager();
            return g_SkillManager;
        }
    }

    public static CInputManager InputMgr
    {
        get
        {
            if (g_InputManager == null)
                g_InputManager = new CInputManager();
            return g_InputManager;
        }
    }

    public static CEffectManager EffectMgr
    {
        get
        {
            if (g_EffectManager == null)
                g_EffectManager = new CEffectManager();
            return g_EffectManager;
        }
    }

    public static CDynamicPoolManager DynamicPoolMgr
    {
        get
        {
            if (g_DynamicPoolManager == null)
                g_DynamicPoolManager = new CDynamicPoolManager();
            return g_DynamicPoolManager;
        }
    }

    public static CInfluenceManager InfluenceMgr
    {
        get
        {
            if (g_InfluenceManager == null)
            {
                GameObject go = new GameObject("InfluenceManager");
                Object.DontDestroyOnLoad(go);
                g_InfluenceManager = go.AddComponent<CInfluenceManager>();
            }
            return g_InfluenceManager;
        }
    }

    public static CInDungeonManager InDungeonMgr
    {
        get
        {
            if (g_InDungeonManager == null)
                g_InDungeonManager = new CInDungeonManager();
            return g_InDungeonManager;
        }
    }

    static int g_TerritoryCount = -1;

    /// <summary>
    /// Sized from the territory table: made again (empty) when the table size differs from the
    /// one it was made with, e.g. when it was first asked for before the tables were loaded.
    /// </summary>
    public static CTerritoryManager TerritoryMgr
    {
        get
        {
            int Count = IGlobal.DataMgr.GetTerritoryMax();
            if (g_TerritoryManager == null || g_TerritoryCount != Count)
            {
                g_TerritoryManager = new CTerritoryManager();
                g_TerritoryManager.Init();
                g_TerritoryCount = Count;
            }
            return g_TerritoryManager;
        }
    }

    /// <summary>The navigation map of the current field (the walkable ground).</summary>
    public static CNaviMap NaviMap
    {
        get
        {
            if (g_NaviMap == null)
                g_NaviMap = new CNaviMap();
            return g_NaviMap;
        }
    }

    public static CMiniMap MiniMap { get; set; }
    public static CCameraControl CurrentCamera { get; set; }
    public static CCameraAction CameraAction { get; set; }
}

/// <summary>The navigation data of the loaded field.</summary>
public class CNaviMap
{
    public Navigation.CNaviMesh m_NaviMesh = new Navigation.CNaviMesh();
}
