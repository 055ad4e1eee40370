/*
 * Tests the treasure chest inventory, its unlock timers and notifications, the chest opening,
 * daily quote notifications and the treasure map book. Each test builds the Unity objects by hand
 * and drives them through button clicks and simulated time (EngineLoop.Run counts frames,
 * EngineLoop.Step advances time). Open fills the shared data and ui fields, which State then
 * reads. State maps whichever state button is visible to a TreasureState. Scheduled exposes the
 * notification manager's list so tests can check what was scheduled or removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SA.Android.Notifications;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WelbeVel.IAP;
using WelbeVel.MiniGames.Treasury;
using WelbeVel.Notification;
using WelbeVel.TimeTools;
using WelbeVel.UI;
using Xunit;

public class TreasuryTests : EngineTest
{
    TreasuryItemsData data;
    TreasureInventoryUI ui;

    /// <summary>
    /// Hides EngineTest.Button so every button starts inactive; only buttons the UI itself shows
    /// end up active, which State and the visibility asserts rely on.
    /// </summary>
    static new UIButton Button(Component parent)
    {
        UIButton button = EngineTest.Button(parent);
        button.gameObject.SetActive(false);
        return button;
    }

    static TreasureChest Chest(string name, UnlockType unlock, int waitTime, TreasureItemType reward, int amount)
    {
        // The chest model gets two child objects for its Chest and EmptySlot fields; the chest
        // holds a single reward of the given type and amount.
        TreasureFX fx = new GameObject(name).AddComponent<TreasureFX>();
        fx.Chest = Child<Transform>(fx).gameObject;
        fx.EmptySlot = Child<Transform>(fx).gameObject;
        return new TreasureChest { ItemName = name, MeshPrefab = fx, UnlockType = unlock, WaitTime = waitTime, Rewards = { new TreasureItem { Type = reward, Amount = amount } } };
    }

    static TreasuryItemsData.TreasureInfo Info(int chest, bool slotOnly = true)
    {
        // In these tests an entry made with slotOnly false is shown as ready to open (CanOpen),
        // while the default entry waits to be unlocked.
        return new TreasuryItemsData.TreasureInfo { TreasureChestIndex = chest, SlotOnly = slotOnly };
    }

    /// <summary>Chest 0 unlocks for gems over 5 h and holds 10 gems; chest 1 unlocks by ad over 1 h and holds 50 coins.</summary>
    void Open(params TreasuryItemsData.TreasureInfo[] saved)
    {
        // Account and IAPManager are made before the UI exists, so they are there when the UI
        // activates at the end of Open.
        Make<Account>();
        Make<IAPManager>();
        data = ScriptableObject.CreateInstance<TreasuryItemsData>();
        data.MaxSlots = 4;
        // WaitTime is in seconds: 5 * 3600 is five hours, and the notification times asserted
        // later use the same unit.
        data.TreasureChest = new[] { Chest("Wooden", UnlockType.Gems, 5 * 3600, TreasureItemType.Gems, 10), Chest("Royal", UnlockType.Ad, 3600, TreasureItemType.Coins, 50) };
        data.TreasureSaveData.AddRange(saved);

        GameObject go = new GameObject("Treasury");
        // The object stays inactive while references are wired, so Unity runs the component's
        // activation callbacks only at the end of Open, with every field set.
        go.SetActive(false);
        ui = go.AddComponent<TreasureInventoryUI>();
        ui.Data = data;
        ui.NextButton = Button(ui);
        ui.PreviewButton = Button(ui);
        ui.UnlockButton = Button(ui);
        ui.OpenButton = Button(ui);
        ui.InstantUnlockButton = Button(ui);
        ui.AdButton = Button(ui);
        ui.UnlockInProgressButton = Button(ui);
        ui.TimerButton = Button(ui);
        ui.ReduceTime = Button(ui);
        ui.BuyChests = Button(ui);
        ui.CurrentItemNameText = Child<Text>(ui);
        ui.CurrentIndexText = Child<Text>(ui);
        ui.TreasuryParent = Child<Transform>(ui);
        ui.RotationPivot = Child<Transform>(ui);
        ui.TreasureSceneLoader = Child<TreasureSceneLoaderUI>(ui);
        // Three slot items against MaxSlots 4; the index text counts against 4, so "1/4" is shown.
        ui.SlotItems = new TreasurySlotItem[3];
        for (int i = 0; i < 3; i++)
        {
            TreasurySlotItem slot = ui.SlotItems[i] = Child<TreasurySlotItem>(ui);
            slot.Button = Button(slot);
            slot.Icon = Child<Image>(slot);
            slot.BottomText = Child<Text>(slot);
            slot.SelectedImage = Child<Transform>(slot).gameObject;
            slot.Content = Child<Transform>(slot).gameObject;
        }
        go.SetActive(true);
    }

    TreasureState State()
    {
        UIButton[] buttons = { ui.BuyChests, ui.OpenButton, ui.UnlockButton, ui.UnlockInProgressButton, ui.TimerButton };
        // Fails unless exactly one of the five buttons is visible. That makes the index below well
        // defined.
        Assert.Single(buttons, b => b.gameObject.activeSelf);
        // The cast turns the button's array position into the enum value, so this array's order
        // must follow TreasureState's order: BuyChests maps to None and TimerButton to Unlocking.
        return (TreasureState)Array.FindIndex(buttons, b => b.gameObject.activeSelf);
    }

    static List<AndroidNotificationBuilder> Scheduled
    {
        get { return AndroidNotificationManager.Instance.Scheduled; }
    }

    [Fact]
    public void TheCarouselTurnsToTheSelectedSlotAndTheButtonsFollowTheState()
    {
        // Entry three is ready to open. Slot four has no saved entry, so it shows BuyChests, which
        // State reports as None.
        Open(Info(0), Info(1), Info(0, false));
        Assert.Equal(TreasureState.CanUnlock, State());
        Assert.Equal("1/4", ui.CurrentIndexText.text);
        Assert.Equal(3, ui.TreasuryParent.GetComponentsInChildren<TreasureFX>().Length);

        ui.SlotItems[1].Button.onClick.Invoke();
        // Ninety frames let the carousel finish turning. The count of chest models after the turn
        // shows that turning neither adds nor removes models.
        EngineLoop.Run(90);
        Assert.Equal("2/4", ui.CurrentIndexText.text);
        Assert.Equal("Royal", ui.CurrentItemNameText.text);
        Assert.True(ui.SlotItems[1].SelectedImage.activeSelf);
        Assert.False(ui.SlotItems[0].SelectedImage.activeSelf);
        Assert.Equal(3, ui.TreasuryParent.GetComponentsInChildren<TreasureFX>().Length);

        ui.NextButton.onClick.Invoke();
        EngineLoop.Run(90);
        Assert.Equal(TreasureState.CanOpen, State());
        ui.NextButton.onClick.Invoke();
        EngineLoop.Run(90);
        Assert.Equal(TreasureState.None, State());
    }

    [Fact]
    public void UnlockRunsOneTimerAtATimeWithANotificationAndThenTheChestOpens()
    {
        Open(Info(0), Info(1));
        ui.UnlockButton.onClick.Invoke();

        TreasuryItemsData.TreasureInfo info = data.TreasureSaveData[0];
        Assert.Equal(TreasureState.Unlocking, State());
        Assert.True(info.Unlocking);
        // Unlocking schedules exactly one notification under the id stored on the entry. Its delay
        // in seconds is the chest's full wait time.
        AndroidNotificationBuilder notification = Scheduled.Single(n => n.Id == info.PushNotificationId);
        Assert.Equal(5 * 3600, notification.Time);
        Assert.Equal("treasureicon", notification.IconName);
        Assert.Equal("Chest opened. Claim Now!", notification.Message);
        // The save is written to PlayerPrefs as XML at once, not only on exit.
        Assert.Contains("<Unlocking>true</Unlocking>", PlayerPrefs.GetString("TreasuryItems"));

        ui.NextButton.onClick.Invoke();
        // Chest 1 cannot start while chest 0 is unlocking, so UnlockInProgressButton is shown
        // instead of UnlockButton.
        Assert.Equal(TreasureState.UnlockInProgress, State());

        EngineLoop.Step(5 * 3600);
        ui.PreviewButton.onClick.Invoke();
        Assert.Equal(TreasureState.CanOpen, State());
        // Once the wait is over, RemainingTime is set to -1 and the chest reads as openable.
        Assert.Equal(-1, info.RemainingTime);
    }

    [Fact]
    public void InstantUnlockCostsAGemPerStartedTwoHoursAndIsRefusedWhenShort()
    {
        Open(Info(0));
        // The price is one gem per started two hours. Five hours left costs 3 gems (2.5 rounded
        // up).
        Assert.Equal("3", ui.InstantUnlockButton.Text.text);
        ui.UnlockButton.onClick.Invoke();
        // After 3700 s, 14300 s remain, which is about 3.97 h, so the price drops to 2.
        EngineLoop.Step(3700);
        Assert.Equal("2", ui.InstantUnlockButton.Text.text);

        Account.Instance.IapCurrencyProperty.Property = 1;
        // With 1 gem against a price of 2, nothing happens: no state change and no charge.
        ui.InstantUnlockButton.onClick.Invoke();
        Assert.Equal(TreasureState.Unlocking, State());
        Assert.Equal(1, Account.Instance.IapCurrencyProperty.Property);

        Account.Instance.IapCurrencyProperty.Property = 3;
        ui.InstantUnlockButton.onClick.Invoke();
        Assert.Equal(TreasureState.CanOpen, State());
        // With 3 gems, 2 are spent and 1 is left. Unlocking instantly also removes the chest's
        // notification.
        Assert.Equal(1, Account.Instance.IapCurrencyProperty.Property);
        Assert.Empty(Scheduled);
    }

    [Fact]
    public void AdUnlockAndReduceTimeNeedAWatchedVideo()
    {
        VideoAdHandler ads = Make<VideoAdHandler>();
        Open(Info(1), Info(0));
        // Starts the second entry (chest 0, five hours) unlocking. Its RemainingTime is in ticks,
        // which the hour subtraction below relies on.
        data.UnlockTreasure(data.TreasureSaveData[1], false);
        long deadline = data.TreasureSaveData[1].RemainingTime;
        Assert.True(ui.AdButton.gameObject.activeSelf);

        ui.AdButton.onClick.Invoke();
        // The first entry is an ad-unlock chest, so AdButton is shown; with no video filled, the
        // click changes nothing.
        Assert.False(data.TreasureSaveData[0].Unlocking);
        ads.FillVideo();
        // Once a video is available, the ad unlock opens the chest at once and schedules no
        // notification, as the Single below shows.
        ui.AdButton.onClick.Invoke();
        Assert.Equal(TreasureState.CanOpen, State());

        ui.NextButton.onClick.Invoke();
        Assert.True(ui.ReduceTime.gameObject.activeSelf);
        Assert.Equal("-1 hour", ui.ReduceTime.Text.text);
        ui.ReduceTime.onClick.Invoke();
        // ReduceTime also does nothing without a filled video.
        Assert.Equal(deadline, data.TreasureSaveData[1].RemainingTime);

        ads.FillVideo();
        ui.ReduceTime.onClick.Invoke();
        // Each watched video moves the deadline back by exactly one hour in ticks.
        Assert.Equal(deadline - TimeSpan.FromHours(1).Ticks, data.TreasureSaveData[1].RemainingTime);
        // Reducing time replaces the chest's notification under the same id rather than adding a
        // second one.
        AndroidNotificationBuilder notification = Scheduled.Single();
        Assert.Equal(data.TreasureSaveData[1].PushNotificationId, notification.Id);
        // One second of slack allows for the seconds already elapsed when the new delay was
        // computed from the deadline.
        Assert.InRange(notification.Time, 4 * 3600 - 1, 4 * 3600);
    }

    /// <summary>The chest opening as the hub's menus hold it, hidden, with its scene to load.</summary>
    internal static OpenTreasureAnimation OpeningMenu()
    {
        // Loading "OpenTreasure" creates a "ChestSet" object, so opening a chest can load its
        // scene.
        SceneManager.RegisterScene("OpenTreasure", () => new GameObject("ChestSet"));
        MenuManager menus = Make<MenuManager>();
        OpenTreasureAnimation animation = Child<OpenTreasureAnimation>(null, "OpenTreasureAnimation");
        animation.ChestParent = animation.transform;
        animation.ChestNameText = Child<Text>(animation);
        animation.RewardsText = Child<Text>(animation);
        animation.gameObject.SetActive(false);
        // The animation is the MenuManager's only menu and starts hidden, so a test can tell when
        // opening shows it.
        menus.Menus = new[] { animation.gameObject };
        return animation;
    }

    [Fact]
    public void OpeningGivesTheRewardsRemovesTheChestAndPlaysTheOpening()
    {
        OpenTreasureAnimation animation = OpeningMenu();
        // The reward text takes the reward type's name from this localization term.
        I2.Loc.LocalizationManager.AddTerm("English", "TreasureChest/Coins", "Coins");

        Open(Info(1, false), Info(0));
        ui.OpenButton.onClick.Invoke();

        // Chest 1's 50-coin reward goes to HardCurrencyProperty.
        Assert.Equal(50, Account.Instance.HardCurrencyProperty.Property);
        Assert.Single(data.TreasureSaveData);
        // The opened entry is removed from the saved XML, not just marked.
        Assert.DoesNotContain("<SlotOnly>false</SlotOnly>", PlayerPrefs.GetString("TreasuryItems"));
        // With the opened chest gone, the remaining chest 0 is selected and waits to unlock.
        Assert.Equal(TreasureState.CanUnlock, State());

        EngineLoop.Run(60);
        Assert.True(animation.gameObject.activeSelf);
        Assert.Equal("Royal", animation.ChestNameText.text);
        // Each reward line is the amount, a space, the localized type name and a newline.
        Assert.Equal("50 Coins\n", animation.RewardsText.text);
    }

    [Fact]
    public void NotificationsAreScheduledAndRemovedById()
    {
        int id = PushNotification.ScheduleLocalNotification("Come back", TimeSpan.FromDays(1.5));
        int other = PushNotification.ScheduleLocalNotification("Again", TimeSpan.FromHours(1), IconType.TreasureIcon);
        Assert.NotEqual(id, other);
        // 1.5 days gives a delay of 129600 seconds.
        Assert.Equal(129600, Scheduled.Single(n => n.Id == id).Time);
        // The title is the product name, whichever icon is chosen.
        Assert.Equal(Application.productName, Scheduled[0].Title);

        PushNotification.RemoveLocalNotifications(id);
        Assert.Equal(new[] { other }, Scheduled.Select(n => n.Id));
        PushNotification.ScheduleLocalNotification("Third", TimeSpan.FromHours(2));
        // RemoveAllLocalNotifications clears every scheduled notification, including ones not
        // removed by id.
        PushNotification.RemoveAllLocalNotifications();
        Assert.Empty(Scheduled);
    }

    [Fact]
    public void DailyQuotesComeEveryTwoDaysAndReplaceThoseOfTheLastRun()
    {
        GameObject go = new GameObject("Daily");
        go.SetActive(false);
        go.AddComponent<DailyPushNotification>().Quotes = new[] { "A", "B" };
        go.SetActive(true);
        int[] first = Scheduled.Select(n => n.Id).ToArray();
        // Ten quotes are scheduled, every second day from day 2 to day 20, expressed in seconds.
        Assert.Equal(Enumerable.Range(1, 10).Select(d => d * 2 * 86400), Scheduled.Select(n => n.Time));
        for (int i = 1; i < 10; i++)
            Assert.NotEqual(Scheduled[i - 1].Message, Scheduled[i].Message);

        UnityEngine.Object.Destroy(go);
        // Destroy is deferred, so one step is needed for the first component to finish being
        // destroyed before the second starts.
        EngineLoop.Step();
        go = new GameObject("Daily");
        go.SetActive(false);
        go.AddComponent<DailyPushNotification>().Quotes = new[] { "A", "B" };
        go.SetActive(true);
        Assert.Equal(10, Scheduled.Count);
        // The new run removes the previous run's notifications and uses fresh ids, so there are
        // still exactly ten.
        Assert.Empty(Scheduled.Select(n => n.Id).Intersect(first));
        // The ids are saved as an XML int list, which lets a later run find and remove them.
        Assert.Contains("<int>" + Scheduled[9].Id + "</int>", PlayerPrefs.GetString("DailyPushNotification"));
    }

    static Sprite Picture()
    {
        // Each call makes a distinct 1x1 sprite, so the Same asserts can tell the reward picture
        // from the map picture.
        return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
    }

    [Fact]
    public void TheMapBookShowsEachTreasureFromTheAccountAndPausesTheMapWhileOpen()
    {
        // Treasure 1 is collected, and treasures 1 and 2 have active maps; treasure 3 is in
        // neither list and shows as locked.
        Make<Account>().CollectedTreasures.Property.Add((TreasureID)1);
        Account.Instance.ActiveTreasureMaps.Property.AddRange(new[] { (TreasureID)1, (TreasureID)2 });
        Database database = Make<Database>();
        GameObject go = new GameObject("TreasureBook");
        go.SetActive(false);
        TreasureInfoUI book = go.AddComponent<TreasureInfoUI>();
        TreasureButton[] slots = new TreasureButton[3];
        for (int i = 0; i < 3; i++)
        {
            TreasureData treasure = ScriptableObject.CreateInstance<TreasureData>();
            treasure.TreasureName = "T" + i;
            treasure.RewardSprite = Picture();
            treasure.MapSprite = Picture();
            database.TreasureQuests.Add(new Database.TreasureQuest { TreasureID = (TreasureID)(i + 1), TreasureData = treasure });
            TreasureButton slot = slots[i] = Child<TreasureButton>(book);
            slot.TreasureID = (TreasureID)(i + 1);
            slot.LockedButton = Button(slot);
            slot.MapButton = Button(slot);
            slot.TreasureImage = Child<Image>(slot);
            slot.TreasureFoundIcon = Child<Transform>(slot).gameObject;
            slot.SelectedImage = Child<Transform>(slot).gameObject;
        }
        Text title = Child<Text>(book);
        Image map = Child<Image>(book);
        TreasureSpin spin = Child<TreasureSpin>(book);
        spin.TreasureImage = Child<Image>(spin);
        GameObject[] pages = { Child<Transform>(book).gameObject, Child<Transform>(book).gameObject, Child<Transform>(book).gameObject };
        // The book's fields are set by name through Set, because the test does not assign them as
        // public fields the way it does for the slots.
        foreach (string field in new[] { "treasureDescription", "treasureRewardDescription" })
            Set(book, field, Child<Text>(book));
        Set(book, "treasureTitle", title);
        Set(book, "mapImage", map);
        Set(book, "treasureSpin", spin);
        Set(book, "treasureButtons", slots);
        Set(book, "TreasurePage", pages[0]);
        Set(book, "MapPage", pages[1]);
        Set(book, "LockedPage", pages[2]);
        I2.Loc.LocalizationManager.AddTerm("English", "Treasure/T0", "Pearl");
        I2.Loc.LocalizationManager.AddTerm("Deutsch", "Treasure/T0", "Perle");
        int menusOpen = 0;
        // Counts menu opens against closes, so the balance shows whether the book paused and later
        // released the map.
        EventManager.Event opened = () => menusOpen++, closed = () => menusOpen--;
        MissionMap.MissionMapEvents.OnOpenMenu += opened;
        MissionMap.MissionMapEvents.OnCloseMenu += closed;
        try
        {
            go.SetActive(true);
            // Activating the book raises OnOpenMenu once.
            Assert.Equal(1, menusOpen);
            Assert.Equal(new[] { true, true, false }, slots.Select(s => s.MapButton.gameObject.activeSelf));
            Assert.Equal(new[] { false, false, true }, slots.Select(s => s.LockedButton.gameObject.activeSelf));
            Assert.Equal(new[] { true, false, false }, slots.Select(s => s.TreasureFoundIcon.activeSelf));
            // A collected treasure shows its reward sprite; a treasure with only an active map
            // shows its map sprite.
            Assert.Same(database.TreasureQuests[0].TreasureData.RewardSprite, slots[0].TreasureImage.sprite);
            Assert.Same(database.TreasureQuests[1].TreasureData.MapSprite, slots[1].TreasureImage.sprite);
            // The pages are ordered treasure, map, locked. The first slot's treasure page is shown
            // at start, with its title and spin image.
            Assert.Equal(new[] { true, false, false }, pages.Select(p => p.activeSelf));
            Assert.Equal("Pearl", title.text);
            Assert.Same(slots[0].TreasureImage.sprite, spin.TreasureImage.sprite);

            slots[1].MapButton.onClick.Invoke();
            Assert.Equal(new[] { false, true, false }, pages.Select(p => p.activeSelf));
            Assert.Same(slots[1].TreasureImage.sprite, map.sprite);
            Assert.Equal(new[] { false, true, false }, slots.Select(s => s.SelectedImage.activeSelf));
            // The map page hides the spinning treasure.
            Assert.False(spin.gameObject.activeSelf);
            slots[2].LockedButton.onClick.Invoke();
            Assert.Equal(new[] { false, false, true }, pages.Select(p => p.activeSelf));

            slots[0].MapButton.onClick.Invoke();
            I2.Loc.LocalizationManager.CurrentLanguage = "Deutsch";
            // The title follows a language change while the book is open.
            Assert.Equal("Perle", title.text);
            go.SetActive(false);
            Assert.Equal(0, menusOpen);
        }
        finally
        {
            // Localization state and the map events are static, so they are restored even when an
            // assert fails, to keep other tests unaffected.
            I2.Loc.LocalizationManager.CurrentLanguage = "English";
            MissionMap.MissionMapEvents.OnOpenMenu -= opened;
            MissionMap.MissionMapEvents.OnCloseMenu -= closed;
        }
    }
}
