/*
 * Runs HUD and helper components inside EngineTest's simulated engine: quality sliders backed by
 * saved PlayerPrefs data, the info-screen manager and its states, a component pool, an objective
 * icon tracked against the main camera, and small billboard, rotator and sibling-order scripts.
 * Most tests create the host GameObject inactive, assign the component's fields, then activate it,
 * so its enable callbacks see a complete setup. Frames advance only through EngineLoop.Step or
 * Run, so an assert placed before any step checks an effect that happens on the call itself.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Audio;
using WelbeVel.Hud;
using WelbeVel.InfoScreens.Impl;
using WelbeVel.Pool.Impl;
using WelbeVel.Quality;
using WelbeVel.Quality.UI;
using WelbeVel.Serialize;
using Xunit;

public class HudAndToolsTests : EngineTest
{
    /// <summary>
    /// Gives a slider that takes only whole values from 0 to 3, the range the quality test moves
    /// between.
    /// </summary>
    static Slider NewSlider(string name)
    {
        Slider slider = Make<Slider>(name);
        slider.wholeNumbers = true;
        slider.maxValue = 3;
        return slider;
    }

    /// <summary>
    /// Camera.main looks for the MainCamera tag, so components that find the camera that way get
    /// this one.
    /// </summary>
    static Camera MainCamera(Vector3 position)
    {
        Camera cam = Make<Camera>("Main Camera");
        cam.gameObject.tag = "MainCamera";
        cam.transform.position = position;
        return cam;
    }

    [Fact]
    public void QualitySlidersShowTheSavedSettingsAndTheNextStartAppliesTheChanges()
    {
        // Stores AntiAliasing 1 and TextureQuality 1 before any QualityManager exists, so the
        // manager starts from this data; the asserts show texture value 1 as slider 2 with
        // masterTextureLimit 1, and anti-aliasing 1 as slider 1 with QualitySettings.antiAliasing
        // 2.
        PlayerPrefs.SetString("QualityData", SerializeToString.XmlSerializeToString(new QualityManager.QualityData { AntiAliasing = 1, TextureQuality = 1 }));
        AudioManager audio = Make<AudioManager>();
        QualityManager manager = Make<QualityManager>();
        GameObject screen = new GameObject("Quality");
        screen.SetActive(false);
        QualitySettingsUI ui = screen.AddComponent<QualitySettingsUI>();
        ui.AntiAliasingSilder = NewSlider("AA");
        ui.TextureQuality = NewSlider("Textures");

        screen.SetActive(true);
        EngineLoop.Step();
        Assert.Equal(1f, ui.AntiAliasingSilder.value);
        Assert.Equal(2f, ui.TextureQuality.value);
        Assert.Equal(1, QualitySettings.masterTextureLimit);
        Assert.Equal(2, QualitySettings.antiAliasing);
        // No AudioSource exists on the AudioManager yet; one is expected after the sliders move.
        Assert.Null(audio.GetComponent<AudioSource>());

        // Setting Slider.value fires onValueChanged, so no frame step is needed: texture slider 3
        // gives masterTextureLimit 0, and anti-aliasing slider 2 gives 4 samples.
        ui.TextureQuality.value = 3;
        ui.AntiAliasingSilder.value = 2;
        Assert.Equal(0, QualitySettings.masterTextureLimit);
        Assert.Equal(4, QualitySettings.antiAliasing);
        Assert.NotNull(audio.GetComponent<AudioSource>());

        // After the screen is disabled, PlayerPrefs must hold the changed values, AntiAliasing 2
        // and TextureQuality 0.
        screen.SetActive(false);
        QualityManager.QualityData saved = SerializeToString.XmlDeserializeFromString<QualityManager.QualityData>(PlayerPrefs.GetString("QualityData", ""));
        Assert.Equal(2, saved.AntiAliasing);
        Assert.Equal(0, saved.TextureQuality);

        // Object.Destroy takes effect only at the end of the frame, hence the step; the settings
        // are then scrambled, so the later asserts pass only if the new manager reapplies the
        // saved data on its first frame.
        Object.Destroy(manager.gameObject);
        EngineLoop.Step();
        QualitySettings.masterTextureLimit = 3;
        QualitySettings.antiAliasing = 0;
        Make<QualityManager>();
        EngineLoop.Step();
        Assert.Equal(0, QualitySettings.masterTextureLimit);
        Assert.Equal(4, QualitySettings.antiAliasing);
    }

    [Fact]
    public void InfoScreenShowHideAndToggleShowAndHideThePanel()
    {
        InfoScreen panel = Make<InfoScreen>("Panel");
        GameObject holder = new GameObject("InfoScreens");
        holder.SetActive(false);
        InfoScreenManager manager = holder.AddComponent<InfoScreenManager>();
        manager.Screen = panel;
        holder.SetActive(true);

        manager.Hide();
        Assert.False(panel.gameObject.activeSelf);
        manager.Show();
        Assert.True(panel.gameObject.activeSelf);
        manager.Toggle();
        Assert.False(panel.gameObject.activeSelf);
        Assert.False(manager.IsShowing);
        manager.Toggle();
        Assert.True(panel.gameObject.activeSelf);

        InfoScreen levelEnd = Make<InfoScreen>("LevelEnd");
        levelEnd.Hide();
        // Setting a ShowState does not display levelEnd by itself; the following Show does, so
        // Show acts on the state set last.
        manager.SetCurrentState(new ShowState(levelEnd));
        Assert.False(levelEnd.gameObject.activeSelf);
        manager.Show();
        Assert.True(levelEnd.gameObject.activeSelf);
    }

    [Fact]
    public void PoolFillsPopsGrowsAndTakesItemsBack()
    {
        PoolableItem prefab = Make<PoolableItem>("Shell");
        ComponentPool pool = Make<ComponentPool>("Pool");
        // A requested size of 0 still leaves two inactive children, as the asserts expect.
        pool.Instantiation(prefab, 0, true);
        Assert.Equal(2, pool.Count);
        foreach (Transform child in pool.transform)
            Assert.False(child.gameObject.activeSelf);

        PoolableItem first = (PoolableItem)pool.Pop(new Vector3(1, 2, 3));
        Assert.True(first.gameObject.activeSelf);
        Assert.Equal(new Vector3(1, 2, 3), first.transform.position);
        pool.Pop();
        // On the empty pool, passing true creates a third item; it does not count as available, so
        // Count stays 0 while three PoolableItem children exist, inactive ones included by
        // GetComponentsInChildren(true).
        PoolableItem grown = (PoolableItem)pool.Pop(Vector3.zero, true);
        Assert.Equal(0, pool.Count);
        Assert.Equal(3, pool.GetComponentsInChildren<PoolableItem>(true).Length);
        Assert.True(grown.gameObject.activeSelf);

        // Push deactivates the item and brings Count to 1; Ready on the grown item raises OnReady
        // once and also returns it, giving Count 2.
        pool.Push(first);
        Assert.False(first.gameObject.activeSelf);
        int ready = 0;
        grown.OnReady += () => ready++;
        grown.Ready();
        Assert.False(grown.gameObject.activeSelf);
        Assert.Equal(2, pool.Count);
        Assert.Equal(1, ready);
    }

    [Fact]
    public void FixedPoolHandsOutABareItemWhenEmptyAndOnlyAutomaticItemsReturnOnReady()
    {
        ComponentPool pool = Make<ComponentPool>("Pool");
        // Size 1 with both flags false: the first Pop takes the only pooled item and the second
        // finds the pool empty.
        pool.Instantiation(Make<PoolableItem>("Shell"), 1, false, false);
        PoolableItem manual = (PoolableItem)pool.Pop();
        PoolableItem bare = (PoolableItem)pool.Pop();

        // The item handed out from the empty pool is active and has no parent.
        Assert.Null(bare.transform.parent);
        Assert.True(bare.gameObject.activeSelf);
        // Unlike the pool in the previous test, this one leaves the item active and out of the
        // pool after Ready, with Count still 0.
        manual.Ready();
        Assert.True(manual.gameObject.activeSelf);
        Assert.Equal(0, pool.Count);
    }

    [Fact]
    public void ObjectiveIconRegistersWhileEnabledAndShowsDistanceAlignmentAndArrow()
    {
        Camera cam = MainCamera(Vector3.zero);
        // The HudObjective exists before the target is enabled, so the icon has something to
        // register with when it activates.
        Make<HudObjective>();
        GameObject target = new GameObject("Objective");
        target.SetActive(false);
        ObjectiveIcon icon = target.AddComponent<ObjectiveIcon>();
        icon.UIIconPrefab = Make<Image>("IconPrefab");
        icon.TextLeft = Make<Text>("Left");
        icon.TextRight = Make<Text>("Right");
        icon.TextTop = Make<Text>("Top");
        icon.TextBottem = Make<Text>("Bottom");
        icon.Arrow = Make<Image>("Arrow");
        icon.AngleOffset = 90;
        icon.HideIcon = ObjectiveIcon.HideType.HideIcon;
        target.transform.position = new Vector3(1000, 0, 10);

        target.SetActive(true);
        EngineLoop.Step();
        // With the target 1000 to the right and 10 ahead of a camera at the origin, about 1000.05
        // units away, the text shows 1000 m in TextLeft. The arrow shows at z rotation 90 given
        // AngleOffset 90, and the icon sits at the middle of the right screen edge.
        Assert.Equal("1000 m", icon.TextLeft.text);
        Assert.True(icon.TextLeft.gameObject.activeSelf);
        Assert.False(icon.TextRight.gameObject.activeSelf);
        Assert.True(icon.Arrow.gameObject.activeSelf);
        Assert.Equal(90f, icon.Arrow.transform.eulerAngles.z, 2);
        Assert.Equal(new Vector3(Screen.width, Screen.height / 2f, 0), icon.UIIcon.transform.position);

        // A disabled target stops updating: after the camera moves and a frame runs, the text
        // still shows 1000 m.
        target.SetActive(false);
        cam.transform.position = new Vector3(500, 0, 0);
        EngineLoop.Step();
        Assert.Equal("1000 m", icon.TextLeft.text);

        // Now 10 ahead and 2 below the camera, about 10.2 units away and in view: TextTop shows 10
        // m, the arrow hides, and HideType.HideIcon hides the icon image.
        target.transform.position = new Vector3(500, -2, 10);
        target.SetActive(true);
        EngineLoop.Step();
        Assert.Equal("10 m", icon.TextTop.text);
        Assert.True(icon.TextTop.gameObject.activeSelf);
        Assert.False(icon.Arrow.gameObject.activeSelf);
        Assert.False(icon.UIIcon.gameObject.activeSelf);
    }

    [Fact]
    public void SmallScriptsFaceTheCameraSpinWithATargetAndComeLast()
    {
        MainCamera(new Vector3(0, 10, 0));
        FaceCamera billboard = Make<FaceCamera>();
        billboard.transform.position = new Vector3(0, 0, 10);
        ObjectRotator rotator = Make<ObjectRotator>();
        rotator.speed = new Vector3(0, 30, 0);
        EngineLoop.Step();
        // From (0, 0, 10) toward the camera at (0, 10, 0), the direction is (0, 10, -10),
        // normalized (0, 1, -1).
        Assert.True(Vector3.Distance(new Vector3(0, 1, -1).normalized, billboard.transform.forward) < 0.001f);
        Assert.Equal(0f, rotator.transform.eulerAngles.y, 2);

        rotator.target = billboard.transform;
        // With a target set, two frames at 30 each add up to 60 degrees about y, where the first
        // frame without a target added none.
        EngineLoop.Run(2);
        Assert.Equal(60f, rotator.transform.eulerAngles.y, 2);

        Transform parent = new GameObject("List").transform;
        QuickTestScript first = Make<QuickTestScript>();
        first.transform.SetParent(parent);
        new GameObject("Second").transform.SetParent(parent);
        new GameObject("Third").transform.SetParent(parent);
        // ChangePriorirty moves the object to the last of its three siblings, index 2.
        first.ChangePriorirty();
        Assert.Equal(2, first.transform.GetSiblingIndex());
    }
}
