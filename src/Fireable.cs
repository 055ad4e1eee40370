using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.Audio;

/// <summary>
/// A battery of the guns of one slot type. A fire command fires each gun that GetGunsToFire hands out
/// and CanAttack lets through: one shell from the gun's first fire position toward the aim point.
/// </summary>
public class Fireable : MonoBehaviour
{
    public ProjectileType ProjectileType;
    public SlotType SlotType;
    public bool Controllable;
    public LayerMask FireLayer;
    public AudioClip FireClip;
    public CharacterShip Controller;
    public List<Gun> Guns = new List<Gun>();

    protected float damage;
    protected float fireRate;
    protected float range;

    protected ProjectileData projectile;
    /// <summary>The shell prefab; a battery whose projectile type is in the catalogue takes the catalogue's shell.</summary>
    [SerializeField]
    protected GameObject shell;
    protected ProjectileType buffer;
    protected bool fireing;
    protected bool changedBullet;
    protected Transform curTarget;

    protected virtual void Start()
    {
        buffer = ProjectileType;
        OnMyGunUpdated();
    }

    /// <summary>fireRate is the seconds each gun waits between shots.</summary>
    public void SetGunValues(float dmg, float rate, float range)
    {
        damage = dmg;
        fireRate = rate;
        this.range = range;
    }

    public void OnMyGunUpdated()
    {
        projectile = Singleton<Database>.Instance.GetProjectile(ProjectileType);
        if (projectile != null)
            shell = projectile.Shell;
    }

    public virtual void FireCommand()
    {
        if (curTarget != null)
            OnFireCommand(curTarget.position, curTarget, false);
    }

    /// <summary>
    /// Fires one salvo at position; useDamageRadius (torpedoes) makes the shells damage around their
    /// hit too.
    /// </summary>
    public void OnFireCommand(Vector3 position, Transform target, bool useDamageRadius)
    {
        fireing = true;
        bool fired = false;
        foreach (Gun gun in GetGunsToFire())
        {
            if (!CanAttack(gun))
                continue;
            gun.Fire();
            Transform firePosition = gun.FirePositions.Length > 0 ? gun.FirePositions[0] : gun.transform;
            GameObject go = SpawnProjectile();
            go.transform.position = firePosition.position;
            go.transform.rotation = firePosition.rotation;
            go.GetComponent<Projectile>().SetProjectile(firePosition, position, damage, useDamageRadius);
            fired = true;
            OnGunFired();
        }

        if (fired)
        {
            if (FireClip != null)
                Singleton<AudioManager>.Instance.PlayOneShot(FireClip, 1f, SoundType.FX, 1f);
            OnAttackComplete();
        }
        AttackDone();
    }

    /// <summary>Adds amount to the damage for duration seconds.</summary>
    public void IncreaseDamage(float amount, float duration)
    {
        StartCoroutine(DamageBoost(amount, duration));
    }

    IEnumerator DamageBoost(float amount, float duration)
    {
        damage += amount;
        yield return new WaitForSeconds(duration);
        damage -= amount;
    }

    protected virtual List<Gun> GetGunsToFire()
    {
        return Guns;
    }

    protected virtual bool CanAttack(Gun gun)
    {
        return gun.CanAttack(fireRate);
    }

    protected virtual GameObject SpawnProjectile()
    {
        GameObject go = EventManager.RequestSpawnProjectile(shell);
        SetLayer(go);
        return go;
    }

    protected virtual void SetLayer(GameObject go)
    {
    }

    protected virtual void OnGunFired()
    {
    }

    protected virtual void OnAttackComplete()
    {
    }

    protected virtual void AttackDone()
    {
        fireing = false;
    }
}
