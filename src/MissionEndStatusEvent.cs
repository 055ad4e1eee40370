/*
 * While the component is enabled, relays the mission outcome events from MissionEvents to
 * UnityEvents set in the inspector. This lets scene objects react to victory, defeat or abort
 * without code.
 */
using UnityEngine;
using UnityEngine.Events;

public class MissionEndStatusEvent : MonoBehaviour {

    public UnityEvent OnVictory;
    public UnityEvent OnDefeat;
    public UnityEvent OnAbort;

    private void OnEnable()
    {
        MissionEvents.OnMissionComplete += Victory;
        MissionEvents.OnMissionFail += Fail;
        MissionEvents.OnAbort += Abort;
    }

    /// <summary>
    /// The null checks skip any outcome whose UnityEvent field is unassigned.
    /// </summary>
    private void Abort()
    {
        if (OnAbort != null)
        {
            OnAbort.Invoke();
        }
    }

    private void Fail()
    {
        if (OnDefeat != null)
        {
            OnDefeat.Invoke();
        }
    }

    private void Victory()
    {
        if (OnVictory != null)
        {
            OnVictory.Invoke();
        }
    }

    void OnDisable()
    {
        MissionEvents.OnMissionComplete -= Victory;
        MissionEvents.OnMissionFail -= Fail;
        MissionEvents.OnAbort -= Abort;
    }
}
