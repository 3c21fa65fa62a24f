// Stands in for Unity's UnityEngine.Component and Behaviour: what is attached to a GameObject, with Unity 4's shortcuts.
namespace UnityEngine {
	public class Component : Object {
		internal GameObject _gameObject;

		public GameObject gameObject {
			get { return _gameObject; }
			internal set { _gameObject = value; }
		}

		public Transform transform {
			get { return _gameObject.transform; }
		}

		public override string name {
			get { return _gameObject.name; }
			set { _gameObject.name = value; }
		}

		public Renderer renderer {
			get { return _gameObject.renderer; }
		}

		public Collider collider {
			get { return _gameObject.collider; }
		}

		public Animation animation {
			get { return _gameObject.animation; }
		}

		public T GetComponent<T>() {
			return _gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>() {
			return _gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() {
			return _gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() {
			return _gameObject.GetComponentsInChildren<T>();
		}
	}

	public class Behaviour : Component {
		bool _enabled = true;

		public bool enabled {
			get { return _enabled; }
			// Only stores the flag: Unity also calls OnEnable or OnDisable on the script, and this
			// setter never does.
			set { _enabled = value; }
		}

		internal bool isActiveAndEnabled {
			get { return _enabled && _gameObject.activeInHierarchy; }
		}
	}

	public enum SendMessageOptions {
		RequireReceiver,
		DontRequireReceiver
	}
}
