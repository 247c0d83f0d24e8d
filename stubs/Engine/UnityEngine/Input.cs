// Stand-in for UnityEngine.Input: the keys and the one finger that the host's commands give.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
		static Touch? _touch;
		static bool _touchBegan, _touchEnded;

		/// <summary>Holds the key down for the next frame.</summary>
		public static void PressKey(KeyCode key) { _down.Add(key); }
		/// <summary>Puts one finger on the screen, or moves it.</summary>
		public static void SetTouch(float x, float y)
		{
			_touchBegan = _touch == null;
			_touch = new Touch { fingerId = 0, position = new Vector2(x, y), phase = _touchBegan ? TouchPhase.Began : TouchPhase.Moved };
		}
		/// <summary>Lifts the finger.</summary>
		public static void ReleaseTouch()
		{
			if (_touch == null) return;
			Touch t = _touch.Value;
			t.phase = TouchPhase.Ended;
			_touch = t;
			_touchEnded = true;
		}

		internal static void Clear() { _down.Clear(); _touch = null; _touchBegan = _touchEnded = false; }
		internal static void EndFrame()
		{
			_down.Clear();
			if (_touchEnded) { _touch = null; _touchEnded = false; }
			else if (_touch != null) { Touch t = _touch.Value; t.phase = TouchPhase.Stationary; _touch = t; }
			_touchBegan = false;
		}

		public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
		public static bool anyKeyDown { get { return _down.Count > 0 || _touchBegan; } }
		public static int touchCount { get { return _touch == null ? 0 : 1; } }
		/// <summary>
		/// The index is ignored, so any index gives the one finger; Unity throws for an index that
		/// is not below touchCount.
		/// </summary>
		public static Touch GetTouch(int index) { return _touch.Value; }
		public static Touch[] touches { get { return _touch == null ? new Touch[0] : new[] { _touch.Value }; } }
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, Menu, Home,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Mouse0, Mouse1
	}
}
