/*
 * Exercises the gem mine screen. Open builds a mine of 4 one-gem items over 8 hours in a level-2
 * building, together with an IAP product, cart, texts, buttons and a treasure button prefab, then
 * activates it. Buy presses the buy button and completes the purchase through the IAPManager.
 * Engine steps then advance game time to fill the cart and earn treasures, and each test reads the
 * outcome from the UI, the account and the saved mine and treasure data.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Hub;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.MiniGames.Treasury;
using WelbeVel.TimeTools;
using WelbeVel.UI;
using Xunit;

public class GemMineTests : EngineTest
{
    IAPManager iap;
    GemMineUI mine;

    /// <summary>A mine of 4 gems worth 1 each over 8 hours, in a building at level 2.</summary>
    void Open()
    {
        Make<Account>();
        iap = Make<IAPManager>();
        iap.Products.Add(new IAPProduct { ID = "mine" });
        PlayerPrefs.SetString("Mine_Menu", "<MenuSaveData><Level>2</Level></MenuSaveData>");
        MenuBaseData building = Make<MenuBaseData>();
        building.ID = "Mine";
        GemMineTab tab = building.gameObject.AddComponent<GemMineTab>();
        tab.GemAmount = 4;
        tab.MaxHours = 8;

        GameObject go = new GameObject("GemMine");
        go.SetActive(false);
        mine = go.AddComponent<GemMineUI>();
        mine.ProductId = "mine";
        mine.MenuData = building;
        GemItemUI gem = Child<GemItemUI>(null, "Gem");
        gem.gameObject.AddComponent<RectTransform>();
        gem.GemImage = gem.gameObject.AddComponent<Image>();
        mine.GemsPrefabs = new[] { gem };
        mine.GemImageSpawn = Child<RectTransform>(mine);
        mine.Cart = Child<RectTransform>(mine);
        mine.StartPoint = Child<RectTransform>(mine);
        mine.EndPoint = Child<RectTransform>(mine);
        // The cart travels from StartPoint at x 0 to EndPoint at x 100, so its x reads as the
        // percentage of the run done.
        mine.EndPoint.localPosition = new Vector3(100, 0, 0);
        mine.CartGems = new[] { Child<RectTransform>(mine.Cart), Child<RectTransform>(mine.Cart), Child<RectTransform>(mine.Cart) };
        mine.PriceText = Child<Text>(mine);
        mine.InCardText = Child<Text>(mine);
        mine.RemainingTimeText = Child<Text>(mine);
        mine.NextGemTimeText = Child<Text>(mine);
        mine.NextTreasureText = Child<Text>(mine);
        mine.BuyButton = Button(mine);
        mine.CollectGemsButton = Button(mine);

        TreasuryItemsData data = ScriptableObject.CreateInstance<TreasuryItemsData>();
        TreasureFX chest = Child<TreasureFX>(null, "Chest");
        // Three chests, each rewarding 10 gems, so whichever chest opens pays 10.
        data.TreasureChest = Enumerable.Range(0, 3).Select(i => new TreasureChest { ItemName = "Chest" + i, MeshPrefab = chest, Rewards = { new TreasureItem { Type = TreasureItemType.Gems, Amount = 10 } } }).ToArray();
        mine.TreasuryItemsData = data;
        GameObject prefab = new GameObject("TreasureButton");
        prefab.SetActive(false);
        GemMineTreasureButton button = prefab.AddComponent<GemMineTreasureButton>();
        button.Button = Button(button);
        button.FillImage = Child<Image>(button);
        // The button prefab is registered with Resources and also held by the mine; it stays
        // inactive while its fields are wired.
        Resources.Register("TreasureButton", prefab);
        prefab.SetActive(true);
        mine.TreasureButtonPrefab = button;
        mine.SpawnParent = mine.transform;
        mine.TreasuryUI = Child<Transform>(mine).gameObject;
        go.SetActive(true);
    }

    /// <summary>
    /// Without CompletePurchase the press only reaches billing, and the mine does not start.
    /// </summary>
    void Buy()
    {
        mine.BuyButton.onClick.Invoke();
        iap.CompletePurchase();
    }

    GemMineTreasureButton[] Treasures
    {
        get { return mine.GetComponentsInChildren<GemMineTreasureButton>(); }
    }

    /// <summary>
    /// 8 hours for 4 gems is one gem every 2 hours. After 4 hours plus one frame the cart is
    /// halfway (x 50), 2 of 4 gems are in and two of the three cart slots show. The extra frame
    /// leaves the countdowns one second under 4 and 2 hours.
    /// </summary>
    [Fact]
    public void ARunFillsTheCartOverTheMineHours()
    {
        Open();
        Buy();
        EngineLoop.Step(4 * 3600);
        EngineLoop.Step();

        Assert.InRange(mine.Cart.localPosition.x, 49.9f, 50.1f);
        Assert.Equal(new[] { true, true, false }, mine.CartGems.Select(g => g.gameObject.activeSelf));
        Assert.Equal("<Color=Green>2/4</Color>", mine.InCardText.text);
        Assert.Equal("<Color=Green>03:59:59</Color>", mine.RemainingTimeText.text);
        Assert.Equal("<Color=Green>01:59:59</Color>", mine.NextGemTimeText.text);
        Assert.Equal(4, mine.GemImageSpawn.GetComponentsInChildren<GemItemUI>().Length);
        Assert.True(mine.CollectGemsButton.Interactable);
    }

    [Fact]
    public void CollectingPaysTheCartAndStopsAnUnpurchasedMine()
    {
        // Save data written before Open gives an active, unpurchased mine that ends 8 hours from
        // now, so the collect button shows at once.
        GemMineSaveData.Save(new GemMineSaveData { Active = true, Time = ProtectedTime.GetUTCTime().AddHours(8).Ticks, Gems = new int[4] });
        Open();
        Assert.True(mine.CollectGemsButton.gameObject.activeSelf);
        // After 6 of 8 hours the cart is at x 75. Collecting pays 3 gems at 1 each, and since the
        // mine was never bought it stops: the save turns inactive, buy replaces collect, the timer
        // shows dashes and the cart returns to 0.
        EngineLoop.Step(6 * 3600);
        EngineLoop.Step();
        Assert.InRange(mine.Cart.localPosition.x, 74.9f, 75.1f);

        mine.CollectGemsButton.onClick.Invoke();
        EngineLoop.Step();

        Assert.Equal(3, Account.Instance.IapCurrencyProperty.Property);
        Assert.False(GemMineSaveData.Load().Active);
        Assert.True(mine.BuyButton.gameObject.activeSelf);
        Assert.False(mine.CollectGemsButton.gameObject.activeSelf);
        Assert.Equal("--:--:--", mine.RemainingTimeText.text);
        Assert.Equal(0f, mine.Cart.localPosition.x);
    }

    /// <summary>
    /// The buy press alone, even 8 days later, leaves the product unpurchased and the mine
    /// inactive. No treasure is earned, and the next-treasure text is a red dash.
    /// </summary>
    [Fact]
    public void BuyingGoesToBillingWhichAnswersUnpaid()
    {
        Open();
        mine.BuyButton.onClick.Invoke();
        EngineLoop.Step(8 * 86400);

        Assert.False(iap.GetProduct("mine").IsPurchased);
        Assert.True(mine.BuyButton.gameObject.activeSelf);
        Assert.False(mine.CollectGemsButton.gameObject.activeSelf);
        Assert.False(GemMineSaveData.Load().Active);
        Assert.Equal("<Color=#B40000FF> - </Color>", mine.NextTreasureText.text);
        Assert.All(Treasures, t => Assert.False(t.IsActive));
    }

    /// <summary>
    /// A purchased mine has 5 treasure buttons, and after 1.5 days only the first is active and
    /// pulsing. Pressing an inactive one leaves the saved count at 1. Pressing the active one
    /// spends it, pays the chest's 10 gems and, ten frames later, opens the chest animation showing
    /// "Chest2". After 30 more days the count stops at 5 and the text reads Full.
    /// </summary>
    [Fact]
    public void APurchasedMineEarnsTreasuresThatOpenIntoTheChestAnimation()
    {
        OpenTreasureAnimation animation = TreasuryTests.OpeningMenu();
        Make<TreasureSceneLoaderUI>();
        Open();
        Buy();
        EngineLoop.Step();
        Assert.Equal(5, Treasures.Length);

        EngineLoop.Step(1.5f * 86400);
        EngineLoop.Step();
        Assert.Equal(new[] { true, false, false, false, false }, Treasures.Select(t => t.IsActive));
        Assert.True(Treasures[0].Pulsed);

        Treasures[1].Button.onClick.Invoke();
        Assert.Equal(1, GemMineTreasureSaveData.Load().Amount);
        Treasures[0].Button.onClick.Invoke();
        Assert.Equal(0, GemMineTreasureSaveData.Load().Amount);
        Assert.Equal(10, Account.Instance.IapCurrencyProperty.Property);
        EngineLoop.Run(10);
        Assert.True(animation.gameObject.activeSelf);
        Assert.Equal("Chest2", animation.ChestNameText.text);

        EngineLoop.Step(30 * 86400);
        EngineLoop.Step();
        Assert.Equal(5, GemMineTreasureSaveData.Load().Amount);
        Assert.Equal("<Color=#B40000FF> Full </Color>", mine.NextTreasureText.text);
    }
}
