using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Which scene the client is in: the login scene (the first scene, where the patch and login run),
/// the character select scene, or a field. There are no scene files: the engine's SceneManager
/// loads a scene by name, destroys every object not kept with DontDestroyOnLoad, and this manager
/// finishes the move when it reports the load. Scene number 2 is the select scene (the number the
/// login and exit-to-select paths load); every other number is a field id of FieldDef, loaded as
/// the scene "Field_<id>".
/// </summary>
public class CSceneManager
{
    public const string LOGIN_SCENE = "Login";
    public const string SELECT_SCENE = "Select";
    public const string FIELD_SCENE = "Field_";
    public const ushort SELECT_SCENE_ID = 2;
    public const EWINDOW_ID LOGIN_WINDOW_ID = EWINDOW_ID.EWINDOW_1;

    ushort m_CurrentFieldID = 0;
    ushort m_LoadingFieldID = 0;

    public CSceneManager()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    /// <summary>
    /// The field the hero stands on; 0 outside the fields.
    /// </summary>
    public ushort CurrentFieldID { get { return m_CurrentFieldID; } }

    /// <summary>
    /// The field being loaded; 0 when no field load is under way.
    /// </summary>
    public ushort LoadingFieldID { get { return m_LoadingFieldID; } }

    public SFieldDEF? CurrentDef
    {
        get
        {
            if (m_CurrentFieldID == 0)
                return null;
            return IGlobal.DataMgr.GetFieldDef(m_CurrentFieldID);
        }
    }

    public bool IsSelectScene()
    {
        return SceneManager.GetActiveScene().name == SELECT_SCENE;
    }

    public bool IsGameScene()
    {
        return SceneManager.GetActiveScene().name.StartsWith(FIELD_SCENE);
    }

    public bool IsPvpMap()
    {
        SFieldDEF? Def = CurrentDef;
        return IsGameScene() && Def != null && Def.Value.PvpType >= 1;
    }

    public void LoadLoginScene()
    {
        m_CurrentFieldID = 0;
        m_LoadingFieldID = 0;

        // The login window belongs to the login scene: a window left from before goes with the
        // old scene, and the loaded scene makes a fresh one.
        if (Global.WindowMgr.LoginWindow != null)
        {
            Object.Destroy(Global.WindowMgr.LoginWindow.gameObject);
            Global.WindowMgr.LoginWindow = null;
        }
        SceneManager.LoadScene(LOGIN_SCENE);
    }

    /// <summary>
    /// Loads the select scene (SELECT_SCENE_ID) or the field Id. A field load runs the game
    /// manager's level-load hooks: StartLoadLevel now, EndLoadLevel_ReqNetNetwork (enter map) once
    /// the scene is there. bReload loads the field even when the hero already stands on it.
    /// </summary>
    public void LoadLevel_Scene(ushort Id, bool bReload)
    {
        if (Id == SELECT_SCENE_ID)
        {
            m_LoadingFieldID = 0;
            Global.WindowMgr.OpenLoadingWindow(true);
            SceneManager.LoadScene(SELECT_SCENE);
            return;
        }

        // A hero just loaded may still wait for its model, which StartLoadLevel and the map entry use: the field waits for it.
        if (Global.HERO != null && (Global.HERO.Unit == null || !Global.HERO.Unit.LoadModelComplete))
        {
            Global.GameMgr.StartCoroutine(CO_WaitHeroModel(Id, bReload));
            return;
        }

        if (!bReload && m_LoadingFieldID == Id)
            return;

        m_LoadingFieldID = Id;
        // The windows of the field being left close (the map entry shows the base ones again).
        Global.WindowMgr.StartLoadLevel();
        Global.GameMgr.StartLoadLevel();
        // The actors of the field being left go with it (their pooled parts back to the pools
        // before the load destroys their units); the new field's come with the map entry.
        Global.ObjectMgr.RemoveAllObjects();
        Global.GameMgr.StartCoroutine(CO_LoadField(Id));
    }

    /// <summary>Loads the field scene, showing its progress on the loading window while it loads.</summary>
    System.Collections.IEnumerator CO_LoadField(ushort Id)
    {
        AsyncOperation Op = SceneManager.LoadSceneAsync(FIELD_SCENE + Id);
        while (true)
        {
            GameObject Loading = Global.WindowMgr.Win_Root.m_LoadingWindow;
            if (Loading != null)
                Loading.GetComponent<CLoadingWindow>().UpdateLoading(string.Format("{0:0}%", Op.progress * 100f), Op.progress);
            if (Op.isDone)
                yield break;
            yield return null;
        }
    }

    System.Collections.IEnumerator CO_WaitHeroModel(ushort Id, bool bReload)
    {
        while (Global.HERO != null && (Global.HERO.Unit == null || !Global.HERO.Unit.LoadModelComplete))
            yield return null;
        LoadLevel_Scene(Id, bReload);
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // A manager replaced by a fresh one (a new game in the same process) no longer answers.
        if (Global.SceneMgr != this)
            return;

        if (scene.name == SELECT_SCENE)
        {
            m_CurrentFieldID = 0;
            Global.WindowMgr.OpenLoadingWindow(false);
            Global.WindowMgr.WaitingWindow.Play(true, true);
            Global.NetworkMgr.ReqCharacterList(1);
        }
        else if (scene.name.StartsWith(FIELD_SCENE) && m_LoadingFieldID != 0)
        {
            m_CurrentFieldID = m_LoadingFieldID;
            m_LoadingFieldID = 0;

            SFieldDEF? Def = CurrentDef;
            if (Def != null && IGlobal.SoundAction != null && !IGlobal.SoundAction.IsBGMPlay)
                IGlobal.SoundAction.PlayBGMFromAssetBundle(IGlobal.DataMgr.GetFileListPath(Def.Value.SoundFileId));

            ChangeTerrian();
            Global.GameMgr.EndLoadLevel_ReqNetNetwork();
        }
        else if (scene.name == LOGIN_SCENE)
        {
            m_CurrentFieldID = 0;
            Global.WindowMgr.OpenLoadingWindow(false);
            CreateLoginWindow();
        }
    }

    /// <summary>
    /// Puts the login window (prefab Windows/EWINDOW_1) under the main UI root, unless it is there
    /// already: the login scene has no scene file to hold it.
    /// </summary>
    public CLoginWindow CreateLoginWindow()
    {
        if (Global.WindowMgr.LoginWindow != null)
            return Global.WindowMgr.LoginWindow;

        GameObject Obj = IGlobal.ResMgr.LoadWindow(LOGIN_WINDOW_ID, Global.WindowMgr.Win_Root.m_MainUIRoot) as GameObject;
        return Obj != null ? Obj.GetComponent<CLoginWindow>() : null;
    }

    /// <summary>
    /// Applies the terrain detail option to the field: the children of the field's "Terrain"
    /// object are its detail levels, and those above SGameOption.TerrainViewLevel are hidden.
    /// </summary>
    public void ChangeTerrian()
    {
        if (!IsGameScene())
            return;

        GameObject Terrain = GameObject.Find("Terrain");
        if (Terrain == null)
            return;

        int Level = (int)Global.GameMgr.m_Option.TerrainViewLevel;
        Transform Root = Terrain.transform;
        for (int i = 0; i < Root.childCount; ++i)
            Root.GetChild(i).gameObject.SetActive(i <= Level);
    }
}
