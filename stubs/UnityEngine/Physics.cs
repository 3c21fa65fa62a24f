// Stands in for Unity's physics and camera: no physics engine and no layers; a ray hits the collider that the host put under the pointer (EngineHost.pointerOver), whatever the mask.
using System.Collections.Generic;

namespace UnityEngine {
	public class Collider : Component {
		public bool enabled = true;
	}

	public class Collision {
	}

	public struct Ray {
	}

	public struct RaycastHit {
		public Collider collider { get; internal set; }
		public Vector3 point { get; }
	}

	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			return Raycast(ray, out hitInfo, float.PositiveInfinity, -1);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit();
			Collider c = EngineHost.pointerOver;
			if (!c || !c.enabled || !c.gameObject.activeInHierarchy)
				return false;
			hitInfo.collider = c;
			return true;
		}
	}

	public struct LayerMask {
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		// Unity's built-in layers; any other name gets the next user layer.
		public static int NameToLayer(string layerName) {
			if (!names.Contains(layerName))
				names.Add(layerName);
			return names.IndexOf(layerName);
		}
	}

	// Screen and world are the same space: nothing is rendered.
	public class Camera : Behaviour {
		public static Camera main {
			get {
				GameObject go = GameObject.FindWithTag("MainCamera");
				return go != null ? go.GetComponent<Camera>() : null;
			}
		}

		public Ray ScreenPointToRay(Vector3 position) {
			return new Ray();
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			return position;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			return position;
		}
	}
}
