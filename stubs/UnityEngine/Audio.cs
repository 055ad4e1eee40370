// Stand-in for UnityEngine (Unity engine): AudioSource and AudioClip, holding play state and settings.
// No sound is made.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }
}
