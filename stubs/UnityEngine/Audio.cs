// Stand-in for the Unity engine (UnityEngine): audio. Nothing is heard: a source tracks its clip, volume and playing
// time, and stops at the clip's end unless it loops.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		float m_length;
		public float length { get { return m_length; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, m_length = (float)lengthSamples / frequency };
		}
	}

	public sealed class AudioSource : Behaviour, IEngineUpdate
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		float m_time = -1f, m_oneShotEnd = -1f;

		public bool isPlaying { get { return m_time >= 0f || m_oneShotEnd > Time.time; } }
		public void Play() { m_time = clip != null ? 0f : -1f; }
		public void Play(ulong delay) { Play(); }
		public void Stop() { m_time = -1f; }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null) m_oneShotEnd = Mathf.Max(m_oneShotEnd, Time.time + clip.length);
		}

		void IEngineUpdate.EngineFixedUpdate() { }
		void IEngineUpdate.EngineUpdate()
		{
			if (m_time < 0f) return;
			m_time += Time.deltaTime;
			if (clip == null) m_time = -1f;
			else if (m_time >= clip.length) m_time = loop ? m_time - clip.length : -1f;
		}
	}
}
