// Stands in for Unity's UnityEngine.MonoBehaviour: messages by name (Awake, Start, Update...), coroutines, Invoke and SendMessage, driven by EngineHost.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		internal bool awoken;
		internal bool started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		readonly List<Invocation> invokes = new List<Invocation>();

		class Invocation {
			public string method;
			public float at;
		}

		// Calls a message method (any visibility) by name; false when the script has none.
		internal bool Receive(string methodName, object value) {
			MethodInfo m = FindMethod(GetType(), methodName, value != null);
			if (m == null)
				return false;
			object result;
			try {
				result = m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException.ToString());
				return true;
			}
			if (result is IEnumerator)
				StartCoroutine((IEnumerator)result);
			return true;
		}

		static MethodInfo FindMethod(Type type, string name, bool withValue) {
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					int n = m.GetParameters().Length;
					if (m.Name == name && (n == 0 || n == 1 && withValue))
						return m;
				}
			}
			return null;
		}

		// Unity's serializer: public fields of a new script get empty arrays, lists, strings and [Serializable] objects.
		internal static void FillSerialized(object target) {
			if (!(target is MonoBehaviour) && !(target is ScriptableObject))
				return;
			Fill(target, 0);
		}

		static void Fill(object target, int depth) {
			for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!Object.Serialized(f) || f.GetValue(target) != null)
						continue;
					Type ft = f.FieldType;
					if (ft == typeof(string))
						f.SetValue(target, "");
					else if (ft.IsArray)
						f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
						f.SetValue(target, Activator.CreateInstance(ft));
					else if (depth < 7 && !ft.IsAbstract && ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute)) && ft.GetConstructor(Type.EmptyTypes) != null) {
						object value = Activator.CreateInstance(ft);
						Fill(value, depth + 1);
						f.SetValue(target, value);
					}
				}
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine) {
			return StartCoroutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName) {
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value) {
			MethodInfo m = FindMethod(GetType(), methodName, value != null);
			if (m == null) {
				Debug.LogError("StartCoroutine: " + GetType().Name + " has no method " + methodName);
				return null;
			}
			IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null);
			return StartCoroutine(routine, methodName);
		}

		Coroutine StartCoroutine(IEnumerator routine, string methodName) {
			Coroutine c = new Coroutine(this, routine, methodName);
			if (!_gameObject.activeInHierarchy) {
				Debug.LogError("StartCoroutine: " + name + " is not active, so the coroutine does not run");
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			c.Resume();
			return c;
		}

		public void StopCoroutine(string methodName) {
			foreach (Coroutine c in coroutines.ToArray())
				if (c.methodName == methodName)
					c.Stop();
		}

		public void StopAllCoroutines() {
			foreach (Coroutine c in coroutines.ToArray())
				c.Stop();
		}

		public void Invoke(string methodName, float time) {
			invokes.Add(new Invocation { method = methodName, at = Time.time + time });
		}

		public void CancelInvoke() {
			invokes.Clear();
		}

		public void CancelInvoke(string methodName) {
			invokes.RemoveAll(i => i.method == methodName);
		}

		// One frame's Invoke calls and coroutine steps (EngineHost.Step).
		internal void Tick() {
			foreach (Invocation i in invokes.ToArray()) {
				if (i.at > Time.time || !invokes.Remove(i))
					continue;
				if (!Receive(i.method, null))
					Debug.LogError("Invoke: " + GetType().Name + " has no method " + i.method);
			}
			foreach (Coroutine c in coroutines.ToArray())
				if (c.Ready())
					c.Resume();
		}
	}

	public sealed class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine {
		readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal readonly string methodName;
		internal bool done;
		int frame;
		float resumeAt;
		Coroutine waitingFor;
		Coroutine waitedBy;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
		}

		internal bool Ready() {
			if (done || frame >= Time.frameCount)
				return false;
			if (waitingFor != null)
				return false;
			return Time.time >= resumeAt;
		}

		internal void Resume() {
			bool more;
			try {
				more = routine.MoveNext();
			} catch (Exception e) {
				Debug.LogError(e.ToString());
				more = false;
			}
			if (done)
				return;
			if (!more) {
				Finish();
				return;
			}
			frame = Time.frameCount;
			object y = routine.Current;
			resumeAt = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).seconds : 0f;
			waitingFor = null;
			// Only a WaitForSeconds or an unfinished Coroutine is waited on. Any other yielded
			// value, an IEnumerator included, only makes the routine resume next frame, and that
			// IEnumerator is never run. Unity instead runs a yielded IEnumerator as a nested
			// coroutine.
			if (y is Coroutine && !((Coroutine)y).done) {
				waitingFor = (Coroutine)y;
				waitingFor.waitedBy = this;
			}
		}

		void Finish() {
			done = true;
			owner.coroutines.Remove(this);
			Coroutine parent = waitedBy;
			if (parent != null && parent.waitingFor == this && !parent.done) {
				parent.waitingFor = null;
				parent.Resume();
			}
		}

		internal void Stop() {
			done = true;
			owner.coroutines.Remove(this);
		}
	}
}
