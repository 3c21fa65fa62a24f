// Stands in for the Unity player loop: the host program steps frames, registers scene builders and prefabs, and sets the input of a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class EngineHost {
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
		static int building;
		static readonly List<KeyValuePair<string, bool>> pendingLoads = new List<KeyValuePair<string, bool>>();
		static readonly List<Action> nextFrame = new List<Action>();

		// The collider under the pointer: what Physics.Raycast hits and what gets OnMouseDown/Drag/Up.
		public static Collider pointerOver;

		// Whether the mouse button (or a finger) is held during the next frames.
		public static bool mouseHeld;

		// The key is down during the next Step (Input.GetKeyDown).
		public static void PressKey(KeyCode key) {
			Input.Press(key);
		}

		// The outside services' answers (data store, Photon, billing, Facebook): run at the start of the next Step, before the scripts' updates, in the order given.
		public static void NextFrame(Action action) {
			nextFrame.Add(action);
		}

		public static void RegisterScene(string name, Action build) {
			scenes[name] = build;
		}

		// A prefab is an asset: not found by Find, no life cycle. Register it before adding its scripts.
		public static void RegisterPrefab(string path, GameObject prefab) {
			prefab.isPrefab = true;
			prefabs[path] = prefab;
		}

		public static void Reset() {
			foreach (GameObject go in objects.ToArray())
				DestroyNow(go);
			objects.Clear();
			destroys.Clear();
			scenes.Clear();
			prefabs.Clear();
			deferred.Clear();
			building = 0;
			pendingLoads.Clear();
			nextFrame.Clear();
			pointerOver = null;
			mouseHeld = false;
			Input.Reset();
			Time.Reset();
			Resources.Clear();
			Application.loadedLevelName = "";
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		public static void Step(float deltaTime = 1f / 30f) {
			Time.Advance(deltaTime);
			Input.NextFrame(mouseHeld);
			Action[] answers = nextFrame.ToArray();
			nextFrame.Clear();
			foreach (Action answer in answers)
				answer();
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.awoken && !mb.started && mb.isActiveAndEnabled && !mb.destroyed) {
					mb.started = true;
					mb.Receive("Start", null);
				}
			MouseEvents();
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.started && mb.isActiveAndEnabled && !mb.destroyed)
					mb.Receive("Update", null);
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.awoken && mb.gameObject.activeInHierarchy && !mb.destroyed)
					mb.Tick();
			EndOfFrame();
		}

		// OnApplicationPause to every active script.
		public static void ApplicationPause(bool paused) {
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.isActiveAndEnabled)
					mb.Receive("OnApplicationPause", paused);
		}

		static Collider pressed;

		static void MouseEvents() {
			if (Input.GetMouseButtonDown(0) && pointerOver != null && pointerOver.gameObject.activeInHierarchy) {
				pressed = pointerOver;
				pressed.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			} else if (pressed != null && Input.GetMouseButton(0)) {
				pressed.gameObject.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
			} else if (pressed != null && Input.GetMouseButtonUp(0)) {
				pressed.gameObject.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
				pressed = null;
			}
		}

		static void EndOfFrame() {
			foreach (KeyValuePair<Object, float> d in destroys.ToArray())
				if (d.Value <= Time.time) {
					destroys.Remove(d);
					DestroyNow(d.Key);
				}
			while (pendingLoads.Count > 0) {
				KeyValuePair<string, bool> load = pendingLoads[0];
				pendingLoads.RemoveAt(0);
				Load(load.Key, load.Value);
			}
		}

		// Every load asked for in a frame, in order: LoadLevel first destroys the loaded objects.
		static void Load(string level, bool additive) {
			if (!additive) {
				foreach (GameObject go in SceneObjects())
					if (go.transform.parent == null && !go.keepOnLoad)
						DestroyNow(go);
				Application.loadedLevelName = level;
			}
			Action build;
			if (!scenes.TryGetValue(level, out build))
				return;
			building++;
			try {
				build();
			} finally {
				building--;
			}
			foreach (MonoBehaviour mb in deferred.ToArray())
				Awaken(mb);
			deferred.Clear();
		}

		internal static void LoadLevel(string name, bool additive) {
			pendingLoads.Add(new KeyValuePair<string, bool>(name, additive));
		}

		internal static void Register(GameObject go) {
			objects.Add(go);
		}

		// Every GameObject of the loaded scenes (prefabs and destroyed objects left out).
		internal static List<GameObject> SceneObjects() {
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in objects)
				if (!go.destroyed && !go.isAsset)
					list.Add(go);
			return list;
		}

		static List<MonoBehaviour> Behaviours() {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects())
				foreach (Component c in go.components)
					if (c is MonoBehaviour)
						list.Add((MonoBehaviour)c);
			return list;
		}

		internal static void Awaken(GameObject go) {
			if (go.isAsset)
				return;
			foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>())
				Awaken(mb);
		}

		internal static void Awaken(MonoBehaviour mb) {
			if (mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy)
				return;
			if (building > 0) {
				deferred.Add(mb);
				return;
			}
			mb.awoken = true;
			mb.Receive("Awake", null);
		}

		internal static void Deactivated(GameObject go) {
			foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
				mb.StopAllCoroutines();
		}

		internal static void ScheduleDestroy(Object obj, float at) {
			destroys.Add(new KeyValuePair<Object, float>(obj, at));
		}

		static void DestroyNow(Object obj) {
			if (obj.destroyed)
				return;
			if (obj is GameObject) {
				GameObject go = (GameObject)obj;
				foreach (Transform child in go.transform)
					DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
					if (!(c is Transform))
						DestroyNow(c);
				go.destroyed = true;
				go.transform.destroyed = true;
				go.transform.SetParent(null, false);
				objects.Remove(go);
				if (pressed != null && pressed.gameObject == go)
					pressed = null;
				return;
			}
			Component comp = obj as Component;
			if (comp is Transform) {
				DestroyNow(comp.gameObject);
				return;
			}
			if (comp is MonoBehaviour) {
				MonoBehaviour mb = (MonoBehaviour)comp;
				mb.StopAllCoroutines();
				mb.CancelInvoke();
				if (mb.awoken)
					mb.Receive("OnDestroy", null);
			}
			obj.destroyed = true;
			if (comp != null)
				comp.gameObject.components.Remove(comp);
		}
	}
}
