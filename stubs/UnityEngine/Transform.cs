// Stands in for Unity's UnityEngine.Transform and RectTransform: parent and children, Find by name or path, local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal void CopyLocal(Transform src) {
			localPosition = src.localPosition;
			localRotation = src.localRotation;
			localScale = src.localScale;
			RectTransform r = this as RectTransform, s = src as RectTransform;
			if (r != null && s != null) {
				r.anchorMin = s.anchorMin;
				r.anchorMax = s.anchorMax;
				r.offsetMin = s.offsetMin;
				r.offsetMax = s.offsetMax;
			}
		}

		public Transform parent {
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p) {
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays) {
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (_parent != null)
				_parent.children.Remove(this);
			_parent = p;
			if (p != null)
				p.children.Add(this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
		}

		static float Div(float a, float b) {
			return b == 0f ? a : a / b;
		}

		public Transform root {
			get { return _parent == null ? this : _parent.root; }
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild(int index) {
			return children[index];
		}

		public IEnumerator GetEnumerator() {
			return children.ToArray().GetEnumerator();
		}

		public Transform Find(string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.name == part && !c.destroyed) {
						next = c;
						break;
					}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) {
			return Find(name);
		}

		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		// Set: turned to face the direction, upright.
		public Vector3 forward {
			get { return rotation * new Vector3(0f, 0f, 1f); }
			set {
				float flat = (float)System.Math.Sqrt(value.x * value.x + value.z * value.z);
				rotation = Quaternion.Euler(-(float)System.Math.Atan2(value.y, flat) * Mathf.Rad2Deg, (float)System.Math.Atan2(value.x, value.z) * Mathf.Rad2Deg, 0f);
			}
		}

		public Vector3 lossyScale {
			// Multiplies scales axis by axis and ignores rotations, so a rotated parent with
			// uneven scale can give a different result from Unity's lossyScale.
			get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
		}

		public Vector3 TransformPoint(Vector3 p) {
			return position + rotation * Vector3.Scale(lossyScale, p);
		}

		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 v = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}
	}

	public class RectTransform : Transform {
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// Offsets start at zero, so a new RectTransform has no size here. In Unity a new
		/// RectTransform is 100 by 100, with offsets of -50 and 50.
		/// </summary>
		public Vector2 offsetMin = Vector2.zero;
		public Vector2 offsetMax = Vector2.zero;
	}
}
