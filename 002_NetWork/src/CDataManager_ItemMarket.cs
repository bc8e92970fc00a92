/*
 * Looks up one item market entry by id, or returns the whole market dictionary itself for
 * enumeration.
 */
using System;
using System.Collections.Generic;

public partial class CDataManager
{
	
	public SItemMarket? GetItemMarket( UInt16 Id )
	{
		if ( m_ItemMarket.ContainsKey( Id ) == false )
			return null;

		return m_ItemMarket[Id];
	}

	public Dictionary<UInt16, SItemMarket> GetItemMarket()
	{
		return m_ItemMarket;
	}
}
