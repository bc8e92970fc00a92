/*
 * Quest lookups over m_QuestDef and the quest progress and reward tables. The list queries scan
 * every definition, filter by ordering NPC, by type or by both, and return null rather than an
 * empty list when nothing matches. GetQuestDefAuto collects quests that have bit 0 of Attrib set
 * or have no previous quest. The class overload of GetQuestRewardList filters rewards by class and
 * returns an empty list instead of null.
 */
using System;
using System.Collections.Generic;

public partial class CDataManager
{
	public SQuestDEF? GetQuestDef( UInt16 Id )
	{
		if ( m_QuestDef.ContainsKey( Id ) == false)
			return null;

		return m_QuestDef[Id];
	}

	public List<SQuestDEF> GetQuestDefNPC( UInt16 NpcId )
	{
		List<SQuestDEF> Info = null;
		foreach(var item in m_QuestDef)
		{
			// 받는 퀘스트
			if( item.Value.OrderNpcId == NpcId)
			{
				if (Info == null)
					Info = new List<SQuestDEF>();

				Info.Add(item.Value);
				continue;
			}
		}

		return Info;
	}

	public List<SQuestDEF> GetQuestDefType( EQUEST_TYPE Type )
	{
		List<SQuestDEF> Info = null;
		foreach(var item in m_QuestDef)
		{
			// 타입이 맞는가
			if( item.Value.Type == (UInt16) Type)
			{
				if (Info == null)
					Info = new List<SQuestDEF>();

				Info.Add(item.Value);
				continue;
			}
		}

		return Info;
		
	}

	// NPC클래스가 타입이 맞는가??
	public List<SQuestDEF> GetQuestDefNPCType( UInt16 NpcId, EQUEST_TYPE Type )
	{
		List<SQuestDEF> Info = null;
		foreach(var item in m_QuestDef)
		{
			// 받는 퀘스트
			if( item.Value.OrderNpcId == NpcId)
			{
				// 타입이 맞는가
				if( item.Value.Type == (UInt16) Type)
				{
					if (Info == null)
						Info = new List<SQuestDEF>();

					Info.Add(item.Value);
					continue;
				}

			}
		}

		return Info;
	}

	// 퀘스트 자동 - 별도 사용
	public List<SQuestDEF> GetQuestDefAuto( )
	{
		List<SQuestDEF> Info = null;
		foreach(var item in m_QuestDef)
		{
			// A quest meeting both conditions is added only once, because continue skips the
			// second test.
			if( ( item.Value.Attrib & 1 ) != 0 ) // 자동 진행
			{
				if (Info == null)
					Info = new List<SQuestDEF>();

				Info.Add(item.Value);
				continue;
			}

			if( item.Value.PrevQuestId == 0) // 선행 퀘 없는거는 다 뜸
			{
				if (Info == null)
					Info = new List<SQuestDEF>();

				Info.Add(item.Value);
				continue;
			}
		}

		return Info;
	}

	#region [Quest Process]
	// 퀘스트 진행
	public SQuestProcess? GetQuestProcess( UInt16 Id )
	{
		if ( m_QuestProcess.ContainsKey( Id ) == false)
			return null;

		return m_QuestProcess[Id];
	}
	#endregion

	#region [Quest Reward]
	public List<SQuestReward> GetQuestRewardList(UInt16 Id)
	{
		if (m_QuestRewardList.ContainsKey(Id) == false)
			return null;

		return m_QuestRewardList[Id];
	}

	public List<SQuestReward> GetQuestRewardList(UInt16 Id, UInt16 Class)
	{
		// Unlike the single-argument overload, this one always returns a list, which is empty when
		// Id is unknown or nothing matches.
		List<SQuestReward> Ret = new List<SQuestReward>();
		Ret.Clear();

		if( m_QuestRewardList.ContainsKey(Id) == true )
		{
			for( int i = 0; i< m_QuestRewardList[Id].Count; i++)
			{
				// A reward with Class 0 applies to every class, while a nonzero Class must equal
				// the requested one; e.g. rows with Class 0, 1 and 2 and a request for 2 return
				// the rows with 0 and 2.
				if (m_QuestRewardList[Id][i].Class != 0)
				{
					if (Class != m_QuestRewardList[Id][i].Class)
						continue;
				}
				Ret.Add(m_QuestRewardList[Id][i]);
			}
		}

		return Ret;
	}
	#endregion
}
