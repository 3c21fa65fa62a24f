// Stands in for Unity's UnityEngine.GameObject: the object tree, tags, active state, components added and found, Find by name or path.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		internal bool isPrefab;
		bool _active = true;
		Transform _transform;

		public string tag = "Untagged";

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) : this(name, false, true) {
		}

		public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, true) {
			foreach (Type type in components)
				if (type != typeof(RectTransform))
					AddComponent(type);
		}

		internal GameObject(string name, bool rect, bool active) {
			this.name = name;
			_active = active;
			_transform = rect ? new RectTransform() : new Transform();
			_transform.gameObject = this;
			components.Add(_transform);
			EngineHost.Register(this);
		}

		public Transform transform {
			get { return _transform; }
		}

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeSelf {
			get { return _active; }
		}

		public bool activeInHierarchy {
			get { return _active && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}

		internal bool isAsset {
			get { return _transform.root.gameObject.isPrefab; }
		}

		/// <summary>
		/// Unlike Unity, no OnEnable or OnDisable is sent: activation only wakes scripts that are
		/// not yet awake, and deactivation only stops coroutines.
		/// </summary>
		public void SetActive(bool value) {
			if (_active == value)
				return;
			bool was = activeInHierarchy;
			_active = value;
			if (!was && activeInHierarchy)
				EngineHost.Awaken(this);
			else if (was && !activeInHierarchy)
				EngineHost.Deactivated(this);
		}

		public Renderer renderer {
			get { return GetComponent<Renderer>(); }
		}

		public Collider collider {
			get { return GetComponent<Collider>(); }
		}

		public Animation animation {
			get { return GetComponent<Animation>(); }
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type) {
			Component c = AttachCopy(type);
			MonoBehaviour.FillSerialized(c);
			if (c is MonoBehaviour && activeInHierarchy && !isAsset)
				EngineHost.Awaken((MonoBehaviour)c);
			return c;
		}

		// A new component, attached without its life cycle (Instantiate copies fields into it first).
		internal Component AttachCopy(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() {
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed)
					return c;
			return null;
		}

		public T[] GetComponents<T>() {
			List<T> found = new List<T>();
			foreach (Component c in components)
				if (c is T && !c.destroyed)
					found.Add((T)(object)c);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() {
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		internal Component GetComponentInChildren(Type type) {
			if (!activeInHierarchy)
				return null;
			Component c = GetComponent(type);
			if (c != null)
				return c;
			foreach (Transform child in _transform) {
				c = child.gameObject.GetComponentInChildren(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() {
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			List<T> found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}

		void Collect<T>(List<T> found, bool includeInactive) {
			if (!includeInactive && !activeInHierarchy)
				return;
			found.AddRange(GetComponents<T>());
			foreach (Transform child in _transform)
				child.gameObject.Collect(found, includeInactive);
		}

		public void SendMessage(string methodName) {
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value) {
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options) {
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			if (!activeInHierarchy)
				return;
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed)
					received |= ((MonoBehaviour)c).Receive(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage: no script on " + name + " has a method " + methodName);
		}

		public static GameObject Find(string name) {
			bool rooted = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
			foreach (GameObject go in EngineHost.SceneObjects()) {
				if (go.name != parts[0] || !go.activeInHierarchy || rooted && go.transform.parent != null)
					continue;
				Transform t = parts.Length == 1 ? go.transform : go.transform.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy)
					return t.gameObject;
			}
			return null;
		}

		/// <summary>
		/// Any tag string is accepted here, and one that matches nothing gives null, whereas Unity
		/// throws for a tag that is not defined.
		/// </summary>
		public static GameObject FindWithTag(string tag) {
			foreach (GameObject go in EngineHost.SceneObjects())
				if (go.tag == tag && go.activeInHierarchy)
					return go;
			return null;
		}
	}
}
