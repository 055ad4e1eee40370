/*
 * Despawns itself through EventManager once its on-enable sound completes.
 */
using UnityEngine;
using WelbeVel.Audio;

public class HitEffect : PlaySoundOnEnable
{
    protected override void OnComplete()
    {
        EventManager.DespawnProjectile(gameObject);
    }
}
