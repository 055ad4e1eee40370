using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.Audio
{
	public enum SoundType
	{
		FX,
		UI
	}

	/// <summary>
	/// Plays one-shot clips, each sound type on an AudioSource of its own.
	/// </summary>
	public class AudioManager : Singleton<AudioManager>
	{
		readonly Dictionary<SoundType, AudioSource> _sources = new Dictionary<SoundType, AudioSource>();

		public void PlayOneShot(AudioClip clip, float volume, SoundType type, float pitch)
		{
			AudioSource source;
			if (!_sources.TryGetValue(type, out source))
				_sources[type] = source = gameObject.AddComponent<AudioSource>();

			source.pitch = pitch;
			source.PlayOneShot(clip, volume);
		}
	}
}
