// Stands in for Unity's Animation, Animator and ParticleSystem: nothing moves; a clip counts as finished at once.
namespace UnityEngine {
	public class AnimationClip : Object {
		public float length;
	}

	public class AnimationState {
		public float time;
		public float speed = 1f;
	}

	public class Animation : Behaviour {
		readonly System.Collections.Generic.Dictionary<string, AnimationState> states = new System.Collections.Generic.Dictionary<string, AnimationState>();

		public AnimationClip clip;

		public AnimationState this[string name] {
			get {
				AnimationState state;
				if (!states.TryGetValue(name, out state))
					states[name] = state = new AnimationState();
				return state;
			}
		}

		public bool Play() {
			return true;
		}

		public bool Play(string animation) {
			return true;
		}

		public void Stop() {
		}
	}

	public class Animator : Behaviour {
		AnimatorStateInfo state = new AnimatorStateInfo { normalizedTime = 1f };
		readonly System.Collections.Generic.Dictionary<string, int> integers = new System.Collections.Generic.Dictionary<string, int>();

		public float speed = 1f;

		public int GetInteger(string name) {
			int value;
			return integers.TryGetValue(name, out value) ? value : 0;
		}

		public void SetInteger(string name, int value) {
			integers[name] = value;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			return state;
		}

		public void Play(int stateNameHash, int layer, float normalizedTime) {
			state = new AnimatorStateInfo { nameHash = stateNameHash, normalizedTime = normalizedTime };
		}
	}

	public struct AnimatorStateInfo {
		public int nameHash { get; internal set; }
		public float normalizedTime { get; internal set; }
	}

	public class ParticleSystem : Component {
		/// <summary>
		/// Always false, unlike Unity, where it stays true while the system is emitting or still
		/// has live particles.
		/// </summary>
		public bool IsAlive() {
			return false;
		}
	}
}
