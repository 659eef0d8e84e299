// Stand-in for UnityEngine.Animation, AnimationState and AnimationClip (Unity engine): clips by name with their
// lengths; playing moves nothing, as nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class AnimationClip : Object {
		/// <summary>Seconds; a placeholder clip (missing art) lasts 0.</summary>
		public float length;
	}

	public class AnimationState {
		private readonly AnimationClip clip;

		/// <summary>The play position in seconds.</summary>
		public float time;

		internal AnimationState(AnimationClip clip) {
			this.clip = clip;
		}

		public float length {
			get { return clip.length; }
		}
	}

	public class Animation : Behaviour {
		/// <summary>The default clip, played by Play().</summary>
		public AnimationClip clip;
		[SerializeField] private AnimationClip[] m_Animations = new AnimationClip[0];
		private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		/// <summary>
		/// The state of the clip by name. A name the object has no clip for answers a blank clip of
		/// length 0, as missing art loads as a blank placeholder.
		/// </summary>
		public AnimationState this[string name] {
			get {
				if(!states.TryGetValue(name, out AnimationState state)) {
					AnimationClip found = Array.Find(m_Animations, c => c != null && c.name == name);
					if(found == null && clip != null && clip.name == name) {
						found = clip;
					}
					state = new AnimationState(found ?? new AnimationClip { name = name });
					states[name] = state;
				}
				return state;
			}
		}

		/// <summary>Plays the default clip; false without one.</summary>
		public bool Play() {
			return clip != null;
		}

		public bool Play(string name) {
			return true;
		}

		public void CrossFade(string name, float fadeLength) {
		}

		public void Stop() {
		}

		public void Rewind() {
		}

		public void Rewind(string name) {
		}

		public void Sample() {
		}
	}
}
