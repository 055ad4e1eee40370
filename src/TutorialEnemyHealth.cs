/*
 * Tutorial enemy health that hands all damage unchanged to EnemyHealth.
 */
using UnityEngine;

using WelbeVel;
using WelbeVel.Audio;

using BehaviorDesigner.Runtime;

public class TutorialEnemyHealth : EnemyHealth
{
    public override void TakeDamage(float amount, ProjectileType type)
    {
        base.TakeDamage(amount, type);
    }
}
