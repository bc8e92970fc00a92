using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the character parts (the models of the parts_* bundle sets that the login window
/// preloads) once, before login, into the asset bundle manager's cache, from which character
/// models are built later.
/// </summary>
public class CObjectPartsLoader
{
    public const string PARTS_BUNDLE_PREFIX = "parts_";

    /// <summary>
    /// Loads every model file whose bundle is a parts set (both gender slots), then calls
    /// Complete. A part that fails to load is logged and left out.
    /// </summary>
    public void LoadAllParts(Action Complete)
    {
        List<string[]> Loads = new List<string[]>();
        foreach (SModelFileList Model in IGlobal.DataMgr.GetModelFileListAll())
        {
            AddLoad(Loads, Model.BundleName01, Model.FilePath01);
            AddLoad(Loads, Model.BundleName02, Model.FilePath02);
        }

        if (Loads.Count == 0)
        {
            if (Complete != null) Complete();
            return;
        }

        int Remain = Loads.Count;
        foreach (string[] Load in Loads)
        {
            string Bundle = Load[0];
            string Asset = Load[1];
            IGlobal.AssetBundleMgr.LoadSetCache(Bundle, Asset, (UnityEngine.Object Res) =>
            {
                if (!(Res is GameObject))
                    Debug.LogWarning(string.Format("Parts {0}/{1} not loaded", Bundle, Asset));

                if (--Remain == 0 && Complete != null)
                    Complete();
            });
        }
    }

    static void AddLoad(List<string[]> Loads, string BundleName, string FilePath)
    {
        if (string.IsNullOrEmpty(BundleName) || string.IsNullOrEmpty(FilePath))
            return;

        string Bundle = System.IO.Path.GetFileName(BundleName);
        if (!Bundle.StartsWith(PARTS_BUNDLE_PREFIX, StringComparison.OrdinalIgnoreCase))
            return;

        if (!Bundle.EndsWith(CAssetBundleManager.BUNDLE_EXT, StringComparison.OrdinalIgnoreCase))
            Bundle += CAssetBundleManager.BUNDLE_EXT;

        // A bundle names its assets by path; the asset's own name finds it as well.
        Loads.Add(new[] { Bundle, System.IO.Path.GetFileName(FilePath) });
    }
}
