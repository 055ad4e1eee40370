/*
 * Checks hub-wide behaviour: starting the hub scene, restarting the tutorial, wiring the static
 * HubEvents and paging product lists. Scenes.Register makes the game's scenes loadable through
 * SceneManager. Every test that subscribes to HubEvents removes its handlers in finally, because
 * those events are static.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WelbeVel.LoadingScreen;
using Xunit;

public class HubTests : EngineTest
{
    /// <summary>
    /// Loading the hub raises OnBuildingUpdated for building types 0 and 1 with their levels: 0
    /// where nothing is saved, and 2, the Atelier's saved level. It also removes a second
    /// HubManager, clears the saved map location, sets LoadHub to 1 and names the hub as the IAP
    /// location.
    /// </summary>
    [Fact]
    public void HubStartResetsTheMapAndRaisesEachBuildingLevel()
    {
        PlayerPrefs.SetString("Atelier_Menu", "<MenuSaveData><Level>2</Level></MenuSaveData>");
        PlayerData.MapLocation = new Vector3(4, 0, 4);
        List<string> updates = new List<string>();
        EventManager.GenericDoubleDelegate<BuildingType, int> onUpdated = (building, level) => updates.Add((int)building + ":" + level);
        HubEvents.OnBuildingUpdated += onUpdated;
        try
        {
            Scenes.Register();
            SceneManager.LoadScene(Scenes.Hub);
            // A second HubManager is added next to the scene's own before the first frame runs.
            HubManager duplicate = new GameObject("Duplicate").AddComponent<HubManager>();
            EngineLoop.Step();

            Assert.Equal(new[] { "0:0", "1:2" }, updates);
            // Unity's overloaded == treats a destroyed object as null, which a plain reference
            // check would miss.
            Assert.True(duplicate == null);
            Assert.Equal(Vector3.zero, PlayerData.MapLocation);
            Assert.False(PlayerData.LocationSet.Property);
            Assert.Equal(1, PlayerPrefs.GetInt("LoadHub"));
            Assert.Equal("Hub", AnalyticsFacilitator.IAPLocation);
        }
        finally
        {
            HubEvents.OnBuildingUpdated -= onUpdated;
        }
    }

    /// <summary>
    /// With the tutorial at step 3, TESTLoadTutorial resets TutorialIndex to 0. Within the
    /// 300-iteration limit, MissionMapTutorial then becomes the active scene with the loading
    /// overlay hidden.
    /// </summary>
    [Fact]
    public void TutorialRestartLoadsTheMissionMapTutorial()
    {
        Scenes.Register();
        SceneManager.RegisterScene("MissionMapTutorial", () => new GameObject("Tutorial"));
        SceneManager.LoadScene(Scenes.Loading);
        SceneManager.LoadScene(Scenes.Hub);
        PlayerPrefs.SetInt("TutorialIndex", 3);
        EngineLoop.Step();

        HubManager.Instance.TESTLoadTutorial();

        Assert.Equal(0, PlayerPrefs.GetInt("TutorialIndex", -1));
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MissionMapTutorial" && !LoadingScreen.Instance.OverLay.activeSelf, 300));
    }

    /// <summary>
    /// Each raise method reaches its matching static event, in call order. One handler serves all
    /// parameterless quest, market, sail and inventory events. OnMenuClosed reuses the MenuOpened
    /// handler, so its entry also reads "opened Shop". The first entry comes from
    /// LockedItem.OnClick, which raises OnOpenUpgradePage.
    /// </summary>
    [Fact]
    public void EachHubEventReachesItsSubscribers()
    {
        List<string> raised = new List<string>();
        EventManager.Event onOpenUpgradePage = () => raised.Add("upgrade");
        EventManager.GenericDelegate<string> onMenuOpened = id => raised.Add("opened " + id);
        EventManager.GenericDoubleDelegate<InventoryType, ItemType> onItemAmount = (inventory, item) => raised.Add(inventory + " " + item);
        EventManager.GenericTripleDelegate<string, string, string> onFeedback = (message, sender, topic) => raised.Add(message + sender + topic);
        EventManager.GenericDoubleDelegate<BuildingType, int> onUpgraded = (building, level) => raised.Add("upgraded " + level);
        EventManager.Event onQuest = () => raised.Add("quest");
        HubEvents.OnOpenUpgradePage += onOpenUpgradePage;
        HubEvents.OnMenuOpened += onMenuOpened;
        HubEvents.OnItemAmountChanged += onItemAmount;
        HubEvents.OnFeedbackSend += onFeedback;
        HubEvents.OnBuildingUpgraded += onUpgraded;
        HubEvents.OnMainQuestUpdated += onQuest;
        HubEvents.OnStoryQuestUpdated += onQuest;
        HubEvents.OnQuestListUpdated += onQuest;
        HubEvents.OnQuestCompleted += onQuest;
        HubEvents.OnMenuClosed += onMenuOpened;
        HubEvents.OnMarketScrollLockActive += onQuest;
        HubEvents.OnMarketScrollLockUnactive += onQuest;
        HubEvents.OnSailsSelected += onQuest;
        HubEvents.OnInventoryUpated += onQuest;
        try
        {
            Make<LockedItem>().OnClick();
            HubEvents.MenuOpened("Shop");
            HubEvents.ItemAmountChanged(InventoryType.ShipInventory, ItemType.None);
            HubEvents.FeedbackSend("a", "b", "c");
            HubEvents.BuildingUpgraded(BuildingType.None, 3);
            HubEvents.MainQuestUpdated();
            HubEvents.StoryQuestUpdated();
            HubEvents.QuestListUpdated();
            HubEvents.QuestCompleted();
            HubEvents.MenuClosed("Shop");
            HubEvents.MarketScrollLockActive();
            HubEvents.MarketScrollLockUnactive();
            HubEvents.SailsSelected();
            HubEvents.InventoryUpdated();

            Assert.Equal(new[] { "upgrade", "opened Shop", "ShipInventory None", "abc", "upgraded 3", "quest", "quest", "quest", "quest", "opened Shop", "quest", "quest", "quest", "quest" }, raised);
        }
        finally
        {
            HubEvents.OnOpenUpgradePage -= onOpenUpgradePage;
            HubEvents.OnMenuOpened -= onMenuOpened;
            HubEvents.OnItemAmountChanged -= onItemAmount;
            HubEvents.OnFeedbackSend -= onFeedback;
            HubEvents.OnBuildingUpgraded -= onUpgraded;
            HubEvents.OnMainQuestUpdated -= onQuest;
            HubEvents.OnStoryQuestUpdated -= onQuest;
            HubEvents.OnQuestListUpdated -= onQuest;
            HubEvents.OnQuestCompleted -= onQuest;
            HubEvents.OnMenuClosed -= onMenuOpened;
            HubEvents.OnMarketScrollLockActive -= onQuest;
            HubEvents.OnMarketScrollLockUnactive -= onQuest;
            HubEvents.OnSailsSelected -= onQuest;
            HubEvents.OnInventoryUpated -= onQuest;
        }
    }

    /// <summary>
    /// Four anchors at x 0 to 3 give pages of four, so nine products make 3 pages, and the checks
    /// put product 3 at x 3 and product 8 on anchor 0. Paging clamps: Left on page 1 stays at 1/3,
    /// and three Rights stop at 3/3. Seven products make 2 pages, with product 6 on anchor 2.
    /// </summary>
    [Fact]
    public void ProductPagesShowAtTheAnchorsWithPageNumbers()
    {
        ShipListButtons list = Make<ShipListButtons>();
        list.PageNumText = Make<Text>();
        for (int i = 0; i < 4; i++)
        {
            Transform anchor = new GameObject("Anchor" + i).transform;
            anchor.position = new Vector3(i, 0, 0);
            list.IAPPos.Add(anchor);
        }
        for (int i = 0; i < 9; i++)
            list.Products.Add(new GameObject("Product" + i));

        // The first frame lays out page one and writes its page number.
        EngineLoop.Step();
        Assert.Equal("1/3", list.PageNumText.text);
        Assert.True(list.Products[3].activeSelf);
        Assert.Equal(new Vector3(3, 0, 0), list.Products[3].transform.position);
        Assert.False(list.Products[4].activeSelf);

        list.LeftButton();
        Assert.Equal("1/3", list.PageNumText.text);
        list.RightButton();
        list.RightButton();
        list.RightButton();
        Assert.Equal("3/3", list.PageNumText.text);
        Assert.True(list.Products[8].activeSelf);
        Assert.Equal(Vector3.zero, list.Products[8].transform.position);
        Assert.False(list.Products[7].activeSelf);
        list.LeftButton();
        Assert.Equal("2/3", list.PageNumText.text);
        Assert.True(list.Products[4].activeSelf);

        ShipListButtons seven = Make<ShipListButtons>();
        seven.PageNumText = list.PageNumText;
        seven.IAPPos = list.IAPPos;
        seven.Products = list.Products.GetRange(0, 7);
        EngineLoop.Step();
        seven.RightButton();
        Assert.Equal("2/2", seven.PageNumText.text);
        Assert.True(seven.Products[6].activeSelf);
        Assert.Equal(new Vector3(2, 0, 0), seven.Products[6].transform.position);
    }
}
