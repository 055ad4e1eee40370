using UnityEngine;

/// <summary>
/// An enemy's hull health: its death reports the kill and then runs the object's Death, which
/// takes the object out of the battle once it has played.
/// </summary>
public class EnemyHealth : Health
{
    protected override void Death()
    {
        base.Death();
        EventManager.EnemyKilled(transform);

        Death death = GetComponent<Death>();
        if (death != null)
        {
            death.DoDeath(DeathComplete);
        }
    }

    void DeathComplete()
    {
        gameObject.SetActive(false);
    }
}
