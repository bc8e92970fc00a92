/*
 * Lookups into the point definition, point usage and per-type maximum point tables; enum keys are
 * cast to UInt16 before indexing.
 */
using System;
using System.Collections.Generic;

public partial class CDataManager
{
	public SPointDEF? GetPointDef( EPOINT_TYPE Type )
	{
		if (m_PointDef.ContainsKey( (UInt16)Type ) == false)
			return null;

		return m_PointDef[(UInt16)Type];
	}

	public SPointUse? GetPointUse( EPOINTUSE_TYPE Type)
	{
		if (m_PointUse.ContainsKey( (UInt16)Type ) == false)
			return null;

		return m_PointUse[(UInt16)Type];
	}

	public SMaxPoint? GetMaxPointTable( UInt16 Type, UInt16 Lev )
	{
		if ( m_MaxPointList.ContainsKey( Type ) == false )
			return null;

		List <SMaxPoint> Info = m_MaxPointList[Type];
		// Lev indexes the list directly and is clamped to the last row when past the end; e.g.
		// with 5 rows, Lev 7 returns row 4. Only a missing type or an empty list gives null.
		if (Lev < Info.Count)
			return Info[Lev];
		else if(Info.Count != 0 && Lev >= Info.Count)
		{
			return Info[Info.Count-1];
		}

		return null;
	}
	public List<SMaxPoint> GetMaxPointTable( UInt16 Type )
	{
		if (m_MaxPointList.ContainsKey( Type ) == false)
			return null;

		return m_MaxPointList[Type];
	}
}
