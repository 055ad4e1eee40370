/*
 * Holds one piece of equipment's values at runtime and converts them to and from a plain
 * serializable record for saving. CreateSaveData copies every field except the scene object Obj
 * into EquipmentSaveData, turning the three enums into ints and the size vector into two whole
 * numbers. LoadSaveData copies them back and then finds the prefab again by ObjID through the
 * Database singleton. The two methods must stay in step, because a field added to one class but
 * not copied both ways is lost on a save and load round trip.
 */
using System;
using UnityEngine;
using WelbeVel;

[Serializable]
public class EquipmentData
{
    public bool UsePercentage;

    // Stats
    public int Level;
    public int Experience;

    public EquipmentRarity Rarity;
    public EquipmentType   Type;
    public EquipmentAbility Ability;

    public float UpgradePrecentage;
    public float UpgradeSetValue;

    // Actual Equipment Values
    public string  ObjID;
    /// <summary>
    /// Not saved. LoadSaveData rebuilds it from ObjID, and leaves it as it was when ObjID is null
    /// or empty.
    /// </summary>
    public GameObject Obj;
    public int Tier;
    public int GoldValue;
    public Vector2 EquipmentSize;



    public int Damage;
    public int Speed;
    public int Crew;
    public int Defense;
    public int ReloadSpeed;
    public int Handling;

    public EquipmentSaveData CreateSaveData()
    {
        // Size is stored with FloorToInt, so a size of 2.7 by 1.2 is saved as 2 by 1 and loads
        // back as whole numbers.
        return new EquipmentSaveData()
        {
            UsePercentage = this.UsePercentage,
            Rarity = (int)this.Rarity,
            Type = (int)this.Type,
            Ability = (int)this.Ability,
            UpgradePrecentage = this.UpgradePrecentage,
            UpgradeSetValue = this.UpgradeSetValue,
            ObjID = this.ObjID,
            Tier = this.Tier,
            GoldValue = this.GoldValue,
            Xsize = Mathf.FloorToInt(this.EquipmentSize.x),
            Ysize = Mathf.FloorToInt(this.EquipmentSize.y),

            Level = this.Level,
            Experience = this.Experience,
            Damage = this.Damage,
            Speed = this.Speed,
            Crew = this.Crew,
            Defense = this.Defense,
            ReloadSpeed = this.ReloadSpeed,
            Handling = this.Handling,
        };
    }

    public void LoadSaveData(EquipmentSaveData saveData)
    {
        this.UsePercentage = saveData.UsePercentage;
        // The int is cast back without a range check, so a value with no matching enum member
        // still loads as that raw number.
        this.Rarity = (EquipmentRarity)saveData.Rarity;
        this.Type = (EquipmentType)saveData.Type;
        this.Ability = (EquipmentAbility)saveData.Ability;
        this.UpgradePrecentage = saveData.UpgradePrecentage;
        this.UpgradeSetValue = saveData.UpgradeSetValue;
        this.ObjID = saveData.ObjID;
        this.Tier = saveData.Tier;
        this.GoldValue = saveData.GoldValue;
        this.EquipmentSize.x = saveData.Xsize;
        this.EquipmentSize.y = saveData.Ysize;

        this.Level = saveData.Level;
        this.Experience = saveData.Experience;
        this.Damage = saveData.Damage;
        this.Speed = saveData.Speed;
        this.Crew = saveData.Crew;
        this.Defense = saveData.Defense;
        this.ReloadSpeed = saveData.ReloadSpeed; 
        this.Handling = saveData.Handling;

        if (!string.IsNullOrEmpty(this.ObjID))
        {
            // This runs after ObjID is restored, so the prefab comes from the saved ObjID rather
            // than the previous one.
            this.Obj = Singleton<Database>.Instance.GetEquipment(this.ObjID).Prefab;
        }

    }
}

[System.Serializable]
public class EquipmentSaveData
{
    public bool UsePercentage;

    // Stats
    public int Level;
    public int Experience;

    public int Rarity;
    public int Type;
    public int Ability;

    public float UpgradePrecentage;
    public float UpgradeSetValue;

    // Actual Equipment Values
    public string ObjID;
    public int Tier;
    public int GoldValue;
    public int Xsize;
    public int Ysize;

    public int Damage;
    public int Speed;
    public int Crew;
    public int Defense;
    public int ReloadSpeed;
    public int Handling;
}
