/*
 * Builds a showroom garage on the shared catalogue and drives it through its buttons, saved ship
 * stats and camera tabs. OpenGarage sets up the database, the Frigate's gun slot, hull, flag and
 * sail, and the player's account. It then wires an inactive GarageMenu, activates it and, unless
 * asked not to, runs one engine frame so the menu can set itself up. Each test works on the
 * returned menu and its GaragePlayer items, and any saved stats it needs are written to
 * PlayerPrefs before OpenGarage is called.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Garage;
using WelbeVel.UI;
using Xunit;

public class GarageTests : EngineTest
{
    Database database;
    /// <summary>
    /// Distinct materials and textures that the assertions compare by reference with Assert.Same,
    /// so the null shader and the 1×1 size play no part.
    /// </summary>
    Material hullMaterial = new Material((Shader)null);
    Material goldSkin = new Material((Shader)null);
    Texture defaultFlag = new Texture2D(1, 1);
    Texture jollyFlag = new Texture2D(1, 1);
    Texture redSail = new Texture2D(1, 1);

    /// <summary>
    /// The catalogue with both ships in the shop (Galleon first), each with a hull model; the
    /// Frigate carries two US_A1 guns, a flag and a sail (the Jolly flag and the Red sail are in the database). The player's ship is the Frigate.
    /// </summary>
    GarageMenu OpenGarage(bool clamp = false, bool start = true)
    {
        // Rebuilding the catalogue gives each test a fresh database. Ships[0] is the Galleon, and
        // marking it as a shop item puts it ahead of the Frigate in the menu's list.
        database = Catalogue.Build();
        database.Ships[0].ShopItem = true;
        // Gold is the skin named by the Frigate's saved stats in the model test; its material is
        // compared by reference below.
        database.Skins.Add(new Database.Skin { ID = "Gold", Material = goldSkin });
        GameObject gun = new GameObject("US_A1");
        gun.AddComponent<Gun>();
        database.Guns.Add(new Database.Gun { ID = "US_A1", Prefab = gun });
        // One slot with two locations, two yaw angles and two rotation limits, which is why the
        // shown Frigate ends up with two guns.
        Catalogue.Frigate.GunSlots.Add(new ShipDataObject.GunSlot
        {
            SlotType = SlotType.US_A1,
            Locations = { new Vector3(1, 0, 0), new Vector3(-1, 0, 0) },
            YRotation = { 90, -90 },
            RotationLimit = { new Vector2(-45, 45), new Vector2(-45, 45) },
        });
        // Each ship prefab gets a child ShipInfo whose renderer uses hullMaterial, so a ship left
        // on its default skin shows hullMaterial.
        foreach (Database.Ship ship in database.Ships)
        {
            GameObject hull = new GameObject("Hull");
            hull.transform.SetParent(database.GetShip(ship.ID).Prefab.transform);
            hull.AddComponent<ShipInfo>().MeshRenderer = hull.AddComponent<MeshRenderer>();
            hull.GetComponent<MeshRenderer>().sharedMaterial = hullMaterial;
        }
        // Only the Frigate gets a flag and a sail, both defaulting to defaultFlag; Jolly and Red
        // are the database entries that saved stats may name.
        GameObject flag = new GameObject("Flag");
        flag.transform.SetParent(database.GetShip("Frigate").Prefab.transform);
        flag.AddComponent<Flag>().rend = flag.AddComponent<MeshRenderer>();
        flag.GetComponent<Flag>().Default = defaultFlag;
        flag.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        database.Flags.Add(new Database.Flag { ID = "Jolly", Texture = jollyFlag });
        GameObject sail = new GameObject("Sail");
        sail.transform.SetParent(database.GetShip("Frigate").Prefab.transform);
        sail.AddComponent<Sail>().rend = sail.AddComponent<MeshRenderer>();
        sail.GetComponent<Sail>().Default = defaultFlag;
        sail.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        database.Sails.Add(new Database.Flag { ID = "Red", Texture = redSail });
        // The account's current ship decides which item the menu opens on, here index 1.
        Make<Account>().CurrentShipId.Property = "Frigate";

        // The template and the garage stay inactive while their fields are wired, so the
        // components' Unity enable-time setup only runs once ShipPrefab and the buttons are set.
        GameObject template = new GameObject("GaragePlayer");
        template.SetActive(false);
        GameObject garage = new GameObject("Garage");
        garage.SetActive(false);
        GarageMenu menu = garage.AddComponent<GarageMenu>();
        menu.ID = "Shop";
        menu.clampItemSelect = clamp;
        menu.ShipPrefab = template.AddComponent<GaragePlayer>();
        menu.NextButton = Make<UIButton>();
        menu.PreviousButton = Make<UIButton>();
        garage.SetActive(true);
        // Passing start false lets a test call MenuOpen before the first frame has run.
        if (start)
            EngineLoop.Step();
        return menu;
    }

    /// <summary>
    /// Counts ShipInfo components including inactive ones, that is, how many hull models have been
    /// built under a showroom ship.
    /// </summary>
    static int Models(GaragePlayer ship)
    {
        return ship.GetComponentsInChildren<ShipInfo>(true).Length;
    }

    /// <summary>
    /// Stepping is unclamped and wraps: Next from the Frigate (index 1, the last) goes to the
    /// Galleon at index 0, and Previous comes back, raising OnItemChanged twice. Only the current
    /// ship's object stays active.
    /// </summary>
    [Fact]
    public void ShowroomStepsThroughTheShopShipsShowingOnlyTheCurrentOne()
    {
        GarageMenu menu = OpenGarage(false, false);
        menu.MenuOpen();
        // Right after MenuOpen, before any frame, the first item is already active.
        Assert.True(menu.Items[0].gameObject.activeSelf);
        EngineLoop.Step();
        int changes = 0;
        menu.OnItemChanged += () => changes++;

        // The menu registers itself under its ID "Shop", which is how other pages look it up.
        Assert.Same(menu, ItemSelect<GaragePlayer>.GetInstance("Shop"));
        Assert.Equal(new[] { "Galleon", "Frigate" }, menu.Items.ConvertAll(x => x.ShipID));
        Assert.Equal("Frigate", menu.CurrentItem.ShipID);

        menu.NextButton.onClick.Invoke();
        Assert.Equal("Galleon", menu.CurrentItem.ShipID);
        Assert.True(menu.Items[0].gameObject.activeSelf);
        Assert.False(menu.Items[1].gameObject.activeSelf);
        menu.PreviousButton.onClick.Invoke();
        Assert.Equal(1, menu.CurrentItemIndex);
        Assert.Equal(2, changes);

        // Toggling the object and reopening returns to the player's Frigate. GetItem finds a ship
        // by ID and returns null for an ID that is not in the list.
        menu.gameObject.SetActive(false);
        menu.gameObject.SetActive(true);
        menu.MenuOpen();
        Assert.Equal("Frigate", menu.CurrentItem.ShipID);
        Assert.Same(menu.Items[1], menu.GetItem("Frigate"));
        Assert.Null(menu.GetItem("Sloop"));
    }

    /// <summary>
    /// With clampItemSelect, Next on the last ship leaves the index at 1, and Previous twice stops
    /// at 0 instead of wrapping.
    /// </summary>
    [Fact]
    public void ClampedShowroomStopsAtTheLastShip()
    {
        GarageMenu menu = OpenGarage(true);

        menu.NextButton.onClick.Invoke();
        Assert.Equal(1, menu.CurrentItemIndex);
        menu.PreviousButton.onClick.Invoke();
        menu.PreviousButton.onClick.Invoke();
        Assert.Equal(0, menu.CurrentItemIndex);
    }

    /// <summary>
    /// Models are built lazily. The Frigate, shown first, has one model with its saved Gold skin,
    /// while the Galleon has none until it is shown. The Galleon's saved skin "Removed" is not in
    /// the database, so showing it logs no error and keeps hullMaterial. Coming back to the Frigate
    /// builds neither model a second time.
    /// </summary>
    [Fact]
    public void ShownShipBuildsItsModelOnceWithGunsAndSavedSkin()
    {
        PlayerPrefs.SetString("Frigate_Stats", "<ShipStats><SkinId>Gold</SkinId></ShipStats>");
        PlayerPrefs.SetString("Galleon_Stats", "<ShipStats><SkinId>Removed</SkinId></ShipStats>");
        GarageMenu menu = OpenGarage();
        GaragePlayer frigate = menu.CurrentItem;

        Assert.Equal(1, Models(frigate));
        Assert.Equal(0, Models(menu.Items[0]));
        Assert.Equal(2, frigate.GetComponent<Fireable>().Guns.Count);
        Assert.Same(goldSkin, frigate.ShipInfo.MeshRenderer.sharedMaterial);

        Assert.DoesNotContain("Error", Log(() => menu.NextButton.onClick.Invoke()));
        Assert.Same(hullMaterial, menu.Items[0].ShipInfo.MeshRenderer.sharedMaterial);
        menu.NextButton.onClick.Invoke();
        Assert.Equal(1, Models(frigate));
        Assert.Equal(1, Models(menu.Items[0]));

        // Changing SkinId and calling ShipStatsChanged reapplies the skin at once; "Default"
        // brings back the hull material.
        frigate.ShipSaveStats.SkinId = "Default";
        frigate.ShipStatsChanged();
        Assert.Same(hullMaterial, frigate.ShipInfo.MeshRenderer.sharedMaterial);
        frigate.ShipSaveStats.SkinId = "Gold";
        frigate.ShipStatsChanged();
        Assert.Same(goldSkin, frigate.ShipInfo.MeshRenderer.sharedMaterial);
    }

    /// <summary>
    /// Without TreasureRequirement the requirement counts as met. Once the flag is set, it is unmet
    /// until TreasureID.None is among the account's collected treasures.
    /// </summary>
    [Fact]
    public void TreasureRequirementGatesAShipUntilTheTreasureIsCollected()
    {
        GaragePlayer frigate = OpenGarage().CurrentItem;
        Assert.True(frigate.TreasureRequirementMet());

        frigate.ShipInfo.TreasureRequirement = true;
        Assert.False(frigate.TreasureRequirementMet());
        Account.Instance.CollectedTreasures.Property.Add(TreasureID.None);
        Assert.True(frigate.TreasureRequirementMet());
    }

    /// <summary>
    /// The saved IDs Jolly and Red show their database textures on the renderers' materials. After
    /// the change, "Unknown" (not in the database) and "Default" both fall back to the components'
    /// Default texture, which is defaultFlag.
    /// </summary>
    [Fact]
    public void FlagAndSailOnTheShownShipShowTheSavedOnesOrTheDefault()
    {
        PlayerPrefs.SetString("Frigate_Stats", "<ShipStats><FlagId>Jolly</FlagId><SailId>Red</SailId></ShipStats>");
        GaragePlayer frigate = OpenGarage().CurrentItem;
        EngineLoop.Step();
        Renderer flag = frigate.GetComponentInChildren<Flag>().rend;
        Renderer sail = frigate.GetComponentInChildren<Sail>().rend;

        Assert.Same(jollyFlag, flag.sharedMaterial.mainTexture);
        Assert.Same(redSail, sail.sharedMaterial.mainTexture);
        frigate.ShipSaveStats.FlagId = "Unknown";
        frigate.ShipSaveStats.SailId = "Default";
        frigate.ShipStatsChanged();
        Assert.Same(defaultFlag, flag.sharedMaterial.mainTexture);
        Assert.Same(defaultFlag, sail.sharedMaterial.mainTexture);
    }

    /// <summary>
    /// Opening the customise panel moves the main camera to the first tab's sail setting: FOV 40,
    /// position (0, 10, -5), pitch 30. Tab 2 switches to the skin setting and shows only its menu,
    /// and tab 1 switches to the flag position. Hiding the panel puts the camera back on the shop
    /// setting (FOV 50 at (0, 5, -20)).
    /// </summary>
    [Fact]
    public void CustomiseTabsMoveTheShopCameraAndLeavingRestoresTheShopView()
    {
        Camera camera = Make<Camera>("Main Camera");
        camera.gameObject.tag = "MainCamera";
        camera.gameObject.AddComponent<ShopCamera>();
        OpenGarage();
        // Assigned after OpenGarage but before the panel opens; every camera value asserted below
        // comes from these four settings.
        Catalogue.Frigate.ShopCameraSettings = new CameraSetting { Position = new Vector3(0, 5, -20), FieldOfView = 50 };
        Catalogue.Frigate.SailCustomizeCameraSettings = new CameraSetting { Position = new Vector3(0, 10, -5), Rotation = new Vector3(30, 0, 0), FieldOfView = 40 };
        Catalogue.Frigate.FlagCustomizeCameraSettings = new CameraSetting { Position = new Vector3(0, 8, 6), FieldOfView = 30 };
        Catalogue.Frigate.SkinCustomizeCameraSettings = new CameraSetting { Position = new Vector3(-8, 2, 0), FieldOfView = 70 };

        GameObject panel = new GameObject("Customize");
        panel.SetActive(false);
        panel.AddComponent<SetCustomizeCamera>();
        // UISwitchMenu is read straight after SetCustomizeCamera is added, so it must already be
        // on the panel by then.
        UISwitchMenu tabs = panel.GetComponent<UISwitchMenu>();
        // Buttons and menus pair by index: 0 sails, 1 flags, 2 skins, matching the camera settings
        // checked below.
        tabs.Buttons = new[] { Make<UIButton>(), Make<UIButton>(), Make<UIButton>() };
        tabs.Menus = new[] { new GameObject("Sails"), new GameObject("Flags"), new GameObject("Skins") };
        panel.SetActive(true);
        Assert.Equal(40, camera.fieldOfView);
        Assert.Equal(new Vector3(0, 10, -5), camera.transform.localPosition);
        Assert.Equal(30, camera.transform.localEulerAngles.x, 3);

        tabs.Buttons[2].onClick.Invoke();
        Assert.Equal(70, camera.fieldOfView);
        Assert.True(tabs.Menus[2].activeSelf);
        Assert.False(tabs.Menus[0].activeSelf);
        tabs.Buttons[1].onClick.Invoke();
        Assert.Equal(new Vector3(0, 8, 6), camera.transform.localPosition);

        panel.SetActive(false);
        Assert.Equal(50, camera.fieldOfView);
        Assert.Equal(new Vector3(0, 5, -20), camera.transform.localPosition);
    }
}
