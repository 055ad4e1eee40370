/*
 * Builds a ship at runtime from a database entry. SpawnShip finds the prefab and takes its ship
 * data, loads saved stats for player-controlled ships, instantiates the model, and then
 * InitializeShip groups the gun slots into one Fireable per slot type, spawns the guns and sets up
 * ramming. Subclasses shape the result through the virtual hooks for gun prefabs, projectiles,
 * sounds, layers and gun values. Firing goes through FireCommand, which caches the fireables for
 * the last requested slot type, while Health damage events feed OnTakenDamage, which turns the
 * health states into a speed modifier and the boarding flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.Utility;
using WelbeVel.Audio;
using System;
using BehaviorDesigner.Runtime;

public class CharacterShip : Ship
{
    [Header("CharacterShip Initialization")]
    public Transform SpawnParent;
    public LayerMask FireLayer;

    public System.Action OnShipStatsChanged;
    public System.Action OnShipInitialize;

    public FactionType Faction;

    /// <summary>
    /// All fireables built by InitializeShip, one per distinct slot type; it stays null until
    /// InitializeShip has run.
    /// </summary>
    protected Fireable[] fireables;
    /// <summary>
    /// Cache of the fireables whose slot type matches lastDir, rebuilt by FireCommand whenever the
    /// requested slot type changes.
    /// </summary>
    private Fireable[] curFireables;
    protected SlotType lastDir;
    
    public ShipInfo ShipInfo { get; protected set; }
    public ShipDataObject Data { get; protected set; }
    public ShipStats ShipSaveStats { get; protected set; }
    public string ShipID { get; protected set; }

    protected CollisionListener ramCollisionListener;
    [SerializeField]
    protected GameObject RamHitEffectPrefab;

    /// <summary>
    /// SpawnShip loads saved stats only when this returns true; the base class returns false.
    /// </summary>
    public virtual bool IsPlayerController { get { return false; } }

    private bool paused;
    public bool Pause
    {
        get { return paused; }
        // Every assignment calls OnPaused, even when the value does not change, so subclasses can
        // react to it.
        set
        {
            paused = value;
            OnPaused(paused);
        }
    }
    protected Health health;
    public Health Health { get { return health; } }

    protected bool canBeBoarded;
    public bool CanBeBoarded { get { return canBeBoarded; } }

    /// <summary>
    /// Added to by AssignDPSValues once for each fireable created; this class never resets it.
    /// </summary>
    public float totalDPS = 0;
    public float highestDMG = 0;

    protected float ramDamage;
    /// <summary>
    /// Time.time of the last ram that hit a ship, used for the one-second ram cooldown.
    /// </summary>
    protected float lastRamTime;

    [SerializeField]
    private AudioClip ramAudioClip;
    
    //Method to spawn the ships
    public virtual void SpawnShip(string ID)
    {
        // Data is taken from the prefab before Load, because Load reads it as PlayerShipData. The
        // model is instantiated before InitializeShip so that its ShipInfo can be found under the
        // spawn parent.
        Database.Ship ship = Singleton<Database>.Instance.GetShip(ID);
        if (ship != null)
        {
            ShipID = ID;
            ShipObject shipObj = ship.Prefab.GetComponent<ShipObject>();
            if (shipObj != null)
            {
                Data = shipObj.ShipData;
            }
            if (IsPlayerController) Load();
            InstantiateShip(ship.Prefab);
            if (shipObj != null) InitializeShip(shipObj);
        }
        else
        {
            Debug.LogError("No ship was found with ID: " + ID);
        }
    }
    protected override void OnDestroy()
    {
        // The listener exists only when SetRamming enabled ramming, so this unsubscribe is skipped
        // otherwise.
        if (ramCollisionListener != null)
        {
            ramCollisionListener.OnCollisionEnterEvent -= OnRamCollisionEvent;
        }
        base.OnDestroy();
    }

    protected virtual void InitializeShip(ShipObject obj)
    {
        ShipDataObject data = obj.ShipData;
        if (data == null) return;
        // Uses the same parent that InstantiateShip chose for the model, so the ShipInfo lookup
        // further down searches the model.
        Transform gunsParent = SpawnParent != null ? SpawnParent : transform;

        List<Fireable> fireableList = new List<Fireable>();

        // Guns are counted across all slots first because the gun values depend on the total; for
        // example, slots with 3 and 2 locations give 5.
        int totalGunCount = 0;
        int gunSlotCount = data.GunSlots.Count;
        for (int i = 0; i < gunSlotCount; i++)
        {
            totalGunCount += data.GunSlots[i].Locations.Count;
        }

        float damage;
        float fireRate;
        float range;
        GetGunValues(totalGunCount, out damage, out fireRate, out range);

        Data = data;
        for (int i = 0; i < gunSlotCount; i++)
        {
            ShipDataObject.GunSlot curActiveGunSlot = data.GunSlots[i];

            // Slots that share a slot type reuse one Fireable, which then collects the guns from
            // all of those slots. Only the first slot's Controllable flag is kept, and DPS is
            // counted once per type.
            Fireable fireable = fireableList.Find(x => x.SlotType == curActiveGunSlot.SlotType);
            
            if(fireable == null)
            {
                fireable = AddFireableComponent();
                fireable.SlotType = curActiveGunSlot.SlotType;
                fireable.Controllable = curActiveGunSlot.Controllable;
                fireable.ProjectileType = GetProjectileForSlot(fireable.SlotType);
                fireable.FireLayer = FireLayer;
                fireable.FireClip = SetSoundForSlot(fireable.SlotType);
                fireable.Controller = this;
                fireable.SetGunValues(damage, fireRate, range);
                AssignDPSValues(damage, fireRate);
                
                fireableList.Add(fireable);
            }
            GameObject gunPrefab = GetGunForSlot(fireable.SlotType, fireable.Controllable);   
            // A null prefab from the hook skips gun spawning for this slot, but the Fireable is
            // still kept.
            if (gunPrefab == null) continue;
            // Locations, YRotation and RotationLimit are read with the same index, so each slot
            // needs at least as many rotations and limits as locations.
            for (int j = 0; j < curActiveGunSlot.Locations.Count; j++)
            {
                GameObject newGun = Instantiate<GameObject>(gunPrefab, gunsParent);
                newGun.transform.localPosition = curActiveGunSlot.Locations[j];
                newGun.transform.localEulerAngles = new Vector3(0f, curActiveGunSlot.YRotation[j], 0f);
                Gun gun = newGun.GetComponent<Gun>();
                gun.SetRotationLimit(data.GunSlots[i].RotationLimit[j]);
                fireable.Guns.Add(gun);
            }
            fireable.OnMyGunUpdated();
        }

        fireables = fireableList.ToArray();

        // The search includes inactive children. ShipInfo must be set before SetRamming, which
        // reads its ram colliders.
        ShipInfo = gunsParent.GetComponentInChildren<ShipInfo>(true);
        
        SetRamming(gunsParent);

        if (OnShipInitialize != null) OnShipInitialize();
    }

    protected void AssignDPSValues(float p_dam, float p_frate)
    {
        // Example: damage 20 at fire rate 5 adds 100 to totalDPS, while highestDMG keeps the
        // largest per-gun damage seen.
        if (p_dam > highestDMG) highestDMG = p_dam;
        totalDPS += (p_frate * p_dam);
    }

    protected virtual void OnRamCollisionEvent(UnityEngine.Collision col, Vector3 point)
    {
        // A ram counts only when more than one second has passed since the last ram that hit a
        // ship. Colliding with an object whose root has no CharacterShip neither deals damage nor
        // restarts the cooldown.
        if((Time.time - lastRamTime) > 1.0f)
        {
            CharacterShip otherShip = col.transform.root.GetComponent<CharacterShip>();
            if (otherShip != null)
            {
                // The hit effect comes from the projectile pool and is handed back after four
                // seconds by DespawnRamHitEffect.
                GameObject hitEffect = EventManager.RequestSpawnProjectile(RamHitEffectPrefab);
                hitEffect.transform.position = point;
                StartCoroutine(DespawnRamHitEffect(hitEffect));
                lastRamTime = Time.time;
                Singleton<AudioManager>.Instance.PlayOneShot(ramAudioClip, 0.75f, SoundType.FX, UnityEngine.Random.Range(0.75f, 1.25f));
                otherShip.Health.TakeDamage(ramDamage, ProjectileType.Cannonball);
            }
        }
        
    }

    protected IEnumerator DespawnRamHitEffect(GameObject hitEffect)
    {
        yield return new WaitForSeconds(4f);
        EventManager.DespawnProjectile(hitEffect);
    }

    protected virtual void OnPaused(bool state)
    {

    }

    protected virtual void SetRamming(Transform parent)
    {
        // Ramming is enabled only once the story quest index is past 0 and only for models whose
        // ShipInfo lists ram colliders. Ram damage is a quarter of the upgraded damage value, so
        // 40 gives 10.
        if (Singleton<Account>.Instance.CurrentStoryQuestIndex > 0 && ShipInfo != null && ShipInfo.RamColliders.Length > 0)
        {
            ramDamage = CalcUpgrade(UpgradeSlotType.Damage) / 4f;
            ramCollisionListener = gameObject.AddComponent<CollisionListener>();
            ramCollisionListener.SetListenedColliders(ShipInfo.RamColliders);
            ramCollisionListener.OnCollisionEnterEvent += OnRamCollisionEvent;
        }
    }

    protected virtual void InitHealth(float amount, float crew)
    {
        // The amount and crew arguments are not used here. Without a Health component, nothing is
        // reset or subscribed.
        health = GetComponent<Health>();

        if (health == null) return;

        health.ResetHealth();
        health.OnHit += OnTakenDamage;
    }

    protected virtual void FireCommand(SlotType type)
    {
        // The matching fireables are recomputed only when the slot type changes or nothing is
        // cached yet; Array.FindAll returns an empty array when nothing matches, and it needs
        // fireables to have been built.
        if (lastDir != type || curFireables == null)
        {
            curFireables = Array.FindAll(fireables, x => x.SlotType == type);
            lastDir = type;
        }

        if (curFireables != null)
        {
            int cnt = curFireables.Length;
            if (cnt > 0)
            {
                for (int i = 0; i < cnt; i++)
                {
                    curFireables[i].FireCommand();
                }
            }
        }
    }

    protected virtual void OnTakenDamage()
    {
        float hVal, sVal, tVal;
        health.GetHealthStates(out hVal, out sVal, out tVal);
        float sSpeed = sVal;
        // Speed is the smallest of three values: the speed state, the health state plus 0.30 plus
        // the impact value (clamped to 0..1), and 0.75 plus a quarter of the third state. For
        // example, states 0.2, 0.8 and 1 with impact 0 give min(0.8, 0.5, 1.0) = 0.5.
        float clampMove = Mathf.Clamp01(GetMaxHealthImpactValue() + 0.30f + hVal);
        if (sSpeed > clampMove)
        {
            sSpeed = clampMove;
        }
        float clampSlow = 0.75f + 0.25f * tVal;
        if (sSpeed > clampSlow)
        {
            sSpeed = clampSlow; //So that the ship cannot go faster than this.
        }
        speedModifier = sSpeed;
        // Boarding becomes possible only when the speed modifier is exactly zero.
        canBeBoarded = speedModifier == 0;
    }

    protected virtual float GetMaxHealthImpactValue()
    {
        return 0f;
    }

    protected virtual AudioClip SetSoundForSlot(SlotType slot)
    {
        return null;
    }

    protected virtual void InstantiateShip(GameObject ship)
    {
        Transform _parent = SpawnParent != null ? SpawnParent : _transform;
        // The model is placed at the parent's origin with zero local rotation before the subclass
        // sets its layers.
        GameObject instance = UnityEngine.Object.Instantiate<GameObject>(ship, _parent);
        Transform instanceTransform = instance.transform;
        instanceTransform.localPosition = Vector3.zero;
        instanceTransform.localEulerAngles = Vector3.zero;
        SetShipLayer(instance);
    }

    protected virtual void GetGunValues(int gunCount, out float damage, out float fireRate, out float range)
    {
        // These defaults ignore the gun count; Enemy overrides them to split its damage across the
        // guns.
        damage = 1f;
        fireRate = 1f;
        range = 400f;
    }

    protected virtual GameObject GetGunForSlot(SlotType slot, bool controllable)
    {
        return null;
    }

    protected virtual ProjectileType GetProjectileForSlot(SlotType slot)
    {
        return ProjectileType.None;
    }

    protected virtual void SetShipLayer(GameObject go)
    {

    }

    public float CalcUpgrade(UpgradeSlotType slotType)
    {
        // The cast throws when Data is not PlayerShipData, and the upgrade is computed from the
        // loaded ShipSaveStats.
        return RewardManager.CalcUpgrade(slotType, (PlayerShipData)Data, ShipSaveStats);
    }

    protected virtual Fireable AddFireableComponent()
    {
        return gameObject.AddComponent<Fireable>();
    }

    public virtual void Save()
    {
        // Stats are saved under the data asset's name, and then the stats-changed event is raised.
        ShipStats.SaveStats(((PlayerShipData)Data).name, ShipSaveStats);
        ShipStatsChanged();
    }

    public virtual void Load()
    {
        // If Data is not PlayerShipData, this logs an error and leaves ShipSaveStats and the event
        // untouched.
        PlayerShipData data = Data as PlayerShipData;
        if (data != null)
        {
            ShipSaveStats = data.GetShipStats();
            ShipStatsChanged();
        }
        else
        {
            Debug.LogError("Unable to find ship data: " + name);
        }
    }

    public virtual void ShipStatsChanged()
    {
        if(OnShipStatsChanged != null) OnShipStatsChanged();
    }
}
