/*
 * Turns a CharacterShip into an AI-driven opponent. Start registers the ship, spawns it from its
 * ShipType, and points the behavior tree's Target variable at the object tagged Player.
 * Initialization stores the enemy and player data, sets up health with a death hook, and then
 * builds the guns through the base class; for this, the class maps slot types to gun database IDs
 * and projectile types and splits its Damage across every gun. Pausing turns the behavior tree on
 * or off, and the model goes on the Enemy layer with a visibility tracker on its mesh.
 */
using BehaviorDesigner.Runtime;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using WelbeVel;
using WelbeVel.Utility;

public class Enemy : EnemyShip
{
    public bool IsBoss;
    EnemyShipData shipData;
    PlayerShipData playerData;

    //AI properties
    //-Inherited from Enemy ship - UnityEngine.AI

    public ShipType ShipType;

    [Header("Enemy Helpers")]
    public GameObject SelectedCircle;

    public int Level;
    public string Name;
    
    public float Damage;

    //-Inherited from Ship - Ship Mechanics

    protected float difficultyModifier = 1f;

    //READING BEHAVIOUR TREE
    BehaviorTree bt;
    protected BehaviorTree behaviorTree
    {
        get
        {
            // The tree is looked up in this object and its children on first use and then cached;
            // the lookup repeats while no tree has been found.
            if (bt == null)
            {
                bt = GetComponentInChildren<BehaviorTree>();
            }
            return bt;
        }
    }

    bool beingBoarded;

    protected List<EnemyFireable> enemyFireables = new List<EnemyFireable>();

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void Start()
    {
        base.Start();

        EventManager.RegisterEnemy(this.transform);
        // The enum name of ShipType serves as the database ID for SpawnShip.
        SpawnShip(ShipType.ToString());

        //Sets the behaviour tree's target based on the player target
        SharedGameObject shared = new SharedGameObject();
        // The target is whichever object carries the Player tag at start, or null when there is
        // none.
        shared.Value = GameObject.FindGameObjectWithTag("Player");
        if (behaviorTree != null)
        {
            behaviorTree.SetVariable("Target", shared);
        }
    }

    protected override void InitializeShip(ShipObject obj)
    {
        // Each cast yields null when the prefab holds another data type. Health is set up before
        // base initialization, so it exists when the guns and ramming are built.
        shipData = obj.EnemyData as EnemyShipData;
        playerData = obj.ShipData as PlayerShipData;
        InitHealth(0, 0);
        base.InitializeShip(obj);
    }

    protected override void OnPaused(bool state)
    {
        base.OnPaused(state);
        if (behaviorTree != null)
        {
            // The behavior tree runs only while the ship is not paused.
            behaviorTree.enabled = !state;
        }
    }

    System.Collections.IEnumerator RepeatingFireCommand()
    {
        // Fires in the last requested direction every half second, for as long as the coroutine
        // runs.
        WaitForSeconds wfs = new WaitForSeconds(0.5f);

        while (true)
        {
            yield return wfs;
            FireCommand(lastDir);
        }
    }

    protected override void OnTakenDamage()
    {
        base.OnTakenDamage();
        // The repeating fire stops once the ship is dead.
        if (!health.IsAlive())
        {
            StopCoroutine("RepeatingFireCommand");
        }
        int fireCount = fireables.Length;
  
    }

    protected override void InitHealth(float amount, float crew)
    {
        base.InitHealth(amount, crew);
        // This relies on a Health component being present, because the base returns early without
        // one. On death, the selection circle is hidden.
        health.OnDeath += Health_OnDeath;
    }

    public void BoardingTriggered(bool state)
    {
        // Reports the boarding state together with this ship's health, then records the state
        // locally.
        EventManager.BoardingTriggered(state, health);
        beingBoarded = state;
    }

    private void Health_OnDeath()
    {
        if(SelectedCircle != null)
        {
            SelectedCircle.SetActive(false);
        }
    }

    protected virtual float GetDifficultyModifier()
    {
        // The difficulty comes from the event manager unless a subclass overrides this method.
        return EventManager.RequestDifficulty();
    }

    protected override void OnDestroy()
    {
        // The agent is stopped only while it is on a NavMesh, before the base cleanup runs.
        if (Navigator.isOnNavMesh)
        {
            Navigator.Stop();
        }
        base.OnDestroy();
    }

    protected override GameObject GetGunForSlot(SlotType slot, bool belowDeck)
    {
        // Maps each slot type to a gun database ID, with the A2 and B2 slots using the _V2 guns.
        // The bool parameter is not used.
        string id = string.Empty;
        switch (slot)
        {
            case SlotType.US_A1:
                id = "US_A1";
                break;
            case SlotType.US_A2:
                id = "US_A1_V2";
                break;
            case SlotType.US_B:
                id = "US_B1";
                break;
            case SlotType.US_C:
                id = "US_C1";
                break;
            case SlotType.US_D:
                id = "US_D";
                break;

            case SlotType.Jap_A1:
                id = "Jap_A1";
                break;
            case SlotType.Jap_A2:
                id = "Jap_A1_V2";
                break;
            case SlotType.Jap_B1:
                id = "Jap_B1";
                break;
            case SlotType.Jap_B2:
                id = "Jap_B1_V2";
                break;
            case SlotType.Jap_C:
                id = "Jap_C1";
                break;
            case SlotType.Jap_D:
                id = "Jap_D";
                break;

            case SlotType.Ger_A:
                id = "Ger_A";
                break;
            case SlotType.Ger_B:
                id = "Ger_B";
                break;
            case SlotType.Ger_C:
                id = "Ger_C";
                break;
            default:
                break;
        }

        return Singleton<Database>.Instance.GetGun(id).Prefab;
    }

    protected override ProjectileType GetProjectileForSlot(SlotType slot)
    {
        // D slots fire scatter shot, and every other slot fires cannonballs.
        ProjectileType ret = ProjectileType.Cannonball;
        switch (slot)
        {
            case SlotType.US_D:
            case SlotType.Jap_D:
                ret = ProjectileType.Scatter;
                break;
        }

        return ret;
    }


    protected override void GetGunValues(int gunCount, out float damage, out float fireRate, out float range)
    {
        // Damage is split evenly over all guns, while fire rate grows with the gun count: Damage
        // 100 with 5 guns gives 20 per gun and a fire rate of 5.
        damage = Damage / gunCount;
        fireRate = 2.5f + (gunCount * 0.5f);
        range = 400f;
    }

    public void SetNavAgentPriority(int prio)
    {
        Navigator.avoidancePriority = prio;
    }

    protected override void InstantiateShip(GameObject ship)
    {
        base.InstantiateShip(ship);
    }

    protected override void SetShipLayer(GameObject go)
    {
        UtilityFunctions.SetLayerRecursively(go, LayerMask.NameToLayer("Enemy"), LayerMask.NameToLayer("Guns"));
        // The spawned model must carry a ShipInfo whose MeshRenderer receives the visibility
        // component.
        go.GetComponent<ShipInfo>().MeshRenderer.gameObject.AddComponent<IsShipVisible>();
    }

    protected override Fireable AddFireableComponent()
    {
        EnemyFireable fireable = gameObject.AddComponent<EnemyFireable>();
        // Enemy fireables are also recorded in enemyFireables when they are created.
        enemyFireables.Add(fireable);
        return fireable;
    }
}
