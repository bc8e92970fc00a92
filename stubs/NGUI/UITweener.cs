// Part of the NGUI stand-in: NGUI's UITweener, the base of every tween. An enabled tween waits
// its delay, then advances its factor over duration seconds in Update (forward 0 to 1, or in
// reverse 1 to 0), hands the factor to the subclass, and for a Once tween disables itself at the
// end and runs onFinished with UITweener.current set. Loop restarts and PingPong turns around
// instead. As in NGUI, a tween enabled on an active object plays; PlayForward, PlayReverse and
// ResetToBeginning steer it.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	/// <summary>
	/// The tween whose onFinished is running.
	/// </summary>
	public static UITweener current;

	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	[SerializeField] float mFactor = 0f;

	bool mStarted = false;
	float mStartTime = 0f;
	float mAmountPerDelta = 1000f;

	/// <summary>
	/// Factor change per second; its sign is the direction.
	/// </summary>
	public float amountPerDelta
	{
		get
		{
			if (duration <= 0f) return 1000f * Mathf.Sign(mAmountPerDelta);
			if (mAmountPerDelta == 0f || Mathf.Abs(mAmountPerDelta) != 1f / duration)
				mAmountPerDelta = Mathf.Abs(1f / duration) * Mathf.Sign(mAmountPerDelta);
			return mAmountPerDelta;
		}
	}

	protected virtual void Start()
	{
		Update();
	}

	protected virtual void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? Time.unscaledTime : Time.time;

		if (!mStarted)
		{
			delta = 0f;
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime) return;

		mFactor += duration == 0f ? (amountPerDelta > 0f ? 1f : -1f) : amountPerDelta * delta;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}

		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;

			UITweener previous = current;
			current = this;
			EventDelegate.Execute(onFinished);
			current = previous;
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	/// <summary>
	/// Applies the tween at the given factor.
	/// </summary>
	public void Sample(float factor, bool isFinished)
	{
		OnUpdate(Mathf.Clamp01(factor), isFinished);
	}

	/// <summary>
	/// Plays forward from where the tween is.
	/// </summary>
	public void PlayForward() { Play(true); }

	/// <summary>
	/// Plays in reverse from where the tween is.
	/// </summary>
	public void PlayReverse() { Play(false); }

	public void Play(bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		if (!enabled)
		{
			enabled = true;
			mStarted = false;
		}
		Update();
	}

	/// <summary>
	/// Returns to the start of the current direction and shows it; the delay counts again.
	/// </summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>
	/// Adds (or finds) the tween of type T on the object, set to play forward from the start over
	/// the given duration.
	/// </summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}
