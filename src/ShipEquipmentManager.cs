/*
 * Mirrors the account's equipment into static lists and sums equipped items' bonuses for each stat
 * slot. GetEquipmentData refreshes the static lists from Account.Instance, and GetEquipmentStats
 * calls it before every calculation, so results follow the latest account data. Update pushes the
 * inspector Equipment list to the account when setData is ticked, and it exposes the static lists
 * through instance fields for viewing.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShipEquipmentManager : MonoBehaviour
{
    public static Vector2 MinAndMaxDamage;
    public static Vector2 MinAndMaxSpeed;
    public static Vector2 MinAndMaxCrew;
    public static Vector2 MinAndMaxDefense;
    public static Vector2 MinAndMaxReloadSpeed;
    public static Vector2 MinAndMaxHandling;

    //Equipment Multipliers
    public static float GlobalMultiplier = 1f;
    public static float GlobalHullMultiplier = 1f;
    public static float MergeMultiplier = 0.5f;

    public List<EquipmentData> CurrentEquipmentCopy = new List<EquipmentData>();
    public List<EquipmentData> AllOwnedEquipmentCopy = new List<EquipmentData>();

    // Screen
    public GameObject CustomizeScreen;

    public List<EquipmentData> Equipment = new List<EquipmentData>();

    ShipDataObject CurrentShipData;
    public bool setData;


    /// <summary>
    /// These are shared by every instance and by the static calculation. Each keeps its previous
    /// contents when the account's matching list is empty.
    /// </summary>
    private static List<EquipmentData> CurrentEquipment = new List<EquipmentData>();
    private static List<EquipmentData> AllOwnedEquipment = new List<EquipmentData>();

    void Start()
    {
        CurrentShipData = Account.Instance.CurrentPlayerShipData;
        GetEquipmentData();
    } 

    /// <summary>
    /// Assigns the account's list references rather than copies, so later changes to the account
    /// lists show here directly.
    /// </summary>
    static void GetEquipmentData()
    {
        if (Account.Instance.CurrentEquipment.Count > 0)
        {
            CurrentEquipment = Account.Instance.CurrentEquipment;
        }
        if (Account.Instance.AllOwnedEquipment.Count > 0)
        {
            AllOwnedEquipment = Account.Instance.AllOwnedEquipment;
        }
    }

    public void Update()
    {
        // This is a one-shot write: the flag resets right after the assignment, so the assignment
        // runs once each time setData is set true.
        if (setData == true)
        {
            Account.Instance.CurrentEquipment = Equipment;
            setData = false;
        }

        // These fields then point at the same list objects as the static ones, so edits made
        // through either appear in both.
        CurrentEquipmentCopy = CurrentEquipment;
        AllOwnedEquipmentCopy = AllOwnedEquipment;
    }

    public void OpenCustomizeScreen()
    {
        CustomizeScreen.SetActive(true);
    }

    #region Equipment Stat Calculation
    /// <summary>
    /// Returns {baseStat plus the summed flat values, the summed percentages}; the percentages are
    /// returned, not applied. Example: base 100 with flat items of 10 and 5 and one 20% item gives
    /// {115, 20}.
    /// </summary>
    public static float[] GetEquipmentStats(UpgradeSlotType type, float baseStat)
    {
        GetEquipmentData();

        // With nothing equipped, the result is {baseStat, 0}.
        if (CurrentEquipment.Count == 0)
        {
            return new float[2] { baseStat, 0 };
        }
        else
        {
            EquipmentType selectedType = EquipmentType.NotAnEquip;
            float upgradeStat = 0;
            float upgradePre = 0;

            switch (type)
            {
                case UpgradeSlotType.Hull:
                    selectedType = EquipmentType.Armor;
                    break;
                case UpgradeSlotType.Damage:
                    selectedType = EquipmentType.Weapon;
                    break;
                case UpgradeSlotType.Speed:
                    selectedType = EquipmentType.Speed;
                    break;
                case UpgradeSlotType.Crew:
                    selectedType = EquipmentType.SpecialCrew;
                    break;
                case UpgradeSlotType.Cargo:
                    selectedType = EquipmentType.SpecialItem;
                    break;
                // Slot types without a case keep NotAnEquip, so only items of that type are
                // summed.
                default:
                    break;
            }

            List<EquipmentData> equipedItems = new List<EquipmentData>(CurrentEquipment.FindAll(equipment => equipment.Type == selectedType));

            for (int i = 0; i < equipedItems.Count; i++)
            {
                if (equipedItems[i].UsePercentage == true)
                {
                    upgradePre += equipedItems[i].UpgradePrecentage;
                }
                else
                {
                    upgradeStat += equipedItems[i].UpgradeSetValue;
                }
            }
            baseStat += upgradeStat;


            return new float[2] { baseStat, upgradePre };
        }
    }
    #endregion
}
