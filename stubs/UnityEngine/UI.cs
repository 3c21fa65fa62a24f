// Stands in for Unity's UI (UnityEngine.UI and the Canvas): the components keep their values; nothing is drawn.
namespace UnityEngine {
	public class Canvas : Behaviour {
		public int sortingOrder;
	}

	public interface ICanvasRaycastFilter {
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}
}

namespace UnityEngine.UI {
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

	public class Toggle : Selectable {
		public bool isOn;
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
