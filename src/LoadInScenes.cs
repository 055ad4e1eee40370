using WelbeVel;
using WelbeVel.LoadingScreen;

/// <summary>
/// Loads the game's scenes through the loading screen.
/// </summary>
public class LoadInScenes : Singleton<LoadInScenes>
{
    public string MissionMapTutorialScene = "MissionMapTutorial";

    public void LoadMissionMapTutorial()
    {
        Singleton<LoadingScreen>.Instance.Load(MissionMapTutorialScene);
    }
}
