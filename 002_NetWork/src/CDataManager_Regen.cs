/*
 * Exposes the regen tables: the regen definition dictionary, a single definition by id, and the
 * regen data multi-dictionary, all returned as live references.
 */
using System;
using System.Collections.Generic;


public partial class CDataManager
{
	public Dictionary<UInt16, SRegenDEF> GetRegenDef()
	{
		return m_RegenList;
	}

	public SRegenDEF? GetRegenDef( UInt16 regenID )
	{
		if (m_RegenList.ContainsKey( regenID ) == false)
			return null;

		return m_RegenList[regenID];
	}

	public MultiDictionary<UInt16, SRegenDataDEF> GetRegenDataDef()
	{
		return m_RegenDataList;
	}

}
