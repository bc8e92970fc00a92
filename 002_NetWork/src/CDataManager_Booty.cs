/*
 * Queries over the booty definition table and its per-id experience and price tables. The list and
 * dictionary builders return their results through out parameters and leave them null when nothing
 * matches. Experience rows are stored per id in a list indexed by level, and the maximum level is
 * read from the last row.
 */
using System;
using System.Collections.Generic;

public partial class CDataManager
{
	public SBootyDEF? GetBootyDef(UInt16 Id)
	{
		if (m_BootyDef.ContainsKey(Id) == false)
			return null;

		return m_BootyDef[Id];
	}

	public void GetBootyList(EBOOTY_TYPE Type, out List<SBootyDEF> List)
	{
		List = null;
		foreach (var item in m_BootyDef)
		{
			if( item.Value.Type == (UInt16)Type)
			{
				if (List == null)
					List = new List<SBootyDEF>();

				List.Add(item.Value);
			}
		}
	}

	public void GetBootyList(EBOOTY_TYPE Type, EBOOTY_SUBTYPE SubType, out List<SBootyDEF> List)
	{
		List = null;
		foreach (var item in m_BootyDef)
		{
			if (item.Value.Type == (UInt16)Type)
			{
				if (item.Value.SubType == (UInt16)SubType)
				{
					if (List == null)
						List = new List<SBootyDEF>();

					List.Add(item.Value);
				}
			}
		}
	}


	public void GetBootyDic(EBOOTY_TYPE Type, out Dictionary<UInt16, SBootyDEF> Dic)
	{
		Dic = null;
		foreach (var item in m_BootyDef)
		{
			if (item.Value.Type == (UInt16)Type)
			{
				if (Dic == null)
					Dic = new Dictionary<UInt16, SBootyDEF>();

				// Add cannot hit a duplicate here, because the keys come straight from m_BootyDef
				// and are already unique.
				Dic.Add( item.Key, item.Value);
			}
		}
	}

	public void GetBootyAstraDic(out Dictionary<UInt16, List<SBootyDEF>> Dic)
	{
		Dic = null;
		foreach ( var item in m_BootyDef)
		{
			// Type 20 entries are grouped by GroupId; each group's list keeps the dictionary's
			// enumeration order.
			if ( item.Value.Type == 20 )
			{
				if (Dic == null)
					Dic = new Dictionary<UInt16, List<SBootyDEF>>();

				if( Dic.ContainsKey( item.Value.GroupId ) == false )
				{
					Dic.Add( item.Value.GroupId , new List<SBootyDEF>() );
				}
				Dic[ item.Value.GroupId ].Add( item.Value );

			}
		}

	}

	// 아이템 최초 아이디
	public UInt16 GetBootyFirstByGroup(UInt16 iType, UInt16 GroupId )
	{
		// Returns the Id of the first entry, in enumeration order, that matches both type and
		// group, or 0 when none does; so 0 also means not found.
		foreach(var item in m_BootyDef)
		{
			if (item.Value.Type == iType)
			{
				if (item.Value.GroupId == GroupId)
				{
					return item.Value.Id;
				}
			}	
		}
		return 0;
	}


	public Dictionary<UInt16, SBootyDEF> GetBootyDef()
	{
		return m_BootyDef;
	}

	public SBootyExp? GetBootyExpTable(UInt16 Id, Byte Lev)
	{
		if (m_BootyExpTable.ContainsKey(Id) == false)
			return null;

		List<SBootyExp> Info = m_BootyExpTable[Id];
		// Lev indexes the list directly; e.g. with 10 rows, Lev 9 returns the last row and Lev 10
		// returns null.
		if (Lev < Info.Count)
			return Info[Lev];

		return null;
	}

	public List<SBootyExp> GetBootyExpTable(UInt16 Id)
	{
		if (m_BootyExpTable.ContainsKey(Id) == false)
			return null;

		return m_BootyExpTable[Id];
	}

	public List<SBootyExpPrice> GetBootyExpPrice(UInt16 Id)
	{
		if (m_BootyExpPrice.ContainsKey(Id) == false)
			return null;

		return m_BootyExpPrice[Id];
	}

	public Byte GetBootyExpMaxLev(UInt16 Id)
	{
		if (m_BootyExpTable.ContainsKey(Id) == false)
			return 0;

		if( m_BootyExpTable[Id].Count == 0 )
			return 0;


		// The Lev field of the last row is taken as the maximum, which relies on rows being in
		// ascending level order; a missing or empty table gives 0.
		return m_BootyExpTable[Id][ m_BootyExpTable[Id].Count - 1 ].Lev ;

	}

}
