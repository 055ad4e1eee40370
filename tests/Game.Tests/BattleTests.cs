/*
 * Drives the battle code through whole scenes. Each test calls Scene to build the catalogue and
 * the scene objects, steps the engine loop, raises game events through EventManager and asserts on
 * health, shells, guns and ship state. Scene has to run before Mount, because Scene fills the gun
 * field that Mount clones. Ammo, Shell and Asset register test assets with Resources under Battle/
 * names. Target builds a Health with a 4-unit hull box, and Player builds a PlayerShip on a
 * Rigidbody without gravity. The step counts passed to EngineLoop.Run and RunUntil decide how far
 * things have moved when the asserts run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.Audio;
using WelbeVel.SocialPlatforms;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The player's side of a battle: ships from the catalogue, gun batteries, shells and health, run
/// through the engine's fixed step.
/// </summary>
public class BattleTests : EngineTest
{
    /// <summary>
    /// Gun prefab built by Scene. It stays null until Scene runs, so Mount needs Scene first.
    /// </summary>
    GameObject gun;

    static int Layer(string name) { return LayerMask.NameToLayer(name); }

    static T[] All<T>() where T : Object { return Object.FindObjectsOfType<T>(); }

    /// <summary>
    /// The shell is a new StraightShell named after the type, so shells of this ammo can later be
    /// picked out by that name prefix, as the ammo test does with Cannonball.
    /// </summary>
    static void Ammo(Database database, ProjectileType type)
    {
        ProjectileData data = ScriptableObject.CreateInstance<ProjectileData>();
        data.Type = type;
        data.Shell = Shell<StraightShell>(type.ToString()).gameObject;
        database.Projectiles.Add(data);
    }

    Gun Mount(Fireable battery, Vector3 at)
    {
        // Clones the gun prefab as a child of the battery, so the given position is local to the
        // battery, and adds the clone to the battery's Guns list.
        Gun mounted = Object.Instantiate(gun, battery.transform).GetComponent<Gun>();
        mounted.transform.localPosition = at;
        battery.Guns.Add(mounted);
        return mounted;
    }

    static T Asset<T>(T part) where T : Component
    {
        // Registers the part under Battle/ plus its name and returns it, so a new component can be
        // wrapped inline.
        Resources.Register("Battle/" + part.name, part);
        return part;
    }

    static T Shell<T>(string name) where T : Projectile
    {
        GameObject go = new GameObject(name, typeof(Rigidbody), typeof(SphereCollider), typeof(T));
        // Shells fly level without gravity; the arc test turns gravity back on for its mortar.
        go.GetComponent<Rigidbody>().useGravity = false;
        return Asset(go.GetComponent<T>());
    }

    static Health Target(string name, Vector3 at, int layer = 0)
    {
        GameObject go = new GameObject(name);
        go.transform.position = at;
        // The collider is on a child Hull on the given layer while Health is on the parent, so a
        // hit reaches Health from a child collider. The box is 4 units a side, spanning 2 to
        // either side of the position.
        GameObject hull = new GameObject("Hull", typeof(BoxCollider)) { layer = layer };
        hull.transform.SetParent(go.transform, false);
        hull.GetComponent<BoxCollider>().size = Vector3.one * 4;
        return go.AddComponent<Health>();
    }

    Database Scene()
    {
        // Build replaces Catalogue.Frigate on each call, so slot and curve changes made by one
        // test don't reach the next.
        Database database = Catalogue.Build();
        new GameObject("Audio").AddComponent<AudioManager>();
        new GameObject("PowerUps").AddComponent<PowerUpsManager>();
        Account account = new GameObject("Account").AddComponent<Account>();
        // The account picks Sloop, the database ship added below, whose prefab carries
        // Catalogue.Frigate as its ship data; the saved stats are later read back under the name
        // Frigate.
        account.CurrentStoryQuestIndex = 1;
        account.CurrentShipId.Property = "Sloop";
        // Tagged MainCamera so that Camera.main returns it, as the cannon and mortar tests need.
        new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
        // The project's collision matrix: a salvo's shells pass each other and the player's ship.
        Physics.IgnoreLayerCollision(Layer("PlayerFire"), Layer("PlayerFire"));
        Physics.IgnoreLayerCollision(Layer("SpecialPower"), Layer("SpecialPower"));
        Physics.IgnoreLayerCollision(Layer("PlayerFire"), Layer("Player"));
        Physics.IgnoreLayerCollision(Layer("SpecialPower"), Layer("Player"));

        Transform muzzle = new GameObject("Muzzle").transform;
        // The gun's only fire position is one muzzle, 1 unit up, and the gun has no muzzle
        // flashes.
        muzzle.localPosition = Vector3.up;
        Gun g = new GameObject("Gun").AddComponent<Gun>();
        muzzle.SetParent(g.transform, false);
        g.FirePositions = new[] { muzzle };
        g.MuzzleFlashes = new ParticleSystem[0];
        gun = Asset(g).gameObject;
        // Both gun IDs share one prefab, so either of them clones the same test gun.
        database.Guns.Add(new Database.Gun { ID = "US_A1", Prefab = gun });
        database.Guns.Add(new Database.Gun { ID = "US_B1", Prefab = gun });

        GameObject sloop = new GameObject("Sloop");
        sloop.AddComponent<ShipObject>().ShipData = Catalogue.Frigate;
        ShipInfo info = new GameObject("Hull", typeof(BoxCollider)).AddComponent<ShipInfo>();
        info.transform.SetParent(sloop.transform, false);
        info.GetComponent<BoxCollider>().size = Vector3.one * 4;
        // The hull's own box is its only ram collider.
        info.RamColliders = new Collider[] { info.GetComponent<BoxCollider>() };
        database.Ships.Add(new Database.Ship { ID = "Sloop", Prefab = Asset(sloop.GetComponent<ShipObject>()).gameObject });
        return database;
    }

    PlayerShip Player(Vector3 at)
    {
        GameObject go = new GameObject("Player", typeof(Rigidbody), typeof(PlayerHealth)) { tag = "Player" };
        go.GetComponent<Rigidbody>().useGravity = false;
        go.transform.position = at;
        return go.AddComponent<PlayerShip>();
    }

    static ShipDataObject.GunSlot Slot(SlotType type, Vector3 at, float yaw, Vector2 limit)
    {
        // Builds a controllable slot with one location, one yaw and one rotation limit, each at
        // index 0 of its list.
        var slot = new ShipDataObject.GunSlot { SlotType = type, Controllable = true };
        slot.Locations.Add(at);
        slot.YRotation.Add(yaw);
        slot.RotationLimit.Add(limit);
        return slot;
    }

    [Fact]
    public void PlayerShipSpawnsTheAccountsShipWithTheGaragesGunsThatFireAndTakesHitsThroughPlayerHealth()
    {
        // Only Cannonball ammo is registered. The slots are two US_A1 mounts facing 90 and 270
        // degrees and one US_B mount facing 0.
        Ammo(Scene(), ProjectileType.Cannonball);
        Catalogue.Frigate.GunSlots.Add(Slot(SlotType.US_A1, new Vector3(2, 1, 0), 90, new Vector2(-45, 45)));
        Catalogue.Frigate.GunSlots.Add(Slot(SlotType.US_B, new Vector3(0, 1, 3), 0, new Vector2(-90, 90)));
        Catalogue.Frigate.GunSlots.Add(Slot(SlotType.US_A1, new Vector3(-2, 1, 0), 270, new Vector2(-45, 45)));
        PlayerShip ship = Player(Vector3.zero);
        SpecialFireable torpedo = Child<SpecialFireable>(ship, "Torpedo");
        torpedo.SpecialPowerType = SpecialType.Torpedo;
        Mount(torpedo, Vector3.zero);
        Set(torpedo, "shell", Shell<StraightShell>("Torpedo").gameObject);
        int statsChanged = 0;
        float hull = 1;
        ship.OnShipStatsChanged += () => statsChanged++;
        EventManager.OnPlayerHealthChanged += ratio => hull = ratio;
        Health target = Target("Target", new Vector3(0, 0, 60));
        // One step lets the ship build its hull, batteries and guns before the asserts.
        EngineLoop.Step();

        PlayerFireable[] batteries = ship.GetComponents<PlayerFireable>();
        Assert.Equal(Layer("Player"), ship.ShipInfo.gameObject.layer);
        // There is one battery per slot type, in slot order, so the two US_A1 slots share
        // batteries[0] with two guns.
        Assert.Equal(new[] { SlotType.US_A1, SlotType.US_B }, Array.ConvertAll(batteries, f => f.SlotType));
        Assert.Equal(2, batteries[0].Guns.Count);
        Gun starboard = batteries[0].Guns[0];
        Assert.Equal(new Vector3(2, 1, 0), starboard.transform.localPosition);
        // Starboard faces 90 with a ±45 limit, so it may turn within 45 to 135: at 180 it can't
        // attack, and 100 is back inside the limit.
        starboard.Rotate(180);
        Assert.False(starboard.CanAttack(0));
        starboard.Rotate(100);
        EventManager.SpecialUsed(SpecialType.Torpedo, 1);
        // A third of the ship's damage upgrade is the unit that the damage asserts below are
        // scaled by.
        float damage = ship.CalcUpgrade(UpgradeSlotType.Damage) / 3;
        // The torpedo special must reach the target 60 units ahead within 300 steps; the hit is
        // asserted as 1.5 units.
        Assert.True(EngineLoop.RunUntil(() => target.CurrentHealth < 100, 300));
        Assert.Equal(100 - 1.5f * damage, target.CurrentHealth, 3);
        // The target is removed, so shells fired straight ahead later have nothing to hit.
        Object.Destroy(target.gameObject);
        EngineLoop.Step();

        EventManager.FireInput();
        // A broadside fires one shell per gun across both batteries, three in all, on the
        // PlayerFire layer.
        Assert.Equal(3, Array.FindAll(All<StraightShell>(), s => s.gameObject.layer == Layer("PlayerFire")).Length);
        Assert.Equal(2 * 4 * damage, ship.totalDPS, 3);
        Health enemy = Target("Enemy", new Vector3(30, 0, 30));
        EventManager.TargetChanged(enemy.transform);
        EngineLoop.Run(240);
        EventManager.FireInput();
        EngineLoop.Run(300);
        // With the enemy set as target, the salvo lands three units of damage. After
        // NoShipInFiringRange the next salvo leaves the enemy alone, and its three shells fly
        // straight ahead past z 60.
        Assert.Equal(100 - 3 * damage, enemy.CurrentHealth, 3);
        EventManager.NoShipInFiringRange();
        EventManager.FireInput();
        EngineLoop.Run(300);
        Assert.Equal(100 - 3 * damage, enemy.CurrentHealth, 3);
        Assert.Equal(3, Array.FindAll(All<StraightShell>(), s => Mathf.Abs(s.transform.position.x) < 2 && s.transform.position.z > 60).Length);
        // With no target the guns follow the camera yaw within their limits. 60 lies inside
        // starboard's 45 to 135 and inside the US_B gun's -90 to 90, but outside 225 to 315 for
        // the gun facing 270, which stays at 270.
        EventManager.CameraYawChanged(60);
        EngineLoop.Run(30);
        Assert.Equal(new[] { 60f, 270f, 60f }, Array.ConvertAll(new[] { starboard, batteries[0].Guns[1], batteries[1].Guns[0] }, g => Mathf.Round(g.transform.localEulerAngles.y)));

        // Losing half the hull relays the ratio 0.5, and at full throttle the damaged ship covers
        // 8 units in 60 steps.
        ship.Health.TakeDamage(50, ProjectileType.Cannonball);
        Set(ship, "throttleInput", 1f);
        EngineLoop.Run(60);
        Assert.Equal(0.5f, hull);
        Assert.Equal(8, ship.transform.position.z, 1);

        // Saving stores the sail ID under the ship data's name, Frigate. The stats-changed event
        // is expected exactly twice over the whole test.
        ship.ShipSaveStats.SailId = "Red";
        ship.Save();
        Assert.Equal("Red", ShipStats.LoadStats("Frigate").SailId);
        Assert.Equal(2, statsChanged);
    }

    [Fact]
    public void RammingDamagesTheOtherShipAtMostOnceASecond()
    {
        Scene();
        PlayerShip ram = Player(Vector3.zero), other = Player(new Vector3(0, 0, 20));
        GameObject splinters = Asset(new GameObject("Splinters").transform).gameObject;
        Set(ram, "RamHitEffectPrefab", splinters);
        Set(other, "RamHitEffectPrefab", splinters);
        EngineLoop.Step();
        // Each ram hit costs a quarter of the damage upgrade, and both ships take it.
        float damage = ram.CalcUpgrade(UpgradeSlotType.Damage) / 4;

        // The rammer drives at the ship 20 units ahead until the first hit lands, then its
        // throttle is cut.
        Set(ram, "throttleInput", 1f);
        Assert.True(EngineLoop.RunUntil(() => other.Health.CurrentHealth < 100, 200));
        Set(ram, "throttleInput", 0f);
        Assert.Equal(100 - damage, other.Health.CurrentHealth);
        Assert.Equal(100 - damage, ram.Health.CurrentHealth);

        Vector3 contact = other.transform.position;
        // bump moves the other ship 20 units away for one step and then back, so the two hulls
        // part and touch again.
        Action bump = () => { other.transform.position += Vector3.forward * 20; EngineLoop.Step(); other.transform.position = contact; EngineLoop.Step(); };
        // A bump right after the first hit does nothing. The second bump, 60 steps later, takes
        // off a second quarter.
        bump();
        EngineLoop.Run(60);
        Assert.Equal(100 - damage, other.Health.CurrentHealth);
        bump();
        Assert.Equal(100 - 2 * damage, other.Health.CurrentHealth);
    }

    [Fact]
    public void DamageSlowsTheShipAndAStoppedShipCanBeBoarded()
    {
        Scene();
        PlayerShip ship = Player(Vector3.zero);
        Set(ship, "throttleInput", 1f);
        // Undamaged at full throttle, the ship covers 10 units in 60 steps.
        EngineLoop.Run(60);
        Assert.Equal(10, ship.transform.position.z, 1);

        // After 80 cannon and 100 scatter damage it covers only 5 more units in the next 60 steps,
        // and it still can't be boarded.
        ship.Health.TakeDamage(80, ProjectileType.Cannonball);
        ship.Health.TakeDamage(100, ProjectileType.Scatter);
        EngineLoop.Run(60);
        Assert.Equal(15, ship.transform.position.z, 1);
        Assert.False(ship.CanBeBoarded);

        // A chain hit of 50 stops the ship: it moves no further and can now be boarded.
        ship.Health.TakeDamage(50, ProjectileType.Chain);
        EngineLoop.Run(60);
        Assert.Equal(15, ship.transform.position.z, 1);
        Assert.True(ship.CanBeBoarded);
    }

    [Fact]
    public void ShellDamagesByTypeOnceAroundItsHitPlaysItsEffectAndDespawns()
    {
        Scene();
        HitEffect effect = new GameObject("Splash").AddComponent<HitEffect>();
        // A half-second clip (22050 samples at 44100 Hz); the test expects AudioManager's source
        // to be playing after the hit.
        effect.Clip = AudioClip.Create("Splash", 22050, 1, 44100, false);
        StraightShell chain = Shell<StraightShell>("Chain");
        chain.type = ProjectileType.Chain;
        chain.HitFX = Asset(effect).gameObject;
        // A shell that hits nothing ends by selfDestructTime. The miss below is checked alive
        // after 170 steps and gone 15 steps later.
        chain.selfDestructTime = 3;
        Health target = Target("Target", new Vector3(0, 0, 20));
        // The neighbour's box spans x 2 to 6 and touches the target's box, which spans -2 to 2, so
        // the neighbour lies in the splash.
        Health neighbour = Target("Neighbour", new Vector3(4, 0, 20));
        // A second collider on the neighbour's hull checks that the splash damages each Health
        // once, not once per collider: the neighbour ends at the same 20 sail integrity as the
        // target.
        neighbour.GetComponentInChildren<BoxCollider>().gameObject.AddComponent<SphereCollider>();
        // A fort 30 units off, whose turret's 40-unit range sphere (a trigger) reaches into the splash.
        SphereCollider range = Target("Fort", new Vector3(30, 0, 20)).gameObject.AddComponent<SphereCollider>();
        range.radius = 40;
        range.isTrigger = true;
        Transform start = new GameObject("Ship").transform;
        EngineLoop.Step();

        GameObject shell = EventManager.RequestSpawnProjectile(chain.gameObject);
        // The start transform is what the target records as its last attacker.
        shell.GetComponent<Projectile>().SetProjectile(start, target.transform.position, 30, true);
        Assert.True(EngineLoop.RunUntil(() => shell == null, 200));
        // The chain shell takes sails only: the target's hull stays at 100.
        Assert.Equal(20, target.CurrentSailIntegrity);
        Assert.Equal(100, target.CurrentHealth);
        Assert.Equal(20, neighbour.CurrentSailIntegrity);
        // The fort's hull is 30 units away and is reached only through its trigger sphere; its
        // asserted sail integrity is 50, not the 20 on the two hulls.
        Assert.Equal(50, range.GetComponent<Health>().CurrentSailIntegrity);
        Assert.Same(start, target.lastAttacker);
        HitEffect splash = Object.FindObjectOfType<HitEffect>();
        Assert.True(Singleton<AudioManager>.Instance.GetComponent<AudioSource>().isPlaying);
        // The splash effect is expected to remove itself within 40 steps.
        Assert.True(EngineLoop.RunUntil(() => splash == null, 40));

        GameObject miss = EventManager.RequestSpawnProjectile(chain.gameObject);
        // Aimed straight back, away from every target.
        miss.GetComponent<Projectile>().SetProjectile(start, Vector3.back * 100, 30, true);
        EngineLoop.Run(170);
        Assert.NotNull(miss);
        EngineLoop.Run(15);
        Assert.True(miss == null);
    }

    [Fact]
    public void ArcAndAirstrikeShellsEndAtTheirTarget()
    {
        Scene();
        new GameObject("Player").tag = "Player";
        PathShell arc = Shell<PathShell>("Mortar");
        arc.GetComponent<Rigidbody>().useGravity = true;
        HomingAirstrike plane = Shell<HomingAirstrike>("Plane");
        plane.Speed = 20;
        plane.RotationSpeed = 4;
        Health first = Target("First", new Vector3(0, 0, 30), Layer("Enemy"));
        Health second = Target("Second", new Vector3(10, 0, 40), Layer("Enemy"));
        EngineLoop.Step();

        GameObject shell = EventManager.RequestSpawnProjectile(arc.gameObject);
        shell.GetComponent<PathShell>().SetProjectile(shell.transform, new Vector3(40, 0, 0), 10, false);
        // The shell is launched at 14 up and 14 along x under gravity, toward a point 40 units
        // along x. It must despawn past x 34, near that point rather than short of it.
        shell.GetComponent<Rigidbody>().velocity = new Vector3(14, 14, 0);
        Vector3 last = Vector3.zero;
        Assert.True(EngineLoop.RunUntil(() => { if (shell != null) last = shell.transform.position; return shell == null; }, 300));
        Assert.True(last.x > 34, "despawned at " + last);

        // With the first target destroyed, the homing plane sent at it must end on the second
        // target, 10 across and 10 further, which loses 25, the number passed to SetProjectile.
        first.TakeDamage(100, ProjectileType.Cannonball);
        GameObject strike = EventManager.RequestSpawnProjectile(plane.gameObject);
        strike.transform.position = new Vector3(0, 15, 0);
        strike.GetComponent<HomingAirstrike>().SetProjectile(first.transform, first.transform.position, 25, false);
        Assert.True(EngineLoop.RunUntil(() => strike == null, 300));
        Assert.Equal(75, second.CurrentHealth);
    }

    [Fact]
    public void CannonBatteryFiresAsManyGunsAsRoundsAndThePickupRaisesItsDamage()
    {
        Ammo(Scene(), ProjectileType.Cannonball);
        Camera.main.transform.position = new Vector3(0, 5, -10);
        Health target = Target("Target", new Vector3(0, 5, 40));
        int rounds = 2, gunsFired = 0;
        var used = new List<string>();
        // rounds caps how many guns fire. With 2 rounds, two of the three guns fire, the salvo is
        // logged as one use (Cannonball:1), and 1 round is left, so the next salvo has a single
        // shell.
        EventManager.OnRequestAmmoAmount += type => rounds;
        EventManager.OnAmmoUsed += (type, amount) => { used.Add(type + ":" + amount); rounds -= amount; };
        EventManager.OnGunsFired += rate => gunsFired++;
        PlayerFireable battery = new GameObject("Battery").AddComponent<PlayerFireable>();
        battery.ProjectileType = ProjectileType.Cannonball;
        battery.Controllable = true;
        // ~0 sets every bit, so every layer counts as a fire layer.
        battery.FireLayer = ~0;
        battery.SetGunValues(10, 0.5f, 400);
        for (int i = -1; i <= 1; i++)
            Mount(battery, new Vector3(i * 2, 0, 0));
        EngineLoop.Step();

        EventManager.FireInput();
        Assert.Equal(2, All<StraightShell>().Length);
        Assert.Equal(new[] { "Cannonball:1" }, used);
        Assert.Equal(2, gunsFired);
        Assert.True(EngineLoop.RunUntil(() => All<StraightShell>().Length == 0, 200));
        // The asserts fit 10 damage per shell: two hits take the target from 100 to 80.
        Assert.Equal(80, target.CurrentHealth);

        // After the 0.5 damage pickup, the next salvo's single shell takes 15 (10 × 1.5), leaving
        // 65.
        EventManager.Pickup(PickupType.DamageIncrease, 0.5f);
        EventManager.FireInput();
        Assert.Single(All<StraightShell>());
        EngineLoop.Run(200);
        Assert.Equal(65, target.CurrentHealth);
    }

    [Fact]
    public void AmmoRunningOutMidSalvoSwitchesAfterItAndUnlimitedFireCountsAStat()
    {
        Database database = Scene();
        Ammo(database, ProjectileType.Chain);
        Ammo(database, ProjectileType.Cannonball);
        int chains = 1;
        // Chain has one round, and every other type answers -1. When the chain count reaches zero,
        // the handler switches the ammo type to Cannonball.
        EventManager.OnRequestAmmoAmount += type => type == ProjectileType.Chain ? chains : -1;
        EventManager.OnAmmoUsed += (type, amount) => { if ((chains -= amount) == 0) EventManager.AmmoTypeChanged(ProjectileType.Cannonball); };
        PlayerFireable battery = new GameObject("Battery").AddComponent<PlayerFireable>();
        battery.ProjectileType = ProjectileType.Chain;
        battery.Controllable = true;
        Mount(battery, Vector3.zero);
        Mount(battery, Vector3.zero);
        EngineLoop.Step();
        int stat = PlayerStatsManager.Instance.GetStat(PlayerStatsUpdater.Cannon_Normal);

        EventManager.FireInput();
        // Right after this salvo the battery has already switched to Cannonball.
        Assert.Equal(ProjectileType.Cannonball, battery.ProjectileType);
        // The salvo 70 steps later fires Cannonball from both guns while -1 is answered, and it
        // raises the Cannon_Normal stat by one.
        EngineLoop.Run(70);
        EventManager.FireInput();
        Assert.Equal(2, Array.FindAll(All<StraightShell>(), s => s.name.StartsWith("Cannonball")).Length);
        Assert.Equal(stat + 1, PlayerStatsManager.Instance.GetStat(PlayerStatsUpdater.Cannon_Normal));
    }

    [Fact]
    public void GroundTurretFiresOnWhatEntersItsRange()
    {
        Ammo(Scene(), ProjectileType.Cannonball);
        GroundFireable turret = new GameObject("Fort").AddComponent<GroundFireable>();
        turret.ProjectileType = ProjectileType.Cannonball;
        // The asserts fit 10 damage per hit: a ship at 60 draws no fire, and at 20 one hit takes
        // it to 90.
        turret.SetGunValues(10, 2, 30);
        Mount(turret, Vector3.zero);
        Health ship = Target("Ship", new Vector3(0, 0, 60));
        ship.gameObject.AddComponent<Rigidbody>().useGravity = false;
        // Turned off before its Start, when it has no detector yet.
        string log = Log(() => { turret.enabled = false; turret.enabled = true; });
        EngineLoop.Run(10);
        Assert.Empty(All<StraightShell>());

        ship.transform.position = new Vector3(0, 0, 20);
        Assert.True(EngineLoop.RunUntil(() => ship.CurrentHealth < 100, 100));
        Assert.Equal(90, ship.CurrentHealth);

        // Disabled or deactivated and back, it fires on the next ship to enter.
        log += Log(() =>
        {
            turret.enabled = false;
            turret.enabled = true;
            turret.gameObject.SetActive(false);
            turret.gameObject.SetActive(true);
        });
        // None of the toggles may log an exception.
        Assert.DoesNotContain("Exception", log);
        // The ship leaves, waits 120 steps out of reach and comes back, and it must be hit again.
        ship.transform.position = new Vector3(0, 0, 60);
        EngineLoop.Run(120);
        ship.transform.position = new Vector3(0, 0, 20);
        Assert.True(EngineLoop.RunUntil(() => ship.CurrentHealth < 90, 100));
    }

    [Fact]
    public void TorpedoesFireThreeShotsAndTheMissileOneOnTheirSpecial()
    {
        Scene();
        StraightShell torpedoShell = Shell<StraightShell>("Torpedo");
        var specials = new Dictionary<SpecialType, SpecialFireable>();
        foreach (SpecialType type in new[] { SpecialType.Torpedo, SpecialType.Missile })
        {
            SpecialFireable special = new GameObject(type.ToString()).AddComponent<SpecialFireable>();
            special.SpecialPowerType = type;
            Mount(special, Vector3.zero);
            Set(special, "shell", torpedoShell.gameObject);
            specials[type] = special;
        }
        Health target = Target("Target", new Vector3(0, 0, 60));
        EngineLoop.Step();
        // Only the torpedo special is initialised, with 40.
        specials[SpecialType.Torpedo].InitializeSpecial(40);

        EventManager.SpecialUsed(SpecialType.Torpedo, 1);
        StraightShell[] torpedoes = All<StraightShell>();
        // One use fires three torpedoes on the SpecialPower layer, and together they take the
        // target from 100 to 40.
        Assert.Equal(3, torpedoes.Length);
        Assert.All(torpedoes, t => Assert.Equal(Layer("SpecialPower"), t.gameObject.layer));
        Assert.True(EngineLoop.RunUntil(() => target.CurrentHealth < 100, 300));
        Assert.Equal(40, target.CurrentHealth);

        EventManager.SpecialUsed(SpecialType.Missile, 1);
        // The missile uses the same shell and is told apart by its EnemyDetection layer.
        StraightShell missile = Array.Find(All<StraightShell>(), s => s.gameObject.layer == Layer("EnemyDetection"));
        Assert.NotNull(missile);
    }

    [Fact]
    public void MortarArcFollowsTheTouchedTargetAndShowsItsReach()
    {
        Scene();
        // A thin sea box 1000 units wide, with its top at y 0, gives the touch something to land
        // on.
        BoxCollider sea = new GameObject("Sea").AddComponent<BoxCollider>();
        sea.size = new Vector3(1000, 0.1f, 1000);
        sea.transform.position = new Vector3(0, -0.05f, 0);
        Camera camera = Camera.main;
        camera.transform.position = new Vector3(0, 200, 10);
        // The camera looks straight down from 200 over z 10, so the viewport point of (x, 0, 10),
        // scaled by the screen size, is the touch for that world point.
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        SpecialFireableMortar mortar = new GameObject("Mortar").AddComponent<SpecialFireableMortar>();
        mortar.transform.position = new Vector3(0, 0, 10);
        LineRenderer line = Mount(mortar, Vector3.zero).gameObject.AddComponent<LineRenderer>();
        mortar.MortarFireZone = new GameObject("FireZone");
        mortar.MortarFireZone.transform.SetParent(mortar.transform, false);
        mortar.FireZoneRenderer = mortar.MortarFireZone.AddComponent<MeshRenderer>();
        mortar.FireZoneRenderer.sharedMaterial = line.sharedMaterial = new Material(Shader.Find("Zone"));
        EngineLoop.Step();
        EventManager.AmmoTypeChanged(ProjectileType.MortarBall);

        foreach (float x in new[] { 55f, 205f })
        {
            Vector3 view = camera.WorldToViewportPoint(new Vector3(x, 0, 10));
            EventManager.TouchInputBattleMap(new Vector3(view.x * Screen.width, view.y * Screen.height));
            EngineLoop.Step();
            Assert.Equal(x, mortar.MortarFireZone.transform.position.x, 1);
            // The arc line has 12 + ceil(x/10) points: 18 at x 55 and 33 at x 205.
            Assert.Equal(12 + Mathf.CeilToInt(x / 10), line.positionCount);
            // x 55 is within reach and shows green, while x 205 is out of reach and shows red;
            // only within reach must the arc end at the touched x.
            Assert.Equal(x < 125 ? Color.green : Color.red, line.material.color);
            Assert.Equal(line.material.color, mortar.FireZoneRenderer.material.color);
            if (x < 125) Assert.Equal(x, mortar.ArcArray[mortar.ArcArray.Length - 1].x, 0);
        }
    }

    [Fact]
    public void HealthTakesDamageByTypeAndDiesOnceWithItsSoundAndFire()
    {
        Scene();
        Health health = Target("Ship", Vector3.zero);
        health.DestroySound = AudioClip.Create("Boom", 44100, 1, 44100, false);
        ParticleSystem fire = new GameObject("Fire").AddComponent<ParticleSystem>();
        fire.transform.SetParent(health.transform);
        // The fire must start inactive and come on at death.
        PlayDeathFX fx = fire.gameObject.AddComponent<PlayDeathFX>();
        fx.fire = new[] { fire };
        int deaths = 0;
        health.OnDeath += () => deaths++;
        EngineLoop.Step();
        Assert.False(fire.gameObject.activeSelf);

        health.TakeDamage(20, ProjectileType.Chain);
        health.TakeDamage(30, ProjectileType.Scatter);
        health.Damage(40);
        health.RecoverHealth(10);
        health.RecoverCrew(100);
        float hull, sails, crew;
        health.GetHealthStates(out hull, out sails, out crew);
        // GetHealthStates gives ratios rather than amounts: hull 0.7, sails 0.6 and crew 1 after
        // these calls.
        Assert.Equal(new[] { 0.7f, 0.6f, 1f }, new[] { hull, sails, crew });

        // The 200 mortar hit kills, and the 10 that follows must not raise a second death.
        health.TakeDamage(200, ProjectileType.MortarBall);
        health.TakeDamage(10, ProjectileType.Cannonball);
        Assert.Equal(1, deaths);
        Assert.False(health.IsAlive());
        Assert.True(Singleton<AudioManager>.Instance.GetComponent<AudioSource>().isPlaying);
        Assert.True(fire.gameObject.activeSelf && fire.isPlaying);

        fx.ResetFX();
        // The ship is revived with 50 hull and sails and 20 crew, and after ResetFX the fire is
        // off.
        health.ResetHealth(50, 20);
        Assert.False(fire.gameObject.activeSelf || fire.isPlaying);
        Assert.True(health.IsAlive());
        Assert.Equal(new[] { 50f, 50f, 20f }, new[] { health.CurrentHealth, health.CurrentSailIntegrity, health.CurrentCrew });
    }

    [Fact]
    public void PlayerHealthRelaysHalvesUnderDefenceDiesInTwoStepsAndTheSpecialsReachUiAndRepair()
    {
        Scene();
        // The relayed ratios fit halved hits under DoubleDefence: 40 becomes 20 off 100 hull,
        // giving 0.8, and 50 becomes 25 off 100 crew, giving 0.75.
        Singleton<PowerUpsManager>.Instance.ActivePowerUps.Add(PowerUpType.DoubleDefence);
        PlayerHealth health = new GameObject("Player").AddComponent<PlayerHealth>();
        ParticleSystem fire = new GameObject("Fire").AddComponent<ParticleSystem>();
        fire.transform.SetParent(health.transform);
        fire.gameObject.AddComponent<PlayDeathFX>().fire = new[] { fire };
        var relayed = new List<string>();
        bool offered = false;
        EventManager.OnPlayerHealthChanged += ratio => relayed.Add("hull " + ratio);
        EventManager.OnPlayerCrewChanged += (ratio, start) => relayed.Add("crew " + ratio + "/" + start);
        EventManager.OnPreKillPlayer += () => offered = true;
        EngineLoop.Step();
        // ResetHealth relays full hull and crew first, as hull 1 and crew 1/100.
        health.ResetHealth();

        health.TakeDamage(40, ProjectileType.Cannonball);
        health.TakeDamage(50, ProjectileType.Scatter);
        Assert.Equal(new[] { "hull 1", "crew 1/100", "hull 0.8", "crew 0.75/100" }, relayed);
        // A fatal hit only offers the pre-kill step; the player dies once PlayerKilled is raised.
        health.TakeDamage(400, ProjectileType.Cannonball);
        Assert.True(offered && health.IsAlive());
        EventManager.PlayerKilled();
        Assert.False(health.IsAlive());
        Assert.True(fire.isPlaying);

        PowerUpsEvent relay = Make<PowerUpsEvent>();
        relay.OnUse = new PowerUpsEvent.SpecialUnityEvent();
        relay.OnClick = new PowerUpsEvent.SpecialUnityEvent();
        relay.OnUse.AddListener(type => relayed.Add("use " + type));
        relay.OnClick.AddListener(type => relayed.Add("click " + type));
        // Of these three events, the missile click, the repair's full hull and its use reach the
        // listeners, while the missile used with 0 adds nothing. Repair also revives the player
        // and stops the fire.
        EventManager.SpecialClick(SpecialType.Missile, 2);
        EventManager.SpecialUsed(SpecialType.Missile, 0);
        EventManager.SpecialUsed(SpecialType.Repair, 1);
        Assert.True(health.IsAlive() && !fire.isPlaying);
        Assert.Equal(new[] { "click Missile", "hull 1", "use Repair" }, relayed.GetRange(relayed.Count - 3, 3));
    }

    [Fact]
    public void SailsDissolveWithHullHealthByTheShipsCurveAndFullyOnDeath()
    {
        Scene();
        Catalogue.Frigate.SailsDamageCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
        PlayerShip ship = Player(Vector3.zero);
        ship.gameObject.SetActive(false);
        SailFX sails = ship.gameObject.AddComponent<SailFX>();
        sails.DefaultDamageMat = new Material(Shader.Find("Sails"));
        ship.gameObject.SetActive(true);
        EngineLoop.Step();

        // 25 damage leaves hull 0.75, so the dissolve value is the curve at 0.75, which is 0.25
        // for this line from 1 down to 0.
        ship.Health.TakeDamage(25, ProjectileType.Cannonball);
        Assert.Equal(Catalogue.Frigate.SailsDamageCurve.Evaluate(0.75f), sails.SailDamageMat.GetFloat("_Dissolve"), 3);
        ship.Health.TakeDamage(100, ProjectileType.Cannonball);
        // After death and 425 more steps, the sails must be fully dissolved.
        EngineLoop.Run(7 * 60 + 5);
        Assert.Equal(1, sails.SailDamageMat.GetFloat("_Dissolve"), 3);
    }
}
