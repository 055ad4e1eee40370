/*
 * An item derived from DragItemAbstract that carries the same values as EquipmentData plus an
 * Equiped flag, with methods to roll, raise and merge its six combat stats. Each stat starts at
 * -1, which RandomizeStats treats as not yet rolled. Rolls use static ranges held on
 * ShipEquipmentManager. CombineWith folds the lower-tier item into the higher-tier one, changing
 * and returning that item rather than building a new one.
 */
using System;
using UnityEngine;
using WelbeVel.UI;
using WelbeVel.UI.SK;

/// <summary>
/// Adds an entry to the editor's Create menu so instances can be made as assets.
/// </summary>
[CreateAssetMenu(fileName = "ShipEquipment", menuName = "ShipEquipment/Equip", order = 1)]
public class ShipEquipment : DragItemAbstract
{
    public bool Equiped;
    
    public bool UsePercentage;
    
    // Stats
    public int Level;
    public int Experience;

    public EquipmentRarity Rarity;
    [EnumFlag]
    public EquipmentType Type;
    public EquipmentAbility Ability;

    public float UpgradePrecentage;
    public float UpgradeSetValue;

    // Actual Equipment Values
    public string ObjID;
    public int Tier;
    public int GoldValue;
    public int Xsize;
    public int Ysize;

    /// <summary>
    /// -1 marks a stat that has not been rolled yet. Any other value, including 0, is kept by
    /// RandomizeStats unless randomization is forced.
    /// </summary>
    public int Damage   = -1;
    public int Speed    = -1;
    public int Crew     = -1;
    public int Defense  = -1;
    public int ReloadSpeed = -1;
    public int Handling = -1;

    // Method to randomize the stats on the equipment

    public void RandomizeStats(bool p_forceRandomization = false)
    {
        // Forced mode rerolls all six stats and overwrites values that were already rolled or
        // merged in.
        if (p_forceRandomization)
        {
            RandomizeDamage();
            RandomizeSpeed();
            RandomizeCrew();
            RandomizeDefense();
            RandomizeReloadSpeed();
            RandomizeHandling();
        }
        else
        {
            if (Damage == -1)
                RandomizeDamage();

            if (Speed == -1)
                RandomizeSpeed();

            if (Crew == -1)
                RandomizeCrew();

            if (Defense == -1)
                RandomizeDefense();

            if (ReloadSpeed == -1)
                RandomizeReloadSpeed();

            if (Handling == -1)
                RandomizeHandling();
        }
       
    }
    /// <summary>
    /// Each roller draws from the matching static range on ShipEquipmentManager, using x as the
    /// minimum and y as the maximum, and rounds the draw to a whole number. Tier, Level and Rarity
    /// play no part in the draw.
    /// </summary>
    public void RandomizeDamage()       { Damage = Mathf.RoundToInt(UnityEngine.Random.Range(ShipEquipmentManager.MinAndMaxDamage.x, ShipEquipmentManager.MinAndMaxDamage.y)); }
    public void RandomizeSpeed()        { Speed = Mathf.RoundToInt(UnityEngine.Random.Range(ShipEquipmentManager.MinAndMaxSpeed.x, ShipEquipmentManager.MinAndMaxSpeed.y));  }
    public void RandomizeCrew()         { Crew = Mathf.RoundToInt(UnityEngine.Random.Range(ShipEquipmentManager.MinAndMaxCrew.x, ShipEquipmentManager.MinAndMaxCrew.y));    }
    public void RandomizeDefense()      { Defense = Mathf.RoundToInt(UnityEngine.Random.Range(ShipEquipmentManager.MinAndMaxDefense.x, ShipEquipmentManager.MinAndMaxDefense.y)); }
    public void RandomizeReloadSpeed()  { ReloadSpeed = Mathf.RoundToInt(UnityEngine.Random.Range(ShipEquipmentManager.MinAndMaxReloadSpeed.x, ShipEquipmentManager.MinAndMaxReloadSpeed.y)); }
    public void RandomizeHandling()     { Handling = Mathf.RoundToInt(UnityEngine.Random.Range(ShipEquipmentManager.MinAndMaxHandling.x, ShipEquipmentManager.MinAndMaxHandling.y)); }

    /// <summary>
    /// Adds each argument to its stat with no clamp. Negative arguments lower the stat, and a stat
    /// still at -1 simply shifts from -1.
    /// </summary>
    public void AddStats(int p_damage, int p_speed, int p_crew, int p_defense, int p_reloadSpeed, int p_handling)
    {
        AddDamage(p_damage);
        AddSpeed(p_speed);
        AddCrew(p_crew);
        AddDefense(p_defense);
        AddReloadSpeed(p_reloadSpeed);
        AddHandling(p_handling);
    }

    public void AddDamage(int p_amount)         { Damage += p_amount; }
    public void AddSpeed(int p_amount)          { Speed += p_amount; }
    public void AddCrew(int p_amount)           { Crew += p_amount; }
    public void AddDefense(int p_amount)        { Defense += p_amount; }
    public void AddReloadSpeed(int p_amount)    { ReloadSpeed += p_amount; }
    public void AddHandling(int p_amount)       { Handling += p_amount; }

    /// <summary>
    /// Plain sum of the six stats, so any stat left at -1 lowers the total by one.
    /// </summary>
    public int TotalStats
    {
        get { return (Damage + Speed + Crew + Defense + ReloadSpeed + Handling); }
    }

    /// <summary>
    /// Tier decides which item survives. If this item is tier 1 and the other is tier 3, the call
    /// is made again on the tier-3 item, which absorbs this one. On equal tiers this item wins. The
    /// other item is only read here and is not changed or removed.
    /// </summary>
    public ShipEquipment CombineWith(CombineMethod p_combineMethod, ShipEquipment p_equipToCombineWith)
    {
        

        if (this.Tier < p_equipToCombineWith.Tier)
        {
            return p_equipToCombineWith.CombineWith(p_combineMethod, this);
        }
            
        else
        {

            switch (p_combineMethod)
            {
                case CombineMethod.AddStats:
                    this.AddStats(p_equipToCombineWith.Damage, p_equipToCombineWith.Speed, p_equipToCombineWith.Crew, p_equipToCombineWith.Defense, p_equipToCombineWith.ReloadSpeed, p_equipToCombineWith.Handling);
                    break;
                case CombineMethod.AddStatsPercentage:
                
                    // Each added stat is the other item's stat times MergeMultiplier, rounded up.
                    // With a multiplier of 0.5, a Damage of 7 adds 4, and a Damage of 1 still adds
                    // 1.
                    this.AddStats(
                        Mathf.CeilToInt(p_equipToCombineWith.Damage         * ShipEquipmentManager.MergeMultiplier),
                        Mathf.CeilToInt(p_equipToCombineWith.Speed          * ShipEquipmentManager.MergeMultiplier),
                        Mathf.CeilToInt(p_equipToCombineWith.Crew           * ShipEquipmentManager.MergeMultiplier),
                        Mathf.CeilToInt(p_equipToCombineWith.Defense        * ShipEquipmentManager.MergeMultiplier),
                        Mathf.CeilToInt(p_equipToCombineWith.ReloadSpeed    * ShipEquipmentManager.MergeMultiplier),
                        Mathf.CeilToInt(p_equipToCombineWith.Handling       * ShipEquipmentManager.MergeMultiplier)
                        );
                    break;
                case CombineMethod.AddStatsFixed:
                    // Ignores the other item's values and adds 5 to every stat.
                    this.AddStats(5, 5, 5, 5, 5, 5);
                    break;
                // Any other method leaves this item unchanged but still returns it.
                default:
                    break;
            }

            return this;
        }
    }
}
