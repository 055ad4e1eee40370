using System.Collections.Generic;
using UnityEngine;
using WelbeVel;

/// <summary>
/// Builds random quest offers from the catalogue: defeat ships of a faction, collect an item, or
/// deliver an item to another place (from a settlement to the hub, from the hub to a settlement).
/// Amounts grow with the player's level; daily offers give twice the reward and experience.
/// </summary>
public static class QuestGenerator
{
    public static Quest GenerateQuest(bool isSettlement, bool isDaily)
    {
        Database database = Singleton<Database>.Instance;
        int level = Account.Instance.Level;
        List<Database.Item> items = database.Items.FindAll(x => x.Type != ItemType.None);
        List<Database.Location> destinations = database.Locations.FindAll(x => x.LocationType == (isSettlement ? LocationType.Hub : LocationType.Settlement));

        // Item quests need items, and deliver quests a destination.
        QuestType type = items.Count == 0 ? QuestType.Kill : (QuestType)Random.Range(0, destinations.Count == 0 ? 2 : 3);
        FactionType faction = database.Factions.Count == 0 ? default(FactionType) : database.Factions[Random.Range(0, database.Factions.Count)].Type;
        ItemType item = type == QuestType.Kill ? ItemType.None : items[Random.Range(0, items.Count)].Type;
        LocationID location = type == QuestType.Deliver ? destinations[Random.Range(0, destinations.Count)].LocationID : default(LocationID);
        ItemType rewardType = items.Count == 0 ? ItemType.None : items[Random.Range(0, items.Count)].Type;

        int amount = type == QuestType.Kill ? Random.Range(1, 4) + level / 10 : Random.Range(5, 11) + level / 2;
        int bonus = isDaily ? 2 : 1;
        int reward = amount * (type == QuestType.Kill ? 10 : 4) * bonus;

        return new Quest(type, (uint)amount, faction, item, location, (uint)reward, rewardType, (uint)(reward * 5), isSettlement ? InventoryType.ShipInventory : InventoryType.HubInventory);
    }
}
