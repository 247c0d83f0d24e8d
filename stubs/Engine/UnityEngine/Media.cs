// Stand-ins for the engine's animation, audio, rendering and physics: clips and art are not shipped, so an
// animation clip is a placeholder one second long, audio plays nothing and raycasts hit nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationState
	{
		public string name;
		public float time;
		public float speed = 1f;
		public bool enabled;
		public WrapMode wrapMode = WrapMode.Default;
		public float length { get { float l; return Animation.Lengths.TryGetValue(name, out l) ? l : 1f; } }
	}

	/// <summary>Plays placeholder clips: the playing clip's time runs with the frames (the host updates it like a script).</summary>
	public class Animation : MonoBehaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
		AnimationState _playing;
		/// <summary>The art's clip lengths by clip name, where the host gives one; any other clip is 1 s long.</summary>
		public static readonly Dictionary<string, float> Lengths = new Dictionary<string, float>();

		public WrapMode wrapMode { get; set; } = WrapMode.Default;

		public AnimationState this[string name]
		{
			get
			{
				// Unity's indexer gives null for a clip the component does not have; here any name
				// gets a new state.
				if (!_states.TryGetValue(name, out AnimationState s)) _states[name] = s = new AnimationState { name = name, wrapMode = wrapMode };
				return s;
			}
		}
		public IEnumerator GetEnumerator() { return _states.Values.GetEnumerator(); }

		public bool isPlaying { get { return _playing != null && IsRunning(_playing); } }
		public bool IsPlaying(string name) { return _playing != null && _playing.name == name && IsRunning(_playing); }
		static bool IsRunning(AnimationState s) { return s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong || s.wrapMode == WrapMode.ClampForever || s.time < s.length; }

		public bool Play() { return _playing != null && Play(_playing.name); }
		public bool Play(string name)
		{
			_playing = this[name];
			_playing.time = 0f;
			_playing.enabled = true;
			// Play always reports success here; Unity's returns false when no clip has that name.
			return true;
		}
		public bool Play(string name, PlayMode mode) { return Play(name); }
		/// <summary>
		/// The fade length is ignored and the clip starts at once, with no blend between clips as
		/// in Unity.
		/// </summary>
		public void CrossFade(string name) { Play(name); }
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public void CrossFade(string name, float fadeLength, PlayMode mode) { Play(name); }
		public void Stop() { if (_playing != null) _playing.enabled = false; _playing = null; }
		public void Stop(string name) { if (_playing != null && _playing.name == name) Stop(); }
		public void Sample() { }
		public void Rewind() { if (_playing != null) _playing.time = 0f; }
		public void Rewind(string name) { this[name].time = 0f; }

		void Update()
		{
			if (_playing != null) _playing.time += Time.deltaTime * _playing.speed;
		}
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AudioClip : Object
	{
		public float length { get { return 0f; } }
	}

	/// <summary>Plays nothing; keeps its settings.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; }
		/// <summary>
		/// This stays false even right after Play, whereas Unity's becomes true while a clip is
		/// playing.
		/// </summary>
		public bool isPlaying { get { return false; } }
		public float time { get; set; }
		public void Play() { }
		public void Play(ulong delay) { }
		public void Stop() { }
		public void Pause() { }
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}
	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
	public class Shader : Object
	{
	}
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
	}
	public class MeshRenderer : Renderer { }

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}
	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider?.transform; } }
	}
	/// <summary>Rays against the scene's enabled box colliders (axis-aligned, scaled by their transform); art has none.</summary>
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray.origin, ray.direction, out hit, float.PositiveInfinity); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray.origin, ray.direction, out hit, distance); }
		/// <summary>
		/// The layer mask is dropped, so every enabled box collider is tested; Unity skips
		/// colliders on layers outside the mask.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hit, distance); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask) { return Raycast(origin, direction, out hit, distance); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { return Raycast(origin, direction, out RaycastHit hit, distance); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit { distance = float.PositiveInfinity };
			Vector3 d = direction.normalized;
			foreach (Object o in Object.FindObjectsOfType(typeof(BoxCollider)))
			{
				BoxCollider box = (BoxCollider)o;
				if (!box.enabled) continue;
				Vector3 c = box.transform.TransformPoint(box.center);
				Vector3 half = Vector3.Scale(box.size, box.transform.lossyScale) * 0.5f;
				// Because near starts at 0, a ray whose origin lies inside a box hits it at
				// distance 0; Unity's raycast does not report a collider that contains the origin.
				float near = 0f, far = distance;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					float lo = c[i] - System.Math.Abs(half[i]), hi = c[i] + System.Math.Abs(half[i]);
					if (System.Math.Abs(d[i]) < 1e-6f) { miss = origin[i] < lo || origin[i] > hi; continue; }
					float t1 = (lo - origin[i]) / d[i], t2 = (hi - origin[i]) / d[i];
					near = System.Math.Max(near, System.Math.Min(t1, t2));
					far = System.Math.Min(far, System.Math.Max(t1, t2));
					miss = near > far;
				}
				if (!miss && near < hit.distance) hit = new RaycastHit { point = origin + d * near, distance = near, collider = box };
			}
			return hit.collider != null;
		}
	}
}
