// Stand-in for NGUI's UITweener: the base of the tweens. While enabled it moves its value from "from" to "to"
// over its duration in game time (Time.deltaTime), after its delay; at the end it disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	int mDirection = 1;
	bool mStarted;
	float mStartTime;

	// How far the tween has gone, 0 (from) to 1 (to).
	// NGUI's Start runs the first step at once.
	protected void Start()
	{
		Update();
	}

	// One frame: the first one after (re)starting only notes when the delay ends.
	protected void Update()
	{
		float delta = Time.deltaTime;
		if (!mStarted)
		{
			delta = 0f;
			mStarted = true;
			mStartTime = Time.time + delay;
		}
		if (Time.time < mStartTime) return;

		mFactor += duration > 0f ? mDirection * delta / duration : mDirection;
		if (duration <= 0f || mFactor > 1f || mFactor < 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else Sample(mFactor, false);
	}

	public void Play(bool forward)
	{
		mDirection = forward ? 1 : -1;
		if (!enabled)
		{
			enabled = true;
			mStarted = false;
		}
		Update();
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	// Back to the start of the current direction, without playing.
	// Sets the value at a point of the tween (linear, as NGUI's default curve is).
	public void Sample(float factor, bool isFinished)
	{
		OnUpdate(Mathf.Clamp01(factor), isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	// The object's tween of type T (added when missing), set to run forward once from 0 over the duration.
	public static T Begin<T>(GameObject go, float duration, float delay = 0f) where T : UITweener
	{
		T comp;
		if (!go.TryGetComponent(out comp)) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1;
		comp.duration = duration;
		comp.delay = delay;
		comp.onFinished.Clear();
		comp.enabled = true;
		return comp;
	}
}
