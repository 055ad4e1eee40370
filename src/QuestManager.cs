using System.Collections.Generic;
using UnityEngine;
using WelbeVel;

/// <summary>
/// The player's quest log, kept on the account: up to four side quests, the main quest and the
/// story quest. Every change raises the matching HubEvents quest event.
/// </summary>
public static class QuestManager
{
    public const int MaxQuests = 4;

    public static List<Quest> Quests
    {
        get { return Account.Instance.Quests; }
    }

    public static int TotalQuestsCount
    {
        get { return Quests.Count; }
    }

    public static Quest MainQuest
    {
        get { return Account.Instance.MainQuest; }
    }

    public static Quest StoryQuest
    {
        get { return Account.Instance.StoryQuest; }
    }

    /// <summary>
    /// Without a main quest, the next one of the questline waits as a ReachLevel quest whose Amount
    /// is the level it needs.
    /// </summary>
    public static void Initialise()
    {
        MainQuestProperties[] questline = Singleton<Database>.Instance.MainQuestline.MainQuestLineProperties;
        int index = Account.Instance.CurrentMainQuestIndex;
        if (MainQuest == null && index < questline.Length)
        {
            MainQuestProperties next = questline[index];
            Account.Instance.MainQuest = new Quest(QuestType.ReachLevel, (uint)next.LevelRequired, default(FactionType), ItemType.None, next.MissionLocation,
                (uint)next.Reward, ItemType.None, (uint)next.Experience, InventoryType.HubInventory, (uint)Account.Instance.Level, next.ID);
        }
    }

    /// <summary>
    /// A main or story quest takes that place in the log; a side quest is refused (null) when the
    /// log already holds MaxQuests.
    /// </summary>
    public static Quest CreateQuest(Quest quest)
    {
        if (quest.MainQuestID != MainQuestID.None)
        {
            Account.Instance.MainQuest = quest;
        }
        else if (quest.StoryQuestID != StoryQuestID.None)
        {
            Account.Instance.StoryQuest = quest;
        }
        else if (Quests.Count < MaxQuests)
        {
            Quests.Add(quest);
        }
        else
        {
            return null;
        }

        RaiseUpdated(quest);
        return quest;
    }

    public static Quest GetQuestByID(int questID)
    {
        if (MainQuest != null && MainQuest.QuestID == questID)
        {
            return MainQuest;
        }
        if (StoryQuest != null && StoryQuest.QuestID == questID)
        {
            return StoryQuest;
        }
        return Quests.Find(x => x.QuestID == questID);
    }

    /// <summary>
    /// Removes the quest and gives its reward (doubled under the DoubleResources power-up) and
    /// experience to the account. The reward goes where the quest slot looked for room: the hub
    /// inventory, else the ship's; a deliver reward always to the ship. A claimed main quest moves
    /// the questline on.
    /// </summary>
    public static void ClaimQuest(int questID, Vector3 worldPosition)
    {
        Quest quest = GetQuestByID(questID);
        if (quest == null)
        {
            return;
        }

        int reward = (int)quest.Reward * (Singleton<PowerUpsManager>.Instance.HasActivePowerUp(PowerUpType.DoubleResources) ? 2 : 1);
        int space;
        InventoryType inventory = quest.QuestType != QuestType.Deliver && Account.Instance.InventoryHasSpace(InventoryType.HubInventory, quest.RewardType, reward, out space)
            ? InventoryType.HubInventory : InventoryType.ShipInventory;

        // The reward goes in while the quest is still in the log, so the inventory refresh it
        // raises does not put a quest slot back after the removal has cleared it.
        Account.Instance.AddItem(inventory, quest.RewardType, reward);
        Account.Instance.Experience += (int)quest.Experience;
        quest.RewardClaimed = true;
        if (quest.MainQuestID != MainQuestID.None)
        {
            Account.Instance.CurrentMainQuestIndex++;
        }
        Remove(quest);
        HubEvents.QuestCompleted();
    }

    public static void AbandonQuest(int questID)
    {
        Quest quest = GetQuestByID(questID);
        if (quest != null)
        {
            Remove(quest);
        }
    }

    /// <summary>
    /// True when a quest of the log leads to that location: a deliver or reach-location quest, or
    /// the main quest's mission.
    /// </summary>
    public static bool IsLocationRequiredByQuest(LocationID locationID)
    {
        foreach (Quest quest in Quests)
        {
            if (quest.LocationID == locationID && (quest.QuestType == QuestType.Deliver || quest.QuestType == QuestType.ReachLocation))
            {
                return true;
            }
        }
        return MainQuest != null && MainQuest.QuestType != QuestType.ReachLevel && MainQuest.LocationID == locationID;
    }

    static void Remove(Quest quest)
    {
        if (quest == MainQuest)
        {
            Account.Instance.MainQuest = null;
            Initialise();
        }
        else if (quest == StoryQuest)
        {
            Account.Instance.StoryQuest = null;
        }
        else
        {
            Quests.Remove(quest);
        }

        quest.RemoveQuest();
        RaiseUpdated(quest);
    }

    static void RaiseUpdated(Quest quest)
    {
        if (quest.MainQuestID != MainQuestID.None)
        {
            HubEvents.MainQuestUpdated();
        }
        else if (quest.StoryQuestID != StoryQuestID.None)
        {
            HubEvents.StoryQuestUpdated();
        }
        else
        {
            HubEvents.QuestListUpdated();
        }
    }
}
