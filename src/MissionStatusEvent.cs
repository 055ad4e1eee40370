/*
 * While enabled, forwards MissionEvents.OnMissionBegin to the OnStart UnityEvent, skipping it when
 * that field is unassigned.
 */
using UnityEngine;
using UnityEngine.Events;

public class MissionStatusEvent : MonoBehaviour
{
    public UnityEvent OnStart;
    void Begin()
    {
        if (OnStart != null)
        {
            OnStart.Invoke();
        }
    }

    void OnEnable()
    {
        MissionEvents.OnMissionBegin += Begin;
    }

    void OnDisable()
    {
        MissionEvents.OnMissionBegin -= Begin;
    }
}
