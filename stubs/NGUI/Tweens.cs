// Stand-in for NGUI's stock tweens (TweenColor, TweenAlpha, TweenPosition, TweenScale,
// TweenRotation). Each lerps from "from" to "to" by the UITweener factor and applies the result
// to its object: colour and alpha to the object's UIWidget, position, scale and rotation to its
// transform (local space). "value" reads and sets the current result directly.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	[System.NonSerialized] UIWidget mWidget;
	[System.NonSerialized] Color mColor = Color.white;

	UIWidget Widget
	{
		get
		{
			if (mWidget == null) mWidget = GetComponent<UIWidget>();
			return mWidget;
		}
	}

	public Color value
	{
		get { return Widget != null ? Widget.color : mColor; }
		set
		{
			mColor = value;
			if (Widget != null) Widget.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Color.Lerp(from, to, factor);
	}
}

public class TweenAlpha : UITweener
{
	[Range(0f, 1f)] public float from = 1f;
	[Range(0f, 1f)] public float to = 1f;

	[System.NonSerialized] UIWidget mWidget;
	[System.NonSerialized] float mAlpha = 1f;

	UIWidget Widget
	{
		get
		{
			if (mWidget == null) mWidget = GetComponent<UIWidget>();
			return mWidget;
		}
	}

	public float value
	{
		get { return Widget != null ? Widget.alpha : mAlpha; }
		set
		{
			mAlpha = value;
			if (Widget != null) Widget.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace = false;

	public Vector3 value
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set
		{
			if (worldSpace) transform.position = value;
			else transform.localPosition = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Quaternion value
	{
		get { return transform.localRotation; }
		set { transform.localRotation = value; }
	}

	/// <summary>
	/// Lerps each Euler angle, so a turn of more than 180 degrees keeps its direction.
	/// </summary>
	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Quaternion.Euler(new Vector3(Mathf.Lerp(from.x, to.x, factor), Mathf.Lerp(from.y, to.y, factor), Mathf.Lerp(from.z, to.z, factor)));
	}
}
