/*
 * Tests the hub's sail, sail-upgrade and skin shops against a garage showing the player's Frigate.
 * Hub builds the catalogue and the "Shop" garage and runs one frame. It then makes a building at a
 * saved level that carries the flag and sail tabs, and adds three sails. Page creates an inactive
 * page bound to that building so a test can wire its prefab fields before activating it. Results
 * are read from the current ship's stats, the account's currencies and PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Garage;
using WelbeVel.Hub;
using WelbeVel.UI;
using Xunit;

public class HubShopTests : EngineTest
{
    Database database;
    Material hull = new Material((Shader)null);
    Material gold = new Material((Shader)null);

    /// <summary>
    /// Builds a list row with a buy button and price and level texts as children, used as a page's
    /// row prefab.
    /// </summary>
    static T Row<T>() where T : BuySelectListItem
    {
        T row = Make<T>();
        row.BuyButton = Child<UIButton>(row);
        row.PriceText = Child<Text>(row);
        row.LevelText = Child<Text>(row);
        return row;
    }

    /// <summary>
    /// The catalogue, the Frigate (with a hull) in the garage "Shop" as the player's ship, and a
    /// building at the given level with the flag, sail and skin tabs; the Galleon too, before it, if asked.
    /// </summary>
    MenuBaseData Hub(int level, bool galleon = false)
    {
        database = Catalogue.Build();
        // Ships[0] is the Galleon; it joins the garage, ahead of the Frigate, only when asked.
        database.Ships[0].ShopItem = galleon;
        GameObject model = new GameObject("Hull");
        model.transform.SetParent(database.GetShip("Frigate").Prefab.transform);
        model.AddComponent<ShipInfo>().MeshRenderer = model.AddComponent<MeshRenderer>();
        model.GetComponent<MeshRenderer>().sharedMaterial = hull;
        Make<Account>().CurrentShipId.Property = "Frigate";
        GameObject garage = new GameObject("Garage");
        garage.SetActive(false);
        GarageMenu menu = garage.AddComponent<GarageMenu>();
        menu.ID = "Shop";
        GameObject template = new GameObject("GaragePlayer");
        template.SetActive(false);
        menu.ShipPrefab = template.AddComponent<GaragePlayer>();
        garage.SetActive(true);
        EngineLoop.Step();

        // The building's level is saved before the building is made, as with the other saved data
        // here.
        PlayerPrefs.SetString("Shop_Menu", "<MenuSaveData><Level>" + level + "</Level></MenuSaveData>");
        MenuBaseData building = Make<MenuBaseData>();
        building.ID = "Shop";
        // Two unlock tiers: category 0 opens at level 0 for 0.25 of the max price, and category 1
        // opens at level 5 for the full max price.
        building.gameObject.AddComponent<FlagsTab>().UnlockInfo = new[]
        {
            new FlagsTab.FlagUnlockInfo { LockedLevel = 0, Price = 0.25f },
            new FlagsTab.FlagUnlockInfo { LockedLevel = 5, Price = 1 },
        };
        building.gameObject.AddComponent<SailsTab>();
        // Default and Red fall in category 0; Blue is cast into category 1.
        database.Sails.Add(new Database.Flag { ID = "Default" });
        database.Sails.Add(new Database.Flag { ID = "Red" });
        database.Sails.Add(new Database.Flag { ID = "Blue", FlagCat = (FlagCategory)1 });
        return building;
    }

    static T Page<T>(MenuBaseData building) where T : PageBase
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        T page = go.AddComponent<T>();
        page.MenuData = building;
        return page;
    }

    /// <summary>
    /// The ship currently shown by the garage registered as "Shop"; the shops preview and equip
    /// their items on it.
    /// </summary>
    GaragePlayer Frigate => ((GarageMenu)ItemSelect<GaragePlayer>.GetInstance("Shop")).CurrentItem;

    /// <summary>
    /// Returns an empty string for a key never written, so Equal("") checks that nothing was saved.
    /// </summary>
    static string Saved(string key) => PlayerPrefs.GetString(key, string.Empty);

    /// <summary>
    /// At level 2 with a max price of 400, Default is already selectable and Red is buyable for
    /// 0.25 × 400 = 100. Blue's row shows 6, one past its tier's LockedLevel of 5. The first press
    /// buys Red (150 − 100 = 50) and saves the unlock but not the ship. The second press selects
    /// Red, saves it in the Frigate's stats and clears Default's selection.
    /// </summary>
    [Fact]
    public void SailShopBuysUnlocksAndSelectsTheShipsSail()
    {
        MenuBaseData building = Hub(2);
        database.GlobalStats.SailsMaxPrice = 400;
        Account.Instance.HardCurrencyProperty.Property = 150;
        SailsPage page = Page<SailsPage>(building);
        page.ListItem = Row<FlagListItem>();
        page.ListItem.FlagIconImage = Child<Image>(page.ListItem);
        page.ListParent = page.transform;
        page.gameObject.SetActive(true);
        FlagListItem[] rows = page.GetComponentsInChildren<FlagListItem>();

        Assert.Equal(new[] { ActiveType.Select, ActiveType.Buy, ActiveType.LevelRequired }, rows.Select(x => x.State));
        Assert.True(rows[0].Select);
        Assert.Equal("100", rows[1].PriceText.text);
        Assert.Equal("6", rows[2].LevelText.text);

        rows[1].BuyButton.onClick.Invoke();
        Assert.Equal(50, Account.Instance.HardCurrencyProperty.Property);
        Assert.Equal(ActiveType.Select, rows[1].State);
        Assert.Contains("<string>Red</string>", Saved("SailsUnlocks"));
        Assert.Equal("", Saved("Frigate_Stats"));

        rows[1].BuyButton.onClick.Invoke();
        Assert.Equal("Red", Frigate.ShipSaveStats.SailId);
        Assert.Contains("<SailId>Red</SailId>", Saved("Frigate_Stats"));
        Assert.False(rows[0].Select);
    }

    static SailsCustomize Carousel(MenuBaseData building)
    {
        SailsCustomize page = Page<SailsCustomize>(building);
        page.NextButton = Make<UIButton>();
        page.PreviousButton = Make<UIButton>();
        page.EquipButton = Make<UIButton>();
        page.gameObject.SetActive(true);
        return page;
    }

    /// <summary>
    /// With Red and Blue unlocked, Previous from Default wraps to Blue, and leaving before
    /// equipping puts Default back. Next then previews Red and shows Equip without saving anything.
    /// Equip saves Red and hides the button; a later preview of Blue is dropped on leaving and Red
    /// stays.
    /// </summary>
    [Fact]
    public void SailCarouselStepsThroughTheUnlockedSailsAndEquipsOne()
    {
        MenuBaseData building = Hub(0);
        PlayerPrefs.SetString("SailsUnlocks", "<ArrayOfString><string>Red</string><string>Blue</string></ArrayOfString>");
        SailsCustomize page = Carousel(building);

        page.PreviousButton.onClick.Invoke();
        Assert.Equal("Blue", Frigate.ShipSaveStats.SailId);
        page.gameObject.SetActive(false);
        Assert.Equal("Default", Frigate.ShipSaveStats.SailId);
        page.gameObject.SetActive(true);
        page.NextButton.onClick.Invoke();
        Assert.Equal("Red", Frigate.ShipSaveStats.SailId);
        Assert.True(page.EquipButton.gameObject.activeSelf);
        Assert.Equal("", Saved("Frigate_Stats"));

        page.EquipButton.onClick.Invoke();
        Assert.Contains("<SailId>Red</SailId>", Saved("Frigate_Stats"));
        Assert.False(page.EquipButton.gameObject.activeSelf);
        page.NextButton.onClick.Invoke();
        page.gameObject.SetActive(false);
        Assert.Equal("Red", Frigate.ShipSaveStats.SailId);
    }

    /// <summary>
    /// Of the added upgrades, Storm is hidden because it needs a treasure, and Heavy is gated at
    /// shop level 3, shown as 4. Fast Sails costs 0.5 × 200 = 100, so 60 buys and saves nothing,
    /// while 160 drops to 60 and selects and saves it. Pressing Default's row selects it and raises
    /// OnSailsSelected; pressing the gated row raises OnOpenUpgradePage.
    /// </summary>
    [Fact]
    public void SailUpgradeShopHidesGatedUpgradesBuysEquipsSelectsAndSendsToTheUpgradePage()
    {
        MenuBaseData building = Hub(1);
        database.GlobalStats.SailsUpgradeMaxPrice = 200;
        database.SailsUpgrades[0].Price = 0.5f;
        database.SailsUpgrades[0].Name = "Fast Sails";
        foreach (string id in new[] { "Default", "Storm", "Heavy" })
        {
            SailsModifiere upgrade = ScriptableObject.CreateInstance<SailsModifiere>();
            upgrade.ID = id;
            upgrade.Boost = new Boost[0];
            upgrade.TreasureRequirement = id == "Storm";
            upgrade.ShopLvlRequired = id == "Heavy" ? 3 : 0;
            database.SailsUpgrades.Add(upgrade);
        }
        Account.Instance.HardCurrencyProperty.Property = 60;
        int selected = 0, upgradePage = 0;
        // Both handlers are removed at the end because the hub events are static and outlive the
        // test.
        EventManager.Event onSelected = () => selected++, onUpgradePage = () => upgradePage++;
        HubEvents.OnSailsSelected += onSelected;
        HubEvents.OnOpenUpgradePage += onUpgradePage;

        SailsUpgradesPage page = Page<SailsUpgradesPage>(building);
        UpgradeListItem prefab = page.UpgradeListItem = Row<UpgradeListItem>();
        prefab.NameText = Child<Text>(prefab);
        prefab.DescriptionText = Child<Text>(prefab);
        prefab.ItemDescriptionText = Child<Text>(prefab);
        prefab.IconImage = Child<Image>(prefab);
        page.ListParent = page.transform;
        page.gameObject.SetActive(true);
        // Inactive rows are included so the hidden Storm row still takes index 2.
        UpgradeListItem[] rows = page.GetComponentsInChildren<UpgradeListItem>(true);

        Assert.Equal("Fast Sails", rows[0].NameText.text);
        Assert.Equal("Speed +50%", rows[0].ItemDescriptionText.text);
        Assert.Equal("100", rows[0].PriceText.text);
        Assert.Equal(ActiveType.Select, rows[1].State);
        Assert.False(rows[2].gameObject.activeSelf);
        Assert.Equal("4", rows[3].LevelText.text);

        rows[0].BuyButton.onClick.Invoke();
        Assert.Equal(60, Account.Instance.HardCurrencyProperty.Property);
        Assert.Equal("", Saved("SailUpgrades"));

        Account.Instance.HardCurrencyProperty.Property = 160;
        rows[0].BuyButton.onClick.Invoke();
        Assert.Equal(60, Account.Instance.HardCurrencyProperty.Property);
        Assert.Equal("FastSails", Account.Instance.CurrentSailUpgradeId.Property);
        Assert.True(rows[0].Select);
        Assert.Contains("<string>FastSails</string>", Saved("SailUpgrades"));

        rows[1].BuyButton.onClick.Invoke();
        Assert.Equal("Default", Account.Instance.CurrentSailUpgradeId.Property);
        Assert.Equal(1, selected);
        rows[3].BuyButton.onClick.Invoke();
        Assert.Equal(1, upgradePage);
        HubEvents.OnSailsSelected -= onSelected;
        HubEvents.OnOpenUpgradePage -= onUpgradePage;
    }

    /// <summary>
    /// Records the analytics event ID instead of sending it, so the test can check what equipping
    /// reports.
    /// </summary>
    class SkinPicker : SkinsCustomize
    {
        public string Sent;
        protected override void AnalyticsEvent(string eventID) { Sent = eventID; }
    }

    [Fact]
    public void SkinPickerPreviewsTheShipClassSkinsEquipsAndRestoresOnLeaving()
    {
        // A page with no building and no garage has to enable and disable without logging an
        // error.
        SkinsCustomize alone = Page<SkinsCustomize>(null);
        alone.gameObject.SetActive(true);
        Assert.DoesNotContain("Error", Log(() => alone.gameObject.SetActive(false)));
        MenuBaseData building = Hub(0, true);
        database.Skins.Add(new Database.Skin { ID = "Gold", Material = gold });
        // Alien belongs to another ship class and Removed is not in the database. Of the three
        // unlocked skins, only Gold is offered to the Frigate alongside Default.
        database.Skins.Add(new Database.Skin { ID = "Alien", ShipClass = (ShipClass)1 });
        PlayerPrefs.SetString("SkinUnlocks", "<ArrayOfString><string>Gold</string><string>Removed</string><string>Alien</string></ArrayOfString>");
        SkinPicker page = Page<SkinPicker>(building);
        page.NextButton = Make<UIButton>();
        page.PreviousButton = Make<UIButton>();
        page.EquipButton = Make<UIButton>();
        page.gameObject.SetActive(true);
        Renderer model = Frigate.ShipInfo.MeshRenderer;

        // Next previews Gold on the model, and a second Next wraps to Default. Previewing never
        // writes the ship's stats, and leaving restores the equipped Default skin and the hull
        // material.
        page.NextButton.onClick.Invoke();
        Assert.Equal("Gold", Frigate.ShipSaveStats.SkinId);
        Assert.Same(gold, model.sharedMaterial);
        page.NextButton.onClick.Invoke();
        Assert.Equal("Default", Frigate.ShipSaveStats.SkinId);
        page.PreviousButton.onClick.Invoke();
        Assert.Equal("", Saved("Frigate_Stats"));
        page.gameObject.SetActive(false);
        Assert.Same(hull, model.sharedMaterial);
        Assert.Equal("Default", Frigate.ShipSaveStats.SkinId);

        // Once Gold is equipped and reported as "Gold", a later preview of Default is undone on
        // leaving, which brings Gold back.
        page.gameObject.SetActive(true);
        page.NextButton.onClick.Invoke();
        page.EquipButton.onClick.Invoke();
        Assert.Contains("<SkinId>Gold</SkinId>", Saved("Frigate_Stats"));
        Assert.Equal("Gold", page.Sent);
        page.NextButton.onClick.Invoke();
        Assert.Same(hull, model.sharedMaterial);
        page.gameObject.SetActive(false);
        Assert.Equal("Gold", Frigate.ShipSaveStats.SkinId);
        Assert.Same(gold, model.sharedMaterial);

        // Changing the Galleon's class and switching the garage to it while the page is open must
        // not log errors on leaving. The Galleon keeps Default and the Frigate, now Items[1],
        // keeps Gold.
        page.gameObject.SetActive(true);
        Catalogue.Galleon.ShipClass = (ShipClass)2;
        GarageMenu garage = (GarageMenu)ItemSelect<GaragePlayer>.GetInstance("Shop");
        garage.ShowNextItem();
        Assert.DoesNotContain("Error", Log(() => page.gameObject.SetActive(false)));
        Assert.Equal("Default", garage.CurrentItem.ShipSaveStats.SkinId);
        Assert.Equal("Gold", garage.Items[1].ShipSaveStats.SkinId);
    }
}
