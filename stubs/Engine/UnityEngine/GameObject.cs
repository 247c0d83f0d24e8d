// Stand-in for UnityEngine.GameObject. Scenes and prefabs are not shipped, so the scene is built as the code
// asks for it: GetComponent adds a missing component, and Find creates a missing root object.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> Components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _isAsset;
		Transform _transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			_isAsset = asset;
			_transform = new Transform();
			Attach(_transform);
			if (!asset) Host.AddRoot(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return _activeSelf; } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = _transform; t != null; t = t.parent)
					if (!t.gameObject._activeSelf || t.gameObject._destroyed) return false;
				return !_isAsset && !_destroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (value == _activeSelf) return;
			List<Behaviour> before = Host.ActiveBehaviours(this);
			_activeSelf = value;
			List<Behaviour> after = Host.ActiveBehaviours(this);
			foreach (Behaviour b in before)
				if (!after.Contains(b)) Host.Disabled(b);
			foreach (Behaviour b in after)
				if (!before.Contains(b)) Host.Call(b, "OnEnable");
		}

		internal void Attach(Component c)
		{
			c._gameObject = this;
			Components.Add(c);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			// Unity leaves a null GameObject or component field null when a component is added in
			// code; FillReferences fills such fields before Awake runs.
			Host.FillReferences(c);
			Host.Awaken(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component FindComponent(Type type)
		{
			foreach (Component c in Components)
				if (type.IsInstanceOfType(c) && !c._destroyed) return c;
			return null;
		}

		public Component GetComponent(Type type)
		{
			Component c = FindComponent(type);
			// Only a concrete Component type is added; an interface, an abstract class or a type
			// that is not a Component still gives null.
			if (c == null && !type.IsAbstract && !type.IsInterface && typeof(Component).IsAssignableFrom(type))
				c = AddComponent(type);
			return c;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			Type t = Host.FindType(type);
			return t == null ? null : GetComponent(t);
		}
		public bool TryGetComponent<T>(out T component)
		{
			component = (T)(object)FindComponent(typeof(T));
			return component != null;
		}

		public Component GetComponentInChildren(Type type)
		{
			foreach (GameObject go in _transform.Descendants(true))
			{
				if (!go.activeInHierarchy) continue;
				Component c = go.FindComponent(type);
				if (c != null) return c;
			}
			// When no descendant has a match, this falls back to GetComponent, which adds one to
			// this object for a concrete type; Unity returns null here.
			return GetComponent(type);
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		public Component[] GetComponents(Type type) { return Components.Where(c => type.IsInstanceOfType(c) && !c._destroyed).ToArray(); }
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			foreach (GameObject go in _transform.Descendants(true))
				if (includeInactive || go.activeInHierarchy)
					found.AddRange(go.GetComponents<T>());
			return found.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in Components.ToArray())
				if (c is MonoBehaviour b && !b._destroyed && Host.HasMethod(b, methodName))
				{
					received = true;
					Host.Call(b, methodName, value);
				}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}


		/// <summary>Finds a live object by name or by a path with '/'; creates a root object when none matches.</summary>
		public static GameObject Find(string name)
		{
			// Host.Find skips only destroyed objects, so an inactive object is found too; Unity's
			// Find returns only active objects, and gives null rather than a new object when none
			// matches.
			GameObject found = Host.Find(name);
			if (found != null) return found;
			string[] parts = name.Trim('/').Split('/');
			GameObject root = new GameObject(parts[0]);
			return parts.Length == 1 ? root : root.transform.FindChild(string.Join("/", parts, 1, parts.Length - 1)).gameObject;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
