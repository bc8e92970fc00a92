/*
 * Resolves model file entries to asset bundle names and in-bundle asset names. Overloads that take
 * a gender read the 01 columns for ECHARACTER_GENDER_NORMAL and the 02 columns for any other
 * gender; overloads without a gender read only the 01 columns. Bundle names are built from the
 * file-name part of the stored path plus a .unity3d suffix. GetModelFileAssetSetName returns both
 * names at once and logs an error for an unknown id, while the other getters return null.
 */
using System;
using System.IO;
using System.Collections.Generic;


public partial class CDataManager
{
	public SModelFileList? GetModelFileList(UInt32 Id)
	{
		if (m_ModelFileList.ContainsKey(Id) == false)
			return null;

		return m_ModelFileList[Id];
	}

	public List<SModelList> GetModelList(UInt32 Id)
	{
		if (m_ModelList.ContainsKey(Id) == false)
			return null;

		return m_ModelList[Id];
	}

	public Boolean GetModelBasePartsActive(UInt32 Id, ECHARACTER_GENDER Gender)
	{
		if (m_ModelFileList.ContainsKey(Id) == false)
			return false;

		if (Gender == ECHARACTER_GENDER.ECHARACTER_GENDER_NORMAL)
		{
			SModelFileList Model = m_ModelFileList[Id];
			return Model.BasePartsActive01==0 ? false : true;
		}
		else
		{
			return m_ModelFileList[Id].BasePartsActive02==0 ? false : true;
		}
	}

	public String GetModelBundleName(UInt32 Id, ECHARACTER_GENDER Gender)
	{
		SModelFileList Model;
		if (m_ModelFileList.TryGetValue(Id, out Model) == true)
		{
			if (Gender == ECHARACTER_GENDER.ECHARACTER_GENDER_NORMAL)
			{
				if (String.IsNullOrEmpty(Model.BundleName01))
					return null;
				
				// Path.GetFileName drops the folders, so e.g. "char/hero" becomes "hero.unity3d";
				// an empty bundle column gives null instead.
				return String.Format("{0}.unity3d", Path.GetFileName( Model.BundleName01)); 
			}
			else 
			{
				if (String.IsNullOrEmpty(Model.BundleName02))
					return null;

				return String.Format("{0}.unity3d", Path.GetFileName(Model.BundleName02));
			}
		}

		return null;
	}
	#region [BUNDLE]
	public void GetModelFileAssetSetName(UInt32 ModelFileId, ECHARACTER_GENDER Gender, out String bundleName, out String inAssetName)
	{
		SModelFileList Model;
		if (m_ModelFileList.TryGetValue(ModelFileId, out Model) == true)
		{
			if (Gender == ECHARACTER_GENDER.ECHARACTER_GENDER_NORMAL)
			{
				// Without a bundle name, bundleName is null and inAssetName becomes a .unity3d
				// file name built from FilePath01. With a bundle name, FilePath01 is passed
				// unchanged as the in-bundle asset name.
				if (String.IsNullOrEmpty(Model.BundleName01))
				{
					bundleName = null;
					inAssetName = String.Format("{0}.unity3d", Path.GetFileName( Model.FilePath01 ) ); 
				}
				else
				{
					bundleName = String.Format("{0}.unity3d", Path.GetFileName(Model.BundleName01));
					inAssetName = Model.FilePath01;
				}
			}
			else
			{
				if (String.IsNullOrEmpty(Model.BundleName02))
				{
					bundleName = null;
					inAssetName = String.Format("{0}.unity3d", Path.GetFileName(Model.FilePath02));
				}
				else
				{
					bundleName = String.Format("{0}.unity3d", Path.GetFileName(Model.BundleName02));
					inAssetName = Model.FilePath02;
				}
			}

			return;
		}

		// Both out values must be assigned on every path, so an unknown id yields two nulls plus
		// an error log.
		bundleName = null;
		inAssetName = null;
		UnityEngine.Debug.LogError("ModelFileList.. Id == null... ModelID:" + ModelFileId.ToString());
	}
	#endregion
	
	/// <summary>
	/// Variant without a gender: it always reads the 01 bundle column, like the NORMAL branch of
	/// the gendered overload.
	/// </summary>
	public String GetModelBundleName(uint modelId)
	{
		SModelFileList Model;
		if (m_ModelFileList.TryGetValue(modelId, out Model))
		{
			if (String.IsNullOrEmpty(Model.BundleName01))
				return null;
			
			return String.Format("{0}.unity3d", Path.GetFileName(Model.BundleName01));
		}

		return null;
	}


    /// <summary>
    /// Returns the stored path unchanged, without the .unity3d suffix that the bundle getters add.
    /// </summary>
    public String GetModelInAssetName(uint modelId, ECHARACTER_GENDER Gender)
    {
        SModelFileList Model;
        if (m_ModelFileList.TryGetValue(modelId, out Model))
        {
            if (Gender == ECHARACTER_GENDER.ECHARACTER_GENDER_NORMAL)
                return Model.FilePath01;
            else
                return Model.FilePath02;
        }

        return null;
    }

	// SetSkinNode 관련 부분에서 현재 모델을 바꾸려면 해당 node의 이름을 알아두는 사항이 필요하며 
	// 에셋 이름도 추가되었으므로 해당 node 이름도 추가
	public String	GetModelFileName(uint modelId, Boolean Extension = true)
	{
		SModelFileList Model;

		if( m_ModelFileList.TryGetValue( modelId, out Model ) == true )
		{
			// Unlike the gendered overload below, this one strips folders with Path.GetFileName
			// and returns null for an empty path.
			if (String.IsNullOrEmpty(Model.FilePath01)) return null;
		
			if (Extension) return String.Format("{0}.unity3d", Path.GetFileName( Model.FilePath01 ) ); 
			return Path.GetFileName( Model.FilePath01 );

		}

		return  null;
	}

	// SetSkinNode 관련 부분에서 현재 모델을 바꾸려면 해당 node의 이름을 알아두는 사항이 필요하며 
	// 에셋 이름도 추가되었으므로 해당 node 이름도 추가
	public String GetModelFileName(uint Id, ECHARACTER_GENDER Gender, Boolean Extension = true)
	{
		SModelFileList Model;

		if (m_ModelFileList.TryGetValue(Id, out Model) == true)
		{
			if (Gender == ECHARACTER_GENDER.ECHARACTER_GENDER_NORMAL)
			{
				// Here the full stored path is kept and .unity3d is appended to it, e.g.
				// "char/hero" becomes "char/hero.unity3d"; an empty or null path gives ".unity3d".
				if (Extension) return String.Format("{0}.unity3d", Model.FilePath01); 
				return Model.FilePath01;
			}
			else
			{
				if (Extension) return String.Format("{0}.unity3d", Model.FilePath02); 
				return Model.FilePath02;
			}
		}

		return null; 
	}
}
