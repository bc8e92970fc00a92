using UnityEngine;

/// <summary>
/// Frame-rate counter on the game manager's object. It counts while enabled and shows the rate of
/// the last half second in m_Label (when set) and in Fps.
/// </summary>
public class CFPS : MonoBehaviour
{
    public UILabel m_Label;
    public float m_Interval = 0.5f;

    int m_Frames = 0;
    float m_Elapsed = 0f;

    public float Fps { get; private set; }

    void Update()
    {
        ++m_Frames;
        m_Elapsed += Time.unscaledDeltaTime;
        if (m_Elapsed < m_Interval)
            return;

        Fps = m_Frames / m_Elapsed;
        m_Frames = 0;
        m_Elapsed = 0f;
        if (m_Label != null)
            m_Label.text = string.Format("FPS {0:0.0}", Fps);
    }

    public void ShowFps()
    {
        m_Frames = 0;
        m_Elapsed = 0f;
        enabled = true;
        if (m_Label != null)
            m_Label.gameObject.SetActive(true);
    }

    public void HideFps()
    {
        enabled = false;
        if (m_Label != null)
            m_Label.gameObject.SetActive(false);
    }
}
