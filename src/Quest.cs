using UnityEngine;

[System.Serializable]
public class Quest
{
    //The questype
    public readonly QuestType QuestType;

    //main quest id
    public readonly MainQuestID MainQuestID;
    public readonly StoryQuestID StoryQuestID;

    //the amount of objects neded to complete the quest
    public readonly uint Amount;

    //the faction identifier for eliminating enemys
    public readonly FactionType FactionType;

    //the itemype identifier for collecting and delivering items
    public readonly ItemType ItemType;

    //the LocationID identifier for a gps position to travel to
    public readonly LocationID LocationID;


    //identifier for the quest, use in servercloud to load or delete and save 
    public readonly int QuestID;

    public readonly InventoryType RewardInventory;

    public EventManager.Event OnAmountUpdated;
    public EventManager.Event OnQuestRemoved;

    #region Not readonly

	public int location;

	//string containing a description of the quest
	public string Description{ get; protected set; }

    //If the quest is completed
    public bool Actived;

    //the amount of objects already damaged off the amount neded to complete the quest
    public uint CurrentAmount { get; protected set; }

    //the amount of exp a player gets for completing a quest
    public uint Experience;

    //the amount gold a player gets for completing a quest
    public uint Reward;

    //bonus gold a player gets for completing a quest
    public ItemType RewardType;
    
    public bool RewardClaimed;

    #endregion



    public Quest(QuestType questType, uint amount, FactionType factionType, ItemType itemType, LocationID locationID,
                        uint reward, ItemType rewardType, uint experience, InventoryType rewardInventory, uint currentAmount = 0, MainQuestID mainQuestID = MainQuestID.None,
        StoryQuestID storyQuestId = StoryQuestID.None)
    {
        QuestType = questType;
        Amount = amount;
        FactionType = factionType;
        ItemType = itemType;
        LocationID = locationID;
        Reward = reward;
        RewardType = rewardType;
        Experience = experience;
        CurrentAmount = currentAmount;
        RewardInventory = rewardInventory;
        MainQuestID = mainQuestID;
        StoryQuestID = storyQuestId;

        GetLocalisedDescription();

        // A new ID is taken from Account each time, so this needs Account.Instance to exist.
        QuestID = Account.Instance.NewQuestID;
    }

	public Quest(QuestType questType, uint amount, FactionType factionType, ItemType itemType, LocationID locationID,
		uint reward, ItemType rewardType, uint experience, InventoryType rewardInventory, uint currentAmount, int questID, MainQuestID mainQuestID,
		StoryQuestID storyQuestId)
    {
        QuestType = questType;
        Amount = amount;
        FactionType = factionType;
        ItemType = itemType;
        LocationID = locationID;
        Reward = reward;
        RewardType = rewardType;
        Experience = experience;
        CurrentAmount = currentAmount;
        RewardInventory = rewardInventory;
        MainQuestID = mainQuestID;
        StoryQuestID = storyQuestId;

        GetLocalisedDescription();
        QuestID = questID;
    }

    /// <summary>
    /// When generateNewID is true, the copy counts as a separate quest. Pass false to keep the same
    /// identity, for example when restoring one.
    /// </summary>
    public Quest(Quest quest, bool generateNewID = true)
    {
        QuestType = quest.QuestType;
        Amount = quest.Amount;
        FactionType = quest.FactionType;
        ItemType = quest.ItemType;
        LocationID = quest.LocationID;
        Reward = quest.Reward;
        RewardType = quest.RewardType;
        Experience = quest.Experience;
        CurrentAmount = quest.CurrentAmount;
        RewardInventory = quest.RewardInventory;
        MainQuestID = quest.MainQuestID;
        StoryQuestID = quest.StoryQuestID;

        // The description is rebuilt from the copied fields rather than copied, so it follows the
        // current language.
        GetLocalisedDescription();
        QuestID = generateNewID ? Account.Instance.NewQuestID : quest.QuestID;
    }

    public void RemoveQuest()
    {
		if(OnQuestRemoved != null)
        {
            OnQuestRemoved();
        }
    }

    public void CurrentAmountIncrease(uint amount)
    {
        // There is no cap at Amount, so progress can go past the target. uint addition silently
        // wraps on overflow.
        CurrentAmount += amount;

		if(OnAmountUpdated != null)
        {
            OnAmountUpdated();
        }
    }

    public void SetCurrentAmount(uint amount)
    {
        CurrentAmount = amount;

		if(OnAmountUpdated != null)
        {
            OnAmountUpdated();
        }
    }

    public string GetLocalisedDescription()
    {
        switch (QuestType)
        {
            case QuestType.Kill:

                // Amount 1 or 0 uses the singular keys and anything above 1 uses the plural ones.
                // The faction key is "Quests/Faction_<type>_plural" or "_singular".
                Description = I2.Loc.ScriptLocalization.Get("Quests/Defeat Description Structure").Replace("%{SHIP_AMOUNT}", Amount.ToString()).Replace
                    ("%{SHIPS_SINGULAR_PLURAL}", I2.Loc.ScriptLocalization.Get("Quests/Ship_" + (Amount > 1 ? "plural" : "singular"))).Replace
                    ("%{FACTION_TYPE_SINGULAR_PLURAL}", I2.Loc.ScriptLocalization.Get("Quests/Faction_" + FactionType.ToString() + (Amount > 1 ? "_plural" : "_singular")));
                break;
            case QuestType.Collect:

                Description = I2.Loc.ScriptLocalization.Get("Quests/Collect Description Structure").Replace("%{ITEM_AMOUNT}", Amount.ToString()).Replace
                    ("%{ITEM_TYPE_SINGULAR_PLURAL}", I2.Loc.ScriptLocalization.Get("Resources/Item_" + ItemType.ToString() + (Amount > 1 ? "_plural" : "_singular")));
                
                break;
            case QuestType.Deliver:

                Description = I2.Loc.ScriptLocalization.Get("Quests/Deliver Description Structure").Replace("%{ITEM_AMOUNT}", Amount.ToString()).Replace
                    ("%{ITEM_TYPE_SINGULAR_PLURAL}", I2.Loc.ScriptLocalization.Get("Resources/Item_" + ItemType.ToString() + (Amount > 1 ? "_plural" : "_singular"))).Replace
                    ("%{LOCATION_NAME}", GetGameplayNames.GetLocationName(LocationID));

                break;
            // Any other quest type leaves Description as it was, which is null on a new quest.
            default:
                break;
        }

        return Description;
    }
}
