// Stand-in for UnityEngine (Unity engine): AudioSource and AudioClip, holding play state and settings.
// No sound is made.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        bool m_Playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        /// <summary>True from Play until Stop (clips do not run out here).</summary>
        public bool isPlaying => m_Playing;

        public void Play() => m_Playing = clip != null;
        public void Stop() => m_Playing = false;
        public void Pause() => m_Playing = false;
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
