/*
 * Runs an enemy ship: Start registers it with EventManager, sets up health with zero amounts and
 * builds its guns from shipData, and each gun fires cannonballs. When the player enters a firing
 * cone the enemy fires at once, then again every 0.5 s until the next cone entry restarts the loop
 * or damage leaves it dead. Gun damage is split evenly across guns and fire rate grows with the
 * gun count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelbeVel;
using WelbeVel.Utility;

public class GroundEnemy : CharacterShip
{
    #region Variables
    #region Public
    public int Level = 0;
    public string Name;
    public float Damage;
	public ShipObject shipData;
    #endregion

    #region Protected
    protected float difficultyModifier = 1.0f;
    #endregion

    [Header("Enemy Helpers")]
    public GameObject SelectedCircle;
    List<EnemyFireable> enemyFireables = new List<EnemyFireable>();
    #endregion
    #region Unity Functions
    protected override void Start()
    {
        base.Start();
        EventManager.RegisterEnemy(transform);

        // Calls this class's override, so the death handler that hides SelectedCircle is attached
        // here.
        InitHealth(0.0f, 0.0f);
        
		InitializeShip(shipData);
    }
    #endregion

    #region Protected Functions
    public virtual void OnPlayerEnteredCone(int dir)
    {
        // Fire
        SlotType slotType = (SlotType)dir;
        int gunPointsLength = fireables.Length;

        if (health.IsAlive())
        {
            FireCommand(slotType);
            // Started by name so that StopCoroutine(string) in OnTakenDamage can stop it; a new
            // entry into the cone replaces the loop of the last one.
            StopCoroutine("RepeatingFireCommand");
            StartCoroutine("RepeatingFireCommand");
        }
    }

    IEnumerator RepeatingFireCommand()
    {
        WaitForSeconds waitTime = new WaitForSeconds(0.5f);
        while (true)
        {
            yield return waitTime;
            // Repeated shots use lastDir, not the direction passed to OnPlayerEnteredCone.
            FireCommand(lastDir);
        }
    }

    protected override void OnTakenDamage()
    {
        base.OnTakenDamage();

        if (!health.IsAlive())
        {
            // Coroutine usually finishes automatically, but does not in this case
            StopCoroutine("RepeatingFireCommand");
        }

        for (int i = 0, size = fireables.Length; i < size; i++)
        {
            int count = fireables[i].Guns.Count;
        }
    }
    #endregion
    #region Override Functions
    protected override void InitHealth(float amount, float crew)
    {
        base.InitHealth(amount, crew);
        health.OnDeath += Health_OnDeath;
    }

    void Health_OnDeath()
    {
        if(SelectedCircle!=null)
            SelectedCircle.SetActive(false);
    }

    protected virtual float GetDifficultyModifier()
    {
        return EventManager.RequestDifficulty();
    }
    #endregion

    #region Ship Spawning/Gun Setup
    protected override GameObject GetGunForSlot(SlotType slot, bool belowDeck)
    {
        GameObject prefab = null;
        
        // belowDeck alone picks the gun; every slot gets the same HullCannon or DeckCannon prefab.
        if (belowDeck)
        {
            prefab = Singleton<Database>.Instance.GetGun("HullCannon").Prefab;
        }
        else
        {
            prefab = Singleton<Database>.Instance.GetGun("DeckCannon").Prefab;
        }
        
        return prefab;
    }

    protected override ProjectileType GetProjectileForSlot(SlotType slot)
    {
        return ProjectileType.Cannonball;
    }
    #endregion

    #region GunSource
    protected override void GetGunValues(int gunCount, out float damage, out float fireRate, out float range)
    {
        // Example: Damage 100 with 4 guns gives 25 per gun, fireRate 2.5 + 4 × 0.5 = 4.5 and range
        // 400. A gunCount of 0 gives infinite damage, or NaN when Damage is 0.
        damage = Damage / (float)gunCount;
        fireRate = 2.5f + ((float)gunCount * 0.5f);
        range = 400.0f;
    }
    #endregion

	/// <summary>
	/// Overridden to do nothing, so no prefab is instantiated for this enemy.
	/// </summary>
	protected override void InstantiateShip(GameObject ship)
	{
	}

    protected override void SetShipLayer(GameObject go)
    {
        UtilityFunctions.SetLayerRecursively(go, LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Guns"));
    }

    protected override Fireable AddFireableComponent()
    {
        // Each added EnemyFireable is also kept in enemyFireables as well as being returned to the
        // caller.
        EnemyFireable ef = gameObject.AddComponent<EnemyFireable>();
        enemyFireables.Add(ef);
        return ef;
    }
}
