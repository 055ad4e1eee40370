/*
 * Switches scene objects on and off in response to wave events from EventManager. A cleared or
 * failed wave activates one group of objects set in the inspector, and the matching
 * animation-finished event later deactivates another group. The public
 * WaveClearedAnimationFinished and WaveFailedAnimationFinished methods only re-raise those
 * finished events on EventManager, so the disable step always runs through the same subscription
 * path. Handlers stay attached only while the component is enabled.
 */
using UnityEngine;

public class EndlessEventsHandler : MonoBehaviour
{
    public GameObject[] EnableOnWaveEnd;
    public GameObject[] EnableOnWaveFailed;

    public GameObject[] DisableOnWaveClearAnimationFinished;
    public GameObject[] DisableOnWaveFailedAnimationFinished;

    private void OnEnable()
    {
        EventManager.OnWaveClear += EventManager_OnWaveEnd;
        EventManager.OnWaveFailed += EventManager_OnWaveFailed;

        EventManager.OnWaveClearAnimationFinished += EventManager_OnWaveClearAnimationFinished;
        EventManager.OnWaveFailAnimationFinished += EventManager_OnWaveFailAnimationFinished;
    }

    private void OnDisable()
    {
        // Unsubscribing mirrors OnEnable, so a disabled or destroyed handler stops receiving the
        // static events.
        EventManager.OnWaveClear -= EventManager_OnWaveEnd;
        EventManager.OnWaveFailed -= EventManager_OnWaveFailed;

        EventManager.OnWaveClearAnimationFinished -= EventManager_OnWaveClearAnimationFinished;
        EventManager.OnWaveFailAnimationFinished -= EventManager_OnWaveFailAnimationFinished;
    }

    public void WaveClearedAnimationFinished()
    {
        EventManager.WaveClearAnimationFinished();
    }

    public void WaveFailedAnimationFinished()
    {
        EventManager.WaveFailAnimationFinished();
    }

    private void EventManager_OnWaveFailAnimationFinished()
    {
        DisableCollection(DisableOnWaveFailedAnimationFinished);
    }

    private void EventManager_OnWaveClearAnimationFinished()
    {
        DisableCollection(DisableOnWaveClearAnimationFinished);
    }

    /// <summary>
    /// The int argument is not used; only which event fired decides the array that gets enabled.
    /// </summary>
    private void EventManager_OnWaveFailed(int item)
    {
        EnableCollection(EnableOnWaveFailed);
    }

    private void EventManager_OnWaveEnd(int item)
    {
        EnableCollection(EnableOnWaveEnd);
    }

    private void EnableCollection(GameObject[] collection)
    {
        for (int i = 0; i < collection.Length; i++)
        {
            collection[i].SetActive(true);
        }
    }

    private void DisableCollection(GameObject[] collection)
    {
        for (int i = 0; i < collection.Length; i++)
        {
            collection[i].SetActive(false);
        }
    }
}
