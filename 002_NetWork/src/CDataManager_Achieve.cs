/*
 * Read-only lookups over the achievement tables: definitions filtered by type, category, group or
 * attribute, progress steps keyed by id and chained through NextProcessId, and reward lists keyed
 * by id. Each filter scans the whole definition dictionary and returns null rather than an empty
 * list when nothing matches, so callers must null-check. GetAchieveProcessList walks a chain
 * forward from a step. GetBeforeAchieveProcessId finds the step that links to a given id by
 * scanning every step.
 */
using System;
using System.Collections.Generic;

public partial class CDataManager
{
	public SAchieveDEF? GetAchieveDef(UInt16 Id)
	{
		if (m_AchieveDef.ContainsKey(Id) == false)
			return null;

		return m_AchieveDef[Id];
	}

	public List<SAchieveDEF> GetAchieveData(UInt16 Type, UInt32 iAttrib = 0)
	{
		List<SAchieveDEF> Info = null;

		foreach( var item in m_AchieveDef)
		{
			if (item.Value.Type == Type)
			{
				if (item.Value.Attrib == iAttrib)
				{
					if( Info == null )
						Info = new List<SAchieveDEF>();

					Info.Add( item.Value);
				}
			}
		}

		return Info;
	}

	public List<SAchieveDEF> GetAchieveDataByCarecory(UInt32 Category, UInt16 Group)
	{
		List<SAchieveDEF> Info = null;

		foreach (var item in m_AchieveDef)
		{
			if (item.Value.Category == Category)
			{
				if (Group == item.Value.Group)
				{
					// Definitions with bit 0 of Attrib set are left out of the result; e.g. Attrib
					// 3 is skipped, while Attrib 2 or 0 is kept.
					if ( (item.Value.Attrib != 0) && ((item.Value.Attrib & 1 ) != 0) )
						continue;

					if (Info == null)
						Info = new List<SAchieveDEF>();

					Info.Add(item.Value);
				}
			}
		}

		return Info;
	}

	public List<SAchieveDEF> GetAchieveDataByAttrib(UInt32 iAttrib)
	{
		List<SAchieveDEF> Info = null;

		foreach (var item in m_AchieveDef)
		{
			if (item.Value.Attrib == iAttrib)
			{
				if (Info == null)
					Info = new List<SAchieveDEF>();

				Info.Add(item.Value);
			}
		}

		return Info;
	}

	public List<SAchieveDEF> GetAchieveDataByGroup(UInt16 Group, UInt32 iAttrib = 0)
	{
		List<SAchieveDEF> Info = null;

		foreach (var item in m_AchieveDef)
		{
			if (Group == item.Value.Group)
			{
				if (Group == item.Value.Group)
				{
					if (item.Value.Attrib == iAttrib)
					{
						if (Info == null)
							Info = new List<SAchieveDEF>();

						Info.Add(item.Value);
					}
				}
			}			
		}

		return Info;
	}
	
	// 업적 진행
	public SAchieveProcess? GetAchieveProcess( UInt16 Id )
	{
		if ( m_AchieveProcess.ContainsKey( Id ) == false)
			return null;

		return m_AchieveProcess[Id];
	}

	public List<SAchieveProcess> GetAchieveProcessList(UInt16 Id)
	{
		List<SAchieveProcess> Ret = null;
		if (m_AchieveProcess.ContainsKey(Id) == false)
			return null;

		Ret = new List<SAchieveProcess>();

		SAchieveProcess? Node = m_AchieveProcess[Id];

		// Follows NextProcessId links from Id and appends each step. It stops at a zero link or at
		// a link to an id missing from m_AchieveProcess; e.g. steps 5→7→0 yield [5, 7].
		while(true)
		{
			if (Node == null)
				break;

			Ret.Add((SAchieveProcess)Node);
			if (((SAchieveProcess)Node).NextProcessId == 0)
				break;

			Node = GetAchieveProcess(Node.Value.NextProcessId);
		}

		return Ret;
	}

	// 업적 보상
	public List<SAchieveReward> GetAchieveRewardList(UInt16 Id)
	{
		if ( m_AchieveRewardList.ContainsKey( Id ) == false)
			return null;

		return m_AchieveRewardList[Id];
	}

	// 이전 업적
	public UInt16 GetBeforeAchieveProcessId(UInt16 Id)
	{
		// Returns the ProcessId of the first step whose NextProcessId equals Id, or 0 if no step
		// links to it. If several steps link to it, dictionary enumeration order decides which one
		// is returned.
		foreach(var item in m_AchieveProcess)
		{
			if( Id == item.Value.NextProcessId)
			{
				return item.Value.ProcessId;
			}
		}
		return 0;
	}

}
