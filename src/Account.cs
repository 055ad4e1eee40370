using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.Tools;

/// <summary>
/// The player's profile: the current ship and its upgrades, and the equipment.
/// </summary>
public class Account : Singleton<Account>
{
    public ObservableProperty<string> CurrentShipId = new ObservableProperty<string>(string.Empty);
    public ObservableProperty<string> CurrentSailUpgradeId = new ObservableProperty<string>(string.Empty);
    public ObservableProperty<string> CurrentGunUpgradeId = new ObservableProperty<string>(string.Empty);

    public List<EquipmentData> CurrentEquipment = new List<EquipmentData>();
    public List<EquipmentData> AllOwnedEquipment = new List<EquipmentData>();

    /// <summary>
    /// How far the player is in the story questline (0: the first quest).
    /// </summary>
    public int CurrentStoryQuestIndex;

    /// <summary>
    /// The data asset of the current ship (the first ship while none is chosen).
    /// </summary>
    public ShipDataObject CurrentPlayerShipData
    {
        get { return Singleton<Database>.Instance.GetShipData(CurrentShipId.Property); }
    }
}
