/*
 * Gathers a ship's stats at three layers for display and comparison: pure base stats, boosted
 * stats from sail and gun upgrades plus commander perks, and upgraded stats computed by
 * RewardManager from saved ship stats. Start runs GetData first because the other steps read the
 * ship data and saved stats it fills. EquipmentStat is called separately to load the base stat,
 * flat or percentage values and commander boost for an equipped item and a candidate replacement.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShipEquipmentStats : MonoBehaviour
{
    /// <summary>
    /// Both are set in GetData. The ship data must be a PlayerShipData, otherwise the casts here
    /// and below throw InvalidCastException.
    /// </summary>
    ShipDataObject CurrentShipData;
    ShipStats ShipSaveStats;

    //Players Current Equipment
    private List<EquipmentData> CurrentEquipment = new List<EquipmentData>();
    /// <summary>
    /// Both take the account's list references only when those lists are non-empty; otherwise the
    /// empty lists stay.
    /// </summary>
    private List<EquipmentData> AllOwnedEquipment = new List<EquipmentData>();

    //Pure Base stat
    public float BaseHullStat;
    public float BaseDamageStat;
    public float BaseSpeedStat;
    public float BaseCrewStat;
    public float BaseCargoStat;

    //Base stat with boosts (IE:Sails, Guns, Commander perks)
    public float BoostedHullStat;
    public float BoostedDamageStat;
    public float BoostedSpeedStat;
    public float BoostedCrewStat;
    public float BoostedCargoStat;


    //Stat modified with UpgradeType
    public float UpgradedHullStat;
    public float UpgradedDamageStat;
    public float UpgradedSpeedStat;
    public float UpgradedCrewStat;
    public float UpgradedCargoStat;

    //Equipment stats
    public float SelectedBaseStat;

    public float SelectedCurrentStat;
    public float SelectedCurrentPrecentige;
    public float SelectedCurrentUpgradedStat;

    public float SelectedNewStat;
    public float SelectedNewPrecentige;
    public float SelectedNewUpgradedStat;

    public float SelectedCommanderBoost;

    void Start()
    {
        GetData();

        // The base, boosted and end steps do not depend on each other; only GetData must come
        // before them.
        GetBaseStats();
        GetBoostedStats();
        GetEndStats();
    }

    private void GetData()
    {
        if (Account.Instance.CurrentEquipment.Count > 0)
        {
            CurrentEquipment = Account.Instance.CurrentEquipment;
        }
        if (Account.Instance.AllOwnedEquipment.Count > 0)
        {
            AllOwnedEquipment = Account.Instance.AllOwnedEquipment;
        }

        CurrentShipData = Account.Instance.CurrentPlayerShipData;

        ShipSaveStats = ((PlayerShipData)CurrentShipData).GetShipStats();
    }

    private void GetBaseStats()
    {
        BaseHullStat = RewardManager.GetShipBaseStat(UpgradeSlotType.Hull, (PlayerShipData)CurrentShipData);
        BaseDamageStat = RewardManager.GetShipBaseStat(UpgradeSlotType.Damage, (PlayerShipData)CurrentShipData);
        BaseSpeedStat = RewardManager.GetShipBaseStat(UpgradeSlotType.Speed, (PlayerShipData)CurrentShipData);
        BaseCrewStat = RewardManager.GetShipBaseStat(UpgradeSlotType.Crew, (PlayerShipData)CurrentShipData);
        BaseCargoStat = RewardManager.GetShipBaseStat(UpgradeSlotType.Cargo, (PlayerShipData)CurrentShipData);
    }

    /// <summary>
    /// Speed and damage are first overwritten with the upgrade boost, then the commander boost is
    /// added. Hull, crew and cargo only add, so they start from whatever the field already holds,
    /// either the serialized inspector value or 0. A second call would add the commander boost
    /// again.
    /// </summary>
    private void GetBoostedStats()
    {
        //Get Battle Boosts
        BoostedSpeedStat = RewardManager.GetSailUpgradeBoost(UpgradeSlotType.Speed,Account.Instance.CurrentSailUpgradeId.Property);
        BoostedDamageStat = RewardManager.GetGunUpgradeBoost(UpgradeSlotType.Damage, Account.Instance.CurrentGunUpgradeId.Property);

        //Get Commander Boost
        BoostedHullStat += RewardManager.GetCommanderBoost(UpgradeSlotType.Hull);
        BoostedDamageStat += RewardManager.GetCommanderBoost(UpgradeSlotType.Damage);
        BoostedSpeedStat += RewardManager.GetCommanderBoost(UpgradeSlotType.Speed);
        BoostedCrewStat += RewardManager.GetCommanderBoost(UpgradeSlotType.Crew);
        BoostedCargoStat += RewardManager.GetCommanderBoost(UpgradeSlotType.Cargo);
    }

    /// <summary>
    /// Each slot's result comes entirely from RewardManager.CalcUpgrade with the ship and its saved
    /// stats; the base and boosted fields are not fed in.
    /// </summary>
    private void GetEndStats()
    {
        UpgradedHullStat = RewardManager.CalcUpgrade(UpgradeSlotType.Hull, (PlayerShipData)CurrentShipData, ShipSaveStats);
        UpgradedDamageStat = RewardManager.CalcUpgrade(UpgradeSlotType.Damage, (PlayerShipData)CurrentShipData, ShipSaveStats);
        UpgradedSpeedStat = RewardManager.CalcUpgrade(UpgradeSlotType.Speed, (PlayerShipData)CurrentShipData, ShipSaveStats);
        UpgradedCrewStat = RewardManager.CalcUpgrade(UpgradeSlotType.Crew, (PlayerShipData)CurrentShipData, ShipSaveStats);
        UpgradedCargoStat = RewardManager.CalcUpgrade(UpgradeSlotType.Cargo, (PlayerShipData)CurrentShipData, ShipSaveStats);
    }

    /// <summary>
    /// Fills the Selected fields so a view can compare an equipped item against a candidate of the
    /// given type; nothing is returned.
    /// </summary>
    public void EquipmentStat(EquipmentType type, EquipmentData CurrentEquipedItem, EquipmentData NewItem)
    {
        switch (type)
        {
            // An untyped item stops the method before any field changes, so all Selected values
            // keep their earlier contents.
            case EquipmentType.NotAnEquip:
                Debug.LogError("Warning, an item hasn't been assigned a proper EquipmentType.");
                return;
            case EquipmentType.Armor:
                SelectedBaseStat = BaseHullStat;
                break;
            case EquipmentType.Weapon:
                SelectedBaseStat = BaseDamageStat;
                break;
            case EquipmentType.Speed:
                SelectedBaseStat = BaseSpeedStat;
                break;
            case EquipmentType.SpecialCrew:
                SelectedBaseStat = BaseCrewStat;
                break;
            case EquipmentType.SpecialItem:
                SelectedBaseStat = BaseCargoStat;
                break;
            // Abilty leaves SelectedBaseStat at the value from the previous call.
            case EquipmentType.Abilty:
                break;
            default:
                break;
        }

        // Only one of the flat or percentage fields is written per item; the other keeps its value
        // from a previous call. Example: comparing a flat 10 item after a 20% item leaves
        // SelectedCurrentPrecentige at 20.
        if (CurrentEquipedItem.UsePercentage == false)
        {
            SelectedCurrentStat = CurrentEquipedItem.UpgradeSetValue;
        }
        else
        {
            SelectedCurrentPrecentige = CurrentEquipedItem.UpgradePrecentage;
        }
        if (NewItem.UsePercentage == false)
        {
            SelectedNewStat = NewItem.UpgradeSetValue;
        }
        else
        {
            SelectedNewPrecentige = NewItem.UpgradePrecentage;
        }

        // This switch has no default: Abilty and any unlisted type leave SelectedCommanderBoost at
        // its value from the previous call.
        switch (type)
        {
            case EquipmentType.NotAnEquip:
                break;

            case EquipmentType.Armor:
                SelectedCommanderBoost = RewardManager.GetCommanderBoost(UpgradeSlotType.Hull);
                break;
            case EquipmentType.Weapon:
                SelectedCommanderBoost = RewardManager.GetCommanderBoost(UpgradeSlotType.Damage);
                break;
            case EquipmentType.Speed:
                SelectedCommanderBoost = RewardManager.GetCommanderBoost(UpgradeSlotType.Speed);
                break;
            case EquipmentType.SpecialCrew:
                SelectedCommanderBoost = RewardManager.GetCommanderBoost(UpgradeSlotType.Crew);
                break;
            case EquipmentType.SpecialItem:
                SelectedCommanderBoost = RewardManager.GetCommanderBoost(UpgradeSlotType.Cargo);
                break;
            case EquipmentType.Abilty:
                break;
        }
    }
}
