using System;

/// <summary>
/// Counts finished loads of one batch: whoever finishes a load raises CurLoadCnt, reports
/// Progress, and calls Complete once CurLoadCnt reaches LoadCntMax.
/// </summary>
public class CLoadCounter
{
    public int      CurLoadCnt  = 0;
    public int      LoadCntMax  = 0;
    public Action   Progress    = null;
    public Action   Complete    = null;
}
