// Stand-in for NGUI's TweenAlpha: fades the alpha of the UIWidget, or else the UIPanel, on its object.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	float mAlpha = 1f;

	// The alpha of the object's widget or panel; an object with neither keeps the value here.
	public float value
	{
		get
		{
			UIWidget widget;
			UIPanel panel;
			if (TryGetComponent(out widget)) return widget.alpha;
			if (TryGetComponent(out panel)) return panel.alpha;
			return mAlpha;
		}
		set
		{
			UIWidget widget;
			UIPanel panel;
			if (TryGetComponent(out widget)) widget.alpha = value;
			else if (TryGetComponent(out panel)) panel.alpha = value;
			else mAlpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	// Fades the object from its current alpha to alpha over duration seconds, after delay seconds.
	public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay = 0f)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration, delay);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
