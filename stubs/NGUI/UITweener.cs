// Part of the NGUI stand-in: the base of NGUI's tweens. Once played forward it advances its
// factor from 0 to 1 over duration seconds in Update, hands the factor to the subclass, and
// disables itself at the end.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;

	[SerializeField] float mFactor = 0f;

	public void ResetToBeginning()
	{
		mFactor = 0f;
		OnUpdate(mFactor, false);
	}

	public void PlayForward()
	{
		enabled = true;
	}

	protected virtual void Update()
	{
		mFactor = duration > 0f ? Mathf.Clamp01(mFactor + Time.deltaTime / duration) : 1f;
		OnUpdate(mFactor, mFactor >= 1f);
		if (mFactor >= 1f) enabled = false;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}
