/*
 * Defines two types. ShipUpgrade is a Min/Max range for one slot. PlayerShipData is the asset for
 * a player ship: its unlock rules, shop costs, base stats, camera presets for each customisation
 * screen and a special ability. Saved progress is kept separately in ShipStats, which
 * GetShipStats() loads once from the asset's name and caches on this instance. The context-menu
 * entries copy a camera preset to the system clipboard as XML and paste it back, so presets can
 * move between ship assets in the editor.
 */
using System;
using UnityEngine;
using WelbeVel.Garage;
using WelbeVel.Serialize;
using WelbeVel.IAP.UI;

[Serializable]
public class ShipUpgrade
{
    public UpgradeSlotType Type;

    [Range(0f, 1f)]
    public float Min;

    /// <summary>
    /// Max defaults to 1, so a fallback entry spans the full 0-1 range.
    /// </summary>
    [Range(0f, 1f)]
    public float Max = 1f;
}

[Serializable]
[CreateAssetMenu(fileName = "PlayerShipData", menuName = "Warships/PlayerShipData", order = 1)]
public class PlayerShipData : ShipDataObject
{
    public enum SpecialAbility
    {
        None,
        Ramming,
        Golden,
        AircraftCarrier
    }

    public float RewardMultiplier = 1f;

    [Header("Item Info")]
    public UnlockType UnlockType;

    public int LevelRequired;

    public Vector3 ShipYardSpawnOffset;

    [Range(0f, 1f)]
    public float PurchaseCost;

    [Range(0f, 1f)]
    public float UpgradeCost;

    [Range(0f, 1f)]
    public float InventorySpace;

    [Range(0f, 10)]
    public int EquipmentSlots;

    [IAPProductsName] public string IAPId;

    [Header("Ship Stats")]
    public float Damage;

    public float Health;

    public float Speed;

    public float Crew;

    [Header("Camera")]
    public CameraSetting ShopCameraSettings;

    public CameraSetting FlagCustomizeCameraSettings;
    public CameraSetting SailCustomizeCameraSettings;
    public CameraSetting SkinCustomizeCameraSettings;
    public CameraSetting CannonsCustomizeCameraSettings;

    [Header("Special Ability")]
    public SpecialAbility Ability;

    [Header("IAP shop info")]
    [TextArea(3, 10)]
    public string ShipInfo;

    [Header("Ship Upgrade Stats (OLD)")]
    public ShipUpgrade[] ShipMaxUpgrade;

    private ShipStats shipStats;

    /// <summary>
    /// Looks up the entry for the slot type in ShipMaxUpgrade. When there is none, it logs and
    /// returns a fresh entry with Min 0 and Max 1. That entry is not added to the array, so each
    /// later call creates another.
    /// </summary>
    public ShipUpgrade GetShipStats(UpgradeSlotType type)
    {
        ShipUpgrade upgrade = Array.Find(ShipMaxUpgrade, (ShipUpgrade a) => a.Type == type);
        if (upgrade == null)
        {
            Debug.Log("<color=yellow>Error:</color> type:" + type.ToString() + "is not set in " + name);
            upgrade = new ShipUpgrade();
            upgrade.Type = type;
            return upgrade;
        }

        return upgrade;
    }

    /// <summary>
    /// The first call loads the saved stats, or defaults when nothing is saved. Later calls return
    /// that same object, so any change to it is seen by every caller that uses this asset.
    /// </summary>
    public ShipStats GetShipStats()
    {
        if (shipStats == null)
        {
            shipStats = ShipStats.LoadStats(this);
        }

        return shipStats;
    }

    #region ContextMenu
    [ContextMenu("Copy FlagCameraSettings")]
    void CopyFlagCameraSettings()
    {
        GUIUtility.systemCopyBuffer = SerializeToString.XmlSerializeToString(FlagCustomizeCameraSettings);
    }

    [ContextMenu("Copy SailCameraSettings")]
    void CopySailCameraSettings()
    {
        GUIUtility.systemCopyBuffer = SerializeToString.XmlSerializeToString(SailCustomizeCameraSettings);
    }

    [ContextMenu("Copy SkinCameraSettings")]
    void CopySkinCameraSettings()
    {
        GUIUtility.systemCopyBuffer = SerializeToString.XmlSerializeToString(SkinCustomizeCameraSettings);
    }

    [ContextMenu("Copy CannonsCameraSettings")]
    void CopyCannonsCameraSettings()
    {
        GUIUtility.systemCopyBuffer = SerializeToString.XmlSerializeToString(CannonsCustomizeCameraSettings);
    }

    [ContextMenu("Paste FlagCameraSettings")]
    void PasteFlagCameraSettings()
    {
        // If the clipboard text does not deserialize to a CameraSetting, the result is null and
        // the current preset is kept.
        CameraSetting setting = SerializeToString.XmlDeserializeFromString<CameraSetting>(GUIUtility.systemCopyBuffer);
        if (setting != null) FlagCustomizeCameraSettings = setting;
    }

    [ContextMenu("Paste SailCameraSettings")]
    void PasteSailCameraSettings()
    {
        CameraSetting setting = SerializeToString.XmlDeserializeFromString<CameraSetting>(GUIUtility.systemCopyBuffer);
        if (setting != null) SailCustomizeCameraSettings = setting;
    }

    [ContextMenu("Paste SkinCameraSettings")]
    void PasteSkinCameraSettings()
    {
        CameraSetting setting = SerializeToString.XmlDeserializeFromString<CameraSetting>(GUIUtility.systemCopyBuffer);
        if (setting != null) SkinCustomizeCameraSettings = setting;
    }

    [ContextMenu("Paste CannonsCameraSettings")]
    void PasteCannonsCameraSettings()
    {
        CameraSetting setting = SerializeToString.XmlDeserializeFromString<CameraSetting>(GUIUtility.systemCopyBuffer);
        if (setting != null) CannonsCustomizeCameraSettings = setting;
    }

    #endregion
}
