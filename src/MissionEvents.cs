using UnityEngine;

/// <summary>
/// Static battle-mission events. Each raiser checks for null so it is harmless with no subscribers;
/// handlers must unsubscribe or static references keep them alive.
/// </summary>
public class MissionEvents
{
    public static event EventManager.Event OnMissionBegin;
    public static event EventManager.Event OnMissionComplete;
    public static event EventManager.Event OnMissionFail;
    public static event EventManager.Event OnAbort;
    public static event EventManager.Event OnClearEnableGameObjectsCondition;

    public static void MissionBegin()
    {
        if (OnMissionBegin != null)
        {
            OnMissionBegin();
        }
    }

    public static void MissionComplete()
    {
        if (OnMissionComplete != null)
        {
            OnMissionComplete();
        }
    }

    public static void MissionFail()
    {
        if (OnMissionFail != null)
        {
            OnMissionFail();
        }
    }

    public static void Abort()
    {
        if (OnAbort != null)
        {
            OnAbort();
        }
    }

    public static void ClearEnableGameObjectsCondition()
    {
        if (OnClearEnableGameObjectsCondition != null)
        {
            OnClearEnableGameObjectsCondition();
        }
    }
}
