using System.IO;

// Rows of the tab-separated text tables, filled column by column by the text loaders.

/// <summary>
/// FileList row: a sound or effect file. Only FileName is stored; FilePath is FileName as
/// written (dynamic pool key, specified paths), AssetName its bare name in lower case, as the
/// name of a bundle and of the asset inside it ("Effect/FX_Hit.prefab" gives "fx_hit").
/// </summary>
public struct SFileList
{
    public ushort Id;
    public ushort PathType;         // ERESOURCE_PATH
    public string FileName;

    public string FilePath
    {
        get { return FileName; }
    }

    public string AssetName
    {
        get { return string.IsNullOrEmpty(FileName) ? FileName : Path.GetFileNameWithoutExtension(FileName).ToLowerInvariant(); }
    }
}

/// <summary>
/// ModelFileList row: slot 01 is the normal gender, slot 02 the other one. FilePath is read
/// from the FileName columns.
/// </summary>
public struct SModelFileList
{
    public uint Id;
    public ushort BasePartsActive01;
    public ushort BasePartsActive02;
    public string FilePath01;
    public string FilePath02;
    public string BundleName01;
    public string BundleName02;
}

public struct SModelList
{
    public uint Id;
    public uint ModelFileId;
}

public struct SAtlasFileList
{
    public uint Id;
    public ushort Type;             // EATLAS_TYPE
    public string AtlasPrefab;
    public string SpriteName;
}

public struct SText
{
    public uint Id;
    public string Text;
}

// Game text row; LinkId is the text shown next (0 ends).
public struct STextList
{
    public uint Id;
    public string Text;
    public uint LinkId;
}

public struct SLoadingInfo
{
    public ushort Id;
    public uint ImageId;            // AtlasFileList id
    public string ToolTipText;
}

public struct SAnimationDEF
{
    public ushort Id;
    public string AniName;
    public byte EndEvent;
    public float ReturnEventTime;
}
