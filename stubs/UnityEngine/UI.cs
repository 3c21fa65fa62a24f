// Stands in for Unity's UI (UnityEngine.UI and the Canvas): the components keep their values; nothing is drawn.
namespace UnityEngine {
	public class Canvas : Behaviour {
		public int sortingOrder;
	}

	public interface ICanvasRaycastFilter {
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}
}

namespace UnityEngine.Events {
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent<T0> {
		UnityAction<T0> listeners;

		public void AddListener(UnityAction<T0> call) {
			listeners += call;
		}

		/// <summary>
		/// Only AddListener listeners run; Unity's UnityEvent also calls the persistent ones set in
		/// the Inspector.
		/// </summary>
		public void Invoke(T0 arg0) {
			if (listeners != null)
				listeners(arg0);
		}
	}
}

namespace UnityEngine.UI {
	using UnityEngine.Events;

	public class Graphic : MonoBehaviour {
		public Color color = Color.white;

		public RectTransform rectTransform {
			get { return transform as RectTransform; }
		}
	}

	public class Text : Graphic {
		public string text = "";
	}

	public class Image : Graphic {
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Selectable : MonoBehaviour {
		public bool interactable = true;
	}

	public class Button : Selectable {
	}

	// isOn set by a tap or by a script raises onValueChanged (the scene's On Value Changed), as Unity's Toggle does.
	public class Toggle : Selectable {
		public class ToggleEvent : UnityEvent<bool> {
		}

		public ToggleEvent onValueChanged = new ToggleEvent();
		bool on;

		public bool isOn {
			get { return on; }
			set {
				if (on == value)
					return;
				on = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class InputField : Selectable {
		public string text = "";
	}

	public class Outline : MonoBehaviour {
	}

	public class RectOffset {
		public int top;
	}

	public class VerticalLayoutGroup : MonoBehaviour {
		public RectOffset padding = new RectOffset();
	}
}
