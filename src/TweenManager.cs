using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Moves or scales a GameObject toward a target over game time with an easing curve, then calls the
/// handler. A new move (or scale) of an object replaces the one it already had.
/// </summary>
public class TweenManager : MonoBehaviour
{
	public enum EaseType
	{
		Linear,
		EaseOutSine,
		EaseOutCubic,
		EaseOutCirc,
		EaseInOutCirc,
		EaseInBack,
		EaseOutBounce,
		EaseOutElastic,
	}

	public delegate void TweenHandler();

	private class Tween
	{
		public GameObject target;
		public bool isScale;
		public bool isLocal;
		public EaseType ease;
		public Vector3 from;
		public Vector3 to;
		public float duration;
		public float delay;
		public float elapsed;
		public bool started;
		public TweenHandler handler;
	}

	private static TweenManager _sharedInstance = null;

	private List<Tween> _tweenList = new List<Tween>();

	public static TweenManager GetSharedInstance()
	{
		if (_sharedInstance == null)
		{
			GameObject go = new GameObject("TweenManager");
			DontDestroyOnLoad(go);
			_sharedInstance = go.AddComponent<TweenManager>();
		}
		return _sharedInstance;
	}

	public void PositionEase(GameObject target, EaseType ease, Vector3 to, float duration, bool isLocal = true, TweenHandler handler = null)
	{
		Add(target, false, isLocal, ease, to, duration, 0f, handler);
	}

	public void PositionEaseDelay(GameObject target, EaseType ease, Vector3 to, float duration, float delay)
	{
		Add(target, false, true, ease, to, duration, delay, null);
	}

	public void ScaleEase(GameObject target, EaseType ease, Vector3 to, float duration, TweenHandler handler = null)
	{
		Add(target, true, true, ease, to, duration, 0f, handler);
	}

	/// <summary>
	/// Stops the object's move where it is; its handler is not called.
	/// </summary>
	public void PositionEaseStop(GameObject target)
	{
		_tweenList.RemoveAll(t => t.target == target && !t.isScale);
	}

	private void Add(GameObject target, bool isScale, bool isLocal, EaseType ease, Vector3 to, float duration, float delay, TweenHandler handler)
	{
		_tweenList.RemoveAll(t => t.target == target && t.isScale == isScale);

		Tween tween = new Tween();
		tween.target = target;
		tween.isScale = isScale;
		tween.isLocal = isLocal;
		tween.ease = ease;
		tween.to = to;
		tween.duration = duration;
		tween.delay = delay;
		tween.handler = handler;
		_tweenList.Add(tween);
	}

	void Update()
	{
		// A copy, since a handler may start or stop tweens.
		foreach (Tween tween in new List<Tween>(_tweenList))
		{
			if (!_tweenList.Contains(tween))
				continue;

			if (tween.target == null)
			{
				_tweenList.Remove(tween);
				continue;
			}

			tween.elapsed += Time.deltaTime;
			if (tween.elapsed < tween.delay)
				continue;

			if (!tween.started)
			{
				// The start value is read when the move begins, after its delay.
				tween.from = GetValue(tween);
				tween.started = true;
			}

			float t = tween.duration <= 0f ? 1f : Mathf.Clamp01((tween.elapsed - tween.delay) / tween.duration);
			SetValue(tween, tween.from + (tween.to - tween.from) * Evaluate(tween.ease, t));

			if (t >= 1f)
			{
				_tweenList.Remove(tween);
				if (tween.handler != null)
					tween.handler();
			}
		}
	}

	private Vector3 GetValue(Tween tween)
	{
		Transform tr = tween.target.transform;
		if (tween.isScale)
			return tr.localScale;
		return tween.isLocal ? tr.localPosition : tr.position;
	}

	private void SetValue(Tween tween, Vector3 value)
	{
		Transform tr = tween.target.transform;
		if (tween.isScale)
			tr.localScale = value;
		else if (tween.isLocal)
			tr.localPosition = value;
		else
			tr.position = value;
	}

	/// <summary>
	/// The share of the way covered at time t (0 to 1); it may overshoot for the back and elastic curves.
	/// </summary>
	private static float Evaluate(EaseType ease, float t)
	{
		switch (ease)
		{
		case EaseType.EaseOutSine:
			return Mathf.Sin(t * Mathf.PI * 0.5f);
		case EaseType.EaseOutCubic:
			return 1f - Mathf.Pow(1f - t, 3f);
		case EaseType.EaseOutCirc:
			return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
		case EaseType.EaseInOutCirc:
			if (t < 0.5f)
				return (1f - Mathf.Sqrt(1f - 4f * t * t)) * 0.5f;
			return (Mathf.Sqrt(1f - (2f * t - 2f) * (2f * t - 2f)) + 1f) * 0.5f;
		case EaseType.EaseInBack:
			return t * t * (2.70158f * t - 1.70158f);
		case EaseType.EaseOutBounce:
			if (t < 1f / 2.75f)
				return 7.5625f * t * t;
			if (t < 2f / 2.75f)
			{
				t -= 1.5f / 2.75f;
				return 7.5625f * t * t + 0.75f;
			}
			if (t < 2.5f / 2.75f)
			{
				t -= 2.25f / 2.75f;
				return 7.5625f * t * t + 0.9375f;
			}
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		case EaseType.EaseOutElastic:
			if (t <= 0f || t >= 1f)
				return t;
			return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
		default:
			return t;
		}
	}
}
