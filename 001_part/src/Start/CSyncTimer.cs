using System.Diagnostics;

/// <summary>
/// The server clock in milliseconds. REQ_SYNCTIME sets it; between two syncs it runs on with the
/// local clock. DeltaTime is the time since the previous DeltaTime read (one frame when read once
/// per frame, as CGameManager.Update does).
/// </summary>
public class CSyncTimer
{
    public static readonly CSyncTimer g_Instance = new CSyncTimer();

    readonly Stopwatch m_Clock = Stopwatch.StartNew();
    uint m_ServerTime = 0;
    long m_SetAt = 0;
    long m_LastDelta = 0;

    public void Set(uint ServerTime)
    {
        m_ServerTime = ServerTime;
        m_SetAt = m_Clock.ElapsedMilliseconds;
    }

    public uint SystemTime
    {
        get { return unchecked(m_ServerTime + (uint)(m_Clock.ElapsedMilliseconds - m_SetAt)); }
    }

    public uint DeltaTime
    {
        get
        {
            long Now = m_Clock.ElapsedMilliseconds;
            uint Delta = (uint)(Now - m_LastDelta);
            m_LastDelta = Now;
            return Delta;
        }
    }
}
