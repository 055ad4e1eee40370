/*
 * Checks equipment stat handling: rolling stats within the manager's ranges, merging two pieces
 * into the higher-tier one, the save record round trip, and how equipped items and the stat panel
 * turn into bonus numbers. Piece builds tier-tagged pieces with every stat set alike. The
 * account-based tests build the catalogue and an Account first, since the bonuses read the
 * account's current ship and equipment.
 */
using UnityEngine;
using Xunit;

public class EquipmentTests : EngineTest
{
    static T Piece<T>(int tier, int stat) where T : ShipEquipment
    {
        T piece = ScriptableObject.CreateInstance<T>();
        piece.Tier = tier;
        // Each of the six stats receives stat + 1 through AddStats; the combine test later reads
        // low's Damage as 7, the stat it was built with.
        piece.AddStats(stat + 1, stat + 1, stat + 1, stat + 1, stat + 1, stat + 1);
        return piece;
    }

    [Fact]
    public void RandomizeFillsOnlyUnrolledStatsUnlessForced()
    {
        // Zero-width ranges make the roll predictable: damage always rolls 3 and speed always
        // rolls 4.
        ShipEquipmentManager.MinAndMaxDamage = new Vector2(3, 3);
        ShipEquipmentManager.MinAndMaxSpeed = new Vector2(4, 4);
        ShipEquipmentWeapon weapon = ScriptableObject.CreateInstance<ShipEquipmentWeapon>();
        weapon.Damage = 7;

        // Unforced, only stats still at 0 are rolled. The preset Damage 7 stays, Speed becomes 4,
        // and the total 11 is 7 + 4.
        weapon.RandomizeStats();
        Assert.Equal(7, weapon.Damage);
        Assert.Equal(4, weapon.Speed);
        Assert.Equal(11, weapon.TotalStats);

        // Forcing rerolls every stat, replacing 7 with 3.
        weapon.RandomizeStats(true);
        Assert.Equal(3, weapon.Damage);
    }

    [Fact]
    public void CombiningFeedsTheHigherTierPiece()
    {
        ShipEquipmentArmor high = Piece<ShipEquipmentArmor>(2, 10);
        ShipEquipmentArmor low = Piece<ShipEquipmentArmor>(1, 7);

        // Whichever piece makes the call, the higher-tier one receives the stats and is returned;
        // the lower piece's Damage still reads 7 at the end.
        Assert.Same(high, high.CombineWith(CombineMethod.AddStats, low));
        Assert.Equal(17, high.Damage);
        Assert.Same(high, low.CombineWith(CombineMethod.AddStatsPercentage, high));
        Assert.Equal(21, high.Handling);
        high.CombineWith(CombineMethod.AddStatsFixed, low);
        Assert.Equal(26, high.Crew);
        // An undefined method value is expected to leave all six stats at 26, so TotalStats is 26
        // × 6 = 156.
        high.CombineWith((CombineMethod)9, low);
        Assert.Equal(26 * 6, high.TotalStats);
        Assert.Equal(7, low.Damage);
    }

    [Fact]
    public void SaveRecordRoundTripFindsThePrefabAgain()
    {
        Catalogue.Build();
        EquipmentData plating = new EquipmentData { Type = EquipmentType.Armor, ObjID = "Plating", EquipmentSize = new Vector2(2.7f, 1f), Damage = 4, UsePercentage = true, Tier = 3 };

        EquipmentSaveData save = plating.CreateSaveData();
        // The width is cut to whole cells, so 2.7 is stored as 2 and not rounded to 3. The type is
        // stored as its int value.
        Assert.Equal(2, save.Xsize);
        Assert.Equal((int)EquipmentType.Armor, save.Type);

        EquipmentData loaded = new EquipmentData();
        loaded.LoadSaveData(save);
        Assert.Equal(EquipmentType.Armor, loaded.Type);
        Assert.Equal(new Vector2(2, 1), loaded.EquipmentSize);
        Assert.Equal(4, loaded.Damage);
        Assert.True(loaded.UsePercentage);
        // On load, ObjID finds the Plating prefab again.
        Assert.Equal("Plating", loaded.Obj.name);

        EquipmentData unnamed = new EquipmentData();
        // A record with no ID loads with no prefab rather than failing.
        unnamed.LoadSaveData(new EquipmentData().CreateSaveData());
        Assert.Null(unnamed.Obj);
    }

    [Fact]
    public void EquippedItemsAddFlatAndPercentBonusesPerSlot()
    {
        Catalogue.Build();
        Account account = Make<Account>();
        // With nothing equipped, the base value passes through with a zero percent bonus.
        Assert.Equal(new[] { 100f, 0f }, ShipEquipmentManager.GetEquipmentStats(UpgradeSlotType.Hull, 100));

        account.CurrentEquipment.Add(new EquipmentData { Type = EquipmentType.Armor, UpgradeSetValue = 20 });
        account.CurrentEquipment.Add(new EquipmentData { Type = EquipmentType.Armor, UsePercentage = true, UpgradePrecentage = 10 });
        account.CurrentEquipment.Add(new EquipmentData { Type = EquipmentType.SpecialItem, UpgradeSetValue = 50 });

        // Armor applies to Hull: 100 + 20 flat gives 120, and the percentage item adds 10. The
        // special item applies to Cargo, so 5 + 50 = 55, and Speed gets nothing.
        Assert.Equal(new[] { 120f, 10f }, ShipEquipmentManager.GetEquipmentStats(UpgradeSlotType.Hull, 100));
        Assert.Equal(new[] { 55f, 0f }, ShipEquipmentManager.GetEquipmentStats(UpgradeSlotType.Cargo, 5));
        Assert.Equal(new[] { 5f, 0f }, ShipEquipmentManager.GetEquipmentStats(UpgradeSlotType.Speed, 5));
    }

    [Fact]
    public void StatPanelShowsBaseBoostedAndUpgradedStatsOfTheCurrentShip()
    {
        Database database = Catalogue.Build();
        // The added Cargo entry's value of 80, with the Frigate's Cargo minimum of 0.25, gives the
        // base cargo of 80 × 0.25 = 20.
        database.GlobalStats.ShipStats = new[] { database.GlobalStats.ShipStats[0], database.GlobalStats.ShipStats[1], database.GlobalStats.ShipStats[2], new ShipStatistics { Type = UpgradeSlotType.Cargo, Value = 80, CommanderBoost = 0.5f } };
        Catalogue.Frigate.ShipMaxUpgrade = new[] { Catalogue.Frigate.ShipMaxUpgrade[0], Catalogue.Frigate.ShipMaxUpgrade[1], Catalogue.Frigate.ShipMaxUpgrade[2], new ShipUpgrade { Type = UpgradeSlotType.Cargo, Min = 0.25f } };
        Account account = Make<Account>();
        account.CurrentShipId.Property = "Frigate";
        account.CurrentSailUpgradeId.Property = "FastSails";
        account.CurrentGunUpgradeId.Property = "BigGuns";
        Catalogue.Frigate.GetShipStats().GetUpgrade(UpgradeSlotType.Hull).Level = 2;
        ShipEquipmentStats panel = Make<ShipEquipmentStats>();

        // One step lets the panel fill its fields from the current ship.
        EngineLoop.Step();

        Assert.Equal(200f, panel.BaseHullStat, 3);
        Assert.Equal(100f, panel.BaseDamageStat, 3);
        Assert.Equal(20f, panel.BaseCargoStat, 3);
        Assert.Equal(0f, panel.BaseCrewStat);
        Assert.Equal(600f, panel.UpgradedHullStat, 3);
        Assert.Equal(100f, panel.UpgradedDamageStat, 3);
        Assert.Equal(1.8f, panel.BoostedSpeedStat, 3);
        Assert.Equal(2.2f, panel.BoostedDamageStat, 3);
        Assert.Equal(0.1f, panel.BoostedHullStat, 3);

        // Compares a special item worth 5 flat with one worth 12 percent. The panel reports the
        // Cargo base of 20, the current 5, the new 12 percent and the Cargo commander boost of
        // 0.5.
        panel.EquipmentStat(EquipmentType.SpecialItem, new EquipmentData { UpgradeSetValue = 5 }, new EquipmentData { UsePercentage = true, UpgradePrecentage = 12 });
        Assert.Equal(20f, panel.SelectedBaseStat, 3);
        Assert.Equal(5f, panel.SelectedCurrentStat);
        Assert.Equal(12f, panel.SelectedNewPrecentige);
        Assert.Equal(0.5f, panel.SelectedCommanderBoost);
    }
}
