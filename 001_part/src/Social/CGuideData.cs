using UnityEngine;

/// <summary>
/// The tutorial progress of one character, kept on the device under its own key ("GD_" +
/// character index): the last completed guide, and the guide and step running when the game
/// stopped, so CGuideWindow can resume it.
/// </summary>
public class CGuideData
{
    readonly string m_Key;

    /// <summary>Id of the last completed guide; 0 when none is completed.</summary>
    public int GuideDefComplteID { get; private set; }
    /// <summary>Saved step of the running guide; NONE when no guide is running.</summary>
    public EGUIDE_STEP GuideStep { get; private set; }
    /// <summary>Id of the running guide; 0 when none is running.</summary>
    public int GuideID { get; private set; }

    public CGuideData(string Key)
    {
        m_Key = Key;
        GuideStep = EGUIDE_STEP.NONE;
    }

    /// <summary>True once the last guide of the table is completed.</summary>
    public bool GuideComplete
    {
        get
        {
            int max = IGlobal.DataMgr.GetGuideMax();
            return max > 0 && GuideDefComplteID >= max;
        }
    }

    /// <summary>Reads the saved progress ("completed,step,guide"); missing or broken data is no progress.</summary>
    public void LoadData()
    {
        GuideDefComplteID = 0;
        GuideStep = EGUIDE_STEP.NONE;
        GuideID = 0;

        string saved = PlayerPrefs.GetString(m_Key, string.Empty);
        if (string.IsNullOrEmpty(saved))
            return;

        string[] parts = saved.Split(',');
        int complete, step, id;
        if (parts.Length != 3 ||
            !int.TryParse(parts[0], out complete) ||
            !int.TryParse(parts[1], out step) ||
            !int.TryParse(parts[2], out id))
            return;

        GuideDefComplteID = complete;
        GuideStep = (EGUIDE_STEP)step;
        GuideID = id;
    }

    void Save()
    {
        PlayerPrefs.SetString(m_Key, string.Format("{0},{1},{2}", GuideDefComplteID, (int)GuideStep, GuideID));
        PlayerPrefs.Save();
    }

    /// <summary>Guide Id is done: it becomes the completed guide and no guide is running.</summary>
    public void SaveCompleteGuide(ushort Id)
    {
        GuideDefComplteID = Id;
        GuideStep = EGUIDE_STEP.NONE;
        GuideID = 0;
        Save();
    }

    /// <summary>Guide Id is running at Step (its first step), so it resumes there after a restart.</summary>
    public void SaveGuideStep(EGUIDE_STEP Step, ushort Id)
    {
        GuideStep = Step;
        GuideID = Id;
        Save();
    }

    /// <summary>Starts the tutorial over.</summary>
    public void Reset()
    {
        GuideDefComplteID = 0;
        GuideStep = EGUIDE_STEP.NONE;
        GuideID = 0;
        Save();
    }

    /// <summary>
    /// True when the tutorial is over: every guide is completed, or the hero has reached the level
    /// that ends it (then the last guide is saved as completed).
    /// </summary>
    public bool CheckEndActiveGuide()
    {
        if (GuideComplete)
            return true;

        if (Global.HERO != null && IGlobal.DataMgr.GetGuideMax() > 0 &&
            Global.HERO.ObjectInfo.m_Lev >= IGlobal.DataMgr.GuideLimitLevelMAX)
        {
            SaveCompleteGuide((ushort)IGlobal.DataMgr.GetGuideMax());
            return true;
        }

        return false;
    }
}
