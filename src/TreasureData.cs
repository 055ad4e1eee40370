/*
 * Asset for one treasure: its id, the names of the treasure and map scenes, its display sprites
 * and texts, and the inventory items it gives as rewards.
 */
using UnityEngine;

[System.Serializable, CreateAssetMenu(fileName = "TreasureData", menuName = "Warships/TreasureData", order = 1)]
public class TreasureData : ScriptableObject
{
    public TreasureID TreasureID;

    public string TreasureScene;
    public string MapScene;

    public Sprite RewardSprite;
    public Sprite HiddenSprite;
    public Sprite MapSprite;
    public Sprite TreasureLocationSprite;

    public string TreasureName;
    public string TreasureDescription;
    public string TreasureUnlockDescription;
    public string QuestDescription;

    public InventoryItem[] Rewards;
}
