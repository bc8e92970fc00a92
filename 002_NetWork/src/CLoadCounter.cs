using System;

/// <summary>
/// Counts finished loads of one batch: whoever finishes a load raises CurLoadCnt (which reports
/// Progress) and calls Complete once CurLoadCnt reaches LoadCntMax.
/// </summary>
public class CLoadCounter
{
    int m_CurLoadCnt = 0;

    /// <summary>Loads finished so far; each raise reports Progress.</summary>
    public int CurLoadCnt
    {
        get { return m_CurLoadCnt; }
        set
        {
            bool Raised = value > m_CurLoadCnt;
            m_CurLoadCnt = value;
            if (Raised && Progress != null)
                Progress();
        }
    }

    public int      LoadCntMax  = 0;
    public Action   Progress    = null;
    public Action   Complete    = null;
}
