/*
 * Tracks hull health, crew and sail integrity. TakeDamage routes each hit by projectile type: hull
 * types lower health and can call Death, Chain lowers the sails, and Scatter lowers the crew. The
 * protected On*Changed hooks are empty here so that subclasses can publish the changes. OnHit
 * follows every hit that is not ignored. Death sets hasDied, which blocks damage until a reset or
 * RecoverHealth clears it.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime.Tactical;
using WelbeVel;
using WelbeVel.Audio;

public class Health : MonoBehaviour, IDamageable
{
    public AudioClip DestroySound;

    [HideInInspector] public Transform lastAttacker;

    protected float currentHealth;
    protected float currentCrew;
    protected float currentSailIntegrity;
    protected bool hasDied;

    public float StartHealth = 100;
    public int StartCrew = 100;
    public float StartSailIntegrity = 50;

    public event Action OnDeath;
    public event Action OnHit;

    public float CurrentHealth { get { return currentHealth; } }
    /// <summary>
    /// RecoverHealth and SetHealth clamp to [0, StartHealth], but ResetHealth(float, float) does
    /// not, so this ratio can go above 1 after that call.
    /// </summary>
    public float CurrentHealth01 { get { return currentHealth / StartHealth; } }

    public float CurrentCrew { get { return currentCrew; } }

    public float CurrentSailIntegrity { get { return currentSailIntegrity; } }
    public float CurrentSailIntegrity01 { get { return currentSailIntegrity / StartSailIntegrity; } }

    protected virtual void Start()
    {
        ResetHealth();
    }

    public virtual void ResetHealth()
    {
        currentHealth = StartHealth;
        currentSailIntegrity = StartSailIntegrity;
        currentCrew = StartCrew;

        OnHealthChanged();
        OnCrewChanged();
        OnSailsIntegrityChanged();
        hasDied = false;
    }

    /// <summary>
    /// Uses the given health and crew as they are, with no clamping, but always refills the sails.
    /// </summary>
    public virtual void ResetHealth(float curHealth, float curCrew)
    {
        currentHealth = curHealth;
        currentSailIntegrity = StartSailIntegrity;
        currentCrew = curCrew;

        OnHealthChanged();
        OnCrewChanged();
        OnSailsIntegrityChanged();
        hasDied = false;
    }

    public virtual void RecoverHealth(float amount)
    {
        currentHealth = Mathf.Clamp(currentHealth + amount, 0, StartHealth);
        // Clears hasDied, so a dead object takes hits again after any recovery.
        hasDied = false;
        OnHealthChanged();
    }

    public virtual void RecoverCrew(float amount)
    {
        currentCrew = Mathf.Clamp(currentCrew + amount, 0, StartCrew);
        OnCrewChanged();
    }

    public virtual void SetHealth(float health)
    {
        currentHealth = Mathf.Clamp(health, 0, StartHealth);
        OnHealthChanged();
    }

    public void GetHealthStates(out float health, out float sails, out float crew)
    {
        health = currentHealth / StartHealth;
        sails = currentSailIntegrity / StartSailIntegrity;
        crew = currentCrew / StartCrew;
    }

    public virtual void TakeDamage(float amount, ProjectileType type)
    {
        // Once dead, hits are ignored completely and OnHit is not raised.
        if (hasDied)
            return;

        switch (type)
        {
            case ProjectileType.None:
            case ProjectileType.Cannonball:
            case ProjectileType.Fireball:
                currentHealth = Mathf.Max(currentHealth - amount, 0);

                // Max makes the health land on exactly 0. For example, 30 health hit for 50 goes
                // to 0 and calls Death, and OnHealthChanged is skipped for that hit.
                if (currentHealth == 0)
                {
                    Death();
                }
                else
                {
                    OnHealthChanged();
                }
                break;
            // Chain and Scatter never touch health, so they cannot kill.
            case ProjectileType.Chain:
                currentSailIntegrity = Mathf.Max(currentSailIntegrity - amount, 0);
                OnSailsIntegrityChanged();
                break;
            case ProjectileType.Scatter:
                currentCrew = Mathf.Max(currentCrew - amount, 0);
                OnCrewChanged();
                break;
            case ProjectileType.MortarBall:
                currentHealth = Mathf.Max(currentHealth - amount, 0);

                if (currentHealth == 0)
                {
                    Death();
                }
                else
                {
                    OnHealthChanged();
                }
                break;
            default:
                break;
        }

        // Raised after every hit that is not ignored, including the killing hit and unlisted
        // projectile types.
        if (OnHit != null)
            OnHit();
    }

    public void SetCallback(Action cb)
    {
        // Plain assignment replaces every handler already added to OnHit with +=, including
        // SailFX's handler.
        OnHit = cb;         // Save the callback
    }

    public virtual bool IsAlive()
    {
        return !hasDied;
    }

    protected virtual void OnHealthChanged()
    {
    }
    protected virtual void OnCrewChanged()
    {
    }
    protected virtual void OnSailsIntegrityChanged()
    {
    }

    /// <summary>
    /// Plays the destroy sound, if one is set, through the shared AudioManager before marking the
    /// object dead and raising OnDeath.
    /// </summary>
    protected virtual void Death()
    {
        if (DestroySound != null)
        {
            Singleton<AudioManager>.Instance.PlayOneShot(DestroySound, 1, SoundType.FX, UnityEngine.Random.Range(0.5f, 1.4f));
        }

        hasDied = true;

        if (OnDeath != null)
            OnDeath();
    }

    /// <summary>
    /// Direct damage with no projectile is counted as a Fireball, so it hits the hull and can kill.
    /// </summary>
    public void Damage(float amount)
    {
        Debug.Log("<color=yellow>Warning:</color> This should not happen here, but through a projectile");
        TakeDamage(amount, ProjectileType.Fireball);
    }
}
