using UnityEngine;
using WelbeVel;
using WelbeVel.Utility;

/// <summary>
/// The player's battle ship: spawns the account's current ship with the garage's guns in
/// PlayerFireable batteries, and scales its special weapons from the main guns' damage.
/// </summary>
public class PlayerShip : CharacterShip
{
    public override bool IsPlayerController { get { return true; } }

    protected override void Start()
    {
        base.Start();
        SpawnShip(Singleton<Account>.Instance.CurrentShipId.Property);

        SpecialFireable[] specials = GetComponentsInChildren<SpecialFireable>();
        for (int i = 0; i < specials.Length; i++)
        {
            specials[i].InitializeSpecial(highestDMG);
        }
    }

    protected override void InitializeShip(ShipObject obj)
    {
        // Health must be initialised before the base builds guns, as on the enemy ships.
        InitHealth(0, 0);
        base.InitializeShip(obj);
    }

    protected override GameObject GetGunForSlot(SlotType slot, bool controllable)
    {
        return GaragePlayer.GetGunForSlot(slot, (PlayerShipData)Data);
    }

    protected override ProjectileType GetProjectileForSlot(SlotType slot)
    {
        return slot == SlotType.US_D || slot == SlotType.Jap_D ? ProjectileType.Scatter : ProjectileType.Cannonball;
    }

    protected override void GetGunValues(int gunCount, out float damage, out float fireRate, out float range)
    {
        // As on the enemy ships: the ship's Damage is split across its guns, and the rate grows by
        // 0.5 per gun.
        damage = CalcUpgrade(UpgradeSlotType.Damage) / gunCount;
        fireRate = 2.5f + (gunCount * 0.5f);
        range = 400f;
    }

    protected override void SetShipLayer(GameObject go)
    {
        UtilityFunctions.SetLayerRecursively(go, LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Guns"));
    }

    protected override Fireable AddFireableComponent()
    {
        return gameObject.AddComponent<PlayerFireable>();
    }
}
