// Stand-in for NGUI's TweenColor: moves the colour of the UIWidget on its object.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	Color mColor = Color.white;

	// The colour of the object's widget; an object without one keeps the value here.
	public Color value
	{
		get
		{
			UIWidget widget;
			if (TryGetComponent(out widget)) return widget.color;
			return mColor;
		}
		set
		{
			UIWidget widget;
			if (TryGetComponent(out widget)) widget.color = value;
			else mColor = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Color.Lerp(from, to, factor);
	}

	// Moves the object from its current colour to color over duration seconds.
	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
