// Stands in for Unity's UnityEngine.Object: names, == null after Destroy, Instantiate (deep copy of a GameObject tree), Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string _name;
		internal bool destroyed;

		public virtual string name {
			// A destroyed object still gives its name here, where Unity throws
			// MissingReferenceException.
			get { return _name; }
			set { _name = value; }
		}

		public override string ToString() {
			// The type part is the short type name, without the namespace that Unity's ToString
			// shows.
			return name + " (" + GetType().Name + ")";
		}

		public override bool Equals(object o) {
			return base.Equals(o);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		static bool IsNull(Object o) {
			return (object)o == null || o.destroyed;
		}

		public static bool operator ==(Object a, Object b) {
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool(Object o) {
			return !IsNull(o);
		}

		public static Object Instantiate(Object original) {
			return Clone(original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			Object copy = Clone(original);
			Transform t = copy is GameObject ? ((GameObject)copy).transform : copy is Component ? ((Component)copy).transform : null;
			if (t != null) {
				t.position = position;
				t.rotation = rotation;
			}
			return copy;
		}

		public static void Destroy(Object obj) {
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t) {
			if (IsNull(obj))
				return;
			EngineHost.ScheduleDestroy(obj, Time.time + t);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			// On a child object this marks its whole root tree to be kept. Unity only warns that
			// DontDestroyOnLoad works on root objects and keeps nothing.
			if (go != null)
				go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineHost.SceneObjects()) {
				if (!go.activeInHierarchy)
					continue;
				if (type.IsAssignableFrom(typeof(GameObject)))
					found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c))
						found.Add(c);
			}
			return found.ToArray();
		}

		// Instantiate: the GameObject tree is copied, then every serialized field; references into the original tree point to the copy.
		static Object Clone(Object original) {
			GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (srcGo == null) {
				// This is a shallow copy that keeps the original's name. Unity adds "(Clone)" and
				// gives the copy its own serialized data.
				Object plain = (Object)original.MemberwiseClone();
				plain.destroyed = false;
				return plain;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(srcGo, null, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
			copy.name = srcGo.name + "(Clone)";
			EngineHost.Awaken(copy);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map) {
			GameObject go = new GameObject(src.name, src.transform is RectTransform, src.activeSelf);
			go.tag = src.tag;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.CopyLocal(src.transform);
			if (parent != null)
				go.transform.SetParent(parent, false);
			foreach (Component c in src.components) {
				if (c is Transform)
					continue;
				Component cc = go.AttachCopy(c.GetType());
				map[c] = cc;
			}
			foreach (Transform child in src.transform)
				CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		internal static bool Serialized(FieldInfo f) {
			if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)))
				return false;
			if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() != typeof(List<>))
				return false;	// no generic type but List is serialized (a Dictionary neither): the copy keeps its own initial value
			// Non-public fields are never serialized here, unlike Unity, which also serializes
			// those marked SerializeField.
			return f.IsPublic;
		}

		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map) {
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f) || t.Assembly == typeof(Object).Assembly)
						f.SetValue(dst, CopyValue(f.GetValue(src), map));
			if (src is Behaviour)
				((Behaviour)dst).enabled = ((Behaviour)src).enabled;
			if (dst is Renderer)
				((Renderer)dst).materials = Array.ConvertAll(((Renderer)src).materials, m => m == null ? null : (Material)Instantiate(m));
		}

		static object CopyValue(object v, Dictionary<object, object> map) {
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum)
				return v;
			object mapped;
			if (map.TryGetValue(v, out mapped))
				return mapped;
			if (v is Object || v is Delegate)
				return v;
			Type type = v.GetType();
			if (v is Array) {
				Array a = (Array)v;
				Array copy = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object o in (IList)v)
					list.Add(CopyValue(o, map));
				return list;
			}
			if (type.IsDefined(typeof(SerializableAttribute)) && !type.IsValueType && type.GetConstructor(Type.EmptyTypes) != null) {
				object copy = Activator.CreateInstance(type);
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (Serialized(f))
							f.SetValue(copy, CopyValue(f.GetValue(v), map));
				return copy;
			}
			return v;
		}
	}
}
