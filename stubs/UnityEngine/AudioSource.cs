// Stand-in for UnityEngine.AudioSource and AudioClip (Unity engine): a sound player that keeps what it plays and
// for how long on the stand-in clock; nothing is heard.
namespace UnityEngine {
	public class AudioClip : Object {
		/// <summary>Seconds; a placeholder clip (missing art) lasts 0.</summary>
		public float length;
	}

	public class AudioSource : Behaviour {
		private bool playing;
		private float startTime;

		public AudioClip clip;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float pitch = 1f;
		public float volume = 1f;

		/// <summary>From Play until Stop, or until the clip has run its length when it does not loop.</summary>
		public bool isPlaying {
			get { return playing && clip != null && (loop || Time.time - startTime < clip.length); }
		}

		public void Play() {
			playing = true;
			startTime = Time.time;
		}

		public void Stop() {
			playing = false;
		}
	}
}
