using UnityEngine;

/// <summary>
/// Counts the number shown by the label on its object from "from" to "to", with comma grouping
/// (or strFormat when set, e.g. "{0:n0}/100"), as the tween plays. value is the number shown now.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class TweenCountPoint : UITweener
{
	public double from = 0;
	public double to = 0;
	public string strFormat = null;

	double m_Value = 0;
	UILabel m_Label = null;

	public double value
	{
		get { return m_Value; }
		set
		{
			m_Value = value;
			if (m_Label == null)
				m_Label = GetComponent<UILabel>();
			if (m_Label != null)
				m_Label.text = string.IsNullOrEmpty(strFormat) ? System.Math.Round(m_Value).ToString("#,##0") : string.Format(strFormat, System.Math.Round(m_Value));
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = isFinished ? to : from + (to - from) * factor;
	}
}
