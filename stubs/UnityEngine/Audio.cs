// Stand-in for Unity's engine: audio sources record what they were asked to play (nothing is heard).
namespace UnityEngine {
	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool mute;
		// What was played: how many times and the last clip.
		public int timesPlayed;
		public AudioClip lastPlayed;

		public void Play() {
			PlayOneShot(clip);
		}
		public void PlayOneShot(AudioClip clip) {
			timesPlayed++;
			lastPlayed = clip;
		}
	}

	public class AudioListener : Behaviour {
		public static bool pause;
	}
}
