/*
 * Builds a new Database component holding the test catalogue: global stats, two player ships, a
 * sail upgrade, a gun upgrade and one equipment piece. Every call also reassigns the static
 * Frigate and Galleon ship data, so a test that changes Frigate after Build gets a fresh one the
 * next time. The Frigate prefab and the equipment are registered with Resources and listed by
 * path, while the Galleon is listed with its prefab directly.
 */
using UnityEngine;

/// <summary>
/// Test content for the game's catalogue: two ships (one shop ship loaded from Resources, one
/// locked), the balance table, a sail and a gun upgrade, and one equipment piece.
/// </summary>
static class Catalogue
{
    /// <summary>
    /// Set by Build and null until it runs; the battle tests add gun slots and a sails curve to it.
    /// </summary>
    public static PlayerShipData Frigate;
    public static PlayerShipData Galleon;

    public static Database Build()
    {
        GlobalStats stats = ScriptableObject.CreateInstance<GlobalStats>();
        stats.ShipStats = new[]
        {
            new ShipStatistics { Type = UpgradeSlotType.Hull, Value = 1000, CommanderBoost = 0.1f },
            new ShipStatistics { Type = UpgradeSlotType.Damage, Value = 200, CommanderBoost = 0.2f },
            new ShipStatistics { Type = UpgradeSlotType.Speed, Value = 50, CommanderBoost = 0.3f },
        };
        // The upgrade curve rises from 0 at 0 to 1 at 0.5.
        stats.UpgradeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1));

        Frigate = Ship("Frigate", UnlockType.Unlocked);
        Galleon = Ship("Galleon", UnlockType.Gems);
        GameObject frigatePrefab = new GameObject("Frigate");
        frigatePrefab.AddComponent<ShipObject>().ShipData = Frigate;
        Resources.Register("Ships/Frigate", frigatePrefab);
        GameObject galleonPrefab = new GameObject("Galleon");
        galleonPrefab.AddComponent<ShipObject>().ShipData = Galleon;

        SailsModifiere sails = ScriptableObject.CreateInstance<SailsModifiere>();
        sails.ID = "FastSails";
        sails.Boost = new[] { new Boost { Type = UpgradeSlotType.Speed, Value = 1.5f } };
        GunModifiere guns = ScriptableObject.CreateInstance<GunModifiere>();
        guns.ID = "BigGuns";
        guns.Boost = new[] { new Boost { Type = UpgradeSlotType.Damage, Value = 2f } };

        Database database = new GameObject("Database").AddComponent<Database>();
        database.GlobalStats = stats;
        database.Ships.Add(new Database.Ship { ID = "Galleon", Prefab = galleonPrefab });
        // The Frigate is a shop item loaded through its Resources path; the Galleon, locked behind
        // gems, carries its prefab.
        database.Ships.Add(new Database.Ship { ID = "Frigate", Path = "Ships/Frigate", ShopItem = true });
        database.SailsUpgrades.Add(sails);
        database.GunsUpgrades.Add(guns);
        database.ShipEquipment.Add(new Database.Equipment { ID = "Plating", Path = "Equipment/Plating", Type = EquipmentType.Armor });
        Resources.Register("Equipment/Plating", new GameObject("Plating"));
        return database;
    }

    static PlayerShipData Ship(string name, UnlockType unlockType)
    {
        PlayerShipData ship = ScriptableObject.CreateInstance<PlayerShipData>();
        ship.name = name;
        ship.UnlockType = unlockType;
        // Both ships get the same min and max per stat, for example hull from 0.2 to 0.6.
        ship.ShipMaxUpgrade = new[]
        {
            new ShipUpgrade { Type = UpgradeSlotType.Hull, Min = 0.2f, Max = 0.6f },
            new ShipUpgrade { Type = UpgradeSlotType.Damage, Min = 0.5f, Max = 1f },
            new ShipUpgrade { Type = UpgradeSlotType.Speed, Min = 0.4f, Max = 0.8f },
        };
        return ship;
    }
}
