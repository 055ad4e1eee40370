/*
 * Tests drag-and-drop keys and slots, and a recycled horizontal slider list. Helpers build 1×1
 * sprites, TestItem key items, a manager with a 0.1 s move time plus a "Food" group, slots at a
 * given x with a capacity, Food keys attached to slots, and a SliderKeyScroll with slot and key
 * prefabs registered in Resources. Drag presses a key, moves the pointer in steps and releases it,
 * then runs enough frames for keys to settle. Each test then checks slot contents, key states and
 * positions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WelbeVel.UI;
using WelbeVel.UI.SK;
using Xunit;

public class SlotAndKeyTests : EngineTest
{
    static Sprite Art()
    {
        // A 1×1 texture gives each item and image its own non-null sprite, which tests compare by
        // reference.
        return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
    }

    static List<KeyItem> Items(int count)
    {
        var items = new List<KeyItem>();
        for (int i = 0; i < count; i++)
        {
            KeyItem item = ScriptableObject.CreateInstance<TestItem>();
            item.sprite = Art();
            items.Add(item);
        }
        return items;
    }

    static void Menu()
    {
        // Moves last 0.1 s. The 20 frames run after each release are what the tests rely on for
        // keys to reach their places.
        Make<SlotAndKeyManager>().DefaultMoveTime = 0.1f;
        // Every Food key passes this same group name to SetupKey.
        Make<SlotAndKeyGroup>("Food");
    }

    static SlotDrag<KeyItem> Slot(float x, int capacity)
    {
        var go = new GameObject("Slot");
        go.AddComponent<Image>();
        go.transform.position = new Vector3(x, 0, 0);
        // The Image is added before SlotDrag. Capacity is the number of keys the slot accepts.
        SlotDrag<KeyItem> slot = go.AddComponent<SlotDrag<KeyItem>>();
        slot.Capacity = capacity;
        return slot;
    }

    static Food Key(SlotDrag<KeyItem> slot)
    {
        var go = new GameObject("Food");
        go.AddComponent<Image>().sprite = Art();
        Food key = go.AddComponent<Food>();
        key.SetupKey("Food");
        key.AttachToSlot(slot);
        return key;
    }

    static T Prefab<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        // Kept inactive while the component is added, then registered under name for the list to
        // instantiate.
        go.SetActive(false);
        go.AddComponent<Image>().sprite = Art();
        T prefab = go.AddComponent<T>();
        Resources.Register(name, go);
        go.SetActive(true);
        return prefab;
    }

    static SliderKeyScroll List(List<KeyItem> items)
    {
        var go = new GameObject("List");
        go.SetActive(false);
        ScrollRect rect = go.AddComponent<ScrollRect>();
        rect.vertical = false;
        ((RectTransform)go.transform).sizeDelta = new Vector2(500, 100);
        rect.content = new GameObject("Content").AddComponent<RectTransform>();
        SliderKeyScroll list = go.AddComponent<SliderKeyScroll>();
        list.ElementSize = 100;
        list.SlotPrefab = Prefab<UISlotSlider>("Slot");
        list.KeyPrefab = Prefab<UIKeySlider>("Key");
        list.KeyParent = new GameObject("Keys").transform;
        go.SetActive(true);
        // Builds the visible widgets for items; with 3 items that is 3 elements.
        list.UpdateElements(items);
        return list;
    }

    /// <summary>Presses the key, moves the pointer to x in 30 px steps, one a frame, and releases it there.</summary>
    static void Drag(KeyDrag<KeyItem> key, float x)
    {
        // The pointer starts on the key. For a drag from 0 to 300, that is ten 30 px frames, and
        // MoveTowards lands exactly on x.
        var pointer = new PointerEventData { position = key.transform.position };
        key.OnPointerDown(pointer);
        while (Mathf.Abs(pointer.position.x - x) > 0.5f)
        {
            pointer.position = new Vector2(Mathf.MoveTowards(pointer.position.x, x, 30), 0);
            EngineLoop.Step();
        }
        // Two held frames before release, then 20 frames so the key can finish moving.
        EngineLoop.Run(2);
        key.OnPointerUp(pointer);
        EngineLoop.Run(20);
    }

    [Fact]
    public void KeyAttachesToASlotWithRoomAndGoesBackFromAFullOne()
    {
        Menu();
        // Start and full hold one key each, and open holds two, so only open has room once blocker
        // and resident are placed.
        SlotDrag<KeyItem> start = Slot(0, 1), full = Slot(300, 1), open = Slot(-300, 2);
        open.MultiplePlacementOffset = new Vector3(0, 50, 0);
        Food blocker = Key(full), resident = Key(open), key = Key(start);
        EngineLoop.Run(20);
        int accepted = 0, rejected = 0, refreshed = 0, attached = 0;
        key.onDragAccepted = new UnityEvent();
        key.onDragAccepted.AddListener(() => accepted++);
        key.onDragRejected = new UnityEvent();
        key.onDragRejected.AddListener(() => rejected++);
        key.onAttach = new UnityEvent();
        key.onAttach.AddListener(() => attached++);
        resident.onRefresh = new UnityEvent();
        resident.onRefresh.AddListener(() => refreshed++);

        // Full has no room: the drag is rejected, no attach fires, and the key returns to 0 in its
        // start slot.
        Drag(key, 300);

        Assert.Equal(1, rejected);
        Assert.Equal(0, attached);
        Assert.Same(start, key.CurSlot);
        Assert.Equal(new List<KeyDrag<KeyItem>> { blocker }, full.GetKeys());
        Assert.Equal(Vector3.zero, key.transform.position);
        Assert.Equal(KeyState.Idle, key.GetKeyState());

        // Open has room, so accept, attach and one refresh of the resident all fire.
        Drag(key, -300);

        Assert.Equal(1, accepted);
        Assert.Equal(1, attached);
        Assert.Equal(1, refreshed);
        Assert.Same(open, key.CurSlot);
        Assert.Empty(start.GetKeys());
        Assert.Equal(new List<KeyDrag<KeyItem>> { resident, key }, open.GetKeys());
        // The second key sits at the slot plus MultiplePlacementOffset: (−300, 0, 0) + (0, 50, 0).
        Assert.Equal(new Vector3(-300, 50, 0), key.transform.position);
        Assert.Equal(new Vector3(-300, 0, 0), resident.transform.position);
    }

    [Fact]
    public void KeyDraggedOutOfTheListIsCopiedAndTheListKeepsItsKey()
    {
        Menu();
        List<KeyItem> items = Items(1);
        SliderKeyScroll list = List(items);
        UISlotSlider listSlot = list.ActiveElements[0];
        var original = (UIKeySlider)listSlot.GetKeys()[0];
        SlotDrag<KeyItem> target = Slot(600, 1);

        // No slot lies at −600, so the key returns to the list, still enabled, and the item list
        // is unchanged.
        Drag(original, -600);
        Assert.Single(items);
        Assert.True(original.enabled);
        Assert.Equal(KeyState.Idle, original.GetKeyState());

        // Dropping on a slot leaves a copy there with the same item. The original stays in the
        // list slot, disabled, back at that slot's position, and is recorded as DisabledKey.
        Drag(original, 600);

        KeyDrag<KeyItem> copy = target.GetKeys()[0];
        Assert.NotSame(original, copy);
        Assert.Same(items[0], copy.item);
        Assert.Equal(new Vector3(600, 0, 0), copy.transform.position);
        Assert.Equal(new List<KeyDrag<KeyItem>> { original }, listSlot.GetKeys());
        Assert.Same(original, listSlot.DisabledKey);
        Assert.False(original.enabled);
        Assert.Equal(listSlot.transform.position, original.transform.position);
        Assert.Single(items);
    }

    [Fact]
    public void TapLeavesTheKeyAndTheDragStartsPastTheDistanceOrFrameThresholdAndDropsOnAKeysSlot()
    {
        Menu();
        SlotDrag<KeyItem> start = Slot(0, 1), other = Slot(600, 2);
        Food key = Key(start), resident = Key(other);
        EngineLoop.Run(20);
        int drags = 0;
        key.onDrag = new UnityEvent();
        key.onDrag.AddListener(() => drags++);

        // A tap that jitters 4 px, then 3 px, stays a tap.
        var pointer = new PointerEventData { position = Vector2.zero };
        key.OnPointerDown(pointer);
        EngineLoop.Step();
        // After the first frame takes the position, the jitter adds 4² + 3² = 25 px², well below a
        // drag.
        pointer.position = new Vector2(4, 0);
        EngineLoop.Step();
        pointer.position = new Vector2(4, 3);
        EngineLoop.Step();
        key.OnPointerUp(pointer);
        EngineLoop.Run(20);
        Assert.Equal(0, drags);
        Assert.Equal(KeyState.Idle, key.GetKeyState());
        Assert.Equal(Vector3.zero, key.transform.position);
        Assert.Same(start, key.CurSlot);

        // The first update only takes the position; two 10 px steps after it sum to 200 px², not past it.
        key.OnPointerDown(pointer);
        for (int step = 1; step <= 3; step++)
        {
            pointer.position = new Vector2(10 * step, 0);
            EngineLoop.Step();
        }
        Assert.Equal(KeyState.Idle, key.GetKeyState());
        // This fourth 10 px step brings the sum to 300 px², which starts the drag.
        pointer.position = new Vector2(40, 0);
        EngineLoop.Step();
        Assert.Equal(KeyState.Dragging, key.GetKeyState());
        key.OnPointerUp(pointer);
        // Released over no slot, the key goes back to 0.
        EngineLoop.Run(20);
        Assert.Equal(Vector3.zero, key.transform.position);

        // Held still: the 16th update after the first makes it a drag.
        key.OnPointerDown(pointer);
        EngineLoop.Run(16);
        Assert.Equal(KeyState.Idle, key.GetKeyState());
        EngineLoop.Step();
        Assert.Equal(KeyState.Dragging, key.GetKeyState());
        // The distance drag and this held drag each raised onDrag once.
        Assert.Equal(2, drags);

        // Dragged over a key whose slot has room, it is let go into that slot.
        key.EnteringKey(resident);
        key.OnPointerUp(pointer);
        EngineLoop.Run(20);
        // Other has capacity 2, so the key joins it after resident.
        Assert.Same(other, key.CurSlot);
        Assert.Equal(new List<KeyDrag<KeyItem>> { resident, key }, other.GetKeys());
    }

    [Fact]
    public void KeyLetGoOffTheSlotsGoesBackLastInItsSlotsOrder()
    {
        Menu();
        SlotDrag<KeyItem> slot = Slot(0, 2);
        slot.MultiplePlacementOffset = new Vector3(0, 50, 0);
        Food first = Key(slot), second = Key(slot);
        EngineLoop.Run(20);
        Assert.Equal(new Vector3(0, 50, 0), second.transform.position);

        // Dropped over no slot, first returns to its own slot but now comes after second, so the
        // two swap positions.
        Drag(first, 300);

        Assert.Equal(new List<KeyDrag<KeyItem>> { second, first }, slot.GetKeys());
        Assert.Equal(new Vector3(0, 50, 0), first.transform.position);
        Assert.Equal(new Vector3(0, 0, 0), second.transform.position);
    }

    [Fact]
    public void KeyWithoutASlotGoesBackToItsStartAndWithoutDragControlsStaysAndOneWithoutASpriteIsSetUp()
    {
        Menu();
        var go = new GameObject("Food");
        go.AddComponent<Image>().sprite = Art();
        Food key = go.AddComponent<Food>();
        key.SetupKey("Food");
        // This key belongs to no slot, so 100 on x is the start it must return to.
        key.transform.position = new Vector3(100, 0, 0);
        int resets = 0;
        key.onReset = new UnityEvent();
        key.onReset.AddListener(() => resets++);

        // With no slot to return to, a drag off raises onReset once and puts the key back at its
        // start.
        Drag(key, 400);
        Assert.Equal(1, resets);
        Assert.Equal(new Vector3(100, 0, 0), key.transform.position);

        // With drag controls off, a drag neither moves the key nor leaves the idle state.
        key.SetupDragControls(false);
        Drag(key, 400);
        Assert.Equal(new Vector3(100, 0, 0), key.transform.position);
        Assert.Equal(KeyState.Idle, key.GetKeyState());

        // A key whose image has no sprite yet is set up all the same.
        var bare = new GameObject("Bare");
        bare.AddComponent<Image>();
        Food bareKey = bare.AddComponent<Food>();
        // Target and itemImage are filled on AddComponent, even though the Image has no sprite.
        Assert.Same(bare.transform, bareKey.Target);
        Assert.Same(bare.GetComponent<Image>(), bareKey.itemImage);
    }

    static void AssertShows(SliderKeyScroll list, List<KeyItem> items, int first)
    {
        // Exactly six widgets, each holding one key, must show items first to first + 5, with
        // matching sprites.
        Assert.Equal(6, list.ActiveElements.Count);
        for (int i = 0; i < 6; i++)
        {
            UISlotSlider slot = list.ActiveElements[i];
            var key = (UIKeySlider)Assert.Single(slot.GetKeys());
            Assert.Equal(first + i, slot.GetIndex());
            Assert.Same(items[first + i], key.keyItem);
            Assert.Same(items[first + i].sprite, key.itemImage.sprite);
        }
    }

    [Fact]
    public void RecycledListShowsTheItemAtEachPositionAsItScrolls()
    {
        List<KeyItem> items = Items(3);
        SliderKeyScroll list = List(items);
        ScrollRect rect = list.GetComponent<ScrollRect>();
        Assert.Equal(3, list.ActiveElements.Count);

        // The list grows in place; the first scroll builds the full widget set.
        items.AddRange(Items(17));
        // Twenty items of 100 make the content 2000 wide. Against the 500 viewport that leaves
        // 1500 to scroll, so 0.5 gives 750 px and first index 7, behind a spacer 7 × 100 = 700
        // wide.
        rect.horizontalNormalizedPosition = 0.5f;
        EngineLoop.Step();
        Assert.Equal(2000, rect.content.sizeDelta.x);
        Assert.Equal(700, rect.content.GetComponentInChildren<LayoutElement>().minWidth);
        AssertShows(list, items, 7);
        // Six keys in total, so keys are reused rather than made one per item.
        Assert.Equal(6, list.KeyParent.GetComponentsInChildren<UIKeySlider>().Length);

        var widgets = new HashSet<UISlotSlider>(list.ActiveElements);
        // 0.62 × 1500 = 930 px gives first index 9, shown by the same six widgets.
        rect.horizontalNormalizedPosition = 0.62f;
        AssertShows(list, items, 9);
        Assert.True(widgets.SetEquals(list.ActiveElements));

        List<KeyItem> others = Items(20);
        // New data at the same scroll position refills the same positions, starting again at index
        // 9.
        list.UpdateElements(others);
        AssertShows(list, others, 9);
    }
}
