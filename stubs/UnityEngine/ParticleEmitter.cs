// Stand-in for UnityEngine.ParticleEmitter (Unity engine): whether it emits, as data; no particles are made.
namespace UnityEngine {
	public class ParticleEmitter : Component {
		public bool emit = true;
	}
}
