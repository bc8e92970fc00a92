/*
 * Lookups into the transform tables: definitions keyed by id and then by level, extended
 * definitions matched by race and class, and skill lists per id.
 */
using System;
using System.Collections.Generic;

public partial class CDataManager
{
	public STransformDEF? GetTransformDef( UInt16 Id, Byte Lev )
	{
		if (m_TransformDefList.ContainsKey( Id ) == false)
			return null;

		if (m_TransformDefList[Id].ContainsKey( Lev )==false)
			return null;

		return m_TransformDefList[Id][Lev];
	}

	public Dictionary< UInt16, Dictionary< Byte, STransformDEF > > GetTransformDef()
	{
		return m_TransformDefList;
	}

	public STransformExDEF? GetTransformExDef( UInt16 Id, UInt16 Race, UInt16 Class )
	{
		if (m_TransformExDefList.ContainsKey( Id ) == false)
			return null;

		// Returns the first row in this id's list that matches both Race and Class, or null when
		// none does.
		foreach (var item in m_TransformExDefList[Id])
		{
			if (item.Race == Race)
			{
				if (item.Class == Class)
					return item;
			}
		}

		return null;
	} 

	public List<STransformSkillDEF> GetTransformSkillDef( UInt16 Id )
	{
		if ( m_TransformSkillList.ContainsKey( Id ) == false )
			return null;

		return m_TransformSkillList[Id];
	} 
}
