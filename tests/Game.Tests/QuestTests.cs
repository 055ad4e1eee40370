/*
 * Tests quests, quest boards, the quest log, the main questline and the quest generator against a
 * shared fixture. The constructor adds English terms and fills the Database singleton with two
 * items, one faction, the hub and one settlement, an icon for each QuestType plus a main-quest
 * icon, and a three-step main questline at levels 5, 10 and 15. It also creates Account and
 * PowerUpsManager and registers a QuestSlot prefab and a Locked prefab with Resources. Board and
 * Log assemble QuestGiver and QuestLogUI objects around those prefabs. Part, Obj, Set and Get fill
 * and read serialized fields by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using I2.Loc;
using MissionMap;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.Hub;
using WelbeVel.UI;
using Xunit;

public class QuestTests : EngineTest, IDisposable
{
    /// <summary>
    /// Enum values are picked by number. The term keys below use the same numbers, so Faction_1 and
    /// Item_1 supply the words for Pirates and Planks.
    /// </summary>
    static readonly FactionType Pirates = (FactionType)1;
    static readonly ItemType Planks = (ItemType)1, Gold = (ItemType)2;
    static readonly LocationID Port = (LocationID)1;

    readonly QuestObjectiveUI slotPrefab;
    readonly GameObject lockedPrefab;

    public QuestTests()
    {
        // Only these English terms are added. The descriptions asserted in the first test are
        // built from "pirate", "plank" and "planks".
        LocalizationManager.AddTerm("English", "Quests/Faction_1_plural", "pirate");
        LocalizationManager.AddTerm("English", "Resources/Item_1_singular", "plank");
        LocalizationManager.AddTerm("English", "Resources/Item_1_plural", "planks");
        Database db = Make<Database>();
        db.Items.Add(new Database.Item { Type = Planks });
        db.Items.Add(new Database.Item { Type = Gold });
        db.Factions.Add(new Database.Faction { Type = Pirates });
        db.Locations.Add(new Database.Location { LocationID = LocationID.Hub, LocationType = LocationType.Hub });
        db.Locations.Add(new Database.Location { LocationID = Port, LocationType = LocationType.Settlement });
        // Adds one QuestIcon for each QuestType value, then one more flagged MainQuest.
        foreach (QuestType type in Enum.GetValues(typeof(QuestType)))
            db.QuestIcons.Add(new Database.QuestIcon { QuestType = type });
        db.QuestIcons.Add(new Database.QuestIcon { MainQuest = true });
        db.MainQuestline = ScriptableObject.CreateInstance<MainQuestline>();
        // Later tests show the log asking for one level above the next step: at level 2 with step
        // one at 5 it reads level 6, and after step one is claimed, step two at 10 gives level 11.
        db.MainQuestline.MainQuestLineProperties = new[]
        {
            new MainQuestProperties { ID = MainQuestID.MainQuest1, LevelRequired = 5 },
            new MainQuestProperties { ID = MainQuestID.MainQuest2, LevelRequired = 10 },
            new MainQuestProperties { ID = MainQuestID.MainQuest3, LevelRequired = 15 },
        };
        Account account = Make<Account>();
        // The slot test later lowers the ship capacity to 0.
        account.HubInventory.Capacity = 100;
        account.ShipInventory.Capacity = 20;
        Make<PowerUpsManager>();

        GameObject slot = new GameObject("QuestSlot");
        // The slot stays inactive while its fields are filled, so Unity delays its Awake until it
        // is reactivated at the end.
        slot.SetActive(false);
        slotPrefab = slot.AddComponent<QuestObjectiveUI>();
        // Each named field gets its own child object carrying the component, and the field is
        // assigned by reflection.
        foreach (string field in new[] { "rewardIcon", "objectiveIcon", "questIcon" })
            Part<Image>(slotPrefab, field);
        foreach (string field in new[] { "rewardAmountText", "questProgressText", "questObjectiveText", "timerDisplay" })
            Part<Text>(slotPrefab, field);
        foreach (string field in new[] { "abandonQuestButton", "confirmAbandonButton", "cancelAbandonButton" })
            Part<UIButton>(slotPrefab, field);
        foreach (string field in new[] { "questLogFull", "acceptQuestPanel", "acceptQuestButton", "questDisplay", "questWaitTimer", "questRewardsDisplay", "abandonQuestPanel" })
            Obj(slotPrefab, field);
        // The progress bar sits on a grandchild, so whether it is active in the hierarchy also
        // depends on the unnamed child between it and the slot.
        Set(slotPrefab, "questProgressBar", Obj(Obj(slotPrefab, null).transform, null).AddComponent<Image>());
        slotPrefab.abandonQuestPanel.AddComponent<DOTweenAnimation>();
        // The full-inventory and quest-complete warnings are arrays holding one child object each;
        // tests check element 0.
        Set(slotPrefab, "inventoryFullUI", new[] { Obj(slotPrefab, null) });
        Set(slotPrefab, "questCompleteUI", new[] { Obj(slotPrefab, null) });
        Resources.Register("QuestSlot", slot);
        slot.SetActive(true);

        lockedPrefab = new GameObject("Locked");
        // Boards fill this Text with the tier of each slot they lock.
        Part<Text>(lockedPrefab.AddComponent<LockedItem>(), "Level");
        Resources.Register("Locked", lockedPrefab);
    }

    void IDisposable.Dispose()
    {
        // Every object that carries a MonoBehaviour is deactivated before the base cleanup runs,
        // so that no board, log or slot from one test keeps running into the next.
        foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            behaviour.gameObject.SetActive(false);
        Dispose();
    }

    [Fact]
    public void QuestTakesNewIdsCountsProgressAndDescribesItselfFromTheTermTable()
    {
        // Constructor order as the tests use it: type, amount, faction, item, location, reward
        // amount, reward item, a second amount, and the inventory the reward goes to. The claim
        // test shows the second amount as experience.
        Quest kill = new Quest(QuestType.Kill, 3, Pirates, ItemType.None, LocationID.Hub, 30, Gold, 10, InventoryType.HubInventory);
        Quest collect = new Quest(QuestType.Collect, 1, Pirates, Planks, LocationID.Hub, 5, Gold, 1, InventoryType.HubInventory);
        Quest deliver = new Quest(QuestType.Deliver, 5, Pirates, Planks, LocationID.Hub, 5, Gold, 1, InventoryType.ShipInventory);
        int updates = 0, removed = 0;
        kill.OnAmountUpdated += () => updates++;
        kill.OnQuestRemoved += () => removed++;

        // Both the increase and the direct set raise OnAmountUpdated, which gives 2 updates and
        // ends at 3.
        kill.CurrentAmountIncrease(2);
        kill.SetCurrentAmount(3);
        kill.RemoveQuest();

        // QuestIDs are handed out consecutively in creation order.
        Assert.Equal(new[] { kill.QuestID + 1, kill.QuestID + 2 }, new[] { collect.QuestID, deliver.QuestID });
        Assert.Equal(new[] { 3, 2, 1 }, new[] { (int)kill.CurrentAmount, updates, removed });
        // A kill quest uses the faction's plural term, a collect of 1 the item's singular, and a
        // deliver the plural plus its destination name.
        Assert.Equal("Defeat 3 pirate ships", kill.Description);
        Assert.Equal("Collect 1 plank", collect.Description);
        Assert.Equal("Deliver 5 planks to Hub", deliver.Description);
    }

    [Fact]
    public void HubBoardOffersSixAcceptsIntoTheLogAndLocksSlotsAboveTheBuildingLevel()
    {
        // Saved under the menu ID plus "_Menu". Level 1 leaves three slots usable; the locked
        // entries for slots 3 to 5 read Tier 3 to Tier 5.
        PlayerPrefs.SetString("Tavern_Menu", "<MenuSaveData><Level>1</Level></MenuSaveData>");
        MenuBaseData tavern = Make<MenuBaseData>();
        tavern.ID = "Tavern";
        List<int> accepted = new List<int>();
        // OnAcceptQuest passes the accepted QuestID; the handler is removed again before the
        // assertions.
        MissionMapEvents.OnAcceptQuest += accepted.Add;
        QuestGiver board = Board<QuestGiver>(LocationID.Hub);
        EngineLoop.Step();
        board.MenuData = tavern;
        QuestObjectiveUI[] slots = Get<QuestObjectiveUI[]>(board, "QuestSlots");
        LockedItem[] locked = Get<LockedItem[]>(board, "LockedQuests");
        Quest offer = slots[0].Quest;

        // Accepting slot 0 puts its offer into QuestManager.Quests. Hiding and showing the board
        // again keeps that slot hidden, while slots 1 and 2 stay shown.
        slots[0].AcceptQuest();
        board.gameObject.SetActive(false);
        board.gameObject.SetActive(true);
        MissionMapEvents.OnAcceptQuest -= accepted.Add;

        // Every slot, hidden or not, keeps its last offer in OldQuest.
        Assert.All(slots, slot => Assert.NotNull(slot.OldQuest));
        Assert.Equal(new[] { false, true, true, false, false, false }, slots.Select(slot => slot.gameObject.activeSelf));
        Assert.Equal(new[] { "Tier 3", "Tier 4", "Tier 5" }, locked.Skip(3).Select(item => item.Level.text));
        Assert.Same(offer, QuestManager.Quests.Single());
        Assert.Equal(new[] { offer.QuestID }, accepted);
    }

    [Fact]
    public void SettlementBoardsShowTheirOwnOffersByQuestTabAndLevelAndFillEmptySlots()
    {
        Account.Instance.Level = 25;
        MenuBaseData market = Make<MenuBaseData>();
        // The market's QuestTab sets MinQuestAmount to 3.
        market.gameObject.AddComponent<QuestTab>().MinQuestAmount = 3;
        Make<SettlementQuests>();
        QuestGiver board = Board<QuestGiver>(Port), other = Board<QuestGiver>((LocationID)2);

        // The port board and the board for location 2 share one menu, yet they must not share
        // offers.
        board.SetLocationID(Port, market);
        other.SetLocationID((LocationID)2, market);
        // These quests are read before any accept. The first four match the port's stored offers,
        // and the last two are fresh quests outside them.
        Quest[] kept = board.GetQuests();
        board.gameObject.SetActive(false);
        board.gameObject.SetActive(true);
        board.SetLocationID(Port, market);
        Quest[] offers = MissionMapEvents.RequestSettlementQuests(Port);
        QuestObjectiveUI[] slots = Get<QuestObjectiveUI[]>(board, "QuestSlots");
        Quest accepted = offers[3];
        // Accepting offer 3, then hiding and showing the board and setting the location again,
        // must leave the slots' active states unchanged.
        slots[3].AcceptQuest();
        board.gameObject.SetActive(false);
        board.gameObject.SetActive(true);
        bool[] reopened = slots.Select(slot => slot.gameObject.activeSelf).ToArray();
        board.SetLocationID(Port, market);
        Assert.Equal(reopened, slots.Select(slot => slot.gameObject.activeSelf));
        // A second accept on the same slot still leaves a single entry in QuestManager.Quests.
        slots[3].AcceptQuest();

        Assert.Equal(offers.Take(3), kept.Take(3));
        Assert.Same(accepted, kept[3]);
        Assert.Equal(offers.Take(3), slots.Take(3).Select(slot => slot.OldQuest));
        Assert.Equal(2, kept.Skip(4).Except(offers).Count());
        Assert.Empty(other.GetQuests().Take(4).Intersect(offers));
        // In the end only the first three slots are shown.
        Assert.Equal(new[] { true, true, true, false, false, false }, slots.Select(slot => slot.gameObject.activeSelf));
        Assert.Same(accepted, QuestManager.Quests.Single());
    }

    [Fact]
    public void SlotShowsDoubledRewardProgressAndTheFullWarnings()
    {
        // The double-resources power-up shows the reward 50 as "x100".
        PowerUpsManager.Instance.ActivePowerUps.Add(PowerUpType.DoubleResources);
        // Three of the five planks needed give "3/5" and a bar fill of 3/5 = 0.6.
        Account.Instance.AddItem(InventoryType.HubInventory, Planks, 3);
        Account.Instance.ShipInventory.Capacity = 0;
        QuestObjectiveUI slot = UnityEngine.Object.Instantiate(slotPrefab);
        Quest collect = new Quest(QuestType.Collect, 5, Pirates, Planks, LocationID.Hub, 50, Gold, 10, InventoryType.HubInventory);

        slot.SetReceivableQuest(collect, false, false);
        Assert.Equal(new[] { "x100", "Collect 5 planks", "3/5" }, new[] { "rewardAmountText", "questObjectiveText", "questProgressText" }.Select(field => Get<Text>(slot, field).text));
        Assert.Equal(0.6f, Get<Image>(slot, "questProgressBar").fillAmount, 3);

        // With all 5 planks held and the ship inventory at capacity 0, the full-inventory warning
        // shows.
        Account.Instance.AddItem(InventoryType.HubInventory, Planks, 2);
        slot.SetReceivableQuest(collect, false, false);
        Assert.True(Get<GameObject[]>(slot, "inventoryFullUI")[0].activeSelf);

        for (int i = 0; i < 4; i++)
            QuestManager.CreateQuest(Kill());
        slot.AcceptQuest();
        Assert.Same(collect, slot.Quest);
        Assert.DoesNotContain(collect, QuestManager.Quests);
        Assert.True(Get<GameObject>(slot, "questLogFull").activeSelf);
        slot.SetReceivableQuest(collect, false, false);
        Assert.False(Get<GameObject[]>(slot, "inventoryFullUI")[0].activeSelf);
        // A main quest is shown first, then the collect quest with the first flag set. The bar,
        // two levels below the slot, must end active in the hierarchy.
        slot.SetQuest(new Quest(QuestType.Kill, 1, Pirates, ItemType.None, Port, 50, Gold, 20, InventoryType.HubInventory, 0, MainQuestID.MainQuest1), false, false);
        slot.SetQuest(collect, true, false);
        Assert.True(Get<Image>(slot, "questProgressBar").gameObject.activeInHierarchy);
    }

    [Fact]
    public void ClaimGivesTheRewardAndAbandonRemovesTheQuest()
    {
        // All three are Kill() quests needing 2 kills, so setting the amount to 2 completes them.
        Quest kill = QuestManager.CreateQuest(Kill());
        Quest next = QuestManager.CreateQuest(Kill());
        Quest other = QuestManager.CreateQuest(Kill());
        QuestLogUI log = Log();
        // One frame lets the log build its slots for the three existing quests.
        EngineLoop.Step();
        QuestObjectiveUI[] slots = Get<QuestObjectiveUI[]>(log, "questsUI");

        kill.SetCurrentAmount(2);
        Assert.True(Get<GameObject[]>(slots[0], "questCompleteUI")[0].activeSelf);
        slots[0].Claim();
        next.SetCurrentAmount(2);
        slots[1].Claim();
        Assert.Same(other, slots[1].Quest);
        // Abandoning takes two clicks: the first opens the panel, and the confirm removes the
        // quest.
        Get<UIButton>(slots[1], "abandonQuestButton").onClick.Invoke();
        Assert.True(slots[1].abandonQuestPanel.activeSelf);
        Get<UIButton>(slots[1], "confirmAbandonButton").onClick.Invoke();

        // Two claims at 30 Gold and 10 experience each give 60 and 20. The abandoned third quest
        // adds nothing.
        Assert.Equal(new[] { 60, 20 }, new[] { Account.Instance.GetItemCount(InventoryType.HubInventory, Gold), Account.Instance.Experience });
        Assert.False(slots[0].gameObject.activeSelf);
        Assert.False(slots[1].gameObject.activeSelf);
        Assert.Empty(QuestManager.Quests);
        Assert.True(log.NoQuestsText.activeSelf);
    }

    [Fact]
    public void DailyOfferCountsDownAlsoWhileClosedAndRenews()
    {
        DailyQuestPage board = Board<DailyQuestPage>(LocationID.Hub);
        // 3725 s less the 1 s step leaves 3724 s, shown as 01:02:04.
        board.TimeForNextQuest = 3725;
        EngineLoop.Step();
        QuestObjectiveUI slot = Get<QuestObjectiveUI[]>(board, "QuestSlots")[0];
        Quest first = slot.Quest;

        slot.AcceptQuest();
        EngineLoop.Step(1f);
        Assert.Equal("01:02:04", slot.timerDisplay.text);
        board.gameObject.SetActive(false);
        // The countdown runs while the board is closed: 3724 − 3700 leaves 24 s, so the wait timer
        // is still up on reopening. The 30 s step then passes zero.
        EngineLoop.Step(3700f);
        board.gameObject.SetActive(true);
        Assert.True(slot.questWaitTimer.activeSelf);
        EngineLoop.Step(30f);

        Assert.False(slot.questWaitTimer.activeSelf);
        Assert.NotNull(slot.Quest);
        Assert.NotSame(first, slot.Quest);
        // The renewed slot offers a new quest, and the accepted one remains the only entry in
        // QuestManager.
        Assert.Same(first, QuestManager.Quests.Single());
    }

    [Fact]
    public void QuestLogListsQuestsAndTheLevelForTheNextMainQuestAndClosesOnBack()
    {
        // At level 2, with the first step at 5, the text asks for level 6, and no true is raised
        // for a new main quest.
        Account.Instance.Level = 2;
        Quest kill = QuestManager.CreateQuest(Kill());
        List<bool> available = new List<bool>();
        MissionMapEvents.OnNewMainQuestAvailible += available.Add;
        Make<EscapeHandler>();
        QuestLogUI log = Log();
        EngineLoop.Step();
        QuestObjectiveUI[] slots = Get<QuestObjectiveUI[]>(log, "questsUI");

        log.ToggleQuestLog();
        bool opened = log.ClosePanel.activeSelf;
        // EscapeHandler turns the Escape press into closing the panel that ToggleQuestLog opened,
        // after one frame.
        Input.PressKey(KeyCode.Escape);
        EngineLoop.Step();
        MissionMapEvents.OnNewMainQuestAvailible -= available.Add;
        for (int i = 0; i < 4; i++)
            Account.Instance.Quests.Add(Kill());
        MissionMapEvents.TutorialDisableAbandonQuest();

        Assert.False(Get<UIButton>(slots[0], "abandonQuestButton").gameObject.activeSelf);
        Assert.Same(kill, slots[0].Quest);
        Assert.False(slots[1].gameObject.activeSelf);
        Assert.Equal("Reach level 6 for the next main quest", log.ReachLevelMainQuestText.text);
        Assert.DoesNotContain(true, available);
        Assert.True(opened);
        Assert.False(log.ClosePanel.activeSelf);
    }

    [Fact]
    public void MainQuestlineGivesTitleDescriptionLogTextAndEnemy()
    {
        // A fresh instance with no properties set still returns these titles and texts.
        MainQuestline line = ScriptableObject.CreateInstance<MainQuestline>();

        Assert.Equal("Fight the Attackers", line.GetQuestTitle(MainQuestID.MainQuest1));
        Assert.Equal("Sail out and defeat Admiral Moreau.", line.GetQuestDescription(MainQuestID.MainQuest10));
        Assert.Equal("Last Stand.", line.GetLogDescription(MainQuestID.MainQuest10));
        Assert.Equal("Captain Longbeard", line.GetEnemyName(MainQuestID.MainQuest4));
    }

    [Fact]
    public void ClaimedMainQuestMovesTheQuestlineToTheNextLevelStep()
    {
        // Level 7 has passed step one's level 5, so before any main quest exists the log says one
        // waits at the hub.
        Account.Instance.Level = 7;
        QuestLogUI log = Log();
        EngineLoop.Step();
        string waiting = log.ReachLevelMainQuestText.text;
        Quest main = QuestManager.CreateQuest(new Quest(QuestType.Kill, 1, Pirates, ItemType.None, Port, 50, Gold, 20, InventoryType.HubInventory, 0, MainQuestID.MainQuest1));
        QuestObjectiveUI mainSlot = Get<QuestObjectiveUI>(log, "mainQuestUI");
        string logText = Get<Text>(mainSlot, "questObjectiveText").text;
        // Read while the main quest, which targets Port, is still open.
        bool portRequired = QuestManager.IsLocationRequiredByQuest(Port);

        // Claiming moves the line to MainQuest2 at level 10, so the text asks for 11 and the main
        // slot hides.
        QuestManager.ClaimQuest(main.QuestID, Vector3.zero);

        Assert.Equal("A new main quest waits at the hub", waiting);
        Assert.Equal("Fight the Attackers.", logText);
        Assert.True(portRequired);
        Assert.Equal(MainQuestID.MainQuest2, QuestManager.MainQuest.MainQuestID);
        Assert.Equal("Reach level 11 for the next main quest", log.ReachLevelMainQuestText.text);
        Assert.False(mainSlot.gameObject.activeSelf);

        // Claimed while the log is off, to a waiting step and then past the last step.
        Make<EscapeHandler>();
        foreach (MainQuestID id in new[] { MainQuestID.MainQuest2, MainQuestID.MainQuest3 })
        {
            Quest next = QuestManager.CreateQuest(new Quest(QuestType.Kill, 1, Pirates, ItemType.None, Port, 50, Gold, 20, InventoryType.HubInventory, 0, id));
            Assert.True(mainSlot.gameObject.activeSelf);
            log.gameObject.SetActive(false);
            // After MainQuest2 the next step needs level 15, above the account's 7; after
            // MainQuest3 no step is left. In both cases the main slot must be hidden once the log
            // is back on and toggled.
            QuestManager.ClaimQuest(next.QuestID, Vector3.zero);
            log.gameObject.SetActive(true);
            log.ToggleQuestLog();
            Assert.False(mainSlot.gameObject.activeSelf);
        }
    }

    [Fact]
    public void GeneratedOffersDeliverBetweenHubAndSettlementsAndNeedItems()
    {
        // Forty samples for each board type make at least one hub deliver quest appear. The flags
        // are named here by their outcome only.
        Quest[] hub = Enumerable.Range(0, 40).Select(i => QuestGenerator.GenerateQuest(false, true)).ToArray();
        Quest[] settlement = Enumerable.Range(0, 40).Select(i => QuestGenerator.GenerateQuest(true, false)).ToArray();
        // Items are cleared only after sampling. With no items, the generator falls back to a Kill
        // quest.
        Database.Instance.Items.Clear();
        Quest bare = QuestGenerator.GenerateQuest(false, false);

        // Port is the only settlement, so hub-board deliveries go there, and settlement deliveries
        // go to the hub.
        Assert.All(hub.Where(q => q.QuestType == QuestType.Deliver), q => Assert.Equal(Port, q.LocationID));
        Assert.All(settlement.Where(q => q.QuestType == QuestType.Deliver), q => Assert.Equal(LocationID.Hub, q.LocationID));
        Assert.Contains(hub, q => q.QuestType == QuestType.Deliver);
        Assert.All(hub, q => Assert.Equal(InventoryType.HubInventory, q.RewardInventory));
        Assert.All(settlement, q => Assert.Equal(InventoryType.ShipInventory, q.RewardInventory));
        Assert.Equal(QuestType.Kill, bare.QuestType);
    }

    static Quest Kill()
    {
        // Needs 2 kills and pays 30 Gold plus 10 experience into the hub inventory; the claim
        // test's totals rely on these numbers.
        return new Quest(QuestType.Kill, 2, Pirates, ItemType.None, LocationID.Hub, 30, Gold, 10, InventoryType.HubInventory);
    }

    T Board<T>(LocationID id) where T : QuestGiver
    {
        GameObject go = new GameObject("Board");
        // Built inactive so the location, prefabs and six containers are in place before the board
        // first runs.
        go.SetActive(false);
        T board = go.AddComponent<T>();
        board.LocationID = id;
        board.questObject = slotPrefab.gameObject;
        board.LockedQuestObject = lockedPrefab;
        board.questHolder = Obj(board, null);
        Set(board, "Containers", Enumerable.Range(0, 6).Select(i => Obj(board, null).transform).ToArray());
        go.SetActive(true);
        return board;
    }

    QuestLogUI Log()
    {
        // Built inactive so that every serialized field is set before the log first runs.
        GameObject go = new GameObject("QuestLog");
        go.SetActive(false);
        QuestLogUI log = go.AddComponent<QuestLogUI>();
        Set(log, "QuestUIPrefab", slotPrefab.gameObject);
        Part<RectTransform>(log, "QuestContent");
        Part<RectTransform>(log, "MainQuestParentRect");
        Part<DOTweenAnimation>(log, "QuestLogTween");
        Part<Text>(log, "ReachLevelMainQuestText");
        Obj(log, "NoQuestsText");
        Obj(log, "ClosePanel");
        go.SetActive(true);
        return log;
    }

    /// <summary>
    /// Adds a T on a new child of owner and stores it in field. A null field leaves it unassigned,
    /// which is how nested parts are built.
    /// </summary>
    static T Part<T>(Component owner, string field) where T : Component
    {
        T part = Obj(owner, null).AddComponent<T>();
        if (field != null)
            Set(owner, field, part);
        return part;
    }

    static GameObject Obj(Component owner, string field)
    {
        // Unnamed children are called "Part". The child is parented without keeping its world
        // position.
        GameObject child = new GameObject(field ?? "Part");
        child.transform.SetParent(owner.transform, false);
        if (field != null)
            Set(owner, field, child);
        return child;
    }

    const BindingFlags Fields = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

    static T Get<T>(object target, string field)
    {
        // Looks up public or non-public instance fields by name. A misspelled name makes GetField
        // return null, and GetValue then throws.
        return (T)target.GetType().GetField(field, Fields).GetValue(target);
    }
}
