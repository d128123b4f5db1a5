// Stand-in for the Unity engine (UnityEngine): audio. Nothing is heard: a source tracks its clip, volume and playing
// time, and stops at the clip's end unless it loops; one-shot sounds are kept with their volume until they end.
using System.Collections.Generic;
using System.Linq;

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
		float m_time = -1f;
		readonly List<(AudioClip clip, float end, float volume)> m_oneShots = new List<(AudioClip, float, float)>();

		public bool isPlaying { get { return m_time >= 0f || m_oneShots.Any(o => o.end > Time.time); } }
		public void Play() { m_time = clip != null ? 0f : -1f; }
		public void Play(ulong delay) { Play(); }
		public void Stop() { m_time = -1f; }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			m_oneShots.RemoveAll(o => o.end <= Time.time);
			if (clip != null) m_oneShots.Add((clip, Time.time + clip.length, volume * volumeScale));
		}

		/// <summary>What the source plays now, with the volume of each (for the host).</summary>
		internal IEnumerable<(AudioClip clip, float volume)> Sounding()
		{
			if (m_time >= 0f && clip != null) yield return (clip, volume);
			foreach ((AudioClip c, float end, float v) in m_oneShots) if (end > Time.time) yield return (c, v);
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
