using UnityEngine;

/// <summary>
/// Counts the number shown by the label on its object from "from" to "to", with comma grouping,
/// as the tween plays.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class TweenCountPoint : UITweener
{
	public double from = 0;
	public double to = 0;

	UILabel m_Label = null;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (m_Label == null)
			m_Label = GetComponent<UILabel>();

		double Value = isFinished ? to : from + (to - from) * factor;
		m_Label.text = System.Math.Round(Value).ToString("#,##0");
	}
}
