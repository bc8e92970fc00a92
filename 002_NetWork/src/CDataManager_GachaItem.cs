/*
 * Collects every gacha entry with the given GroupId by a full scan of m_ItemGachaList, and returns
 * null rather than an empty list when none match.
 */
using System;
using System.Collections.Generic;

public partial class CDataManager
{
	// 해당 GroupId를 가진 리스트를 리턴
	public List<SItemGacha> GetItemGachaByGroupId(UInt16 GroupId)
	{
		List<SItemGacha> Ret = null;

		foreach (var it in m_ItemGachaList)
		{
			if (it.Value.GroupId == GroupId)
			{
				if (Ret == null)
					Ret = new List<SItemGacha>();

				Ret.Add(it.Value);
			}
		}

		return Ret;
	}
}
