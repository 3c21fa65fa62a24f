// Stands in for Unity's AudioSource and AudioClip: no sound device; nothing is played.
namespace UnityEngine {
	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;

		public void PlayOneShot(AudioClip clip) {
		}
	}
}
