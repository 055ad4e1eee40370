using System.Collections;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace WelbeVel.MiniGames.Treasury
{
    /// <summary>
    /// Loads the chest-opening scene beside the current one, once, and raises LoadingFinish when
    /// it is there.
    /// </summary>
    public class TreasureSceneLoaderUI : Singleton<TreasureSceneLoaderUI>
    {
        public string SceneName = "OpenTreasure";
        public UnityEvent LoadingFinish = new UnityEvent();

        public void LoadScene()
        {
            StartCoroutine(Load());
        }

        IEnumerator Load()
        {
            if (!SceneManager.GetSceneByName(SceneName).isLoaded)
                yield return SceneManager.LoadSceneAsync(SceneName, LoadSceneMode.Additive);

            LoadingFinish.Invoke();
        }
    }
}
