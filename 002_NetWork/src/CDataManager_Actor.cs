using System.Collections.Generic;

/// <summary>Getters of the actor area (skills).</summary>
public partial class CDataManager
{
    /// <summary>The skill-learn rows of a class (0: of every class), by skill id.</summary>
    public List<SSkillLearn> GetSkillLearnOfClass(ushort Class)
    {
        List<SSkillLearn> List = new List<SSkillLearn>();
        foreach (SSkillLearn Learn in m_SkillLearn.Values)
            if (Class == 0 || Learn.Class == Class)
                List.Add(Learn);
        List.Sort((a, b) => a.SkillId.CompareTo(b.SkillId));
        return List;
    }
}
