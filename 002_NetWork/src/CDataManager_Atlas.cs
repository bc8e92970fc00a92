/*
 * Looks up one atlas file entry by id and returns null when it is absent.
 */
using System;

public partial class CDataManager
{
	public SAtlasFileList? GetAtlasFileList(UInt32 Id)
	{
		if ( m_AtlasFileList.ContainsKey( Id ) == false)
			return null;

		return m_AtlasFileList[Id];
	}
}
