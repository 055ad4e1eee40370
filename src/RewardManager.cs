using UnityEngine;
using WelbeVel;

/// <summary>
/// Ship stat maths. A stat's scale is the GlobalStats value of its slot; each ship spans a Min..Max
/// share of that scale, and its upgrade level moves it along that span by the GlobalStats upgrade
/// curve. Sail and gun upgrades multiply a slot (1 when they leave it alone); the commander boost of
/// a slot comes from GlobalStats.
/// </summary>
public static class RewardManager
{
    static GlobalStats Stats
    {
        get { return Singleton<Database>.Instance.GlobalStats; }
    }

    static float GetStatScale(UpgradeSlotType type)
    {
        ShipStatistics statistics = Stats.GetShipStats(type);
        return statistics == null ? 0 : statistics.Value;
    }

    /// <summary>
    /// The stat of the ship before any upgrade.
    /// </summary>
    public static float GetShipBaseStat(UpgradeSlotType type, PlayerShipData shipData)
    {
        return GetStatScale(type) * shipData.GetShipStats(type).Min;
    }

    /// <summary>
    /// The stat of the ship at its saved upgrade level of that slot (level 0 with no saved stats).
    /// </summary>
    public static float CalcUpgrade(UpgradeSlotType type, PlayerShipData shipData, ShipStats shipStats)
    {
        ShipUpgrade range = shipData.GetShipStats(type);
        float progress = Stats.UpgradeCurve.Evaluate(shipStats == null ? 0 : shipStats.GetUpgrade(type).Level01);

        return GetStatScale(type) * Mathf.Lerp(range.Min, range.Max, progress);
    }

    public static float GetSailUpgradeBoost(UpgradeSlotType type, string id)
    {
        StatsModifiere upgrade = Singleton<Database>.Instance.GetSailUpgrade(id);
        return upgrade == null ? 1 : upgrade.GetBoostValue(type);
    }

    public static float GetGunUpgradeBoost(UpgradeSlotType type, string id)
    {
        GunModifiere upgrade = Singleton<Database>.Instance.GetGunUpgrade(id);
        return upgrade == null ? 1 : upgrade.GetBoostValue(type);
    }

    public static float GetCommanderBoost(UpgradeSlotType type)
    {
        ShipStatistics statistics = Stats.GetShipStats(type);
        return statistics == null ? 0 : statistics.CommanderBoost;
    }
}
