/*
 * Player health that publishes every change through EventManager and halves incoming damage when
 * the DoubleDefence power-up is active. Death runs in two stages: reaching zero only raises
 * PreKillPlayer, and the base death (sound, hasDied, OnDeath) runs when OnPlayerKilled arrives.
 * The Repair special refills health and resets the death effects if the player had died.
 */
using UnityEngine;
using WelbeVel;

public class PlayerHealth : Health
{
    bool doubleDefence;

    void OnEnable()
    {
        EventManager.OnSpecialUsed += EventManager_OnSpecialUsed;
        EventManager.OnPlayerKilled += DoDeath;
    }

    void OnDisable()
    {
        EventManager.OnSpecialUsed -= EventManager_OnSpecialUsed;
        EventManager.OnPlayerKilled -= DoDeath;
    }

    void EventManager_OnSpecialUsed(SpecialType special, int amount)
    {
        switch (special)
        {
            case SpecialType.Repair:
                if (hasDied)
                    GetComponentInChildren<PlayDeathFX>().ResetFX();

                RecoverHealth(StartHealth);
                break;
        }
    }

    /// <summary>
    /// Unlike Health.Start, this does not call ResetHealth.
    /// </summary>
    protected override void Start()
    {
        doubleDefence = Singleton<PowerUpsManager>.Instance.HasActivePowerUp(PowerUpType.DoubleDefence);
    }

    public override void ResetHealth()
    {
        base.ResetHealth();
    }

    public override void TakeDamage(float amount, ProjectileType type)
    {
        // For example, a hit of 40 becomes 20 before it is routed by type.
        if (doubleDefence)
            amount /= 2;
        base.TakeDamage(amount, type);
    }

    protected override void OnHealthChanged()
    {
        EventManager.PlayerHealthChanged(currentHealth / StartHealth); // Update listeners
    }

    protected override void OnSailsIntegrityChanged()
    {
        EventManager.PlayerSailIntegrityChanged(currentSailIntegrity / StartSailIntegrity);
    } 
    protected override void OnCrewChanged()
    {
		EventManager.PlayerCrewChanged(currentCrew / StartCrew, StartCrew);
    }

    /// <summary>
    /// Until OnPlayerKilled arrives, hasDied stays false, so further hits still land.
    /// </summary>
    protected override void Death()
    {
        EventManager.PreKillPlayer();
    }

	void DoDeath()
	{
		base.Death();
	}
}
