/*
 * Abstract base for shop modifier assets. It holds identity, shop and treasure requirements, price
 * and an array of stat boosts per slot, plus helpers that read those boosts.
 */
using UnityEngine;

public abstract class StatsModifiere : ScriptableObject
{
    [Header("StatsModifiere")]
    public string ID;
    [Space]
    public string Name;
    [TextArea]
    public string Description;
    public Sprite Icon;
    public int ShopLvlRequired;
    public bool TreasureRequirement;
    public TreasureID TreasureID;

    [Space]
    [Range(0, 3)]
    public float Price;

    [Header("Stats")]
    public Boost[] Boost;

    public bool Locked = true;

    /// <summary>
    /// Rank is the average boost times 20, rounded. For example, an average of 1.23 gives 24.6, so
    /// the rank is 25.
    /// </summary>
    public int Rank => Mathf.RoundToInt(GetAverageBoosts() * 20);

    /// <summary>
    /// A missing type is logged and answered with a fresh Boost that is not stored in the array.
    /// </summary>
    public Boost GetBoost(UpgradeSlotType type)
    {
        Boost boost = System.Array.Find(Boost, (Boost a) => a.Type == type);
        if (boost == null)
        {
            Debug.Log("<color=yellow>Error:</color> type:" + type.ToString() + "is not set in " + name);
            boost = new Boost();
            boost.Type = type;
            return boost;
        }

        return boost;
    }

    /// <summary>
    /// Unlike GetBoost, a missing slot type silently returns 1 and logs nothing.
    /// </summary>
    public float GetBoostValue(UpgradeSlotType type)
    {
        Boost boost = System.Array.Find(Boost, (a) => a.Type == type);
        if (boost != null)
        {
            return boost.Value;
        }

        return 1;
    }

    public float GetAverageBoosts()
    {
        float avgValue = 0;
        int boostCount = Boost.Length;

        for (int i = 0; i < boostCount; i++)
        {
            Boost item = Boost[i];
            avgValue += item.Value;
        }

        return avgValue / boostCount;
    }
}
