// Stand-in for UnityEngine.AudioSource, AudioClip and AudioListener: play state and playback time,
// no sound. Each frame a playing source's time advances by dt × pitch; at the clip's end a looping
// source wraps round to the start and any other stops. A clip has only a length: a clip loaded from
// a missing file (every clip here) is a blank placeholder one second long.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
		public AudioClip() { length = 1f; }
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public int priority = 128;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public float time;
		AudioClip m_clip;
		bool m_playing;
		bool m_paused;

		/// <summary>A new clip stops the source.</summary>
		public AudioClip clip { get { return m_clip; } set { Stop(); m_clip = value; } }
		public bool isPlaying { get { return m_playing && !m_paused; } }

		/// <summary>Plays from the start, or resumes a paused source where it was; nothing plays without a clip.</summary>
		public void Play()
		{
			if (!m_paused) time = 0f;
			m_paused = false;
			m_playing = m_clip != null;
		}

		public void Stop() { m_playing = m_paused = false; time = 0f; }
		public void Pause() { m_paused = m_playing; }

		internal override void EngineFrame(float dt)
		{
			if (!m_enabled || !isPlaying) return;
			time += dt * pitch;
			if (time < m_clip.length) return;
			if (loop && m_clip.length > 0f) time = Mathf.Repeat(time, m_clip.length);
			else Stop();
		}
	}
}
