/*
 * Static player state shared across the whole process: the current enemy, treasure and bonus loot,
 * the saved map pose, and one health multiplier per ship. The map pose is restored from text
 * through SetMapLocation, which also settles the LocationSet flag. Health multipliers round-trip
 * through XML strings and are indexed by the ship's index in the Database. SetHealthModifiers pads
 * the loaded array so that it covers every ship.
 */
using System;
using UnityEngine;
using WelbeVel;
using WelbeVel.Serialize;
using WelbeVel.Tools;

public class PlayerData
{
    [System.Obsolete("Use Account.Instance.")]
    public static int Crew;
    public static EnemyShipData CurrentEnemy;

    private static Vector3 _mapLocation;
    private static Vector3 _mapRotation;
    public static TreasureID CurrentTreasureID = TreasureID.None;

    public static ObservableProperty<bool> LocationSet = new WelbeVel.Tools.ObservableProperty<bool>(false);

    public static InventoryItem BonusLoot;

    /// <summary>
    /// Both the MapLocation and MapRotation setters set LocationSet to true before they store the
    /// value.
    /// </summary>
    public static Vector3 MapLocation
    {
        get
        {
            return _mapLocation;
        }
        set
        {
            LocationSet.Property = true;
            _mapLocation = value;
        }
    }

    public static Vector3 MapRotation
    {
        get
        {
            return _mapRotation;
        }
        set
        {
            LocationSet.Property = true;
            _mapRotation = value;
        }
    }

    /// <summary>
    /// Expects six '%'-separated floats, position first and then rotation. For example,
    /// "1%0%2%0%90%0" gives location (1,0,2) and rotation (0,90,0). The setters force LocationSet
    /// to true, so the last line works it out again: an all-zero location counts as not set.
    /// </summary>
    public static void SetMapLocation(string location)
    {
        string[] splitLocation = location.Split('%');

        MapLocation = new Vector3(float.Parse(splitLocation[0]), float.Parse(splitLocation[1]), float.Parse(splitLocation[2]));
        MapRotation = new Vector3(float.Parse(splitLocation[3]), float.Parse(splitLocation[4]), float.Parse(splitLocation[5]));

        LocationSet.Property = MapLocation != Vector3.zero;
    }

    /// <summary>
    /// Sized for 17 ships until SetHealthModifiers replaces it with loaded data or data sized from
    /// the database.
    /// </summary>
    public static float[] PlayerHealthModifiers = new float[17];

    public const int MAX_DEATH_ITEM_PILES = 5;

    public static float GetHealthModifier()
    {
        int currentShipIndex = Singleton<Database>.Instance.GetShipIndex(Account.Instance.CurrentShipId.Property);
        return PlayerHealthModifiers[currentShipIndex];
    }

    public static void SetHealthModifier(float health)
    {
        int currentShipIndex = Singleton<Database>.Instance.GetShipIndex(Account.Instance.CurrentShipId.Property);
        PlayerHealthModifiers[currentShipIndex] = health;
    }

    private static void InitHealth()
    {

    }

    public static string GetHealthString()
    {
        return SerializeToString.XmlSerializeToString(PlayerHealthModifiers);
    }

    public static void SetHealthModifiers(string text)
    {
        PlayerHealthModifiers = SerializeToString.XmlDeserializeFromString<float[]>(text) ?? CreateHealthModifiers();
        CheckHealthModifiers();
    }

    /// <summary>
    /// Only grows the array. If the database has 19 ships and 17 values were saved, indices 17 and
    /// 18 become 1 and the rest are kept. A longer saved array is left unchanged.
    /// </summary>
    private static void CheckHealthModifiers()
    {
        int shipCountInDatabase = Singleton<Database>.Instance.Ships.Count;
        int healthModifierShipCount = PlayerHealthModifiers.Length;
        int diffrence = shipCountInDatabase - healthModifierShipCount;

        if (diffrence > 0)
        {
            float[] newHealthModifiers = new float[shipCountInDatabase];

            for (int i = 0; i < shipCountInDatabase; i++)
            {
                if (i < healthModifierShipCount)
                {
                    newHealthModifiers[i] = PlayerHealthModifiers[i];
                }
                else
                {
                    newHealthModifiers[i] = 1;
                }
            }

            PlayerHealthModifiers = newHealthModifiers;
        }
    }

    protected static float[] CreateHealthModifiers()
    {
        int shipCountInDatabase = Singleton<Database>.Instance.Ships.Count;

        float[] healthModifiers = new float[shipCountInDatabase];

        for (int i = 0; i < shipCountInDatabase; i++)
        {
            healthModifiers[i] = 1;
        }

        return healthModifiers;
    }
}
