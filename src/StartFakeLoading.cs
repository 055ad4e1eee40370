/*
 * Runs a fake load on start with forceAd set, so the ad step comes at once. When that step closes
 * or fails, it unloads the scene named levelName, frees unused assets and hides the loading
 * overlay.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeVel;
using WelbeVel.LoadingScreen;

public class StartFakeLoading : MonoBehaviour
{
	public string levelName = "FakeLoading";

	// Use this for initialization
	void Start ()
	{
		Singleton<LoadingScreen>.Instance.LoadFake(UnloadLevel,true);
	}
	

	void UnloadLevel()
	{
        Debug.Log("StartFakeLoading - UnLoadLevel");
		SceneManager.UnloadScene(levelName);
		Resources.UnloadUnusedAssets();
		Singleton<LoadingScreen>.Instance.HideLoadingScreen();
	}
}
