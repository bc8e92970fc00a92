using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Object = UnityEngine.Object;

/// <summary>
/// Loads asset bundles from GlobalValue.URLDownload and hands out their assets. A bundle the patch
/// registered (AddBundle/AddBundleSet) loads with its version and crc through the engine's cache,
/// so a bundle the patch downloaded is not fetched again. A bundle set holds many assets (the data
/// tables) and stays loaded while any of its assets is in use; every other bundle holds one asset
/// named like the bundle and stays loaded until UnloadBundle. It registers itself as
/// IGlobal.AssetBundleMgr when its object wakes.
/// </summary>
public class CAssetBundleManager : MonoBehaviour
{
    public const string BUNDLE_EXT = ".unity3d";

    class CBundle
    {
        public AssetBundle                  Bundle  = null;
        public bool                         Loading = false;
        public List<CWaiter>                Waiters = new List<CWaiter>();
        public HashSet<string>              InUse   = new HashSet<string>();
    }

    /// <summary>A load waiting for its bundle; Key is the caller's callback (StopCacheAsync finds it by that).</summary>
    struct CWaiter
    {
        public object               Key;
        public Action<AssetBundle>  Done;
    }

    /// <summary>The units wearing one equipment model, and how they drop it when its bundle goes.</summary>
    class CEquipmentREF
    {
        public int          Count = 0;
        public List<Action> DestroyModel = new List<Action>();
    }

    /// <summary>Version and crc of a bundle in the patch list.</summary>
    struct CBundleVersion
    {
        public uint Version;
        public uint Crc;
        public bool Set;
    }

    Dictionary<string, CBundle>             m_Bundles       = new Dictionary<string, CBundle>();
    Dictionary<string, CBundleVersion>      m_Versions      = new Dictionary<string, CBundleVersion>(StringComparer.OrdinalIgnoreCase);
    HashSet<uint>                           m_SoundREF      = new HashSet<uint>();
    Dictionary<KeyValuePair<uint, ECHARACTER_GENDER>, CEquipmentREF> m_EquipmentREF = new Dictionary<KeyValuePair<uint, ECHARACTER_GENDER>, CEquipmentREF>();
    HashSet<uint>                           m_TextureMark   = new HashSet<uint>();
    string                                  m_ErrorText     = string.Empty;
    Action                                  m_CollectMarkTexture = null;

    /// <summary>The manifest of the patch server's bundles (CPatch sets it).</summary>
    public AssetBundleManifest AssetBundleManifestObject { get; set; }

    void Awake()
    {
        if (IGlobal.AssetBundleMgr == null)
            IGlobal.AssetBundleMgr = this;
    }

    void OnDestroy()
    {
        if (IGlobal.AssetBundleMgr == this)
            IGlobal.AssetBundleMgr = null;
    }

    #region Bundle load

    static string BundleName(string Name)
    {
        return Name.EndsWith(BUNDLE_EXT, StringComparison.OrdinalIgnoreCase) ? Name : Name + BUNDLE_EXT;
    }

    CBundle GetEntry(string Name)
    {
        CBundle Entry;
        if (!m_Bundles.TryGetValue(Name, out Entry))
        {
            Entry = new CBundle();
            m_Bundles.Add(Name, Entry);
        }
        return Entry;
    }

    void LoadBundle(string Name, Action<AssetBundle> CallBack, object Key = null)
    {
        CBundle Entry = GetEntry(Name);
        if (Entry.Bundle != null)
        {
            CallBack(Entry.Bundle);
            return;
        }

        // Loads asked for while the bundle is on its way wait for the same download.
        CWaiter Waiter;
        Waiter.Key = Key;
        Waiter.Done = CallBack;
        Entry.Waiters.Add(Waiter);
        if (Entry.Loading)
            return;

        Entry.Loading = true;
        StartCoroutine(CO_LoadBundle(Name, Entry));
    }

    IEnumerator CO_LoadBundle(string Name, CBundle Entry)
    {
        string Url = string.Format("{0}/{1}", GlobalValue.URLDownload, Name);
        CBundleVersion Version;
        UnityWebRequest www = m_Versions.TryGetValue(Name, out Version)
            ? UnityWebRequest.GetAssetBundle(Url, Version.Version, Version.Crc)
            : UnityWebRequest.GetAssetBundle(Url);

        yield return www.SendWebRequest();

        AssetBundle Bundle = null;
        if (string.IsNullOrEmpty(www.error))
            Bundle = DownloadHandlerAssetBundle.GetContent(www);

        if (Bundle == null)
        {
            // Shown once as a popup by CGameManager.Update (GetErrorText / ClearErrorText).
            m_ErrorText = string.Format("AssetBundle {0} : {1}", Name, www.error);
            Debug.LogWarning(m_ErrorText);
        }
        www.Dispose();

        Entry.Loading = false;
        Entry.Bundle = Bundle;
        List<CWaiter> Waiters = new List<CWaiter>(Entry.Waiters);
        Entry.Waiters.Clear();
        if (Bundle == null)
            m_Bundles.Remove(Name);

        for (int i = 0; i < Waiters.Count; ++i)
            Waiters[i].Done(Bundle);
    }

    /// <summary>
    /// A load of AssetName is not wanted any more: its callback (every waiting callback when
    /// CallBack is null) is dropped. The download goes on for any other waiter.
    /// </summary>
    public void StopCacheAsync(string AssetName, Action<Object> CallBack)
    {
        CBundle Entry;
        if (string.IsNullOrEmpty(AssetName) || !m_Bundles.TryGetValue(BundleName(AssetName), out Entry))
            return;

        Entry.Waiters.RemoveAll(w => CallBack == null || ReferenceEquals(w.Key, CallBack));
    }

    #endregion

    #region Patch registration

    /// <summary>
    /// The bundle sets: bundles holding many assets (the data tables, the character parts and the
    /// common material effects), loaded with LoadSetCache.
    /// </summary>
    public bool IsAssetBundleSet(string Name)
    {
        string Bundle = BundleName(Path.GetFileName(Name));
        return string.Equals(Bundle, GlobalValue.g_CommonDataBundleName, StringComparison.OrdinalIgnoreCase)
            || string.Equals(Bundle, GlobalValue.g_CommonMaterialEffectName, StringComparison.OrdinalIgnoreCase)
            || Bundle.StartsWith("parts_", StringComparison.OrdinalIgnoreCase)
            || Bundle.StartsWith("datafile", StringComparison.OrdinalIgnoreCase)
            || Bundle.StartsWith("ddatafile", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>A single-asset bundle of the patch list, with its version and crc.</summary>
    public void AddBundle(string Name, uint Version, uint Crc)
    {
        Register(Name, Version, Crc, false);
    }

    /// <summary>A bundle set of the patch list, with its version and crc.</summary>
    public void AddBundleSet(string Name, uint Version, uint Crc)
    {
        Register(Name, Version, Crc, true);
    }

    void Register(string Name, uint Version, uint Crc, bool Set)
    {
        CBundleVersion Entry;
        Entry.Version = Version;
        Entry.Crc = Crc;
        Entry.Set = Set;
        m_Versions[BundleName(Name)] = Entry;
    }

    #endregion

    #region Errors and release

    /// <summary>The last bundle load that failed, empty when none.</summary>
    public string GetErrorText()
    {
        return m_ErrorText;
    }

    public void ClearErrorText()
    {
        m_ErrorText = string.Empty;
    }

    /// <summary>
    /// Back to login: every bundle loaded for the game (fields, effects, models, sounds, textures)
    /// is unloaded; the bundle sets the login preloads stay, and so do the patch registrations.
    /// </summary>
    public void ClearLoadType()
    {
        List<string> Names = new List<string>(m_Bundles.Keys);
        foreach (string Name in Names)
        {
            CBundle Entry = m_Bundles[Name];
            if (Entry.Bundle == null || IsAssetBundleSet(Name))
                continue;
            Entry.Bundle.Unload(false);
            m_Bundles.Remove(Name);
        }

        // The models made from the unloaded equipment bundles go with them.
        List<CEquipmentREF> Equipment = new List<CEquipmentREF>(m_EquipmentREF.Values);
        m_EquipmentREF.Clear();
        foreach (CEquipmentREF REF in Equipment)
            foreach (Action DestroyModel in REF.DestroyModel)
                if (DestroyModel != null)
                    DestroyModel();

        m_SoundREF.Clear();
        m_TextureMark.Clear();
        m_ErrorText = string.Empty;
    }

    static Object LoadFrom(AssetBundle Bundle, string AssetName, Type type)
    {
        if (Bundle == null)
            return null;

        return Bundle.LoadAsset(AssetName, type);
    }

    #endregion

    #region Bundle set

    /// <summary>
    /// Loads AssetName out of the bundle set; a null AssetName only loads the set and calls back
    /// with the set's AssetBundle (null when it failed), as the login preload counts them.
    /// </summary>
    public void LoadSetCache(string BundleSetName, string AssetName, Action<Object> CallBack)
    {
        // The asset counts as in use from the request on, so a set is not unloaded under loads
        // still on their way.
        if (!string.IsNullOrEmpty(AssetName))
            GetEntry(BundleSetName).InUse.Add(AssetName);

        LoadBundle(BundleSetName, (Bundle) =>
        {
            Object Asset = Bundle;
            if (Bundle != null && !string.IsNullOrEmpty(AssetName))
                Asset = LoadFrom(Bundle, AssetName, typeof(Object));

            if (CallBack != null)
                CallBack(Asset);
        });
    }

    /// <summary>
    /// AssetName is done with; the set is unloaded once none of its assets is in use at the end of
    /// the frame, so the loads a caller asks for one after another from a loaded set (the five
    /// text tables) all find it loaded.
    /// </summary>
    public void UnloadBundleSet(string BundleSetName, string AssetName)
    {
        CBundle Entry;
        if (!m_Bundles.TryGetValue(BundleSetName, out Entry) || Entry.Bundle == null)
            return;

        Entry.InUse.Remove(AssetName);
        if (Entry.InUse.Count == 0)
            StartCoroutine(CO_UnloadUnused(BundleSetName, Entry));
    }

    IEnumerator CO_UnloadUnused(string BundleSetName, CBundle Entry)
    {
        yield return new WaitForEndOfFrame();
        CBundle Now;
        if (Entry.InUse.Count == 0 && m_Bundles.TryGetValue(BundleSetName, out Now) && Now == Entry)
            UnloadBundleSet(BundleSetName, false);
    }

    public void UnloadBundleSet(string BundleSetName, bool UnloadAllLoadedObjects)
    {
        CBundle Entry;
        if (!m_Bundles.TryGetValue(BundleSetName, out Entry) || Entry.Bundle == null)
            return;

        Entry.Bundle.Unload(UnloadAllLoadedObjects);
        m_Bundles.Remove(BundleSetName);
    }

    #endregion

    #region Single asset bundles

    public void LoadCache(string AssetName, Action<Object> CallBack)
    {
        LoadCacheType(AssetName, typeof(Object), CallBack);
    }

    public void LoadCacheAudio(string AssetName, Action<Object> CallBack)
    {
        LoadCacheType(AssetName, typeof(AudioClip), CallBack);
    }

    /// <summary>
    /// AssetName names the bundle, with or without its ".unity3d"; the asset inside is named like
    /// the bundle without it.
    /// </summary>
    public void LoadCacheType(string AssetName, Type type, Action<Object> CallBack)
    {
        string Name = BundleName(AssetName);
        LoadBundle(Name, (Bundle) =>
        {
            Object Asset = LoadFrom(Bundle, Path.GetFileNameWithoutExtension(Name), type);
            if (CallBack != null)
                CallBack(Asset);
        }, CallBack);
    }

    public void UnloadBundle(string AssetName)
    {
        UnloadBundleSet(BundleName(AssetName), false);
    }

    #endregion

    #region Marks

    /// <summary>
    /// A unit wears the equipment model Key (model id, gender); DestroyModel removes that unit's
    /// model when the bundle has to go (ClearLoadType).
    /// </summary>
    public void AddEquipmentREF(KeyValuePair<uint, ECHARACTER_GENDER> Key, Action DestroyModel)
    {
        CEquipmentREF REF;
        if (!m_EquipmentREF.TryGetValue(Key, out REF))
        {
            REF = new CEquipmentREF();
            m_EquipmentREF.Add(Key, REF);
        }
        ++REF.Count;
        REF.DestroyModel.Add(DestroyModel);
    }

    /// <summary>
    /// A unit took the equipment model Key off; once nobody wears it, its bundle is unloaded
    /// (the parts sets stay).
    /// </summary>
    public void RemoveEquipmentREF(KeyValuePair<uint, ECHARACTER_GENDER> Key)
    {
        CEquipmentREF REF;
        if (!m_EquipmentREF.TryGetValue(Key, out REF))
            return;

        if (REF.DestroyModel.Count > 0)
            REF.DestroyModel.RemoveAt(0);
        if (--REF.Count > 0)
            return;

        m_EquipmentREF.Remove(Key);
        string Bundle = IGlobal.DataMgr.GetModelBundleName(Key.Key, Key.Value);
        if (!string.IsNullOrEmpty(Bundle) && !IsAssetBundleSet(Bundle))
            UnloadBundle(Bundle);
    }

    /// <summary>
    /// Sound files in use by the field, kept so they can be released together.
    /// </summary>
    public void AddSoundREF(uint FileId)
    {
        m_SoundREF.Add(FileId);
    }

    /// <summary>
    /// Atlas textures in use by windows, kept so they can be released together.
    /// </summary>
    public void AddTextureMark(uint AtlasId)
    {
        m_TextureMark.Add(AtlasId);
    }

    /// <summary>
    /// Who marks again the textures still in use when the marks are collected (the window
    /// manager, which asks every IMark window).
    /// </summary>
    public void SetCallbackFromCollectMarkTexture(Action CallBack)
    {
        m_CollectMarkTexture = CallBack;
    }

    /// <summary>
    /// A window is done with the atlas texture AtlasId: its mark goes and its bundle is unloaded.
    /// False when the texture was not marked.
    /// </summary>
    public bool RemoveAtlasTexture(uint AtlasId)
    {
        if (!m_TextureMark.Remove(AtlasId))
            return false;

        UnloadAtlasTexture(AtlasId);
        return true;
    }

    void UnloadAtlasTexture(uint AtlasId)
    {
        SAtlasFileList? Atlas = IGlobal.DataMgr.GetAtlasFileList(AtlasId);
        if (Atlas != null && !string.IsNullOrEmpty(Atlas.Value.SpriteName))
            UnloadBundle(Atlas.Value.SpriteName);
    }

    #endregion
}
