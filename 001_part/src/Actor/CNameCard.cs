using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The plate over a unit's head: the name, an icon (job, party or team mark), the HP ratio and
/// up to two small sliders (a summon's HP and its life time, which counts down by itself).
/// </summary>
public class CNameCard : MonoBehaviour
{
    public const int SLIDER_MAX = 2;

    string m_Name = string.Empty;
    bool m_bEnable;
    float m_Height;
    float m_Hp = 1f;

    uint m_IconId;
    bool m_bIconShow;

    int m_SliderCount;
    readonly float[] m_SliderValue = new float[SLIDER_MAX];
    // A time slider: seconds left and its full length; Update lowers the value with time.
    readonly float[] m_TimeLeft = new float[SLIDER_MAX];
    readonly float[] m_TimeTotal = new float[SLIDER_MAX];

    public string Name { get { return m_Name; } }
    public bool IsEnable { get { return m_bEnable; } }
    public float Height { get { return m_Height; } set { m_Height = value; } }
    public float Hp { get { return m_Hp; } }
    public uint IconId { get { return m_bIconShow ? m_IconId : 0; } }

    public void SetEnable(bool Enable)
    {
        m_bEnable = Enable;
        gameObject.SetActive(Enable);
    }

    public void SetName(string Name)
    {
        m_Name = Name ?? string.Empty;
    }

    public void SetHp(float Ratio)
    {
        m_Hp = Mathf.Clamp01(Ratio);
    }

    /// <summary>Shows (or hides) the icon of that atlas id at the given size.</summary>
    public void SetIcon(uint IconId, bool Show, Vector2 Size)
    {
        m_IconId = IconId;
        m_bIconShow = Show;
    }

    /// <summary>Shows Count sliders (0 hides them), all full.</summary>
    public void SetSlider(int Count)
    {
        m_SliderCount = Mathf.Clamp(Count, 0, SLIDER_MAX);
        for (int i = 0; i < SLIDER_MAX; i++)
        {
            m_SliderValue[i] = 1f;
            m_TimeLeft[i] = 0f;
            m_TimeTotal[i] = 0f;
        }
    }

    public void SetSliderValue(int Index, float Value)
    {
        if (Index < 0 || Index >= SLIDER_MAX)
            return;
        m_SliderValue[Index] = Mathf.Clamp01(Value);
    }

    /// <summary>Slider Index counts LeftSec down to 0 over a full length of TotalSec.</summary>
    public void SetTimeEvent(int Index, float LeftSec, float TotalSec)
    {
        if (Index < 0 || Index >= SLIDER_MAX)
            return;
        m_TimeLeft[Index] = Mathf.Max(LeftSec, 0f);
        m_TimeTotal[Index] = TotalSec;
        m_SliderValue[Index] = TotalSec > 0f ? Mathf.Clamp01(m_TimeLeft[Index] / TotalSec) : 0f;
    }

    public void HideSlider()
    {
        SetSlider(0);
    }

    void Update()
    {
        for (int i = 0; i < m_SliderCount; i++)
        {
            if (m_TimeTotal[i] <= 0f || m_TimeLeft[i] <= 0f)
                continue;
            m_TimeLeft[i] = Mathf.Max(0f, m_TimeLeft[i] - Time.deltaTime);
            m_SliderValue[i] = Mathf.Clamp01(m_TimeLeft[i] / m_TimeTotal[i]);
        }
    }
}
