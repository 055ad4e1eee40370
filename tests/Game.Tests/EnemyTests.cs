/*
 * Drives enemy-side behaviour step by step through EngineLoop. It covers AI steering, enemy and
 * ally spawning with gun batteries, endless spawns with and without exact aim, forts, story
 * enemies switching behaviour trees, deaths, the wave interface and a homing missile. Scene builds
 * the shared catalogue plus one gun prefab under three IDs, cannonball and scatter shells on the
 * Enemy layer, and a Cutter hull under the default ShipType, all registered with Resources through
 * Asset. Ship and Player build an enemy root and a tagged target, and most tests take one Step
 * after setup before asserting on what spawned.
 */
using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The other side of a battle: AI steering, enemy ships, forts, story enemies, deaths, waves.</summary>
public class EnemyTests : EngineTest
{
    /// <summary>
    /// Filled by Scene; tests that add extra ships afterwards reach the catalogue through this
    /// field.
    /// </summary>
    Database database;

    static int Layer(string name) { return LayerMask.NameToLayer(name); }

    /// <summary>
    /// Registers the object under "Enemies/&lt;name&gt;" and hands back the same object, so a
    /// prefab can be built and registered in one expression.
    /// </summary>
    static GameObject Asset(GameObject go) { Resources.Register("Enemies/" + go.name, go); return go; }

    /// <summary>Guns at the given places, turned to their side, each free to turn 60° either way.</summary>
    static ShipDataObject.GunSlot Slot(SlotType type, params Vector3[] at)
    {
        var slot = new ShipDataObject.GunSlot { SlotType = type };
        foreach (Vector3 place in at)
        {
            slot.Locations.Add(place);
            // x = 0 counts as port, so a gun on the centre line faces 270.
            slot.YRotation.Add(place.x > 0 ? 90 : 270);
            slot.RotationLimit.Add(new Vector2(-60, 60));
        }
        return slot;
    }

    /// <summary>The catalogue with guns, cannonball and scatter shells, and one hull named by the default ship type.</summary>
    void Scene()
    {
        database = Catalogue.Build();
        new GameObject("Account").AddComponent<Account>();
        // The project's collision matrix: enemy fire passes enemy hulls and other enemy shells.
        Physics.IgnoreLayerCollision(Layer("Enemy"), Layer("Enemy"));

        // One gun object serves as the prefab for all three gun IDs. Its single muzzle sits one
        // unit above the gun, and it carries no muzzle flashes.
        Gun gun = new GameObject("Gun").AddComponent<Gun>();
        gun.FirePositions = new[] { new GameObject("Muzzle").transform };
        gun.FirePositions[0].SetParent(gun.transform, false);
        gun.FirePositions[0].localPosition = Vector3.up;
        gun.MuzzleFlashes = new ParticleSystem[0];
        foreach (string id in new[] { "US_A1", "US_D", "DeckCannon" })
            database.Guns.Add(new Database.Gun { ID = id, Prefab = Asset(gun.gameObject) });
        foreach (ProjectileType type in new[] { ProjectileType.Cannonball, ProjectileType.Scatter })
        {
            // Shells go on the Enemy layer with gravity off, so they fly straight and, under the
            // ignore rule above, pass through enemy hulls.
            GameObject shell = new GameObject(type.ToString(), typeof(Rigidbody), typeof(SphereCollider)) { layer = Layer("Enemy") };
            shell.GetComponent<Rigidbody>().useGravity = false;
            shell.AddComponent<StraightShell>().type = type;
            ProjectileData data = ScriptableObject.CreateInstance<ProjectileData>();
            data.Type = type;
            data.Shell = Asset(shell);
            database.Projectiles.Add(data);
        }

        // The catalogue's hulls carry player ship data, which enemies spawn from too.
        PlayerShipData cutter = Catalogue.Frigate;
        // The Cutter gets two US_A1 guns on the starboard side at z = −1 and z = 1 and one US_D
        // gun between them. Spawned enemies therefore have batteries of two and one guns.
        cutter.GunSlots.Add(Slot(SlotType.US_A1, new Vector3(3, 0, -1), new Vector3(3, 0, 1)));
        cutter.GunSlots.Add(Slot(SlotType.US_D, new Vector3(3, 0, 0)));
        GameObject hull = new GameObject("Cutter", typeof(BoxCollider));
        hull.GetComponent<BoxCollider>().size = Vector3.one * 4;
        hull.AddComponent<ShipObject>().ShipData = cutter;
        ShipInfo info = hull.AddComponent<ShipInfo>();
        info.MeshRenderer = Child<MeshRenderer>(hull.transform, "Model");
        info.RamColliders = new Collider[] { hull.GetComponent<BoxCollider>() };
        // Naming the hull after the default ShipType lets spawns of that type pick up the Cutter.
        database.Ships.Add(new Database.Ship { ID = default(ShipType).ToString(), Prefab = Asset(hull) });
    }

    static Health Player(Vector3 at)
    {
        GameObject go = new GameObject("Player", typeof(BoxCollider), typeof(Health)) { tag = "Player" };
        go.transform.position = at;
        // A 24-unit box reaches 12 units from its centre, more than the 10-unit stray of the plain
        // aim, so shells aimed near the player still meet the box.
        go.GetComponent<BoxCollider>().size = Vector3.one * 24;
        return go.GetComponent<Health>();
    }

    static T Ship<T>(Vector3 at) where T : EnemyShip
    {
        // EnemyHealth and BehaviorTree sit on the root before the ship component is added, and the
        // NavMeshAgent goes on a child assigned as Navigator.
        GameObject go = new GameObject(typeof(T).Name, typeof(EnemyHealth), typeof(BehaviorTree));
        go.transform.position = at;
        T ship = go.AddComponent<T>();
        ship.Navigator = Child<NavMeshAgent>(ship);
        // Plain enemies get 90 damage, which the battery test splits across three guns.
        if (ship is Enemy) (ship as Enemy).Damage = 90;
        return ship;
    }

    /// <summary>
    /// Tests wait for this to reach zero to know that every fired shell has hit or expired.
    /// </summary>
    static StraightShell[] Shells() { return Object.FindObjectsOfType<StraightShell>(); }

    [Fact]
    public void AiSteersAlongItsAgentsPathAndTurnsAtFullLockToReachATargetBehind()
    {
        EnemyShip ship = Ship<EnemyShip>(Vector3.zero);
        Vector3 ahead = new Vector3(40, 0, 40);
        ship.Navigator.destination = ahead;
        // RunUntil returns true once the condition holds within 600 steps; arrival counts at 2
        // units.
        Assert.True(EngineLoop.RunUntil(() => Vector3.Distance(ship.transform.position, ahead) < 2, 600));

        ship.transform.position = Vector3.zero;
        ship.transform.rotation = Quaternion.identity;
        // Resetting the pose puts this destination behind the ship, so it must turn round before
        // closing in.
        Vector3 behind = ship.Navigator.destination = new Vector3(-5, 0, -40);
        Assert.True(EngineLoop.RunUntil(() => Vector3.Distance(ship.transform.position, behind) < 2, 600));
    }

    [Fact]
    public void EnemyRegistersSpawnsItsShipWithGunsAimsItsTreeAtThePlayerRamsAndPauses()
    {
        Scene();
        Object.FindObjectOfType<Account>().CurrentStoryQuestIndex = 2;
        new GameObject("Audio").AddComponent<WelbeVel.Audio.AudioManager>();
        Health player = Player(new Vector3(40, 0, 0));
        AllyShip ally = Ship<AllyShip>(new Vector3(0, 0, -30));
        var registered = new List<Transform>();
        // Subscribing before the Enemy exists captures the registration raised during its first
        // step.
        EventManager.OnRegisterEnemy += registered.Add;
        Enemy enemy = Ship<Enemy>(Vector3.zero);
        enemy.gameObject.AddComponent<Rigidbody>().useGravity = false;
        Set(enemy, "RamHitEffectPrefab", new GameObject("Splinters"));
        EngineLoop.Step();

        // There is exactly one registration, so the ally does not raise OnRegisterEnemy.
        Assert.Equal(new[] { enemy.transform }, registered);
        ShipInfo hull = enemy.GetComponentInChildren<ShipInfo>();
        Assert.Equal(Layer("Enemy"), hull.gameObject.layer);
        Assert.NotNull(hull.MeshRenderer.GetComponent<IsShipVisible>());
        BehaviorTree tree = enemy.GetComponent<BehaviorTree>();
        // The tree's Target variable holds the object tagged Player.
        Assert.Same(player.gameObject, tree.GetVariable("Target").GetValue());

        EnemyFireable[] batteries = enemy.GetComponents<EnemyFireable>();
        // There is one battery per slot type, in slot order: the two US_A1 guns, then the single
        // US_D.
        Assert.Equal(new[] { 2, 1 }, Array.ConvertAll(batteries, b => b.Guns.Count));
        foreach (EnemyFireable battery in batteries)
            battery.FireCommand();
        Assert.True(EngineLoop.RunUntil(() => Shells().Length == 0, 300));
        // 90 damage over three guns: two cannonballs at the hull, scatter at the crew.
        Assert.Equal(40, player.CurrentHealth);
        Assert.Equal(70, player.CurrentCrew);
        // Rams at a quarter of the Damage stat at upgrade level 0: 200 × 0.5 / 4.
        ally.transform.position = new Vector3(3, 0, 0);
        // One step is enough, because the ally's 4-unit hull at x = 3 spans 1 to 5 and overlaps
        // the enemy's hull, which spans −2 to 2.
        EngineLoop.Step();
        Assert.Equal(75, ally.Health.CurrentHealth);

        // Pausing switches the behaviour tree off.
        enemy.Pause = true;
        Assert.False(tree.enabled);
    }

    [Fact]
    public void AllySpawnsOnTheAllyLayerAndAnEndlessEnemySpawnsOnDemandAimingTrueWithAimbot()
    {
        Scene();
        Transform player = Player(new Vector3(40, 0, 0)).transform;
        List<Transform> allies = new List<Transform>(), enemies = new List<Transform>();
        EventManager.OnRegisterAlly += allies.Add;
        EventManager.OnRegisterEnemy += enemies.Add;
        AllyShip ally = Ship<AllyShip>(new Vector3(0, 0, -30));
        EndlessAI aimbot = Ship<EndlessAI>(Vector3.zero), plain = Ship<EndlessAI>(new Vector3(0, 0, 30));
        EngineLoop.Step();

        Assert.Equal(new[] { ally.transform }, allies);
        Assert.Equal(Layer("Ally"), ally.GetComponentInChildren<ShipInfo>().MeshRenderer.gameObject.layer);
        // The endless ships raise no registration and spawn no hull until SetEnemy is called.
        Assert.Empty(enemies);
        Assert.Null(aimbot.GetComponentInChildren<ShipObject>());

        // The last argument turns exact aim on for one ship and off for the other.
        aimbot.SetEnemy(default(ShipType), 1.5f, true);
        plain.SetEnemy(default(ShipType), 1f, false);
        // Registration order follows the SetEnemy calls.
        Assert.Equal(new[] { aimbot.transform, plain.transform }, enemies);
        aimbot.GetComponents<EnemyFireable>()[0].FireCommand();
        plain.GetComponents<EnemyFireable>()[0].FireCommand();
        // How far from the player each shell's line passes: the plain aim strays up to 10 units each way.
        Func<bool, float[]> misses = fromAimbot => Array.ConvertAll(
            Array.FindAll(Shells(), s => (s.transform.position.z < 10) == fromAimbot),
            s => Vector3.Cross(s.transform.forward, player.position - s.transform.position).magnitude);
        // Each ship fires its two-gun US_A1 battery, four shells in all.
        Assert.Equal(4, misses(true).Length + misses(false).Length);
        // Exact aim passes within 0.01 of the player; the plain aim only within 15.
        Assert.All(misses(true), miss => Assert.True(miss < 0.01f));
        Assert.All(misses(false), miss => Assert.True(miss < 15f));
    }

    [Fact]
    public void FortBuildsItsCannonsAndFiresAtThePlayerInItsConeUntilItDies()
    {
        Scene();
        Health player = Player(new Vector3(40, 0, 0));
        EnemyShipData walls = ScriptableObject.CreateInstance<EnemyShipData>();
        walls.GunSlots.Add(Slot(SlotType.US_A1, new Vector3(3, 0, 0)));
        walls.GunSlots.Add(Slot(SlotType.US_A2, new Vector3(-3, 0, 0)));
        GroundEnemy fort = new GameObject("Fort", typeof(EnemyHealth)).AddComponent<GroundEnemy>();
        fort.Damage = 20;
        fort.shipData = Asset(new GameObject("Walls")).AddComponent<ShipObject>();
        fort.shipData.ShipData = walls;
        EngineLoop.Step();
        // Both slots get a gun built from the fort's ShipObject data.
        Assert.Equal(2, fort.GetComponentsInChildren<Gun>().Length);

        // Entering a slot's cone fires that slot at once, one shell.
        fort.OnPlayerEnteredCone((int)SlotType.US_A1);
        Assert.Single(Shells());
        // Each shot takes 10 health; reaching 90 and then 80 shows that the fort keeps firing
        // while the player stays in the cone.
        Assert.True(EngineLoop.RunUntil(() => player.CurrentHealth == 90, 200));
        Assert.True(EngineLoop.RunUntil(() => player.CurrentHealth == 80, 300));

        // After 100 damage the fort is dead, and 600 more steps leave the player at 80, so its
        // firing has stopped.
        fort.Health.TakeDamage(100, ProjectileType.Cannonball);
        EngineLoop.Run(600);
        Assert.Equal(80, player.CurrentHealth);
    }

    [Fact]
    public void StoryEnemyWaitsMovesWaypointByWaypointAndTurnsHostileWhenToldOrHit()
    {
        Scene();
        StoryEnemy story = Ship<StoryEnemy>(Vector3.zero);
        BehaviorTree tree = story.GetComponent<BehaviorTree>();
        // WaitOnStart leaves the tree disabled after the first step.
        story.WaitOnStart = true;
        story.FiringCones = new GameObject("Cones");
        story.Destinations = new[] { new GameObject("A"), new GameObject("B") };
        story.MoveToPointBehaviour = ScriptableObject.CreateInstance<ExternalBehaviorTree>();
        story.AttackBehaviour = ScriptableObject.CreateInstance<ExternalBehaviorTree>();
        int killed = 0;
        story.OnKilled = new UnityEvent();
        story.OnKilled.AddListener(() => killed++);
        EngineLoop.Step();
        Assert.False(tree.enabled);

        // MoveToPoint enables the tree with the move behaviour, hides the firing cones and sets
        // WayPoint to the next destination. The second call advances from A to B.
        story.MoveToPoint();
        Assert.True(tree.enabled && !story.FiringCones.activeSelf);
        Assert.Same(story.MoveToPointBehaviour, tree.ExternalBehavior);
        Assert.Same(story.Destinations[0], tree.GetVariable("WayPoint").GetValue());
        story.MoveToPoint();
        Assert.Same(story.Destinations[1], tree.GetVariable("WayPoint").GetValue());

        // BecomeHostile swaps to the attack behaviour and shows the cones.
        story.BecomeHostile();
        Assert.Same(story.AttackBehaviour, tree.ExternalBehavior);
        Assert.True(story.FiringCones.activeSelf);

        // After Wait, a hit that does not kill turns the tree back on. Only the killing hit raises
        // OnKilled, and only once.
        story.Wait();
        story.Health.TakeDamage(10, ProjectileType.Cannonball);
        Assert.True(tree.enabled);
        Assert.Equal(0, killed);
        story.Health.TakeDamage(100, ProjectileType.Cannonball);
        Assert.Equal(1, killed);
    }

    [Fact]
    public void EnemyDeathReportsTheKillAndLeavesARuinOrSwapsToTheDestroyedState()
    {
        Scene();
        GameObject ruin = Asset(new GameObject("Ruin", typeof(MeshRenderer)));
        // The ruin is found under the ship ID "Building_Destroyed".
        database.Ships.Add(new Database.Ship { ID = "Building_Destroyed", Prefab = ruin });
        var killed = new List<Transform>();
        EventManager.OnEnemyKilled += killed.Add;
        GameObject tower = new GameObject("Tower", typeof(TutorialEnemyHealth), typeof(GroundDeath));
        tower.transform.position = new Vector3(5, 0, 7);
        tower.transform.rotation = Quaternion.Euler(0, 30, 0);
        StructureDeath gate = new GameObject("Gate", typeof(EnemyHealth)).AddComponent<StructureDeath>();
        gate.AliveState = new GameObject("Standing");
        gate.DestroyedState = new GameObject("Rubble");
        gate.DestroyedState.SetActive(false);
        EngineLoop.Step();

        // A GroundDeath reports the kill, leaves the ruin at the dead object's position and yaw
        // (30), and deactivates the object itself.
        tower.GetComponent<Health>().TakeDamage(100, ProjectileType.Cannonball);
        Assert.Equal(new[] { tower.transform }, killed);
        Transform left = Object.FindObjectOfType<MeshRenderer>().transform;
        Assert.Equal(tower.transform.position, left.position);
        Assert.Equal(30, left.eulerAngles.y, 3);
        Assert.False(tower.activeSelf);

        // A StructureDeath swaps the alive state for the destroyed one, and its kill is reported
        // second.
        gate.GetComponent<Health>().TakeDamage(100, ProjectileType.Cannonball);
        Assert.Equal(gate.transform, killed[1]);
        Assert.True(!gate.AliveState.activeSelf && gate.DestroyedState.activeSelf);
    }

    [Fact]
    public void WaveUiShowsTheClearedAndFailedSetsAndReportsTheirAnimationsFinishing()
    {
        EndlessEventsHandler ui = Make<EndlessEventsHandler>();
        GameObject cleared = new GameObject("Cleared"), failed = new GameObject("Failed");
        ui.EnableOnWaveEnd = ui.DisableOnWaveClearAnimationFinished = new[] { cleared };
        ui.EnableOnWaveFailed = ui.DisableOnWaveFailedAnimationFinished = new[] { failed };
        var finished = new List<string>();
        EventManager.OnWaveClearAnimationFinished += () => finished.Add("clear");
        EventManager.OnWaveFailAnimationFinished += () => finished.Add("fail");

        // The finished calls raise the matching EventManager events and hide their sets, which
        // start active, so both sets are hidden before any wave ends.
        ui.WaveClearedAnimationFinished();
        ui.WaveFailedAnimationFinished();
        Assert.False(cleared.activeSelf || failed.activeSelf);
        // A wave clear shows only the cleared set; a failure then shows the failed set.
        EventManager.WaveClear(3);
        Assert.True(cleared.activeSelf && !failed.activeSelf);
        EventManager.WaveFailed(3);
        Assert.True(failed.activeSelf);
        Assert.Equal(new[] { "clear", "fail" }, finished);

        // While disabled, the handler ignores the global event, so the cleared set stays visible.
        ui.enabled = false;
        EventManager.WaveClearAnimationFinished();
        Assert.True(cleared.activeSelf);
    }

    [Fact]
    public void HomingMissileClimbsThenHomesOnAnEnemyAndHitsIt()
    {
        Scene();
        Enemy enemy = Ship<Enemy>(new Vector3(0, 0, 60));
        HomingProjectile prefab = new GameObject("Missile", typeof(Rigidbody), typeof(SphereCollider)).AddComponent<HomingProjectile>();
        prefab.Rigidbody.useGravity = false;
        prefab.Speed = 30;
        prefab.RotationSpeed = 5;
        Transform launcher = new GameObject("Launcher").transform;
        EngineLoop.Step();

        GameObject missile = EventManager.RequestSpawnProjectile(Asset(prefab.gameObject));
        missile.GetComponent<HomingProjectile>().SetProjectile(launcher, Vector3.zero, 25, false);
        float top = 0;
        // Tracks the highest point while the missile exists. The loop ends once the missile object
        // is destroyed and compares equal to null.
        Assert.True(EngineLoop.RunUntil(() => { if (missile != null) top = Mathf.Max(top, missile.transform.position.y); return missile == null; }, 600));
        // The missile climbs to between 124 and 130 before it homes. Its hit leaves the enemy at
        // 75, matching the 25 passed to SetProjectile.
        Assert.InRange(top, 124f, 130f);
        Assert.Equal(75, enemy.Health.CurrentHealth);

        // A target that dies with no other Enemy left ends the missile; with no Enemy at all it climbs and keeps no target.
        foreach (bool alive in new[] { true, false })
        {
            missile = EventManager.RequestSpawnProjectile(prefab.gameObject);
            missile.GetComponent<HomingProjectile>().SetProjectile(launcher, Vector3.zero, 25, false);
            string log = Log(() =>
            {
                // After 140 steps of flight, the first pass kills the enemy; in the second pass no
                // active Enemy exists at all.
                EngineLoop.Run(140);
                if (alive) enemy.Health.TakeDamage(100, ProjectileType.Cannonball);
                EngineLoop.Step();
            });
            Assert.DoesNotContain("Exception", log);
            Assert.Equal(alive, missile == null);
            // Deactivating the enemy leaves no Enemy for the second pass.
            enemy.gameObject.SetActive(false);
        }
    }
}
