/*
 * Holds the game's shared balance numbers as one ScriptableObject asset, created from the
 * "Warships/GlobalStats" asset menu. It covers item prices, structure experience per level,
 * per-level upgrade values and shop price ranges. Its lookup methods return 0 or null instead of
 * throwing when the matching array is empty or has no match.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "GlobalStats", menuName = "Warships/GlobalStats", order = 1)]
public class GlobalStats : ScriptableObject
{
	public ItemStats[] ItemStats;
	/// <summary>
	/// Starts as an empty array, so GetStructureExperience has a length to test even before the
	/// asset is edited.
	/// </summary>
	public StructureExperience[] StructureStats = new StructureExperience[0];

    [Header("Global Upgrade Values")]
    public float[] GlobalUpgradeValues;
    public float CrewSpeedBonus = 10;
    public float CrewReloadBonus = 10;

    [Header("Tavern")]
	public int CommanderPrice;
    public MinMax CrewPrice;

    [Header("Atelier")]
	public float FlagsMaxPrice;
	public float SailsMaxPrice;
	public float SailsUpgradeMaxPrice;
	public float SailsUpgradeStrength;
	
	[Header("BlackSmith")]
	public float AmmoMaxPrice;
	public float GunsMaxUpgradePrice;
	public float GunsUpgradeStrength;

	[Header("Warehouse")]
	public MinMax WarehouseMaxStackSize;

	[Header("ShipYard")]
	public MinMax ShipInventorySpace;
	public int CombinedPurchaseCost;

	public AnimationCurve UpgradeCurve;

	public ShipStatistics[] ShipStats;

	/// <summary>
	/// Upper bound for upgrade levels.
	/// </summary>
	public const int MaxUpgradeLevel = 4;

	/// <summary>
	/// Out-of-range levels are clamped to the nearest entry. With three entries, level 7 reads
	/// index 2 and level -1 reads index 0.
	/// </summary>
	public float GetStructureExperience(int level)
	{
		if (StructureStats.Length == 0)
			return 0;

		int clampedLevel = Mathf.Clamp(level, 0, StructureStats.Length-1);
		return StructureStats[clampedLevel].UpgradeLevel;
	}

	/// <summary>
	/// Returns the BasePrice of the first entry whose ItemType matches, or 0 when the array is
	/// null, empty or has no match. A result of 0 cannot tell a missing item from a free one.
	/// </summary>
	public int GetItemGoldStats(ItemType itemType)
	{
		if (ItemStats == null || ItemStats.Length == 0)
			return 0;

		ItemStats item = System.Array.Find(ItemStats, (ItemStats a) => { return a.ItemType == itemType; });
		
		if (item == null)
			return 0;

		return item.BasePrice;
	}
	
	/// <summary>
	/// Returns the first entry for the slot type, or null when none exists, so callers must check
	/// for null before reading Value or CommanderBoost.
	/// </summary>
	public ShipStatistics GetShipStats(UpgradeSlotType type)
	{
		if (ShipStats == null || ShipStats.Length == 0)
			return null;
		
		return System.Array.Find(ShipStats, (ShipStatistics a) => { return a.Type == type; });
	}

    /// <summary>
    /// Clamps the level like GetStructureExperience. A null or empty array yields 0.
    /// </summary>
    public float GetGlobalUpgradeValues(int level)
    {
        if(GlobalUpgradeValues == null || GlobalUpgradeValues.Length == 0)
        {
            return 0;
        }
        level = Mathf.Clamp(level, 0, GlobalUpgradeValues.Length-1);
        return GlobalUpgradeValues[level];
    }
}

[System.Serializable]
public class ShipStatistics
{
    public UpgradeSlotType Type;
    public float Value;

    public float CommanderBoost;
}

[System.Serializable]
public class ItemStats
{
    public ItemType ItemType;
    public ItemTier Tier;
    public int TierNumber;

    public int BasePrice;
    public int BuyPrice;
    public int SellPrice;
}

/// <summary>
/// An integer range from the inspector, read as a float through Unity's interpolation.
/// </summary>
[System.Serializable]
public class MinMax
{
    public int Min;
    public int Max;

    /// <summary>
    /// Mathf.Lerp clamps a to 0..1. With Min 10 and Max 30, Lerp(0.25) gives 15.
    /// </summary>
    public float Lerp(float a)
    {
        return Mathf.Lerp(Min, Max, a);
    }
    /// <summary>
    /// Runs the same range backwards. With Min 10 and Max 30, LerpInvert(0.25) gives 25.
    /// </summary>
    public float LerpInvert(float a)
    {
        return Mathf.Lerp(Max, Min, a);
    }
}

[System.Serializable]
public class StructureExperience
{
	public float UpgradeLevel;
}
