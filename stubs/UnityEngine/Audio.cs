// Stands in for Unity's AudioSource and AudioClip: no sound device; plays are recorded.
namespace UnityEngine {
	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public AudioClip lastPlayed { get; private set; }

		public void PlayOneShot(AudioClip clip) {
			lastPlayed = clip;
		}
	}
}
