/*
 * Acts as a static event hub for the port screen: menus, quests, the market scroll lock, sails
 * selection, inventory and buildings. Code anywhere raises a notification by calling the matching
 * static method, and any listener subscribes to the paired On… event. Because the events are
 * static, subscriptions outlive scenes and objects, so a listener has to unsubscribe when it is
 * disabled or destroyed. Each handler runs synchronously in subscription order inside the raising
 * call.
 */
using UnityEngine;

public class HubEvents
{
    /// <summary>
    /// Carries message, sender and topic in that order, matching the FeedbackSend parameters.
    /// </summary>
    public static event EventManager.GenericTripleDelegate<string, string, string> OnFeedbackSend;

    // Menu Events
    public static event EventManager.GenericDelegate<string> OnMenuOpened;
    /// <summary>
    /// Both menu events pass the menu's string ID, the same one given to MenuOpened and MenuClosed.
    /// </summary>
    public static event EventManager.GenericDelegate<string> OnMenuClosed;

    // Quest Events
    public static event EventManager.Event OnMainQuestUpdated;
    public static event EventManager.Event OnStoryQuestUpdated;
    public static event EventManager.Event OnQuestListUpdated;
    public static event EventManager.Event OnQuestCompleted;


    // Upgrade Page Events
    public static event EventManager.Event OnOpenUpgradePage;

    // Market Events
    public static event EventManager.Event OnMarketScrollLockActive;
    public static event EventManager.Event OnMarketScrollLockUnactive;

    // When a upgrade of the sails is selected
    public static event EventManager.Event OnSailsSelected;

    // Items
    public static event EventManager.GenericDoubleDelegate<InventoryType, ItemType> OnItemAmountChanged;
    /// <summary>
    /// Fires without arguments, so listeners must re-read the whole inventory. OnItemAmountChanged
    /// instead names the inventory and item that changed.
    /// </summary>
    public static event EventManager.Event OnInventoryUpated;

    // Buildings
    public static event EventManager.GenericDoubleDelegate<BuildingType, int> OnBuildingUpdated;
    /// <summary>
    /// OnBuildingUpdated reports a building's current level. HubManager raises it for every
    /// building at scene start. OnBuildingUpgraded is a separate event with the same signature, so
    /// listeners can react only to an actual level-up.
    /// </summary>
    public static event EventManager.GenericDoubleDelegate<BuildingType, int> OnBuildingUpgraded;

    /// <summary>
    /// Every raiser here checks for null first, so raising an event with no subscribers does
    /// nothing instead of throwing. An exception thrown by one handler stops the handlers after it.
    /// </summary>
    public static void FeedbackSend(string message, string sender, string topic)
    {
        if (OnFeedbackSend != null)
            OnFeedbackSend(message, sender, topic);
    }

    public static void MenuOpened(string ID)
    {
        if (OnMenuOpened != null)
        {
            OnMenuOpened(ID);
        }
    }

    public static void MenuClosed(string ID)
    {
        if (OnMenuClosed != null)
        {
            OnMenuClosed(ID);
        }
    }

    public static void MainQuestUpdated()
    {
        if (OnMainQuestUpdated != null)
        {
            OnMainQuestUpdated();
        }
    }

    public static void StoryQuestUpdated()
    {
        if (OnStoryQuestUpdated != null)
        {
            OnStoryQuestUpdated();
        }
    }

    public static void QuestListUpdated()
    {
        if (OnQuestListUpdated != null)
        {
            OnQuestListUpdated();
        }
    }

    public static void QuestCompleted()
    {
        if (OnQuestCompleted != null)
        {
            OnQuestCompleted();
        }
    }

    public static void OpenUpgradePage()
    {
        if (OnOpenUpgradePage != null)
        {
            OnOpenUpgradePage();
        }
    }

    public static void MarketScrollLockActive()
    {
        if (OnMarketScrollLockActive != null)
        {
            OnMarketScrollLockActive();
        }
    }

    public static void MarketScrollLockUnactive()
    {
        if (OnMarketScrollLockUnactive != null)
        {
            OnMarketScrollLockUnactive();
        }
    }

    public static void SailsSelected()
    {
        if (OnSailsSelected != null)
        {
            OnSailsSelected();
        }
    }

    public static void ItemAmountChanged(InventoryType type, ItemType item)
    {
        if (OnItemAmountChanged != null)
        {
            OnItemAmountChanged(type,item);
        }
    }

    public static void InventoryUpdated()
    {
        if (OnInventoryUpated != null)
        {
            OnInventoryUpated();
        }
    }

    /// <summary>
    /// toLevel is the level the building now has; HubManager passes MenuBaseData.GetLevel().
    /// </summary>
    public static void BuildingUpdated(BuildingType building, int toLevel)
    {
        if (OnBuildingUpdated != null)
        {
            OnBuildingUpdated(building, toLevel);
        }
    }

    public static void BuildingUpgraded(BuildingType building, int toLevel)
    {
        if (OnBuildingUpgraded != null)
        {
            OnBuildingUpgraded(building, toLevel);
        }
    }
}
