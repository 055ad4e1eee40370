/// <summary>
/// Ship stat and upgrade slots. ShipStats casts indexes back to this enum, so the values run
/// 0..n-1 with no gaps.
/// </summary>
public enum UpgradeSlotType
{
    Hull,
    Damage,
    Speed,
    Crew,
    Cargo
}

public enum EquipmentType
{
    NotAnEquip,
    Armor,
    Weapon,
    Speed,
    SpecialCrew,
    SpecialItem,
    Abilty
}

public enum EquipmentRarity
{
}

public enum EquipmentAbility
{
}

/// <summary>
/// How a merged equipment piece feeds the piece that receives it.
/// </summary>
public enum CombineMethod
{
    AddStats,
    AddStatsPercentage,
    AddStatsFixed
}

public enum UnlockType
{
    Unlocked,
    Ad,
    Gems
}

public enum ProjectileType
{
    None,
    Cannonball,
    Chain,
    Fireball,
    MortarBall,
    Scatter
}

public enum SpecialType
{
    Airstrike,
    Missile,
    Repair,
    Torpedo
}

public enum PowerUpType
{
    DoubleDefence,
    DoubleResources,
    FasterReload
}

public enum PickupType
{
    DamageIncrease
}

public enum ItemType
{
    None
}

public enum ItemTier
{
}

public enum FactionType
{
}

public enum QuestType
{
    Kill,
    Collect,
    Deliver,
    ReachLevel,
    ReachLocation
}

public enum LocationID
{
    Hub
}

public enum LocationType
{
    Hub,
    Settlement,
    Island
}

/// <summary>
/// A map icon's size; the value is its size in pixels.
/// </summary>
public enum MapIconSize
{
}

public enum TreasureID
{
    None
}

public enum FlagCategory
{
}

public enum ShipClass
{
}

/// <summary>
/// Gun mount family of a gun slot.
/// </summary>
public enum SlotType
{
    US_A1,
    US_A2,
    US_B,
    US_C,
    US_D,
    Jap_A1,
    Jap_A2,
    Jap_B1,
    Jap_B2,
    Jap_C,
    Jap_D,
    Ger_A,
    Ger_B,
    Ger_C
}

public enum DifficultyType
{
    Veteran
}

/// <summary>
/// Which ObjectiveConditionData fields build the condition.
/// </summary>
public enum ConditionType
{
}

/// <summary>
/// Hub buildings, in the order of HubManager.buildings.
/// </summary>
public enum BuildingType
{
    None = -1
}

public enum InventoryType
{
    HubInventory,
    ShipInventory
}

public enum MainQuestID
{
    None,
    MainQuest1,
    MainQuest2,
    MainQuest3,
    MainQuest4,
    MainQuest5,
    MainQuest6,
    MainQuest7,
    MainQuest8,
    MainQuest9,
    MainQuest10
}

public enum ShipType
{
}

public enum StoryQuestID
{
    None
}

public enum CameraTarget
{
    Player
}

/// <summary>
/// What a story enemy's script last told it to do; None while it runs its own tree.
/// </summary>
public enum StoryEnemyState
{
    None,
    Waiting,
    Moving,
    Hostile
}
