// Stands in for Unity's UnityEngine.Input: the pointer and keys that the host set for the frame (EngineHost.mouseHeld, Input.mousePosition, EngineHost.PressKey).
using System.Collections.Generic;

namespace UnityEngine {
	public static class Input {
		static bool held, wasHeld;
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		// Host-settable: where the pointer is, in screen pixels.
		public static Vector3 mousePosition = Vector3.zero;

		internal static void NextFrame(bool mouseHeld) {
			wasHeld = held;
			held = mouseHeld;
			down.Clear();
			down.UnionWith(pressed);
			pressed.Clear();
		}

		internal static void Press(KeyCode key) {
			pressed.Add(key);
		}

		internal static void Reset() {
			held = wasHeld = false;
			pressed.Clear();
			down.Clear();
			mousePosition = Vector3.zero;
		}

		public static bool GetMouseButtonDown(int button) {
			return button == 0 && held && !wasHeld;
		}

		public static bool GetMouseButton(int button) {
			return button == 0 && held;
		}

		public static bool GetMouseButtonUp(int button) {
			return button == 0 && !held && wasHeld;
		}

		public static bool GetKeyDown(KeyCode key) {
			return down.Contains(key);
		}
	}

	public enum KeyCode {
		Escape = 27
	}
}
