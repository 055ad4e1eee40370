using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class MissionTests : EngineTest
{
    static UnityEvent Recorder(List<string> log, string entry)
    {
        UnityEvent unityEvent = new UnityEvent();
        unityEvent.AddListener(() => log.Add(entry));
        return unityEvent;
    }

    [Fact]
    public void EnableObjectsBeginActivatesAndMessagesThemAndTheClearEventSucceedsIt()
    {
        List<string> log = new List<string>();
        GameObject target = new GameObject("Buoy");
        target.SetActive(false);
        target.AddComponent<MissionStatusEvent>().OnStart = Recorder(log, "message");
        EnableGameObjectsCondition condition = new EnableGameObjectsCondition(new[] { target }, "Objectives/Reach Buoy", "Begin");
        condition.ConditionSuccess = () => log.Add("success");

        condition.Begin();
        Assert.True(target.activeSelf);
        Assert.Equal(new[] { "message" }, log);

        MissionEvents.ClearEnableGameObjectsCondition();
        condition.Stop();
        MissionEvents.ClearEnableGameObjectsCondition();

        Assert.Equal(new[] { "message", "success" }, log);
        Assert.True(condition.Complete);
        target.SetActive(false);
    }

    [Fact]
    public void EnableObjectsWithoutAMessageNameSendsNone()
    {
        List<string> log = new List<string>();
        GameObject target = new GameObject("Buoy");
        target.SetActive(false);
        target.AddComponent<MissionStatusEvent>().OnStart = Recorder(log, "message");
        EnableGameObjectsCondition condition = new EnableGameObjectsCondition(new[] { target }, "Objectives/Reach Buoy", "");

        condition.Begin();
        condition.Stop();

        Assert.True(target.activeSelf);
        Assert.Empty(log);
        target.SetActive(false);
    }

    [Fact]
    public void MissionStatusEventsReachTheirUnityEventsWhileEnabled()
    {
        List<string> log = new List<string>();
        GameObject hud = new GameObject("Hud");
        hud.AddComponent<MissionStatusEvent>().OnStart = Recorder(log, "start");
        MissionEndStatusEvent end = hud.AddComponent<MissionEndStatusEvent>();
        end.OnVictory = Recorder(log, "victory");
        end.OnDefeat = Recorder(log, "defeat");
        end.OnAbort = Recorder(log, "abort");

        MissionEvents.MissionBegin();
        MissionEvents.MissionComplete();
        MissionEvents.MissionFail();
        MissionEvents.Abort();
        hud.SetActive(false);
        MissionEvents.MissionBegin();
        MissionEvents.MissionComplete();

        Assert.Equal(new[] { "start", "victory", "defeat", "abort" }, log);
    }
}
