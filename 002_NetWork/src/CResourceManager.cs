/*
 * Maps resource categories to folder prefixes under Unity's Resources root, and loads assets by
 * joining a prefix with a relative name. Init must run once before any lookup. Until then, the
 * indexers, GetResourcePath and Resources_Load return null, while LoadUIAtlas and LoadWindow index
 * the dictionary directly and throw KeyNotFoundException. Name cards come from the pool manager
 * instead of Resources.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class CResourceManager
{
    #region IDictionary implement

    public string this[ushort key]
    {
        // The ushort is cast straight to the enum, so any number is accepted. A value with no
        // registered prefix yields null instead of throwing.
        get { return !this.m_Paths.ContainsKey((ERESOURCE_PATH)key) ? null : this.m_Paths[(ERESOURCE_PATH)key]; }
    }

    public string this[ERESOURCE_PATH key]
    {
        get { return !this.m_Paths.ContainsKey(key) ? null : this.m_Paths[key]; }
    }

    #endregion

    private Dictionary<ERESOURCE_PATH, string> m_Paths = new Dictionary<ERESOURCE_PATH, string>(new ResourcePathComparer());

    public CResourceManager()
    {
    }

    /// <summary>
    /// Calling Init a second time throws ArgumentException, because Dictionary.Add rejects keys
    /// that are already present.
    /// </summary>
    public void Init()
    {
        m_Paths.Add(ERESOURCE_PATH.ERESOURCE_PATH_PREFABS, "Prefabs/");
        m_Paths.Add(ERESOURCE_PATH.ERESOURCE_PATH_SOUNDS, "Sounds/");
        m_Paths.Add(ERESOURCE_PATH.ERESOURCE_PATH_SOUNDS_BGM, "Sounds/BGM/");
        m_Paths.Add(ERESOURCE_PATH.ERESOURCE_PATH_SOUNDS_SFX, "Sounds/SFX/");
        m_Paths.Add(ERESOURCE_PATH.ERESOURCE_PATH_ALTAS, "Altas/");
        m_Paths.Add(ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS, "Windows/");
    }

    public string GetResourcePath(ERESOURCE_PATH Type)
    {
        if (!m_Paths.ContainsKey(Type))
            return null;

        return m_Paths[Type];
    }

    // Resource dir cast
    public Object Resources_Load(ERESOURCE_PATH Type, string PrefabPath)
    {
         // An unregistered category gives a null prefix, so the load is skipped and null is
         // returned.
         string PrefabParentPath = GetResourcePath(Type);

        if (string.IsNullOrEmpty(PrefabParentPath))
            return null;

        // For example, ERESOURCE_PATH_SOUNDS_BGM with "Title" gives "Sounds/BGM/Title".
        string FullPath = PrefabParentPath + PrefabPath;

        Object obj = Resources.Load(FullPath);

        if (obj == null)
            Debug.Log("PrefabPath: " + PrefabPath);

        return obj;
    }

    #region Load Task

    public AudioClip LoadAudioSource(string FileName)
    {
        // FileName is used as given, with no category prefix added.
        AudioClip Temp = Resources.Load(FileName) as AudioClip;
         if(Temp == null)
             Debug.Log("AudioSource: " + FileName);

        return Temp;
    }

    /// <summary>
    /// Load UIAtlas
    /// </summary>
    public UIAtlas LoadUIAtlas(string FileName)
    {
        return Resources.Load(m_Paths[ERESOURCE_PATH.ERESOURCE_PATH_ALTAS] + FileName, typeof(UIAtlas)) as UIAtlas;
    }

    public Object LoadWindow(EWINDOW_ID id, GameObject parent)
    {
        // The prefab name is the enum member's name, so each window prefab file must match its
        // EWINDOW_ID name.
        GameObject obj = Resources.Load(m_Paths[ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS] + id.ToString()) as GameObject;
        if (obj != null)
            return NGUITools.AddChild(parent, obj);
        return null;
    }
    
    // namecard
    public GameObject LoadNameCard(Transform NameCardRoot)
    {
        GameObject obj = IGlobal.PoolMgr.Spawn("NameCard");
        if (obj != null)
        {
            // Resets the local transform so a reused pooled card sits at the root's origin with
            // unit scale, whatever state it was left in.
            Transform objTransform = obj.transform;
            objTransform.parent = NameCardRoot;
            objTransform.localPosition = Vector3.zero;
            objTransform.localRotation = Quaternion.identity;
            objTransform.localScale = Vector3.one;
        }

        return obj;
    }
    #endregion

    #region Comparer

    /// <summary>
    /// Equality compares enum values, and the hash is the enum's integer value.
    /// </summary>
    private class ResourcePathComparer : IEqualityComparer<ERESOURCE_PATH>
    {
        #region IEqualityComparer implement

        bool IEqualityComparer<ERESOURCE_PATH>.Equals(ERESOURCE_PATH x, ERESOURCE_PATH y)
        {
            return x == y;
        }

        int IEqualityComparer<ERESOURCE_PATH>.GetHashCode(ERESOURCE_PATH obj)
        {
            return (int)obj;
        }

        #endregion
    }

    #endregion
}
