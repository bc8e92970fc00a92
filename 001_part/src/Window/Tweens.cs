using UnityEngine;

/// <summary>
/// Tweens the value of the UISlider on its object from 'from' to 'to' (a progress or gauge bar);
/// without a slider the value is kept in the tween for its owner to read.
/// </summary>
public class TweenSlider : UITweener
{
    public float from = 0f;
    public float to = 1f;

    UISlider m_Slider;
    bool m_bCached;
    float m_Value;

    UISlider Slider
    {
        get
        {
            if (m_bCached == false)
            {
                m_bCached = true;
                m_Slider = GetComponent<UISlider>();
            }
            return m_Slider;
        }
    }

    public float value
    {
        get { return Slider != null ? Slider.value : m_Value; }
        set
        {
            m_Value = value;
            if (Slider != null)
                Slider.value = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }

    /// <summary>Starts a tween of go's slider from its current value to Value over Duration seconds.</summary>
    public static TweenSlider Begin(GameObject go, float Duration, float Value)
    {
        TweenSlider comp = UITweener.Begin<TweenSlider>(go, Duration);
        comp.from = comp.value;
        comp.to = Value;
        if (Duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}

/// <summary>Counts the number on its UILabel from 'from' up (or down) to 'to' (a score that rolls).</summary>
public class TweenCount : UITweener
{
    public double from = 0;
    public double to = 0;

    UILabel m_Label = null;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (m_Label == null)
            m_Label = GetComponent<UILabel>();
        if (m_Label == null)
            return;
        double value = isFinished ? to : from + (to - from) * factor;
        m_Label.text = System.Math.Round(value).ToString("#,##0");
    }
}
