/*
 * Acts as one registry of game assets, held in serialized lists whose entries are keyed by an ID
 * string or an enum. Each Get method finds an entry with List.Find, and for most entry types it
 * fills a missing asset reference from the entry's stored path before returning it. The loaded
 * reference is cached on the entry itself, so only the first lookup pays for the load and later
 * lookups reuse it. Failed lookups mostly log an error and return null, but flag, skin and sail
 * lookups return quietly. The DBItem classes apply the same path-then-load idea as standalone
 * wrapper objects.
 */
#region INCLUDES
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WelbeVel;
using WelbeVel.Utility;
using WelbeVel.Scriptables;
#endregion

public class Database : Singleton<Database>
{

    public GlobalStats GlobalStats;

    public MainQuestline MainQuestline;
    public StoryQuestline StoryQuestline;


    #region classes
    /// <summary>
    /// Non-generic base class, so items of different asset types can be handled together and read
    /// back as UnityEngine.Object.
    /// </summary>
    [Serializable]
    public abstract class DBItem
    {
        public abstract void SetPath(string _path);
        public abstract void SetValue();
        public abstract void ClearValue();
        public abstract UnityEngine.Object GetObject();
    }

    [Serializable]
    public class DatabaseItem<T> : DBItem where T : UnityEngine.Object
    {
        public T Value;

        public string Path;

        public override void SetPath(string _path)
        {
            Path = _path;
        }
        /// <summary>
        /// Loads again on every call whenever Path is set, replacing any current Value. An empty
        /// Path leaves Value as it was.
        /// </summary>
        public override void SetValue()
        {
            if (!string.IsNullOrEmpty(Path))
                Value = UtilityFunctions.GetAsset<T>(Path, string.Empty);


        }
        /// <summary>
        /// Drops only the reference. Path is kept, so a later SetValue can load the asset again.
        /// </summary>
        public override void ClearValue()
        {
            Value = null;
        }
        public override UnityEngine.Object GetObject()
        {
            return Value;
        }
    }
    [Serializable]
    public class DatabaseNestedItem<T> : DatabaseItem<T> where T : UnityEngine.Object
    {

        /// <summary>
        /// Passes Path as the second GetAsset argument as well, where the base item passes an empty
        /// string. DatabaseSprite uses this form, matching how the Init helpers below load sprites.
        /// </summary>
        public override void SetValue()
        {
            if (!string.IsNullOrEmpty(Path))
                Value = UtilityFunctions.GetAsset<T>(Path, Path);


        }

    }
    [Serializable]
    public class DatabaseGameObject : DatabaseItem<GameObject>
    {

    }
    [Serializable]
    public class DatabaseSprite : DatabaseNestedItem<Sprite>
    {

    }

    /// <summary>
    /// The plain entry classes below pair an asset reference with a path string. Their Init helper
    /// fills the reference only while it is null and the path is non-empty.
    /// </summary>
    [Serializable]
    public class Ship
    {
        public string ID;
        public GameObject Prefab;
        public bool ShopItem;
        public FactionType FactionType;
        /// <summary>
        /// An empty Path means Prefab must be set in the inspector. Otherwise the first GetShip or
        /// GetShipIndex call loads it.
        /// </summary>
        public string Path = string.Empty;
    }
    [Serializable]
    public class Enemy
    {
        public string ID;
        public GameObject Prefab;

        public string Path = string.Empty;

    }

    [Serializable]
    public class Gun
    {
        public string ID;
        public GameObject Prefab;
        public string Path = string.Empty;
    }

    [Serializable]
    public class Pickup
    {
        public PickupType Type;
        public GameObject Prefab;
        public string Path = string.Empty;
    }


    [Serializable]
    public class Flag
    {
        public string ID;
        public Sprite Icon;
        public Texture Texture;
        public bool HasMenuOutline;
        public FlagCategory FlagCat;
        /// <summary>
        /// InitFlag loads Icon as a sprite from Path and Texture from Path2.
        /// </summary>
        public string Path = string.Empty;
        public string Path2 = string.Empty;
    }

    [Serializable]
    public class Skin
    {
        public string ID;
        public ShipClass ShipClass;
        public Material Material;
        public Sprite Icon;
        /// <summary>
        /// InitSkin loads Icon from Path and Material from Path2.
        /// </summary>
        public string Path = string.Empty;
        public string Path2 = string.Empty;
    }
    [Serializable]
    public class Item
    {
        public ItemType Type;
        public string Name;
        public Sprite Icon;
        public string Path = string.Empty;
    }
    [Serializable]
    public class Faction
    {
        public FactionType Type;
        public Sprite Icon;
        public string Path = string.Empty;
    }

    [Serializable]
    public class PowerUp
    {
        public PowerUpType Type;
        public Sprite Icon;
        public Sprite Icon2;
        /// <summary>
        /// InitPowerUp loads Icon from Path and Icon2 from Path2, each one independently.
        /// </summary>
        public string Path = string.Empty;
        public string Path2 = string.Empty;
    }
    [Serializable]
    public class Location
    {
        public LocationType LocationType;
        public LocationID LocationID;
        public Sprite SpriteIcon;
        public MapIconSize IconSize;
        public string Path = string.Empty;
        public Location()
        { }

        /// <summary>
        /// Copies type, ID, icon and size but not Path. The copy therefore keeps an empty path, and
        /// InitLocation will not load an icon for it.
        /// </summary>
        public Location(Database.Location loc)
        {
            this.LocationType = loc.LocationType;
            this.LocationID = loc.LocationID;
            SpriteIcon = loc.SpriteIcon;
            IconSize = loc.IconSize;
        }
    }

    [Serializable]
    public class QuestLocation
    {
        public LocationID Location;
    }

    [Serializable]
    public class QuestIcon
    {
        public QuestType QuestType;
        public Sprite Icon;
        public bool MainQuest;
        public string Path = string.Empty;
    }
    [Serializable]
    public class FactionSail
    {
        public Texture Texture;
        public Texture Decal;
        public FactionType Faction;
        /// <summary>
        /// Path fills Texture and Path2 fills Decal. Only the Decal load passes its path as the
        /// second GetAsset argument.
        /// </summary>
        public string Path = string.Empty;
        public string Path2 = string.Empty;
    }
    [Serializable]
    public class TreasureQuest
    {
        public TreasureID TreasureID;
        public TreasureData TreasureData;
        /// <summary>
        /// Loaded through Resources.Load instead of GetAsset, as shown in InitTreasure.
        /// </summary>
        public string Path = string.Empty;
    }
    [Serializable]
    public class Equipment
    {
        public string ID;
        public GameObject Prefab;
        public EquipmentType Type;
        public Sprite Icon;
        public string Path = string.Empty;
    }
    [Serializable]
    public class SpecialObject
    {
        public string ID;
        public GameObject Prefab;
        public AnimationCurveDatabase Scriptableobject;
        /// <summary>
        /// No Init helper exists for this type, so GetSpecialObject returns Prefab exactly as
        /// assigned in the inspector.
        /// </summary>
        public string Path = string.Empty;
    }
    [Serializable]
    public class TresureChest
    {
        public string ID;
        public GameObject Prefab;
        /// <summary>
        /// Like SpecialObject, this type is never loaded from Path by this class.
        /// </summary>
        public string Path = string.Empty;
    }
    #endregion

    #region variables
    public List<Ship> Ships = new List<Ship>();
    public List<Enemy> Enemies = new List<Enemy>();
    public List<Gun> Guns = new List<Gun>();
    public List<Pickup> Pickups = new List<Pickup>();
    public List<PowerUp> PowerUps = new List<PowerUp>();
    public List<Item> Items = new List<Item>();
    public List<Flag> Flags = new List<Flag>();
    /// <summary>
    /// Sails reuse the Flag entry type and go through InitFlag, so Path gives the icon and Path2
    /// the texture.
    /// </summary>
    public List<Flag> Sails = new List<Flag>();
    public List<Skin> Skins = new List<Skin>();
    public List<Faction> Factions = new List<Faction>();
    /// <summary>
    /// Projectile lookups call an empty InitProjectile, so these entries get no loading from this
    /// class.
    /// </summary>
    public List<ProjectileData> Projectiles = new List<ProjectileData>();
    public List<SpecialPowerData> SpecialPowers = new List<SpecialPowerData>();
    public List<Location> Locations = new List<Location>();
    public  List<TreasureQuest> TreasureQuests = new List<TreasureQuest>();
    /// <summary>
    /// Commanders are matched by their asset name, not by the Name field.
    /// </summary>
    public List<CommanderDataObject> Commanders = new List<CommanderDataObject>();
    /// <summary>
    /// Indexed by level number in GetMission, so list order matters.
    /// </summary>
    public List<MissionDataObject> Missions = new List<MissionDataObject>();
    public List<SailsModifiere> SailsUpgrades = new List<SailsModifiere>();
    public List<FactionSail> FactionSails = new List<FactionSail>();
    public List<GunModifiere> GunsUpgrades = new List<GunModifiere>();
    public List<QuestIcon> QuestIcons = new List<QuestIcon>();
    public List<Equipment> ShipEquipment = new List<Equipment>();
    public List<SpecialObject> SpecialObjects = new List<SpecialObject>() ;
    public List<TresureChest> TresureChests = new List<TresureChest>();
    #endregion

    #region prop
    #endregion

    #region functions
    protected override void Ini()
    {

    }
    /// <summary>
    /// Subscribing in OnEnable and unsubscribing in OnDisable keeps the handler off the event while
    /// this component is disabled.
    /// </summary>
    void OnEnable()
    {
        EventManager.OnLoadScene += OnSceneLoad;
    }

    void OnDisable()
    {
        EventManager.OnLoadScene -= OnSceneLoad;
    }



    private void OnSceneLoad()
    {
    }


    /// <summary>
    /// Levels are 1-based: level 1 reads Missions[0], and level 0 or below is clamped to index 0 as
    /// well. A level greater than Missions.Count throws.
    /// </summary>
    public MissionDataObject GetMission(int level)
    {

        if (level > 3)
        {
            return Missions[Mathf.Max(level - 1, 0)];
        }


        return Missions[Mathf.Max(level - 1, 0)];
    }

    public CommanderDataObject GetCommander(string Name)
    {
        // Find returns the first match. Null is returned after the error is logged.
        CommanderDataObject c = Commanders.Find(x => x.name == Name);
        if (c == null)
        {
            Debug.LogError("Unable to find Commander!");
        }

        return c;
    }

    public Gun GetGun(string ID)
    {
        Gun c = Guns.Find(x => x.ID == ID);
        if (c == null)
        {
            Debug.LogError("Unable to find Gun: " + ID);
        }
        else
        {
            // The prefab is loaded only for a found gun, so a missing ID returns null without
            // touching InitGun.
            InitGun(c);
        }
        return c;
    }

    /// <summary>
    /// Ship lookups fall back to the first ship for an empty ID; an unknown ID is logged and gives
    /// null.
    /// </summary>
    public Ship GetShip(string ID)
    {
        //hack because of unity serialization issues
        if(ID == "La_Cr?ole")
        {
            ID = "La_Créole";
            Debug.Log("Serialization went wrong again");
        }
        Ship s = null;
        // The empty-ID fallback reads Ships[0], which requires the list to hold at least one ship.
        if(ID == String.Empty)
        {
            s = Ships[0];
        }
        else
        {
            
            s = Ships.Find(x => x.ID == ID);
        }
        if (s == null)
        {
            Debug.LogError("Unable to find Ship: " + ID);
            return null;
        }

        // Loads the prefab before returning, so callers can read Prefab right away.
        InitShip(s);
        return s;
    }

    public int GetShipIndex(string ID, bool ShopIndex = false)
    {
        // The return value means two different things. With ShopIndex it is a position among
        // ShopItem ships only, and otherwise it is a position in the full list.
        int i = 0;
        if (ShopIndex)
        {
            int c = 0;
            for (int y = 0; y < Ships.Count; y++)
            {
                // Non-shop ships are skipped without counting. For ships A (shop), B (not shop)
                // and C (shop), looking up C gives 1.
                if (Ships[y].ShopItem)
                {
                    if (Ships[y].ID == ID)
                    {
                        i = c;
                        break;
                    }
                    c++;
                }
            }
        }
        else
        i = Mathf.Max(Ships.FindIndex(x => x.ID == ID), 0);

        // In shop mode i is a shop-only position, so the ship to initialise is found by its ID.
        InitShip(ShopIndex ? Ships.Find(x => x.ID == ID) ?? Ships[0] : Ships[i]);
        return i;
    }

    public Equipment GetEquipment(string ID)
    {
        Equipment eq = ShipEquipment.Find(x => x.ID == ID);
        if (eq == null)
        {
            Debug.LogError("Unable to find Ship: " + ID);
            return null;
        }

        // Loads the equipment prefab from Path on first lookup.
        InitShipEquipment(eq);
        return eq;
    }

    public Ship GetShip(int index)
    {
        // The index is clamped into range: -3 reads Ships[0], and any index past the end reads the
        // last ship.
        Ship s = Ships[Mathf.Clamp(index,0,Ships.Count-1)];
        if (s == null)
        {
            Debug.LogError("Unable to find Ship!");
        }

        InitShip(s);
        return s;
    }

    /// <summary>
    /// Goes through GetShip, so the prefab is loaded first. It then reads ShipData from the
    /// prefab's ShipObject and casts it to PlayerShipData, and that cast throws if the data is
    /// another type.
    /// </summary>
    public PlayerShipData GetShipData(string id)
    {
        return (PlayerShipData)GetShip(id).Prefab.GetComponent<ShipObject>().ShipData;
    }

    public PlayerShipData GetShipData(int index)
    {
        // Same chain as the ID overload, but it uses the clamped index lookup.
        return (PlayerShipData)GetShip(index).Prefab.GetComponent<ShipObject>().ShipData;
    }


    public Location GetLocation(LocationID LocationID)
    {
        Location l = Locations.Find(x => x.LocationID == LocationID);
        if (l == null)
        {
            Debug.LogError("Unable to find Location!");
            return null;
        }

        InitLocation(l);
        return l;
    }
    public Location GetLocation(LocationType locationType)
    {
        // Several locations can share a type, and this returns the first one in list order.
        Location l = Locations.Find(x => x.LocationType == locationType);
        if (l == null)
        {
            Debug.LogError("Unable to find Location!");
            return null;
        }

        InitLocation(l);
        return l;
    }

    public TreasureQuest GetTreasureQuest(TreasureID treasureID)
    {
        TreasureQuest l = TreasureQuests.Find(x => x.TreasureID == treasureID);
        if (l == null)
        {
            Debug.LogError("Unable to find TreasureQuest!");
            return null;
        }

        // Loads TreasureData from Path through Resources on first lookup.
        InitTreasure(l);
        return l;
    }


    public Enemy GetEnemy(string ID)
    {
        Enemy c = Enemies.Find(x => x.ID == ID);
        if (c == null)
        {
            Debug.LogError("Unable to find Enemy!");
            return null;
        }

        InitEnemy(c);
        return c;
    }

    public ProjectileData GetProjectile(ProjectileType type)
    {
        // Unlike the other lookups, a missing type is not logged here. The null result still goes
        // through the empty InitProjectile.
        ProjectileData c = Projectiles.Find(x => x.Type == type);
        InitProjectile(c);
        return c;
    }
    public SpecialPowerData GetSpecialPower(SpecialType type)
    {
        // Returns the entry as stored, with no loading and no log when it is missing.
        return SpecialPowers.Find(x => x.Type == type);
    }

    public Pickup GetPickup(PickupType type)
    {
        Pickup c = Pickups.Find(x => x.Type == type);
        if (c == null)
        {
            Debug.LogError("Unable to find Pickup!");
            return null;
        }

        // Pickup, PowerUp, Item and Faction lookups below follow one pattern: find by enum, log
        // and return null when missing, otherwise load the assets and return the entry.
        InitPickup(c);
        return c;
    }
    public PowerUp GetPowerUp(PowerUpType type)
    {
        PowerUp c = PowerUps.Find(x => x.Type == type);
        if (c == null)
        {
            Debug.LogError("Unable to find Powerup!");
            return null;
        }

        InitPowerUp(c);
        return c;
    }

    public Item GetItem(ItemType type)
    {
        Item c = Items.Find(x => x.Type == type);
        if (c == null)
        {
            Debug.LogError("Unable to find inventroy object!");
            return null;
        }

        InitItem(c);
        return c;
    }


    public Faction GetFaction(FactionType type)
    {
        Faction c = Factions.Find(x => x.Type == type);
        if (c == null)
        {
            Debug.LogError("Unable to find Faction object!");
            return null;
        }

        InitFaction(c);
        return c;
    }

    public Flag GetFlag(string ID)
    {

        // Null or empty IDs and unknown IDs both return null without logging.
        if (string.IsNullOrEmpty(ID))
        {
            return null;
        }
        Flag c = Flags.Find(x => x.ID == ID);
        if (c == null)
        {
            return null;
        }

        InitFlag(c);
        return c;
    }

    public Skin GetSkin(string ID)
    {

        if (string.IsNullOrEmpty(ID))
        {
            return null;
        }
        Skin c = Skins.Find(x => x.ID == ID);
        if (c == null)
        {
            return null;
        }

        InitSkin(c);
        return c;
    }

    public Flag GetSail(string ID)
    {

        // An empty ID gives a new blank Flag rather than null, while an unknown ID gives null.
        if (string.IsNullOrEmpty(ID))
        {
            return new Flag();
        }
        Flag c = Sails.Find(x => x.ID == ID);
        if (c != null)
        {
            // InitFlag runs only on a found sail, since it would throw on null.
            InitFlag(c);
        }

        return c;
    }

    public FactionSail GetFactionSail(FactionType faction)
    {
        FactionSail c = FactionSails.Find(x => x.Faction == faction);
        if (c == null)
        {
            Debug.LogError("No Faction Sail found!");
            return null;
        }

        InitFactionSail(c);
        return c;
    }

    public Sprite GetQuestIcon(QuestType type, bool mainQuest = false)
    {
        QuestIcon c;
        // For a main quest the type is ignored and the first icon marked MainQuest is used.
        // Otherwise the icon must match the type and not be marked MainQuest.
        if (mainQuest)
        {
            c = QuestIcons.Find(x => x.MainQuest == true);
        }
        else
        {
            c = QuestIcons.Find(x => x.QuestType == type && !x.MainQuest);
        }

        if (c == null)
        {
            Debug.LogError("No QuestIcon found!");
            return null;
        }

        InitQuestIcon(c);
        // Returns only the sprite, not the QuestIcon entry.
        return c.Icon;
    }

    public SpecialObject GetSpecialObject(string ID)
    {
        SpecialObject c = SpecialObjects.Find(x => x.ID == ID);
        if (c == null)
        {
            // The error is logged, but null is still returned to the caller.
            Debug.LogError("No Special Object found!");
        }
        return c;
    }
    public TresureChest GetTresureChest(string ID)
    {
        TresureChest c = TresureChests.Find(x => x.ID == ID);
        if (c == null)
        {
            Debug.LogError("No Tresure Chest found!");
        }
        return c;
    }

    /// <summary>
    /// Each Init helper loads only while the reference is null and a path is set. An asset assigned
    /// in the inspector is never replaced, and a loaded one is reused on later lookups.
    /// </summary>
    void InitGun(Gun obj)
    {
        if (obj.Prefab == null && !string.IsNullOrEmpty(obj.Path))
            obj.Prefab = UtilityFunctions.GetAsset<GameObject>(obj.Path, string.Empty);
    }

    void InitShip(Ship obj)
    {
        if (obj.Prefab == null && !string.IsNullOrEmpty(obj.Path))
            obj.Prefab = UtilityFunctions.GetAsset<GameObject>(obj.Path, string.Empty);
    }
    void InitShipEquipment(Equipment obj)
    {
        if (obj.Prefab == null && !string.IsNullOrEmpty(obj.Path))
            obj.Prefab = UtilityFunctions.GetAsset<GameObject>(obj.Path, string.Empty);
    }
    void InitEnemy(Enemy obj)
    {
        if (obj.Prefab == null && !string.IsNullOrEmpty(obj.Path))
            obj.Prefab = UtilityFunctions.GetAsset<GameObject>(obj.Path, string.Empty);
    }
    void InitLocation(Location obj)
    {
        if (obj.SpriteIcon == null && !string.IsNullOrEmpty(obj.Path))
            obj.SpriteIcon = UtilityFunctions.GetAsset<Sprite>(obj.Path, obj.Path);
    }
    void InitTreasure(TreasureQuest obj)
    {
        if (obj.TreasureData == null && !string.IsNullOrEmpty(obj.Path))
            obj.TreasureData = Resources.Load(obj.Path, typeof(TreasureData)) as TreasureData;
    }
    void InitProjectile(ProjectileData obj)
    {
    }
    void InitPickup(Pickup obj)
    {
        if (obj.Prefab == null && !string.IsNullOrEmpty(obj.Path))
            obj.Prefab = UtilityFunctions.GetAsset<GameObject>(obj.Path, string.Empty);
    }
    void InitPowerUp(PowerUp obj)
    {
        if (obj.Icon == null && !string.IsNullOrEmpty(obj.Path))
            obj.Icon = UtilityFunctions.GetAsset<Sprite>(obj.Path, obj.Path);

        if (obj.Icon2 == null && !string.IsNullOrEmpty(obj.Path2))
            obj.Icon2 = UtilityFunctions.GetAsset<Sprite>(obj.Path2, obj.Path2);
    }
    void InitItem(Item obj)
    {
        if (obj.Icon == null && !string.IsNullOrEmpty(obj.Path))
            obj.Icon = UtilityFunctions.GetAsset<Sprite>(obj.Path, obj.Path);
    }
    void InitFaction(Faction obj)
    {
        if (obj.Icon == null && !string.IsNullOrEmpty(obj.Path))
            obj.Icon = UtilityFunctions.GetAsset<Sprite>(obj.Path, obj.Path);
    }
    void InitFactionSail(FactionSail obj)
    {
        if (obj.Texture == null && !string.IsNullOrEmpty(obj.Path))
            obj.Texture = UtilityFunctions.GetAsset<Texture>(obj.Path, string.Empty);

        if (obj.Decal == null && !string.IsNullOrEmpty(obj.Path2))
            obj.Decal = UtilityFunctions.GetAsset<Texture>(obj.Path2, obj.Path2);
    }
    void InitQuestIcon(QuestIcon obj)
    {
        if (obj.Icon == null && !string.IsNullOrEmpty(obj.Path))
            obj.Icon = UtilityFunctions.GetAsset<Sprite>(obj.Path, obj.Path);
    }

    /// <summary>
    /// Public, so callers holding a Flag, such as a sail entry, can fill its icon and texture
    /// themselves.
    /// </summary>
    public void InitFlag(Flag obj)
    {
        if (obj.Icon == null && !string.IsNullOrEmpty(obj.Path))
            obj.Icon = UtilityFunctions.GetAsset<Sprite>(obj.Path, obj.Path);

        if (obj.Texture == null && !string.IsNullOrEmpty(obj.Path2))
            obj.Texture = UtilityFunctions.GetAsset<Texture>(obj.Path2,string.Empty);
    }

    /// <summary>
    /// Public for the same reason as InitFlag. Both the icon and the material loads pass their path
    /// as the second argument.
    /// </summary>
    public void InitSkin(Skin obj)
    {
        if (obj.Icon == null && !string.IsNullOrEmpty(obj.Path))
            obj.Icon = UtilityFunctions.GetAsset<Sprite>(obj.Path, obj.Path);
 
        if (obj.Material == null && !string.IsNullOrEmpty(obj.Path2))
            obj.Material = UtilityFunctions.GetAsset<Material>(obj.Path2,obj.Path2);  
    }

    /// <summary>
    /// A plain Find with no loading. An unknown id gives null without a log, and the same holds for
    /// gun upgrades.
    /// </summary>
    public StatsModifiere GetSailUpgrade(string id)
    {
        return SailsUpgrades.Find(a => a.ID == id );
    }
    public GunModifiere GetGunUpgrade(string id)
    {
        return GunsUpgrades.Find(a => a.ID == id);
    }
    #endregion
}
