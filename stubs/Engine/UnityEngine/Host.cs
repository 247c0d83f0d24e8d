// The host's part of the engine stand-in, what Unity itself does: the objects of the loaded scene, the
// frame loop (Start, Update, coroutines, Invoke, LateUpdate, end of frame, destroys), scene loads from the
// host's scene table, the references a scene would have set, and the input the player gives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>
		/// Every Step moves game time on by this fixed amount times timeScale, unlike Unity, where
		/// deltaTime follows the real time each frame took.
		/// </summary>
		public const float FrameTime = 1f / 60f;
		const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static readonly List<GameObject> _roots = new List<GameObject>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour owner, string method, float at, float repeat)> _invokes = new List<(MonoBehaviour, string, float, float)>();
		static readonly List<(Object target, float at)> _destroys = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		static string _pendingLevel;
		static AsyncOperation _pendingLoad;
		static int _filling;

		/// <summary>The scene table: each scene name the game loads and what builds it.</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static int FrameCount { get; private set; }
		public static bool QuitRequested { get; internal set; }
		public static string LoadedLevel { get; private set; } = "";
		/// <summary>Called with each line the game logs (Debug and NL); standard error by default.</summary>
		public static Action<string> Log = line => Console.Error.WriteLine(line);

		/// <summary>Adds a scene that starts one class on the object at the path.</summary>
		public static void AddScene(string name, string path, Type start)
		{
			Scenes[name] = () => Build(path).AddComponent(start);
		}

		/// <summary>The object at the path, created with the missing objects along it.</summary>
		public static GameObject Build(string path)
		{
			string[] parts = path.Trim('/').Split('/');
			GameObject root = _roots.FirstOrDefault(g => g.name == parts[0] && !g._destroyed) ?? new GameObject(parts[0]);
			return parts.Length == 1 ? root : root.transform.Find(string.Join("/", parts, 1, parts.Length - 1)).gameObject;
		}

		/// <summary>Forgets every object, coroutine and scene load, and sets the clock back; for a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in _roots.ToArray()) DestroyNow(go);
			_roots.Clear(); _coroutines.Clear(); _invokes.Clear(); _destroys.Clear();
			_pendingLevel = null; _pendingLoad = null; QuitRequested = false; LoadedLevel = "";
			FrameCount = 0; Time.time = 0f; Time.timeScale = 1f;
			Input.Clear();
		}

		public static void LoadLevel(string name)
		{
			Host.LoadLevelAsync(name);
		}

		internal static AsyncOperation LoadLevelAsync(string name)
		{
			_pendingLevel = name;
			_pendingLoad = new AsyncOperation();
			return _pendingLoad;
		}

		static void ProcessLoad()
		{
			if (_pendingLevel == null) return;
			string name = _pendingLevel;
			AsyncOperation op = _pendingLoad;
			_pendingLevel = null;
			if (!Scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				op.isDone = true;
				return;
			}
			foreach (GameObject go in _roots.ToArray())
				if (!go._keepOnLoad) DestroyNow(go);
			LoadedLevel = name;
			Log("[host] scene " + name);
			build();
			op.isDone = true;
		}

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			FrameCount++;
			Time.deltaTime = FrameTime * Time.timeScale;
			if (FrameCount > 1) Time.time += Time.deltaTime;
			ProcessLoad();

			List<MonoBehaviour> live = LiveBehaviours();
			foreach (MonoBehaviour b in live)
				if (!b._started && IsActive(b))
				{
					b._started = true;
					object r = Call(b, "Start");
					if (r is IEnumerator e) StartCoroutine(b, e, "Start");
				}
			foreach (MonoBehaviour b in live)
				if (b._started && IsActive(b)) Call(b, "Update");
			RunCoroutines(false);
			RunInvokes();
			foreach (MonoBehaviour b in live)
				if (b._started && IsActive(b)) Call(b, "LateUpdate");
			RunCoroutines(true);
			Input.EndFrame();
			foreach (var d in _destroys.ToArray())
				if (d.at <= Time.time) { _destroys.Remove(d); DestroyNow(d.target); }
		}

		/// <summary>Runs frames for that many seconds of game time at one frame a 1/60 s.</summary>
		public static void Wait(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames && !QuitRequested; i++) Step();
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in AllObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.Components.ToArray())
						if (c is MonoBehaviour b && !b._destroyed) list.Add(b);
			return list;
		}

		internal static IEnumerable<GameObject> AllObjects()
		{
			foreach (GameObject root in _roots.ToArray())
				foreach (GameObject go in root.transform.Descendants(true)) yield return go;
		}

		/// <summary>The first live object with that name, or at that path ('/' separated), without creating any.</summary>
		public static GameObject Find(string path)
		{
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject go in AllObjects())
			{
				if (go._destroyed || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0 && match; i--)
				{
					t = t.parent;
					match = t != null && t.gameObject.name == parts[i];
				}
				if (match && (!path.StartsWith("/") || t.parent == null)) return go;
			}
			return null;
		}

		/// <summary>The objects at the top of the scene.</summary>
		public static IList<GameObject> Roots { get { return _roots.Where(g => !g._destroyed).ToList(); } }

		internal static void AddRoot(GameObject go) { if (!go._isAsset && !_roots.Contains(go)) _roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { _roots.Remove(go); }

		internal static bool IsActive(Behaviour b) { return b.enabled && b.gameObject != null && b.gameObject.activeInHierarchy && !b._destroyed; }

		internal static List<Behaviour> ActiveBehaviours(GameObject top)
		{
			List<Behaviour> list = new List<Behaviour>();
			foreach (GameObject go in top.transform.Descendants(true))
				foreach (Component c in go.Components)
					if (c is Behaviour b && IsActive(b)) list.Add(b);
			return list;
		}

		internal static void Disabled(Behaviour b)
		{
			Call(b, "OnDisable");
			if (b is MonoBehaviour m)
				StopCoroutines(m, c => true);
		}

		// ---- components -------------------------------------------------------------------------

		internal static void Awaken(Component c)
		{
			// A prefab's components (Resources assets) sleep until they are instantiated, as in Unity.
			if (c.transform.root.gameObject._isAsset) return;
			if (c is MonoBehaviour b)
			{
				// Awake runs here even when the object is inactive, and SetActive never runs it
				// later; Unity calls Awake only once the object is active. Unity also does not run
				// Awake as a coroutine, while here an IEnumerator it returns is started as one.
				object r = Call(b, "Awake");
				if (r is IEnumerator e) StartCoroutine(b, e, "Awake");
				if (IsActive(b)) Call(b, "OnEnable");
			}
		}

		/// <summary>
		/// What the scene would have set: each public or [SerializeField] field of a GameObject or Component type
		/// that holds null and has no [HideInInspector] gets a blank child named after the field; arrays and
		/// Lists of them become empty.
		/// </summary>
		internal static void FillReferences(Component c)
		{
			if (_filling > 3) return;
			_filling++;
			try
			{
				for (Type t = c.GetType(); t != null && t.Assembly != typeof(Host).Assembly; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(Methods | BindingFlags.DeclaredOnly))
					{
						if (f.IsStatic || f.IsInitOnly || f.GetValue(c) != null) continue;
						if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
						if (f.GetCustomAttribute<HideInInspector>() != null || f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
						Type ft = f.FieldType;
						if (ft.IsArray && IsSceneType(ft.GetElementType()))
							f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
						else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsSceneType(ft.GetGenericArguments()[0]))
							f.SetValue(c, Activator.CreateInstance(ft));
						else if (ft == typeof(GameObject))
							f.SetValue(c, c.transform.Find(f.Name).gameObject);
						else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
							f.SetValue(c, ft == typeof(Transform) ? c.transform.Find(f.Name) : c.transform.Find(f.Name).GetComponent(ft));
					}
			}
			finally { _filling--; }
		}

		static bool IsSceneType(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name);
				if (t != null) return t;
			}
			return null;
		}

		// ---- calls by name ------------------------------------------------------------------------

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (_methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(Methods | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			_methods[(type, name)] = m;
			return m;
		}

		internal static bool HasMethod(Component c, string name) { return FindMethod(c.GetType(), name) != null; }

		/// <summary>Calls the named method if the component has it; an exception is logged, as Unity does.</summary>
		internal static object Call(Component c, string name, object arg = null)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null) return null;
			try
			{
				ParameterInfo[] p = m.GetParameters();
				return m.Invoke(c, p.Length == 0 ? null : new[] { arg ?? (p[0].ParameterType.IsValueType ? Activator.CreateInstance(p[0].ParameterType) : null) });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		// ---- destroy --------------------------------------------------------------------------------

		internal static void ScheduleDestroy(Object target, float at) { _destroys.Add((target, at)); }

		/// <summary>
		/// A Transform passed here destroys its whole object, whereas Unity refuses to destroy a
		/// Transform component and logs an error.
		/// </summary>
		internal static void DestroyNow(Object target)
		{
			if (ReferenceEquals(target, null) || target._destroyed) return;
			if (target is GameObject go)
			{
				foreach (Transform child in go.transform.Children()) DestroyNow(child.gameObject);
				foreach (Component c in go.Components.ToArray()) DestroyComponent(c);
				go._destroyed = true;
				go.transform._destroyed = true;
				go.transform.Detach();
				_roots.Remove(go);
			}
			else if (target is Transform t) DestroyNow(t.gameObject);
			else if (target is Component c) { DestroyComponent(c); c.gameObject.Components.Remove(c); }
			else target._destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is Transform) return;
			if (c is Behaviour b && IsActive(b)) Call(b, "OnDisable");
			if (c is MonoBehaviour m)
			{
				Call(m, "OnDestroy");
				StopCoroutines(m, x => true);
				CancelInvoke(m, null);
			}
			c._destroyed = true;
		}

		// ---- coroutines ----------------------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			// The owner's active state is not checked: Unity refuses to start a coroutine on an
			// inactive object and logs an error, while here the routine starts and runs its first
			// part at once.
			Coroutine co = new Coroutine { Owner = owner, Routine = routine, MethodName = name };
			if (routine == null) { co.Done = true; return co; }
			co.Stack.Push(routine);
			_coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in _coroutines.ToArray())
				if (c.Owner == (object)owner && which(c)) { c.Done = true; _coroutines.Remove(c); }
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in _coroutines.ToArray())
			{
				if (c.Done) { _coroutines.Remove(c); continue; }
				if (c.Owner._destroyed || !c.Owner.gameObject.activeInHierarchy) continue;
				if (Ready(c, endOfFrame)) Advance(c);
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.Waiting;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= c.ResumeAt;
			if (w is WWW www) return www.WaitUntilDone();
			if (w is AsyncOperation op) return op.isDone;
			if (w is Coroutine other) return other.Done;
			return FrameCount > c.WaitFrame;
		}

		static void Advance(Coroutine c)
		{
			while (!c.Done)
			{
				IEnumerator top = c.Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					c.Done = true;
					break;
				}
				if (!more)
				{
					c.Stack.Pop();
					if (c.Stack.Count == 0) c.Done = true;
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested) { c.Stack.Push(nested); continue; }
				c.Waiting = current;
				c.WaitFrame = FrameCount;
				if (current is WaitForSeconds s) c.ResumeAt = Time.time + s.Seconds;
				return;
			}
			_coroutines.Remove(c);
		}

		// ---- Invoke ---------------------------------------------------------------------------------

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			_invokes.Add((owner, method, Time.time + delay, repeat));
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			_invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (var i in _invokes.ToArray())
			{
				if (i.at > Time.time || !_invokes.Contains(i)) continue;
				_invokes.Remove(i);
				if (i.owner._destroyed) continue;
				if (i.repeat >= 0f) _invokes.Add((i.owner, i.method, i.at + Math.Max(i.repeat, FrameTime), i.repeat));
				Call(i.owner, i.method);
			}
		}
	}
}
