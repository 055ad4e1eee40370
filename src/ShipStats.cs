/*
 * Holds a ship's saved progress: unlock state, crew, cosmetic ids and one upgrade entry per slot
 * type, where level 4 means fully upgraded. Stats are stored as XML in SecurePlayerPrefs under the
 * key name + "_Stats". Whenever nothing deserializes, LoadStats falls back to fresh default stats,
 * unlocked only when the ship's data says so. UnlockShip writes brand-new stats and replaces any
 * saved upgrades.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.Garage;
using WelbeVel.Serialize;
using WelbeVel.Tools;
using System.Xml.Serialization;

[System.Serializable]
public class PowerUpSlot
{
    public int Amount;
}

[System.Serializable]
public class UpgradeSlotInfo
{
    public int Level;
    public UpgradeSlotType SlotType;
    public List<PowerUpSlot> PowerUpSlot = new List<PowerUpSlot>();

    /// <summary>
    /// Left out of both Unity and XML serialization, so listeners must subscribe again after every
    /// load.
    /// </summary>
    [System.NonSerialized, XmlIgnore]
    public Action OnUpdate;

    /// <summary>
    /// Maps the level to 0-1 against a maximum of 4. For example, level 3 gives 0.75.
    /// </summary>
    public float Level01
    {
        get { return Level / 4f; }
    }

    public void UpdateSlot()
    {
        if (OnUpdate != null)
        {
            OnUpdate();
        }
    }
}

[Serializable]
public class ShipStats
{
    public bool Unlocked;
    public int CurrentCrew;
    public string FlagId;
    public string SailId;
    public string SkinId;
    public List<UpgradeSlotInfo> Upgrades = new List<UpgradeSlotInfo>();

    /// <summary>
    /// A missing slot entry is created and added on demand, so this call can grow Upgrades. It
    /// returns null only when the list itself is null.
    /// </summary>
    public UpgradeSlotInfo GetUpgrade(UpgradeSlotType slotType)
    {
        if (Upgrades == null)
        {
            return null;
        }

        UpgradeSlotInfo upgrade = Upgrades.Find(x => x.SlotType == slotType);

        if (upgrade == null)
        {
            upgrade = new UpgradeSlotInfo();
            upgrade.SlotType = slotType;
            Upgrades.Add(upgrade);
        }

        return upgrade;
    }

    public void UpdateSlots()
    {
    }

    /// <summary>
    /// Returns the floor of the mean level. For example, levels 1, 2 and 4 give 7/3 = 2.33, which
    /// is returned as 2.
    /// </summary>
    public int GetAverageLevel()
    {
        float avgLevel = 0;
        int count = Upgrades.Count;

        for (int i = 0; i < count; i++)
        {
            UpgradeSlotInfo item = Upgrades[i];
            avgLevel += item.Level;
        }

        return Mathf.FloorToInt(avgLevel / count);
    }

    public static void SaveStats(string id, ShipStats shipStats)
    {
        SecurePlayerPrefs.SetString(id + "_Stats", SerializeToString.XmlSerializeToString(shipStats));
    }

    /// <summary>
    /// Takes the key prefix directly. The PlayerShipData overload and UnlockShip use the asset's
    /// name, so all three reach the same key when id is that name.
    /// </summary>
    public static ShipStats LoadStats(string id)
    {
        ShipStats shipStats = SerializeToString.XmlDeserializeFromString<ShipStats>(SecurePlayerPrefs.GetString(id + "_Stats", string.Empty));

        if (shipStats == null)
        {
            PlayerShipData shipData = Singleton<Database>.Instance.GetShipData(id);
            shipStats = CreateDefaultShipsStats();
            shipStats.Unlocked = shipData.UnlockType == UnlockType.Unlocked;
        }

        return shipStats;
    }

    public static ShipStats LoadStats(PlayerShipData playerShipData)
    {
        if (playerShipData == null)
        {
            Debug.LogError("PlayerShipData is null and i don't know why");
            return null;
        }

        ShipStats shipStats = SerializeToString.XmlDeserializeFromString<ShipStats>(SecurePlayerPrefs.GetString(playerShipData.name + "_Stats", string.Empty));

        if (shipStats == null)
        {
            shipStats = CreateDefaultShipsStats();
            shipStats.Unlocked = playerShipData.UnlockType == UnlockType.Unlocked;
        }

        return shipStats;
    }

    /// <summary>
    /// Casts each index to UpgradeSlotType, which creates the values 0 through n-1, where n is the
    /// number of names in the enum. Levels start at 0, or at 4 when fullyUpgraded is set.
    /// </summary>
    public static ShipStats CreateDefaultShipsStats(bool fullyUpgraded = false)
    {
        ShipStats shipStats = new ShipStats();

        string[] slotTypeArray = Enum.GetNames(typeof(UpgradeSlotType));
        for (int i = 0; i < slotTypeArray.Length; i++)
        {
            UpgradeSlotInfo upgradeInfo = new UpgradeSlotInfo();
            upgradeInfo.SlotType = (UpgradeSlotType)i;

            if (fullyUpgraded)
            {
                upgradeInfo.Level = 4;
            }
            shipStats.Upgrades.Add(upgradeInfo);
        }

        return shipStats;
    }

    public static void UnlockShip(string shipName, bool fullyUpgraded = false)
    {
        ShipStats shipStats = CreateDefaultShipsStats(fullyUpgraded);
        shipStats.Unlocked = true;
        SecurePlayerPrefs.SetString(Singleton<Database>.Instance.GetShipData(shipName).name + "_Stats", SerializeToString.XmlSerializeToString(shipStats));
    }
}
