using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Object = UnityEngine.Object;

/// <summary>
/// Loads asset bundles from GlobalValue.URLDownload and hands out their assets. A bundle set holds many assets (the data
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
        public List<Action<AssetBundle>>    Waiters = new List<Action<AssetBundle>>();
        public HashSet<string>              InUse   = new HashSet<string>();
    }

    Dictionary<string, CBundle>             m_Bundles       = new Dictionary<string, CBundle>();
    HashSet<uint>                           m_SoundREF      = new HashSet<uint>();
    HashSet<uint>                           m_TextureMark   = new HashSet<uint>();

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

    void LoadBundle(string Name, Action<AssetBundle> CallBack)
    {
        CBundle Entry = GetEntry(Name);
        if (Entry.Bundle != null)
        {
            CallBack(Entry.Bundle);
            return;
        }

        // Loads asked for while the bundle is on its way wait for the same download.
        Entry.Waiters.Add(CallBack);
        if (Entry.Loading)
            return;

        Entry.Loading = true;
        StartCoroutine(CO_LoadBundle(Name, Entry));
    }

    IEnumerator CO_LoadBundle(string Name, CBundle Entry)
    {
        string Url = string.Format("{0}/{1}", GlobalValue.URLDownload, Name);
        UnityWebRequest www = UnityWebRequest.GetAssetBundle(Url);

        yield return www.SendWebRequest();

        AssetBundle Bundle = null;
        if (string.IsNullOrEmpty(www.error))
            Bundle = DownloadHandlerAssetBundle.GetContent(www);

        if (Bundle == null)
            Debug.LogWarning(string.Format("AssetBundle {0} : {1}", Name, www.error));
        www.Dispose();

        Entry.Loading = false;
        Entry.Bundle = Bundle;
        List<Action<AssetBundle>> Waiters = new List<Action<AssetBundle>>(Entry.Waiters);
        Entry.Waiters.Clear();
        if (Bundle == null)
            m_Bundles.Remove(Name);

        for (int i = 0; i < Waiters.Count; ++i)
            Waiters[i](Bundle);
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
    /// with null.
    /// </summary>
    public void LoadSetCache(string BundleSetName, string AssetName, Action<Object> CallBack)
    {
        // The asset counts as in use from the request on, so a set is not unloaded under loads
        // still on their way.
        if (!string.IsNullOrEmpty(AssetName))
            GetEntry(BundleSetName).InUse.Add(AssetName);

        LoadBundle(BundleSetName, (Bundle) =>
        {
            Object Asset = null;
            if (Bundle != null && !string.IsNullOrEmpty(AssetName))
                Asset = LoadFrom(Bundle, AssetName, typeof(Object));

            if (CallBack != null)
                CallBack(Asset);
        });
    }

    /// <summary>
    /// AssetName is done with; the set is unloaded once none of its assets is in use.
    /// </summary>
    public void UnloadBundleSet(string BundleSetName, string AssetName)
    {
        CBundle Entry;
        if (!m_Bundles.TryGetValue(BundleSetName, out Entry) || Entry.Bundle == null)
            return;

        Entry.InUse.Remove(AssetName);
        if (Entry.InUse.Count == 0)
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
        });
    }

    public void UnloadBundle(string AssetName)
    {
        UnloadBundleSet(BundleName(AssetName), false);
    }

    #endregion

    #region Marks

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

    #endregion
}
