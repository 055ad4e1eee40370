// The start: registers the game's scenes, loads the first one, asks the loading screen for the hub
// and runs the engine stand-in's player loop until the hub is active, its buildings have reported
// their levels and the loading overlay is hidden. Exits 0 when they have.
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeVel.LoadingScreen;

static class Program
{
    const int MaxFrames = 600;

    static int buildingsUpdated;

    static int Main()
    {
        HubEvents.OnBuildingUpdated += (building, level) =>
        {
            buildingsUpdated++;
            Debug.Log("Host: building " + HubManager.Instance.buildings[(int)building].ID + " is at level " + level);
        };

        Scenes.Register();
        SceneManager.LoadScene(Scenes.Loading);
        LoadingScreen loadingScreen = LoadingScreen.Instance;
        loadingScreen.Load(Scenes.Hub);

        bool done = EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Hub && !loadingScreen.OverLay.activeSelf
            && buildingsUpdated == HubManager.Instance.buildings.Length, MaxFrames);

        Debug.Log(done
            ? "Host: " + Scenes.Hub + " is active after " + Time.frameCount + " frames"
            : "Host: " + Scenes.Hub + " did not start within " + MaxFrames + " frames");
        return done ? 0 : 1;
    }
}
