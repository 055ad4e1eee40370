// Does Unity's part for the game's scenes: each scene is built as its scene file would be (objects,
// components and the fields the inspector sets) and registered with the engine stand-in.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WelbeVel.Hub;
using WelbeVel.LoadingScreen;

public static class Scenes
{
    public const string Loading = "Loading";
    public const string Hub = "Hub";

    public static void Register()
    {
        SceneManager.RegisterScene(Loading, BuildLoading);
        SceneManager.RegisterScene(Hub, BuildHub);
    }

    /// <summary>
    /// The first scene: the ad service and the loading screen, which both stay across scene loads.
    /// </summary>
    static void BuildLoading()
    {
        GameObject adsHandler = new GameObject("AdsHandler");
        adsHandler.AddComponent<AdsHandler>();
        Object.DontDestroyOnLoad(adsHandler);

        GameObject root = new GameObject("LoadingScreen");
        Object.DontDestroyOnLoad(root);

        GameObject overlay = Child(root, "OverLay");
        GameObject blackOverlay = Child(root, "BlackOverLay");
        Image bar = Child(overlay, "LoadingBar").AddComponent<Image>();
        Text percent = Child(overlay, "Percent").AddComponent<Text>();
        Text loadingText = Child(overlay, "LoadingText").AddComponent<Text>();
        loadingText.text = "Loading";
        overlay.SetActive(false);
        blackOverlay.SetActive(false);

        root.AddComponent<ShowAdWhenLoaded>();
        LoadingScreen loadingScreen = root.AddComponent<LoadingScreen>();
        loadingScreen.OverLay = overlay;
        loadingScreen.BlackOverLay = blackOverlay;
        loadingScreen.loadingBar = bar;
        ProgressBar progressBar = root.AddComponent<ProgressBar>();
        progressBar.Bar = bar;
        progressBar.Text = percent;
        root.AddComponent<LoadingText>().textComponent = loadingText;
    }

    /// <summary>
    /// The hub: the catalogue, the player's account, the scene loader and the hub manager with its
    /// buildings, in the order of BuildingType.
    /// </summary>
    static void BuildHub()
    {
        Database database = new GameObject("Database").AddComponent<Database>();
        database.GlobalStats = ScriptableObject.CreateInstance<GlobalStats>();
        new GameObject("Account").AddComponent<Account>();
        new GameObject("LoadInScenes").AddComponent<LoadInScenes>();

        HubManager hub = new GameObject("HubManager").AddComponent<HubManager>();
        hub.buildings = new[] { Building(hub, "ShipYard"), Building(hub, "Atelier") };
    }

    static MenuBaseData Building(HubManager hub, string id)
    {
        MenuBaseData building = Child(hub.gameObject, id).AddComponent<MenuBaseData>();
        building.ID = id;
        return building;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }
}
