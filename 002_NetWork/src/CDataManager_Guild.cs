/*
 * Guild and wing lookups over CDataManager tables: level rows, position permissions, creation
 * settings, event types, contribution and its rewards, guild skills, guild bosses and wing grades.
 * Most single-item getters return null, or 0 for levels, when the key is absent. The dictionary
 * getters hand out the live tables. Contribution rewards are stored per guild level as lists and
 * are filtered by ContribType.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// 길드의 데이터를 관리하는 부분이다.
/// 1) 길드레벨
/// 2) 길드 권한에 대한 직위 정보
/// 3) 길드 생성에 필요한 데이터
/// 4) 길드 활동내역 데이터
/// 5) 기여도 
///     - 특정시간마다 증가되거나 특수한 컨디션에서만 획득 하는 기여도
///     - 즉시 획득하는 기여도
/// 6) 길드스킬
/// 7) 길드 보스
/// </summary>
public partial class CDataManager
{
	public SGuildLev? GetGuildLev(UInt16 Lev)
	{
		if (m_GuildLevList.ContainsKey( Lev ) == false)
			return null;

		return m_GuildLevList[Lev];
	}

	/// <summary>
	/// Returns the Lev of the first level row whose SkillNum equals iSlotNum, or 0 when none does;
	/// with several matches, enumeration order decides which level is returned.
	/// </summary>
	public UInt16 GetGuildSkillSlotOpen(UInt16 iSlotNum)
	{
		if( m_GuildLevList != null )
		{
			foreach( var Lev in m_GuildLevList)
			{
				if ( Lev.Value.SkillNum == iSlotNum )
				{
					return Lev.Value.Lev;
				}
			}
		}
		return 0;		
	}

	public SGuildPermit? GetGuildPermit(UInt16 position )
	{
		if (m_GuildPermitList.ContainsKey( position ) == false)
			return null;

		return m_GuildPermitList[position];
	}

	public SCreateGuildDEF? GetCreateGuild(UInt16 CreateType)
	{
		if (m_GuildCreateList.ContainsKey( CreateType ) == false)
			return null;

		return m_GuildCreateList[CreateType];
	}

	public SGuildEvent? GetGuildEvent(UInt16 EventType)
	{
		if (m_GuildEventList.ContainsKey( EventType ) == false)
			return null;

		return m_GuildEventList[EventType];
	}

	public Dictionary<UInt16, SGuildContrib> GetGuildContrib()
	{
		return m_GuildContribList;
	}

	/// <summary>
	/// Appends matches to the caller's OutList without clearing it, so OutList must be non-null and
	/// may already hold earlier results; an unknown level adds nothing.
	/// </summary>
	public void GetGuildContribRewardList( UInt16 Lev, UInt16 ContribType, ref List<SGuildContribReward> OutList  )
	{
		if (m_GuildContribRewardList.ContainsKey(Lev) == true)
		{
			for (int i = 0; i < m_GuildContribRewardList[Lev].Count; i++)
			{
				if (m_GuildContribRewardList[Lev][i].ContribType == ContribType)
				{
					OutList.Add( m_GuildContribRewardList[Lev][i] );
				}
			}
		}

	}

	public Dictionary<UInt16, SGuildSkill> GetGuildSkill()
	{
		return m_GuildSkill;
	}

	public SGuildSkill? GetGuildSkill(UInt16 iSkillId)
	{
		if (m_GuildSkill == null)
			return null;

		if (m_GuildSkill.ContainsKey(iSkillId) == false)
			return null;

		return m_GuildSkill[iSkillId];
	}

	public UInt16 GetGuildSkillLev(UInt16 iSkillId)
	{
		if (m_GuildSkill == null)
			return 0;

		if (m_GuildSkill.ContainsKey(iSkillId) == false)
			return 0;

		return m_GuildSkill[iSkillId].Lev;
	}

	public Dictionary<UInt16, SGuildBoss> GetGuildBoss()
	{
		return m_GuildBossList;
	}

	public SGuildBoss? GetGuildBoss(UInt16 Id)
	{
		if ( m_GuildBossList.ContainsKey(Id) == false)
			return null;

		return m_GuildBossList[Id] ;
	}

	/// <summary>
	/// 길드컨트리 타입인지 확인...
	/// </summary>
	public Boolean IsGuildContribType(UInt16 Lev, UInt16 ContribType)
	{
		// Runs the same scan as GetGuildContribRewardList but returns true at the first reward row
		// of that type at this level, without collecting anything.
		if (m_GuildContribRewardList.ContainsKey(Lev) == true)
		{
			for (int i = 0; i < m_GuildContribRewardList[Lev].Count; i++)
			{
				if (m_GuildContribRewardList[Lev][i].ContribType == ContribType)
				{
					return true;
				}
			}
		}
		return false;
	}


	public SWingDEF?	GetWing( UInt16 Grade )
	{
		if( m_WingList.ContainsKey( Grade ) == false )
			return null;
	
		return m_WingList[ Grade ];
	}

	/// <summary>
	/// Returns the number of wing entries, which equals the highest grade only when grades are
	/// keyed 1..N without gaps.
	/// </summary>
	public Int32 GetWingGradeMax()
	{
		return m_WingList.Count;
	}
}
