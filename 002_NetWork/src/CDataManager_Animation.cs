/*
 * Lookups into the animation table keyed by a UInt32 id: one definition, just its AniName, or the
 * live dictionary itself rather than a copy.
 */
using System;
using System.Collections.Generic;

public partial class CDataManager
{
	public SAnimationDEF? GetAnimationDef( UInt32 Id )
	{
		if ( m_AnimationList.ContainsKey( Id ) == false)
			return null;

		return m_AnimationList[Id];
	}
    public String GetAnimationName(UInt32 Id)
    {
        if (m_AnimationList.ContainsKey(Id) == false)
            return null;

        return m_AnimationList[Id].AniName;
    }

	public Dictionary<UInt32, SAnimationDEF> GetAnimationDef()
	{
		return m_AnimationList;
	}
}
