/*
 * Activates every configured GameObject when the objective begins, optionally calling SendMessage
 * with the configured method name on each. It succeeds when
 * MissionEvents.OnClearEnableGameObjectsCondition is raised between Begin and Stop. Its display
 * line is the raw description key with an empty suffix.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnableGameObjectsCondition : ObjectiveCondition
{
    private GameObject[] enableGameObjects;
    public readonly string ObjectiveDescriptionKey;
    public readonly string SendMessage;

    public EnableGameObjectsCondition(GameObject[] _enableGameObjects, string objectiveDescriptionKey, string sendMessage)
    {
        enableGameObjects = _enableGameObjects;
        ObjectiveDescriptionKey = objectiveDescriptionKey;
        SendMessage = sendMessage;
    }

    public override void Begin()
    {
        base.Begin();
        // A null or empty SendMessage skips messaging, so the objects are only activated.
        bool send = !string.IsNullOrEmpty(SendMessage);
        for (int i = 0; i < enableGameObjects.Length; i++)
        {
            enableGameObjects[i].SetActive(true);
            if (send) enableGameObjects[i].SendMessage(SendMessage);
        }

        MissionEvents.OnClearEnableGameObjectsCondition += OnClearEnableGameObjectsCondition;
    }

    public override void Stop()
    {
        base.Stop();

        MissionEvents.OnClearEnableGameObjectsCondition -= OnClearEnableGameObjectsCondition;
    }

    private void OnClearEnableGameObjectsCondition()
    {
        ConditionSuccess();
    }

    public override List<string> GetPrefixes()
    {
        return new List<string>() { ObjectiveDescriptionKey };
    }

    public override List<string> GetSuffix()
    {
        // One empty suffix pairs with the single prefix, so no progress count is shown.
        return new List<string>() { string.Empty };
    }
}
