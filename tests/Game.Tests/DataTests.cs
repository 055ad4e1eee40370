/*
 * Exercises the game's data layer through the shared catalogue and the engine loop. It covers
 * Database lookups by name, index and type, ship progress stored as XML in PlayerPrefs, balance
 * tables with clamped indices, boost averages turned into ranks, per-ship session state, gun
 * turning and cooldown, mission rewards, currency bounds and derived-type discovery. Each test
 * inherits EngineTest, so it starts from a reset engine. Tests that read the Database call
 * Catalogue.Build before any lookup, since that call also installs its result as
 * Database.Instance.
 */
using System;
using UnityEngine;
using WelbeVel.Serialize;
using WelbeVel.Tools;
using Xunit;

public class DataTests : EngineTest
{
    [Fact]
    public void CatalogueFindsEntriesAndLoadsThemOnFirstUse()
    {
        Database database = Catalogue.Build();
        Assert.Same(database, Database.Instance);

        Database.Ship frigate = database.GetShip("Frigate");
        Assert.Equal("Frigate", frigate.Prefab.name);
        // The integer overload does not use the position that GetShipIndex reports: 9 reaches
        // Frigate, whose index reads 1, or 0 with the boolean flag set.
        Assert.Same(frigate, database.GetShip(9));
        // Each lookup has its own rule for an empty key: ships fall back to the Galleon entry,
        // flags give null, and sails give an entry whose ID is null.
        Assert.Equal("Galleon", database.GetShip(string.Empty).ID);
        Assert.Equal(1, database.GetShipIndex("Frigate"));
        Assert.Equal(0, database.GetShipIndex("Frigate", true));
        // Position 0 is Galleon while the name reaches Frigate.
        Assert.Same(Catalogue.Galleon, database.GetShipData(0));
        Assert.Same(Catalogue.Frigate, database.GetShipData("Frigate"));
        Assert.Equal("Plating", database.GetEquipment("Plating").Prefab.name);
        Assert.Same(database.GunsUpgrades[0], database.GetGunUpgrade("BigGuns"));
        // An unknown upgrade ID yields null rather than a default entry.
        Assert.Null(database.GetSailUpgrade("Unknown"));

        // The sail entry has only Path and still gets an Icon, so Path is the icon source; the
        // flag adds Path2 and also gets a Texture once GetFlag has returned it.
        database.Flags.Add(new Database.Flag { ID = "Union", Path = "Flags/Union", Path2 = "Flags/UnionTexture" });
        database.Sails.Add(new Database.Flag { ID = "Red", Path = "Sails/Red" });
        Database.Flag union = database.GetFlag("Union");
        Assert.NotNull(union.Icon);
        Assert.NotNull(union.Texture);
        Assert.Null(database.GetFlag(string.Empty));
        Assert.NotNull(database.GetSail("Red").Icon);
        // Flags and sails are separate lists, so an ID added only to Flags is not found by
        // GetSail.
        Assert.Null(database.GetSail("Union"));
        Assert.Null(database.GetSail(string.Empty).ID);

        TreasureData treasure = ScriptableObject.CreateInstance<TreasureData>();
        // Registering the asset under the quest's Path lets the lookup hand back that same
        // TreasureData. TreasureID.None reaches the only quest added, while an ID of 5 has no
        // entry and logs an error.
        Resources.Register("Treasures/Gold", treasure);
        database.TreasureQuests.Add(new Database.TreasureQuest { Path = "Treasures/Gold" });
        Assert.Same(treasure, database.GetTreasureQuest(TreasureID.None).TreasureData);

        database.QuestIcons.Add(new Database.QuestIcon { QuestType = QuestType.Kill, Path = "Quests/Kill" });
        database.QuestIcons.Add(new Database.QuestIcon { MainQuest = true, Path = "Quests/Main" });
        // Asking for a main quest returns the MainQuest icon even though a Kill icon matches the
        // type; the loaded icon carries the last segment of its path as its name.
        Assert.Equal("Main", database.GetQuestIcon(QuestType.Kill, true).name);

        ProjectileData chain = ScriptableObject.CreateInstance<ProjectileData>();
        chain.Type = ProjectileType.Chain;
        database.Projectiles.Add(chain);
        Assert.Same(chain, database.GetProjectile(ProjectileType.Chain));

        MissionDataObject first = ScriptableObject.CreateInstance<MissionDataObject>();
        database.Missions.Add(first);
        database.Missions.Add(ScriptableObject.CreateInstance<MissionDataObject>());
        Assert.Same(first, database.GetMission(0));
        // Asking for index 2 with two missions returns the last one, so the index is clamped to
        // the end of the list.
        Assert.Same(database.Missions[1], database.GetMission(2));

        // Failed gun, ship and treasure-quest lookups print "Unable to find ..." to standard
        // output and return null; Log captures that output around the call.
        Assert.Contains("Unable to find Gun: Cannon", Log(() => Assert.Null(database.GetGun("Cannon"))));
        Assert.Contains("Unable to find Ship: Sloop", Log(() => Assert.Null(database.GetShip("Sloop"))));
        Assert.Contains("Unable to find TreasureQuest", Log(() => Assert.Null(database.GetTreasureQuest((TreasureID)5))));
    }

    [Fact]
    public void ShipProgressIsSavedAsXmlAndUnlockedByType()
    {
        Catalogue.Build();

        // LoadStats takes either the ship data or its ID. The Frigate loads unlocked with five
        // upgrade slots, while the Galleon loads locked until UnlockShip is called.
        ShipStats frigate = ShipStats.LoadStats(Catalogue.Frigate);
        Assert.True(frigate.Unlocked);
        Assert.Equal(5, frigate.Upgrades.Count);
        Assert.False(ShipStats.LoadStats("Galleon").Unlocked);

        frigate.GetUpgrade(UpgradeSlotType.Hull).Level = 3;
        frigate.GetUpgrade(UpgradeSlotType.Damage).Level = 2;
        frigate.SailId = "FastSails";
        // The save is XML text stored under the PlayerPrefs key "<ID>_Stats", which LoadStats
        // reads back.
        ShipStats.SaveStats("Frigate", frigate);
        Assert.StartsWith("<?xml", PlayerPrefs.GetString("Frigate_Stats"));

        ShipStats loaded = ShipStats.LoadStats("Frigate");
        Assert.Equal(3, loaded.GetUpgrade(UpgradeSlotType.Hull).Level);
        // Level01 is the level as a fraction of the top level. Level 2 gives 0.5, which fits a top
        // level of 4, the same value the Galleon averages after UnlockShip with true.
        Assert.Equal(0.5f, loaded.GetUpgrade(UpgradeSlotType.Damage).Level01);
        Assert.Equal("FastSails", loaded.SailId);
        // With Hull at 3, Damage at 2 and the other three slots at 0, the average is (3 + 2 + 0 +
        // 0 + 0) / 5 = 1.
        Assert.Equal(1, loaded.GetAverageLevel());

        ShipStats.UnlockShip("Galleon", true);
        ShipStats galleon = ShipStats.LoadStats(Catalogue.Galleon);
        Assert.True(galleon.Unlocked);
        Assert.Equal(4, galleon.GetAverageLevel());

        // Truncated XML does not throw; loading falls back to a locked record.
        PlayerPrefs.SetString("Galleon_Stats", "<ShipStats><Unlocked>");
        Assert.False(ShipStats.LoadStats(Catalogue.Galleon).Unlocked);
    }

    [Fact]
    public void BalanceTableClampsAndFallsBack()
    {
        GlobalStats stats = ScriptableObject.CreateInstance<GlobalStats>();
        // An empty GlobalStats answers 0 or null for every lookup instead of throwing on its
        // missing tables.
        Assert.Equal(0, stats.GetItemGoldStats(ItemType.None));
        Assert.Equal(0, stats.GetStructureExperience(2));
        Assert.Equal(0, stats.GetGlobalUpgradeValues(1));
        Assert.Null(stats.GetShipStats(UpgradeSlotType.Hull));

        stats.ItemStats = new[] { new ItemStats { ItemType = ItemType.None, BasePrice = 25 } };
        stats.StructureStats = new[] { new StructureExperience { UpgradeLevel = 10 }, new StructureExperience { UpgradeLevel = 20 } };
        stats.GlobalUpgradeValues = new[] { 0.1f, 0.2f, 0.4f };
        stats.ShipStats = new[] { new ShipStatistics { Type = UpgradeSlotType.Crew, Value = 30 } };

        Assert.Equal(25, stats.GetItemGoldStats(ItemType.None));
        // Out-of-range indices clamp to the table: 7 on a two-entry table gives the last value,
        // 20, and -1 gives the first, 10.
        Assert.Equal(20, stats.GetStructureExperience(7));
        Assert.Equal(10, stats.GetStructureExperience(-1));
        // The top upgrade level reads the last of the three values, 0.4.
        Assert.Equal(0.4f, stats.GetGlobalUpgradeValues(GlobalStats.MaxUpgradeLevel));
        Assert.Equal(30, stats.GetShipStats(UpgradeSlotType.Crew).Value);
        Assert.Null(stats.GetShipStats(UpgradeSlotType.Hull));

        MinMax range = new MinMax { Min = 10, Max = 20 };
        // Lerp counts up from Min, so 10 + 0.5 × 10 = 15. LerpInvert counts down from Max, so 20 −
        // 0.25 × 10 = 17.5. A factor above 1 clamps, so Lerp(2) gives 20, not 30.
        Assert.Equal(15, range.Lerp(0.5f));
        Assert.Equal(17.5f, range.LerpInvert(0.25f));
        Assert.Equal(20, range.Lerp(2));
    }

    [Fact]
    public void UpgradeAndCommanderBoostsAverageIntoARank()
    {
        SailsModifiere sails = ScriptableObject.CreateInstance<SailsModifiere>();
        sails.Boost = new[] { new Boost { Type = UpgradeSlotType.Speed, Value = 1.5f }, new Boost { Type = UpgradeSlotType.Hull, Value = 0.9f } };
        // A slot with no entry reads as a neutral 1, and GetBoost builds a fresh Boost of the
        // asked type with Value 1 rather than returning null.
        Assert.Equal(1.5f, sails.GetBoostValue(UpgradeSlotType.Speed));
        Assert.Equal(1f, sails.GetBoostValue(UpgradeSlotType.Crew));
        Boost missing = sails.GetBoost(UpgradeSlotType.Crew);
        Assert.Equal(UpgradeSlotType.Crew, missing.Type);
        Assert.Equal(1f, missing.Value);
        // The average covers only the listed entries, (1.5 + 0.9) / 2 = 1.2, and the rank is that
        // average times 20, giving 24. The commander's (1 + 1.5 + 2) / 3 = 1.5 gives 30 the same
        // way.
        Assert.Equal(1.2f, sails.GetAverageBoosts(), 4);
        Assert.Equal(24, sails.Rank);

        CommanderDataObject commander = ScriptableObject.CreateInstance<CommanderDataObject>();
        // The first entry keeps the default slot type.
        commander.Boost = new[] { new Boost { Value = 1f }, new Boost { Type = UpgradeSlotType.Damage, Value = 1.5f }, new Boost { Type = UpgradeSlotType.Speed, Value = 2f } };
        Assert.Equal(2f, commander.GetBoost(UpgradeSlotType.Speed).Value);
        Assert.Equal(1f, commander.GetBoost(UpgradeSlotType.Cargo).Value);
        Assert.Equal(30, commander.Rank);
    }

    [Fact]
    public void SessionStateKeepsMapPoseAndHealthPerShip()
    {
        // The string holds six numbers split on '%': position x, y, z, then rotation x, y, z.
        PlayerData.SetMapLocation("1%2%3%0%90%0");
        Assert.Equal(new Vector3(1, 2, 3), PlayerData.MapLocation);
        Assert.Equal(new Vector3(0, 90, 0), PlayerData.MapRotation);
        Assert.True(PlayerData.LocationSet.Property);
        // An all-zero position clears LocationSet even though the rotation is not zero.
        PlayerData.SetMapLocation("0%0%0%0%45%0");
        Assert.False(PlayerData.LocationSet.Property);

        Catalogue.Build();
        // Health modifiers are kept per ship and read for the current ship, so the current ship is
        // set before any of them is touched.
        Make<Account>().CurrentShipId.Property = "Frigate";
        // Text that is not XML resets the modifiers to 1 for each of the catalogue's two ships.
        PlayerData.SetHealthModifiers("not xml");
        Assert.Equal(new[] { 1f, 1f }, PlayerData.PlayerHealthModifiers);
        PlayerData.SetHealthModifier(0.25f);
        Assert.Equal(0.25f, PlayerData.GetHealthModifier());
        // The string form round-trips: loading it later restores the Frigate's 0.25.
        string saved = PlayerData.GetHealthString();

        // A saved array shorter than the ship count is padded with 1, so [0.5] loads as [0.5, 1].
        PlayerData.SetHealthModifiers(SerializeToString.XmlSerializeToString(new[] { 0.5f }));
        Assert.Equal(new[] { 0.5f, 1f }, PlayerData.PlayerHealthModifiers);
        PlayerData.SetHealthModifiers(saved);
        Assert.Equal(0.25f, PlayerData.GetHealthModifier());
    }

    [Fact]
    public void GunTurnsWithinItsLimitsAndFiresOnCooldown()
    {
        GameObject hull = new GameObject("Hull");
        // The hull faces yaw 90, so the gun's world and local yaw differ by 90.
        hull.transform.eulerAngles = new Vector3(0, 90, 0);
        Gun gun = Make<Gun>();
        gun.transform.SetParent(hull.transform, false);
        ParticleSystem flash = Make<ParticleSystem>("Flash");
        flash.gameObject.SetActive(false);
        gun.MuzzleFlashes = new[] { flash };
        EngineLoop.Step();

        gun.SetRotationLimit(new Vector2(-60, 60));
        // Rotate takes a world yaw. 120 minus the hull's 90 is a local 30, inside the ±60 limit,
        // and the gun reaches it within half a second.
        gun.Rotate(120);
        EngineLoop.Step(0.5f);
        Assert.Equal(30f, gun.transform.localEulerAngles.y, 2);
        // The argument acts as a cooldown in seconds that starts when a call succeeds. A second
        // call at once fails, and after 1.1 s a call succeeds again.
        Assert.True(gun.CanAttack(1f));
        Assert.False(gun.CanAttack(1f));
        EngineLoop.Step(1.1f);
        Assert.True(gun.CanAttack(1f));

        // World 50 is local −40, inside the limit, so even a negative cooldown allows the attack.
        // World 270 is local 180, outside the limit, and the attack is refused.
        gun.Rotate(50);
        Assert.True(gun.CanAttack(-1f));
        gun.Rotate(270);
        Assert.False(gun.CanAttack(-1f));
        // With its aim outside the limit, the gun is expected to settle back at local 0.
        EngineLoop.Step(1f);
        Assert.Equal(0f, gun.transform.localEulerAngles.y, 2);

        gun.Fire();
        Assert.True(flash.gameObject.activeSelf);
        Assert.True(flash.isPlaying);
        // The flash starts inactive, Fire activates and plays it, and it is switched off again
        // within 4.6 s.
        EngineLoop.Step(4.6f);
        Assert.False(flash.gameObject.activeSelf);
    }

    [Fact]
    public void MissionRewardsPerDifficulty()
    {
        MissionDataObject mission = ScriptableObject.CreateInstance<MissionDataObject>();
        mission.EasyMoneyReward = 100;
        mission.MediumMoneyReward = 200;
        mission.MediumGoldReward = 2;
        mission.HardMoneyReward = 400;
        mission.HardGoldReward = -1;

        int soft, hard;
        // Difficulty 1 is medium, giving 200 money and 2 gold.
        mission.GetReward(1, out soft, out hard);
        Assert.Equal(200, soft);
        Assert.Equal(2, hard);
        // An index of −1 lands on hard, giving 400 money.
        mission.GetReward(-1, out soft, out hard);
        Assert.Equal(400, soft);
        // Hard carries a gold reward of −1 and HasDifficulty(2) reports false, while easy (index
        // 0) reports true.
        Assert.True(mission.HasDifficulty(0));
        Assert.False(mission.HasDifficulty(2));
    }

    [Fact]
    public void CurrencyNeverGoesNegativeAndRefusesShortPurchases()
    {
        CurrencyProperty gold = new CurrencyProperty(10);
        int changes = 0, outOfCurrency = 0, removed = 0;
        Vector3 fxPosition = Vector3.zero;
        gold.OnChanged += () => changes++;
        gold.OutOfCurrency += () => outOfCurrency++;
        gold.OnAddCurrencyFx += (value, atPosition, position) => fxPosition = position;
        gold.OnRemoveCurrencyFx += (value, atPosition, position) => removed += value;

        gold.AddCurrency(5);
        Assert.Equal(15, gold.Property);
        // Subtracting 20 from 15 stops at 0 instead of going negative.
        gold.SubtractCurrency(20);
        Assert.Equal(0, gold.Property);
        gold.AddCurrency(12, Vector3.one);
        Assert.Equal(Vector3.one, fxPosition);
        Assert.True(changes > 0);

        // A purchase above the balance fails, raises OutOfCurrency once and leaves the 12
        // untouched.
        Assert.False(gold.PurchaseItem(13, Vector3.zero));
        Assert.Equal(1, outOfCurrency);
        Assert.Equal(12, gold.Property);
        Assert.True(gold.PurchaseItem(12));
        Assert.Equal(0, gold.Property);
        // The remove effect reports the requested amounts: 20 from the clamped subtraction and 12
        // from the purchase make 32. The refused purchase adds nothing.
        Assert.Equal(32, removed);
    }

    [Fact]
    public void DerivedTypesAreFoundAcrossAssemblies()
    {
        // The base type itself is left out of the result.
        Type[] types = AppDomain.CurrentDomain.GetAllDerivedTypes(typeof(StatsModifiere));
        Assert.Contains(typeof(SailsModifiere), types);
        Assert.Contains(typeof(GunModifiere), types);
        Assert.DoesNotContain(typeof(StatsModifiere), types);
    }
}
