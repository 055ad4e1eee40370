using UnityEngine;

[System.Serializable]
public class QuestData
{
    //The questype
    public QuestType QuestType;
    //main quest id
    public MainQuestID MainQuestID;
    public StoryQuestID StoryQuestID;

    //the amount of objects neded to complete the quest
    public uint Amount;

    //the faction identifier for eliminating enemys
    public FactionType FactionType;

    //the itemype identifier for collecting and delivering items
    public ItemType ItemType;

    //the LocationID identifier for a gps position to travel to
    public LocationID LocationID;

    //string containing a description of the quest
    public string Description;

    //identifier for the quest, use in servercloud to load or delete and save 
    public int QuestID;

    public InventoryType RewardInventory;

    //the amount of objects already damaged off the amount neded to complete the quest
    public uint CurrentAmount;

    //the amount of exp a player gets for completing a quest
    public uint Experience;

    //the amount gold a player gets for completing a quest
    public uint Reward;

    //bonus gold a player gets for completing a quest
    public ItemType RewardType;

    //If the quest is completed
    public bool Actived;

	public int location; 
}
