using UnityEngine;

/// <summary>
/// Lowers the graphic quality while the frame rate stays under the target, and raises it again
/// when there is room (the "auto quality" option). SetStart begins measuring, SetPause stops it.
/// </summary>
public class CAutoQuality : MonoBehaviour
{
    public float m_CheckTime = 5f;          // seconds averaged per decision
    public float m_LowRate = 0.8f;          // below 80 % of the target frame rate: one level down
    public float m_HighRate = 0.98f;        // above 98 %: one level up

    bool m_bRun = false;
    float m_Elapsed = 0f;
    int m_Frames = 0;

    public void SetStart()
    {
        m_bRun = true;
        m_Elapsed = 0f;
        m_Frames = 0;
    }

    public void SetPause()
    {
        m_bRun = false;
    }

    void Update()
    {
        if (m_bRun == false)
            return;
        m_Elapsed += Time.unscaledDeltaTime;
        m_Frames++;
        if (m_Elapsed < m_CheckTime)
            return;

        float fps = m_Frames / m_Elapsed;
        m_Elapsed = 0f;
        m_Frames = 0;
        int target = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
        int level = QualitySettings.GetQualityLevel();
        int max = QualitySettings.names.Length - 1;
        if (fps < target * m_LowRate && level > 0)
            SetLevel(level - 1);
        else if (fps > target * m_HighRate && level < max)
            SetLevel(level + 1);
    }

    void SetLevel(int Level)
    {
        QualitySettings.SetQualityLevel(Level, true);
        if (Global.GameMgr != null)
        {
            int max = Mathf.Max(1, QualitySettings.names.Length - 1);
            Global.GameMgr.m_Option.GraphicQualityNumber = Level;
            Global.GameMgr.m_Option.GraphicQualityPercent = (float)Level / max;
        }
    }
}
