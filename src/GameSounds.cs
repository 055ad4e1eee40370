using UnityEngine;
using WelbeVel;
using WelbeVel.Audio;

/// <summary>
/// The battle's shell sounds, for a hit and for a miss, played through the AudioManager.
/// </summary>
public class GameSounds : Singleton<GameSounds>
{
    public void PlayHitFX(AudioClip clip)
    {
        Singleton<AudioManager>.Instance.PlayOneShot(clip, 1f, SoundType.FX, 1f);
    }

    public void PlayDestroyFX(AudioClip clip)
    {
        Singleton<AudioManager>.Instance.PlayOneShot(clip, 1f, SoundType.FX, 1f);
    }
}
