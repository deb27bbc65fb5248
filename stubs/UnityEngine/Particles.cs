// Stand-in for Unity's particle effects: ParticleSystem (play state, emission, duration) and TrailRenderer (trail
// length in seconds) keep their state and draw nothing. A system that does not loop stops when its duration is up.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public bool loop = true;
		public float duration = 1f;
		float m_time;
		bool m_playing;

		public bool isPlaying { get { return m_playing; } }

		public void Play()
		{
			m_time = 0f;
			m_playing = true;
		}

		internal override void EngineFrame(float dt)
		{
			if (!m_playing || loop) return;
			m_time += dt;
			if (m_time >= duration) m_playing = false;
		}
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
	}
}
