/*
 * Covers the mission map: the static MissionMapEvents hub, icons laid over map locations, quest
 * markers, menus and overlays that pause the map, the ship pool, the story quest marker and the
 * time slider. The constructor gives every test a Database with Hub, Port and Isle entries, an
 * Account and a recorder for OnMapPaused values. Dispose unsubscribes the recorder and deactivates
 * every active behaviour before the inherited cleanup. Helpers create components inactive, set
 * their fields, then activate them, so enable callbacks see a finished setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using MissionMap;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.MoreGames;
using Xunit;

public class MissionMapTests : EngineTest, IDisposable
{
    /// <summary>
    /// Ids 1 and 2, matching the Port and Isle database entries below.
    /// </summary>
    static readonly LocationID Port = (LocationID)1, Isle = (LocationID)2;

    /// <summary>
    /// Each OnMapPaused value in order: true when the map pauses, false when it resumes.
    /// </summary>
    readonly List<bool> pauses = new List<bool>();

    public MissionMapTests()
    {
        Database db = Make<Database>();
        // Hub gets the only sprite and icon size 40, Port 20 and Isle 30, the sizes the icon test
        // scales.
        db.Locations.Add(new Database.Location { LocationID = LocationID.Hub, LocationType = LocationType.Hub, IconSize = (MapIconSize)40, SpriteIcon = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero) });
        db.Locations.Add(new Database.Location { LocationID = Port, LocationType = LocationType.Settlement, IconSize = (MapIconSize)20 });
        db.Locations.Add(new Database.Location { LocationID = Isle, LocationType = LocationType.Island, IconSize = (MapIconSize)30 });
        Make<Account>();
        MissionMapEvents.OnMapPaused += pauses.Add;
    }

    void IDisposable.Dispose()
    {
        // The events are static, so without this later tests would keep adding to this list.
        MissionMapEvents.OnMapPaused -= pauses.Add;
        // FindObjectsOfType returns only active objects; each one is deactivated.
        foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            behaviour.gameObject.SetActive(false);
        Dispose();
    }

    /// <summary>
    /// Value 1 is set before TimeSlider is added, so only later changes reach OnTimeChanged through
    /// the listener.
    /// </summary>
    static Slider TimeSlider()
    {
        Slider slider = Make<Slider>();
        slider.maxValue = 3;
        slider.value = 1;
        TimeSlider timeSlider = slider.gameObject.AddComponent<TimeSlider>();
        slider.onValueChanged.AddListener(value => timeSlider.OnTimeChanged());
        return slider;
    }

    static T Inactive<T>(Vector3 position) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.transform.position = position;
        return go.AddComponent<T>();
    }

    static MapLocation Location(LocationID id, Vector3 position, Vector2 offset = default(Vector2))
    {
        // Inactive first, so LocationID and IconOffset are set before the location enables.
        MapLocation location = Inactive<MapLocation>(position);
        location.LocationID = id;
        location.IconOffset = offset;
        location.gameObject.SetActive(true);
        return location;
    }

    static Quest NewQuest(QuestType type, LocationID location, StoryQuestID story = StoryQuestID.None)
    {
        // Only the type, location and story quest id vary; the other arguments are fixed.
        return new Quest(type, 1, default(FactionType), ItemType.None, location, 10, ItemType.None, 0, InventoryType.HubInventory, 0, MainQuestID.None, story);
    }

    /// <summary>A map camera showing 1066 x 600 world units at zoom 0.2, a 800 x 600 canvas, the icon layer on it and the player's ship.</summary>
    static MissionMapIcons Icons()
    {
        // Zoom 0.2 follows from (300 - 200) / (700 - 200), with orthographicSize 300 between
        // NearestSize and FarthestSize.
        Camera cam = Make<Camera>();
        cam.gameObject.tag = "MainCamera";
        cam.orthographic = true;
        cam.orthographicSize = 300;
        cam.transform.position = new Vector3(0, 0, -10);
        MapCamera zoom = cam.gameObject.AddComponent<MapCamera>();
        zoom.NearestSize = 200;
        zoom.FarthestSize = 700;
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 600);
        MissionMapIcons icons = Inactive<MissionMapIcons>(Vector3.zero);
        icons.transform.SetParent(canvas.transform, false);
        icons.gameObject.SetActive(true);
        // The ship at (0, 100, 0) is the player position that nearby icons fade against.
        Make<MapPlayerShip>().transform.position = new Vector3(0, 100, 0);
        return icons;
    }

    /// <summary>
    /// Icon roots in child order, the order in which their locations were enabled.
    /// </summary>
    static Transform[] IconRoots(MissionMapIcons icons) => icons.transform.Cast<Transform>().ToArray();

    /// <summary>
    /// The quest marker is the child named MapIcon under a location's icon root.
    /// </summary>
    static GameObject QuestMarker(Transform iconRoot) => iconRoot.Cast<Transform>().Single(x => x.name == "MapIcon").gameObject;

    [Fact]
    public void EveryRaiserReachesItsSubscribersAndRequestsReturnTheLastAnswer()
    {
        // With no subscribers, the requests return null, or Player for the camera target.
        Assert.Null(MissionMapEvents.RequestFromShipPool("Sloop"));
        Assert.Null(MissionMapEvents.RequestSettlementQuests(Port));
        Assert.Equal(CameraTarget.Player, MissionMapEvents.RequestCameraTargetType());

        List<string> heard = new List<string>();
        List<KeyValuePair<EventInfo, Delegate>> handlers = new List<KeyValuePair<EventInfo, Delegate>>();
        // For every public event, compiles a handler that records the event's name and returns its
        // return type's default, then subscribes it.
        foreach (EventInfo e in typeof(MissionMapEvents).GetEvents())
        {
            MethodInfo invoke = e.EventHandlerType.GetMethod("Invoke");
            ParameterExpression[] args = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
            Expression body = Expression.Block(Expression.Call(Expression.Constant(heard), typeof(List<string>).GetMethod("Add"), Expression.Constant(e.Name)), Expression.Default(invoke.ReturnType));
            handlers.Add(new KeyValuePair<EventInfo, Delegate>(e, Expression.Lambda(e.EventHandlerType, body, args).Compile()));
            e.AddEventHandler(null, handlers.Last().Value);
        }
        try
        {
            // Each public static method other than event accessors is called with default
            // arguments and must reach exactly one handler, whose name minus its first two
            // characters starts the raiser's name, as OnRequestFromShipPool does for
            // RequestFromShipPool.
            foreach (MethodInfo raiser in typeof(MissionMapEvents).GetMethods(BindingFlags.Public | BindingFlags.Static).Where(m => !m.IsSpecialName))
            {
                int before = heard.Count;
                raiser.Invoke(null, raiser.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
                Assert.Equal(before + 1, heard.Count);
                Assert.StartsWith(heard.Last().Substring(2), raiser.Name);
            }
            // Every event was heard exactly once across all raisers.
            Assert.Equal(handlers.Select(x => x.Key.Name).OrderBy(x => x), heard.OrderBy(x => x));

            Transform ship = new GameObject("Sloop").transform;
            EventManager.ReturnDelegate<Transform, string> answer = id => id == "Sloop" ? ship : null;
            // The recording handler still returns null, yet the request yields the ship, because a
            // multicast delegate returns its last subscriber's result.
            MissionMapEvents.OnRequestFromShipPool += answer;
            Assert.Same(ship, MissionMapEvents.RequestFromShipPool("Sloop"));
            MissionMapEvents.OnRequestFromShipPool -= answer;
        }
        finally
        {
            // Runs even when an assert fails, since the static events would otherwise keep these
            // handlers.
            foreach (KeyValuePair<EventInfo, Delegate> handler in handlers)
                handler.Key.RemoveEventHandler(null, handler.Value);
        }
    }

    [Fact]
    public void LocationIconsFollowTheirTargetsFadeNearThePlayerScaleWithZoomAndShowQuestMarkers()
    {
        MissionMapIcons icons = Icons();
        Account.Instance.Quests.Add(NewQuest(QuestType.Deliver, Port));
        MapLocation hub = Location(LocationID.Hub, new Vector3(0, 150, 0), new Vector2(0, 20));
        // The view is about 1066.67 units wide on an 800-wide canvas, a factor of 0.75, so Port at
        // x 266.6667 lands at 200 and Isle at -200; 600 units fill 600 pixels vertically, so y
        // -150 stays -150.
        Location(Port, new Vector3(266.6667f, -150, 0));
        Location(Isle, new Vector3(-266.6667f, 0, 0));
        // An unknown id logs this error and gets no icon root, which leaves three.
        Assert.Equal("Error: Unable to find Location!", Log(() => Location((LocationID)99, Vector3.zero)).Trim());
        string log = Log(() => EngineLoop.Run(2, 1f));

        Transform[] roots = IconRoots(icons);
        Assert.Equal(3, roots.Length);
        RectTransform hubRect = (RectTransform)roots[0], portRect = (RectTransform)roots[1], isleRect = (RectTransform)roots[2];
        Assert.DoesNotContain("Error", log);
        // Port has no sprite in the database, and its image stays disabled.
        Assert.Same(Database.Instance.Locations[0].SpriteIcon, hubRect.GetComponent<Image>().sprite);
        Assert.False(portRect.GetComponent<Image>().enabled);
        // At zoom 0.2, sizes are 0.9 of the database value, so 40 gives 36 and 20 gives 18; the
        // hub offset of 20 becomes 18 above y 150, giving 168.
        Assert.Equal(new Vector2(36, 36), hubRect.sizeDelta);
        Assert.Equal(new Vector2(18, 18), portRect.sizeDelta);
        Assert.Equal(168f, hubRect.anchoredPosition.y, 3);
        Assert.Equal(200f, portRect.anchoredPosition.x, 2);
        Assert.Equal(-150f, portRect.anchoredPosition.y, 3);
        Assert.Equal(-200f, isleRect.anchoredPosition.x, 2);
        // The hub, 50 units from the ship, is drawn at half alpha; Port, far away, stays opaque.
        Assert.Equal(0.5f, hubRect.GetComponent<Image>().color.a);
        Assert.Equal(1f, portRect.GetComponent<Image>().color.a);

        Text name = hubRect.GetComponentInChildren<Text>();
        Assert.Equal("Hub", name.text);
        Assert.Equal(22, name.fontSize);
        Assert.False(QuestMarker(hubRect).activeSelf);
        // Only Port has a quest, the Deliver quest added before the locations were enabled.
        Assert.True(QuestMarker(portRect).activeSelf);

        // At FarthestSize the zoom is 1 and sizes halve to 20, 10 and 15.
        Camera.main.orthographicSize = 700;
        EngineLoop.Step();
        Assert.Equal(new[] { 20f, 10f, 15f }, roots.Select(x => ((RectTransform)x).sizeDelta.x));
        Assert.Equal(18, name.fontSize);

        // Disabling the location hides its icon root at once.
        hub.gameObject.SetActive(false);
        Assert.False(hubRect.gameObject.activeSelf);
    }

    [Fact]
    public void QuestMarkersFollowTheQuestLogAndTheMainQuestMarksTheHub()
    {
        MissionMapIcons icons = Icons();
        MapLocation hub = Location(LocationID.Hub, Vector3.zero);
        Location(Port, Vector3.zero);
        Transform[] roots = IconRoots(icons);
        // A ReachLocation quest at the hub marks it while the main quest flag is false.
        QuestManager.CreateQuest(NewQuest(QuestType.ReachLocation, LocationID.Hub));
        MissionMapEvents.NewMainQuestAvailible(false);
        Assert.True(QuestMarker(roots[0]).activeSelf);
        Assert.False(QuestMarker(roots[1]).activeSelf);
        // A Kill quest at Port leaves Port unmarked.
        QuestManager.CreateQuest(NewQuest(QuestType.Kill, Port));
        Assert.False(QuestMarker(roots[1]).activeSelf);

        Account.Instance.Quests.Clear();
        // After the quests are cleared, InventoryUpdated refreshes the markers and the hub loses
        // its mark.
        HubEvents.InventoryUpdated();
        Assert.False(QuestMarker(roots[0]).activeSelf);
        // A reported main quest marks the hub by itself, and the mark survives new quests and
        // inventory updates.
        MissionMapEvents.NewMainQuestAvailible(true);
        Assert.True(QuestMarker(roots[0]).activeSelf);
        Assert.False(QuestMarker(roots[1]).activeSelf);
        QuestManager.CreateQuest(NewQuest(QuestType.Kill, Port));
        Assert.True(QuestMarker(roots[0]).activeSelf);
        HubEvents.InventoryUpdated();
        Assert.True(QuestMarker(roots[0]).activeSelf);
        // Re-enabling the hub adds a new root at the end of the list, and that root carries the
        // main quest mark.
        hub.gameObject.SetActive(false);
        hub.gameObject.SetActive(true);
        Assert.True(QuestMarker(IconRoots(icons).Last()).activeSelf);
    }

    [Fact]
    public void MapPopupShowsThePopupAndPausesTheMapUntilYesOrNo()
    {
        TimeSlider();
        MissionMapMenu menu = Make<MissionMapMenu>();
        menu.MenuRoot = new GameObject("Popup");
        menu.MenuRoot.SetActive(false);

        // SendMessage reaches OnOpenMenu with no argument or with a transform; each open sets time
        // scale 0, and Yes or No restores the slider's value of 1.
        menu.SendMessage("OnOpenMenu");
        Assert.True(menu.MenuRoot.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        menu.OnMenuYes();
        Assert.False(menu.MenuRoot.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        menu.gameObject.SendMessage("OnOpenMenu", menu.transform, SendMessageOptions.RequireReceiver);
        menu.OnMenuNo();
        Assert.False(menu.MenuRoot.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // One pause and one resume per popup.
        Assert.Equal(new[] { true, false, true, false }, pauses);
    }

    [Fact]
    public void MoreGamesOverlayPausesTheMapWhileShown()
    {
        TimeSlider();
        MoreGamesManager moreGames = Make<MoreGamesManager>();
        MissionMapMenuListener listener = Make<MissionMapMenuListener>();
        // Two shows followed by one close resume the map, and the second show adds no pause
        // record.
        moreGames.OnShow.Invoke();
        moreGames.OnShow.Invoke();
        Assert.Equal(0f, Time.timeScale);
        moreGames.OnClose.Invoke();
        Assert.Equal(1f, Time.timeScale);

        // Destroy takes effect at the end of the frame, so after the step OnShow no longer pauses.
        UnityEngine.Object.Destroy(listener.gameObject);
        EngineLoop.Step();
        moreGames.OnShow.Invoke();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(new[] { true, false }, pauses);
    }

    [Fact]
    public void ShipPoolHidesShipsAndHandsEachOutOnceById()
    {
        Make<ShipPool>();
        Transform first = new GameObject("Frigate").transform, second = new GameObject("Frigate").transform;
        // Sent ships are hidden, and requests for one id return them in the order they were sent,
        // then null.
        MissionMapEvents.SendToShipPool(first, "Frigate");
        MissionMapEvents.SendToShipPool(second, "Frigate");
        Assert.False(first.gameObject.activeSelf);

        Assert.Null(MissionMapEvents.RequestFromShipPool("Sloop"));
        Assert.Same(first, MissionMapEvents.RequestFromShipPool("Frigate"));
        Assert.Same(second, MissionMapEvents.RequestFromShipPool("Frigate"));
        Assert.Null(MissionMapEvents.RequestFromShipPool("Frigate"));
    }

    [Fact]
    public void StoryQuestMarkerMovesToTheStoryQuestLocationOrHides()
    {
        Transform wreck = new GameObject("Wreck").transform;
        wreck.position = new Vector3(30, 0, 40);
        StoryQuestLocations story = Inactive<StoryQuestLocations>(Vector3.zero);
        MapLocation marker = Location(LocationID.Hub, Vector3.zero);
        story.StoryQuestMapLocation = marker;
        story.StoryQuests = new[] { new StoryQuestLocations.StoryQuest { QuestID = (StoryQuestID)1, QuestLocation = wreck } };
        // With no story quest active, the marker is hidden when the component enables.
        story.gameObject.SetActive(true);
        Assert.False(marker.gameObject.activeSelf);

        // Story quest 1 has an entry and moves the marker onto the wreck; quest 2 has none and
        // hides it.
        QuestManager.CreateQuest(NewQuest(QuestType.ReachLocation, LocationID.Hub, (StoryQuestID)1));
        Assert.True(marker.gameObject.activeSelf);
        Assert.Equal(wreck.position, marker.transform.position);

        QuestManager.CreateQuest(NewQuest(QuestType.ReachLocation, LocationID.Hub, (StoryQuestID)2));
        Assert.False(marker.gameObject.activeSelf);
    }

    [Fact]
    public void TimeSliderSetsTheTimeScaleAndMenusStopTimeUntilTheLastCloses()
    {
        Slider slider = TimeSlider();
        // Value 2 reaches OnTimeChanged through the listener and sets time scale 2.
        slider.value = 2;
        Assert.Equal(2f, Time.timeScale);
        // Menus are counted: after two opens, one close keeps time stopped and the second resumes
        // at 1.
        MissionMapEvents.OpenMenu();
        MissionMapEvents.OpenMenu();
        Assert.Equal(0f, Time.timeScale);
        MissionMapEvents.CloseMenu();
        Assert.Equal(0f, Time.timeScale);
        MissionMapEvents.CloseMenu();
        Assert.Equal(1f, Time.timeScale);

        // ChangeTimeScale moves the slider to 0, and sliding to 3 then sets scale 3; the pause
        // records pair each stop with its resume.
        EventManager.ChangeTimeScale(0, true);
        Assert.Equal(0f, slider.value);
        slider.value = 3;
        Assert.Equal(3f, Time.timeScale);
        Assert.Equal(new[] { true, false, true, false }, pauses);
    }

    [Fact]
    public void TimeSliderLogsAPanicWhenMoreMenusCloseThanOpened()
    {
        TimeSlider();
        // A close with no open menu logs this message and raises no pause event.
        Assert.Contains("PANIC ERROR: Something went wrong with the pause menu counter", Log(MissionMapEvents.CloseMenu));
        Assert.Empty(pauses);
    }
}
