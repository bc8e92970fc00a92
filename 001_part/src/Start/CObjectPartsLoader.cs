using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the character parts (the models of the parts_* bundle sets that the login window
/// preloads) once, before login, and keeps them by model file and gender for building character
/// models later.
/// </summary>
public class CObjectPartsLoader
{
    public const string PARTS_BUNDLE_PREFIX = "parts_";

    readonly Dictionary<ulong, GameObject> m_Parts = new Dictionary<ulong, GameObject>();

    static ulong Key(uint ModelFileId, ECHARACTER_GENDER Gender)
    {
        return ((ulong)ModelFileId << 8) | (byte)Gender;
    }

    /// <summary>The loaded part of a model file, or null.</summary>
    public GameObject GetParts(uint ModelFileId, ECHARACTER_GENDER Gender)
    {
        GameObject Part;
        m_Parts.TryGetValue(Key(ModelFileId, Gender), out Part);
        return Part;
    }

    /// <summary>
    /// Loads every model file whose bundle is a parts set (both gender slots), then calls
    /// Complete. A part that fails to load is logged and left out.
    /// </summary>
    public void LoadAllParts(Action Complete)
    {
        List<KeyValuePair<ulong, string[]>> Loads = new List<KeyValuePair<ulong, string[]>>();
        foreach (SModelFileList Model in IGlobal.DataMgr.GetModelFileListAll())
        {
            AddLoad(Loads, Model.Id, (ECHARACTER_GENDER)0, Model.BundleName01, Model.FilePath01);
            AddLoad(Loads, Model.Id, (ECHARACTER_GENDER)1, Model.BundleName02, Model.FilePath02);
        }

        if (Loads.Count == 0)
        {
            if (Complete != null) Complete();
            return;
        }

        int Remain = Loads.Count;
        foreach (KeyValuePair<ulong, string[]> Load in Loads)
        {
            ulong PartKey = Load.Key;
            string Bundle = Load.Value[0];
            string Asset = Load.Value[1];
            IGlobal.AssetBundleMgr.LoadSetCache(Bundle, Asset, (UnityEngine.Object Res) =>
            {
                GameObject Part = Res as GameObject;
                if (Part != null)
                    m_Parts[PartKey] = Part;
                else
                    Debug.LogWarning(string.Format("Parts {0}/{1} not loaded", Bundle, Asset));

                if (--Remain == 0 && Complete != null)
                    Complete();
            });
        }
    }

    static void AddLoad(List<KeyValuePair<ulong, string[]>> Loads, uint Id, ECHARACTER_GENDER Gender, string BundleName, string FilePath)
    {
        if (string.IsNullOrEmpty(BundleName) || string.IsNullOrEmpty(FilePath))
            return;

        string Bundle = System.IO.Path.GetFileName(BundleName);
        if (!Bundle.StartsWith(PARTS_BUNDLE_PREFIX, StringComparison.OrdinalIgnoreCase))
            return;

        if (!Bundle.EndsWith(CAssetBundleManager.BUNDLE_EXT, StringComparison.OrdinalIgnoreCase))
            Bundle += CAssetBundleManager.BUNDLE_EXT;

        // A bundle names its assets by path; the asset's own name finds it as well.
        Loads.Add(new KeyValuePair<ulong, string[]>(Key(Id, Gender), new[] { Bundle, System.IO.Path.GetFileName(FilePath) }));
    }
}
