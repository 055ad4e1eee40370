// Stand-in for UnityEngine (Unity engine): AudioSource and AudioClip, holding play state and settings.
// No sound is made.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        int m_Samples, m_Frequency;

        /// <summary>Length in seconds.</summary>
        public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Frequency = frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;
        double m_PlayingUntil;

        /// <summary>True while the last one-shot clip lasts (its length at this pitch, in game time).</summary>
        public bool isPlaying => Time.time < m_PlayingUntil;

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null)
                m_PlayingUntil = Time.time + clip.length / Mathf.Abs(pitch);
        }
    }
}
