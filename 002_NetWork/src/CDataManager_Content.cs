using System;
using System.Collections.Generic;

// Getters the content area (quests, contents limits) needs.
public partial class CDataManager
{
	/// <summary>Every quest definition by id (the live table).</summary>
	public Dictionary<UInt16, SQuestDEF> GetQuestDef()
	{
		return m_QuestDef;
	}
}
