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

    public CurrencyProperty IapCurrencyProperty = new CurrencyProperty(0);
    public CurrencyProperty HardCurrencyProperty = new CurrencyProperty(0);

    public List<EquipmentData> CurrentEquipment = new List<EquipmentData>();
    public List<EquipmentData> AllOwnedEquipment = new List<EquipmentData>();

    // Treasures: maps held and treasures found
    public ObservableProperty<List<TreasureID>> CollectedTreasures = new ObservableProperty<List<TreasureID>>(new List<TreasureID>());
    public ObservableProperty<List<TreasureID>> ActiveTreasureMaps = new ObservableProperty<List<TreasureID>>(new List<TreasureID>());

    /// <summary>
    /// How far the player is in the story questline (0: the first quest).
    /// </summary>
    public int CurrentStoryQuestIndex;

    // Garage: the camera distance of the ship shown
    public ObservableProperty<int> CameraZoomDistance = new ObservableProperty<int>(0);

    /// <summary>
    /// The data asset of the current ship (the first ship while none is chosen).
    /// </summary>
    public ShipDataObject CurrentPlayerShipData
    {
        get { return Singleton<Database>.Instance.GetShipData(CurrentShipId.Property); }
    }

    // Level, quests and inventories
    public int Level;
    public int Experience;
    public int CurrentMainQuestIndex;
    public List<Quest> Quests = new List<Quest>();
    public Quest MainQuest;
    public Quest StoryQuest;
    public Inventory HubInventory = new Inventory();
    public Inventory ShipInventory = new Inventory();

    /// <summary>
    /// Each read hands out a new quest id. The last one is saved, so ids stay unique across sessions.
    /// </summary>
    public int NewQuestID
    {
        get
        {
            int id = PlayerPrefs.GetInt("LastQuestID") + 1;
            SecurePlayerPrefs.SetInt("LastQuestID", id);
            return id;
        }
    }

    public Inventory GetInventory(InventoryType type)
    {
        return type == InventoryType.HubInventory ? HubInventory : ShipInventory;
    }

    public void AddItem(InventoryType inventory, ItemType item, int amount)
    {
        GetInventory(inventory).AddItem(item, amount);
        HubEvents.ItemAmountChanged(inventory, item);
        HubEvents.InventoryUpdated();
    }

    public int GetItemCount(InventoryType inventory, ItemType item)
    {
        return GetInventory(inventory).GetItemCount(item);
    }

    /// <summary>
    /// space is the free room of the inventory; true when amount fits in it.
    /// </summary>
    public bool InventoryHasSpace(InventoryType inventory, ItemType item, int amount, out int space)
    {
        space = GetInventory(inventory).Space;
        return space >= amount;
    }
}
