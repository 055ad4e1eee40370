/*
 * Runs a group of player-side guns. When Controllable, it fires on fire-input events, aiming at
 * the current target or along a ray from the stored screen position. Otherwise it builds a
 * 250-radius trigger child, fires whenever that trigger reports an enemy, and turns its guns
 * toward the target every physics step. It keeps an ammo count for the loaded projectile type,
 * where -1 acts as unlimited. It caps each salvo at that count and reports the use once an attack
 * completes. An ammo type chosen while firing is buffered and applied in AttackDone.
 */
using UnityEngine;
using WelbeVel;

public class PlayerFireable : Fireable
{

    /// <summary>
    /// A value of -1 is treated as unlimited: the salvo uses every gun, and a stat is incremented
    /// instead of AmmoUsed being raised.
    /// </summary>
    int curAmmo;
    int lastSalvoCost;
    bool fastReload;

    Vector2 screenPos = Vector2.zero;



    /// <summary>
    /// These handlers follow enable state. The Controllable handlers are added in Start and removed
    /// in OnDestroy, so they stay active while the component is disabled.
    /// </summary>
    void OnEnable()
    {
        EventManager.OnPickup += EventManager_OnPickup;
        EventManager.OnAmmoTypeChanged += EventManager_OnAmmoTypeChanged;
        EventManager.OnAmmoUsed += EventManager_OnAmmoUsed;
        EventManager.OnShipInFiringRange += EventManager_OnShipInFiringRange;
        EventManager.OnNoShipInFiringRange += EventManager_OnNoShipInFiringRange;
    }



    void OnDisable()
    {
        EventManager.OnPickup -= EventManager_OnPickup;
        EventManager.OnAmmoTypeChanged -= EventManager_OnAmmoTypeChanged;
        EventManager.OnAmmoUsed -= EventManager_OnAmmoUsed;
        EventManager.OnShipInFiringRange -= EventManager_OnShipInFiringRange;
        EventManager.OnNoShipInFiringRange -= EventManager_OnNoShipInFiringRange;
    }


    protected override void Start()
    {
        base.Start();
        if (Singleton<PowerUpsManager>.Instance.HasActivePowerUp(PowerUpType.FasterReload))
            fastReload = true;

        // The callback stores the screen position that FireCommand later casts its ray from.
        EventManager.RequestTargettingPosition(SetTargettingPosition);

        curAmmo = EventManager.RequestAmmoAmount(ProjectileType);

        if (Controllable)
        {
            EventManager.OnTargetChanged += EventManager_OnTargetChanged;
            EventManager.OnFireInput += FireCommand;
            EventManager.OnCameraYawChanged += EventManager_OnCameraYawChanged;
        }
        else
        {
            GameObject enemyDetection = new GameObject();
            enemyDetection.transform.parent = transform;
            enemyDetection.transform.localPosition = Vector3.zero;
            enemyDetection.transform.localEulerAngles = Vector3.zero;
            enemyDetection.layer = LayerMask.NameToLayer("EnemyDetection");
            enemyDetection.name = "EnemyDetection" + SlotType;
            var collider = enemyDetection.AddComponent<SphereCollider>();
            collider.radius = 250;
            collider.isTrigger = true;
            var enemyDetectionComponent = enemyDetection.AddComponent<EnemyDetection>();
            enemyDetectionComponent.FireOnEnemy.AddListener(AutomaticFireOnTarget);
        }
    }

    void OnDestroy()
    {
        if (Controllable)
        {
            EventManager.OnTargetChanged -= EventManager_OnTargetChanged;
            EventManager.OnFireInput -= FireCommand;
            EventManager.OnCameraYawChanged -= EventManager_OnCameraYawChanged;
        }
    }

    void EventManager_OnAmmoTypeChanged(ProjectileType type)
    {

        // Mortar rounds are not loaded into these guns; choosing one is passed on as a
        // special-weapon use.
        if (type == ProjectileType.MortarBall)
        {
            EventManager.UseSpecialWeapon(type);
        }
        else
        {
            // During a salvo the new type is only buffered. AttackDone re-raises it through
            // EventManager, so the switch happens after the salvo ends.
            if (!fireing)
            {
                ProjectileType = type;
                buffer = type;
                projectile = Singleton<Database>.Instance.GetProjectile(ProjectileType);
                shell = projectile.Shell;
                curAmmo = EventManager.RequestAmmoAmount(ProjectileType);

            }
            else
            {
                changedBullet = true;
                buffer = type;
            }
        }
    }

    void EventManager_OnAmmoUsed(ProjectileType type, int amount)
    {
        // Chain or Fireball use lowers this count by one whatever type is loaded. Other types
        // subtract the reported amount only when they match the loaded type.
        if (type == ProjectileType.Chain || type == ProjectileType.Fireball)
        {
            curAmmo = Mathf.Max(curAmmo - 1, 0);
        }
        else if (ProjectileType == type)
        {
            curAmmo = Mathf.Max(curAmmo - amount, 0);
        }
    }

    void EventManager_OnPickup(PickupType pickup, float value)
    {
        switch (pickup)
        {
            case PickupType.DamageIncrease:
                // IncreaseDamage receives damage times value, plus 10. For example, damage 20 and
                // value 0.5 pass 10.
                IncreaseDamage(damage * value, 10);
                break;
        }
    }

    void SetTargettingPosition(Vector2 pos)
    {
        this.screenPos = pos;
    }

    /// <summary>
    /// The range events set or clear curTarget, which FireCommand prefers over the raycast.
    /// </summary>
    void EventManager_OnShipInFiringRange(Transform target, float size)
    {
        curTarget = target;
    }

    void EventManager_OnNoShipInFiringRange()
    {
        curTarget = null;
    }

    void EventManager_OnTargetChanged(Transform item)
    {
        curTarget = item;
    }

    void EventManager_OnCameraYawChanged(float angle)
    {
        for (int i = 0; i < Guns.Count; i++)
        {
            Guns[i].Rotate(angle);
        }
    }

    void FixedUpdate()
    {
        if (!Controllable)
        {
            // AI Keep rotating
            if (curTarget != null)
            {
                // Without camera input, the AI feeds the target's world yaw through the same
                // handler the camera uses, so the guns rotate as they would for the player.
                var targetRotation = Quaternion.LookRotation(curTarget.position - transform.position);
                var euler = targetRotation.eulerAngles.y;
                EventManager_OnCameraYawChanged(euler);
            }
        }
    }

    void AutomaticFireOnTarget(Transform target)
    {
        curTarget = target;
        // PlayerHealth is looked up on every detection, and the group fires only while the
        // player's health is above zero.
        PlayerHealth player = FindObjectOfType<PlayerHealth>();
        if (target != null)
        {

            if (player.CurrentHealth01 > 0)
            {
                FireCommand();
            }
        }
    }
    public override void FireCommand()
    {
        // A known target is fired at directly. Otherwise the aim point is pushed a quarter of the
        // ray length past the hit: with the origin at 0 and a hit at 100, the gun aims at 125.
        if (curTarget != null)
        {
            FireOnTarget(curTarget.position, 0, curTarget);

        }
        else
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(screenPos);
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, FireLayer))
            {
                FireOnTarget(hit.point + (hit.point - ray.origin) * .25f, hit.distance, hit.collider.transform.parent);
            }
            else
            {
                // When the ray hits nothing, the gun aims 1000 units from this object along the
                // ray's direction.
                OnFireCommand(transform.position + ray.direction * 1000f, null, false);
            }
        }
    }

    void FireOnTarget(Vector3 position, float distance, Transform target)
    {
        OnFireCommand(position, target, false);
    }

    protected override System.Collections.Generic.List<Gun> GetGunsToFire()
    {
        // Unlimited ammo, or enough for every gun, fires them all. Otherwise only the first
        // curAmmo guns fire: 2 ammo with 4 guns fires two, and 0 ammo fires none. The cost is
        // recorded as 1 either way.
        if (curAmmo == -1 || curAmmo >= Guns.Count)
        {
            lastSalvoCost = 1;
            return base.GetGunsToFire();
        }
        else
        {
            System.Collections.Generic.List<Gun> guns = new System.Collections.Generic.List<Gun>();
            for (int i = 0; i < Guns.Count; i++)
            {
                if (curAmmo == guns.Count)
                    break;

                guns.Add(Guns[i]);
            }
            lastSalvoCost = 1;
            return guns;

        }
    }

    protected override void AttackDone()
    {
        base.AttackDone();
        if (changedBullet)
        {
            changedBullet = false;
            EventManager.AmmoTypeChanged(buffer);
        }
    }

    /// <summary>
    /// AmmoUsed comes back to EventManager_OnAmmoUsed, which lowers curAmmo by the salvo cost.
    /// </summary>
    protected override void OnAttackComplete()
    {
        if (curAmmo != -1)
        {
            EventManager.AmmoUsed(ProjectileType, lastSalvoCost);
        }
        else
        {
            WelbeVel.SocialPlatforms.PlayerStatsManager.Instance.IncrementStat(WelbeVel.SocialPlatforms.PlayerStatsUpdater.Cannon_Normal, 1);
        }
    }

    protected override void OnGunFired()
    {
        if (Controllable)
        {
            // Only a Controllable group reports shots and fire rate to EventManager.
            EventManager.GunsFired(fireRate);
        }
    }

    protected override GameObject SpawnProjectile()
    {
        var proj = EventManager.RequestSpawnProjectile(shell);
        // The whole projectile hierarchy goes onto the "PlayerFire" layer.
        SetLayer(proj);
        return proj;
    }

    protected override void SetLayer(GameObject go)
    {
        WelbeVel.Utility.UtilityFunctions.SetLayerRecursively(go, LayerMask.NameToLayer("PlayerFire"));
    }
}
