/*
 * Exercises mission conditions and mission status events through the engine test harness. Each
 * test builds plain GameObjects, routes UnityEvents or condition callbacks into a shared string
 * log or counter, drives a condition with Begin and Stop, and raises events through MissionEvents
 * or EventManager. Tests that depend on convoy positions step EngineLoop so that arrivals are
 * checked on frames. The assertions then compare the recorded callbacks and their order. Most
 * tests end by deactivating what they built; the status-event test shows that a disabled object no
 * longer hears MissionEvents.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class MissionTests : EngineTest
{
    /// <summary>
    /// Returns a UnityEvent whose single listener appends entry to log, so tests can compare which
    /// events fired, and in what order, as a list of strings.
    /// </summary>
    static UnityEvent Recorder(List<string> log, string entry)
    {
        UnityEvent unityEvent = new UnityEvent();
        unityEvent.AddListener(() => log.Add(entry));
        return unityEvent;
    }

    /// <summary>
    /// Puts a ConvoyObjective on a fresh GameObject when convoy is true, and a plain
    /// MissionDestructibles otherwise. Each name becomes a new, unparented GameObject whose
    /// transform is one target. With no names the array is empty rather than null.
    /// </summary>
    static MissionDestructibles Group(bool convoy, params string[] names)
    {
        GameObject go = new GameObject("Group");
        MissionDestructibles group = convoy ? go.AddComponent<ConvoyObjective>() : go.AddComponent<MissionDestructibles>();
        group.DestructibleItems = System.Array.ConvertAll(names, n => new GameObject(n).transform);
        return group;
    }

    [Fact]
    public void EnableObjectsBeginActivatesAndMessagesThemAndTheClearEventSucceedsIt()
    {
        List<string> log = new List<string>();
        GameObject target = new GameObject("Buoy");
        target.SetActive(false);
        target.AddComponent<MissionStatusEvent>().OnStart = Recorder(log, "message");
        // The third argument is the message sent to the targets. Here "Begin" reaches
        // MissionStatusEvent.OnStart, as the first log entry shows.
        EnableGameObjectsCondition condition = new EnableGameObjectsCondition(new[] { target }, "Objectives/Reach Buoy", "Begin");
        condition.ConditionSuccess = () => log.Add("success");

        // Begin activates the inactive target and delivers the message once, before any success is
        // reported.
        condition.Begin();
        Assert.True(target.activeSelf);
        Assert.Equal(new[] { "message" }, log);

        // The clear event is raised once before Stop and once after it, yet the log must hold
        // exactly one success.
        MissionEvents.ClearEnableGameObjectsCondition();
        condition.Stop();
        MissionEvents.ClearEnableGameObjectsCondition();

        Assert.Equal(new[] { "message", "success" }, log);
        Assert.True(condition.Complete);
        // Deactivating the target takes its MissionStatusEvent out of later MissionEvents calls,
        // as the status-event test shows for a disabled object.
        target.SetActive(false);
    }

    [Fact]
    public void EnableObjectsWithoutAMessageNameSendsNone()
    {
        List<string> log = new List<string>();
        GameObject target = new GameObject("Buoy");
        target.SetActive(false);
        target.AddComponent<MissionStatusEvent>().OnStart = Recorder(log, "message");
        // With an empty message name the target is still activated, but OnStart never fires.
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

        // While the HUD is active, each of the four calls reaches exactly one UnityEvent, in call
        // order. The two calls made after deactivation add nothing to the log.
        MissionEvents.MissionBegin();
        MissionEvents.MissionComplete();
        MissionEvents.MissionFail();
        MissionEvents.Abort();
        hud.SetActive(false);
        MissionEvents.MissionBegin();
        MissionEvents.MissionComplete();

        Assert.Equal(new[] { "start", "victory", "defeat", "abort" }, log);
    }

    [Fact]
    public void DestroyTargetsCountsListedKillsFromBeforeTheStartUntilItSucceeds()
    {
        MissionDestructibles escorts = Group(false, "Escort1", "Escort2");
        MissionDestructibles freighters = Group(false, "Freighter");
        // This kill happens before the condition exists, yet it still counts: the first suffix
        // reads 1/3 even though the only kill after Begin is unlisted.
        EventManager.EnemyKilled(escorts.DestructibleItems[0]);
        // The kill total is 3 across both groups. Per-group counting is off, so the quota array
        // stays empty.
        DestroyTargetsCondition condition = new DestroyTargetsCondition(new[] { escorts, freighters }, 3, false, new uint[0]);
        int successes = 0;
        condition.ConditionSuccess = () => successes++;
        CharacterShip ship = escorts.DestructibleItems[1].gameObject.AddComponent<CharacterShip>();
        // Pause is set first so that Begin can be seen clearing it on a listed target.
        ship.Pause = true;

        condition.Begin();
        Assert.False(ship.Pause);
        // Killing an object that belongs to no group leaves the count at 1.
        EventManager.EnemyKilled(new GameObject("Bystander").transform);
        Assert.Equal(new List<string> { "<color=orange>1/3</color>" }, condition.GetSuffix());
        EventManager.EnemyKilled(escorts.DestructibleItems[1]);
        // Escort1 before Begin, Escort2 and the freighter make 3/3, which raises the single
        // success.
        EventManager.EnemyKilled(freighters.DestructibleItems[0]);
        // A repeat kill of the same freighter neither pushes past 3/3 nor raises a second success.
        EventManager.EnemyKilled(freighters.DestructibleItems[0]);

        Assert.Equal(1, successes);
        Assert.Equal(new List<string> { "<color=green>3/3</color>" }, condition.GetSuffix());
        condition.Stop();
        escorts.gameObject.SetActive(false);
        freighters.gameObject.SetActive(false);
    }

    [Fact]
    public void PerGroupTargetsSucceedOnlyWhenEveryGroupHasItsKills()
    {
        MissionDestructibles escorts = Group(false, "Escort1", "Escort2");
        MissionDestructibles freighters = Group(false, "Freighter");
        MissionDestructibles none = Group(false);
        // A group whose item array is null, paired with a quota of 0, shows as a met 0/0 and does
        // not block success.
        none.DestructibleItems = null;
        EventManager.EnemyKilled(escorts.DestructibleItems[0]);
        // Per group, the quotas are 2, 1 and 0. Escort1, killed before Begin, already counts
        // toward the escorts' 2, so the freighter kill leaves only the escorts short at 1/2.
        DestroyTargetsCondition condition = new DestroyTargetsCondition(new[] { escorts, freighters, none }, 0, true, new uint[] { 2, 1, 0 });
        List<int> updated = new List<int>();
        // Each counted kill after Begin calls back with the given value 4. The freighter kill and
        // the Escort2 kill give two entries.
        condition.SetConditionUpdatedCallback(updated.Add, 4);
        int successes = 0;
        condition.ConditionSuccess = () => successes++;

        condition.Begin();
        EventManager.EnemyKilled(freighters.DestructibleItems[0]);
        Assert.Equal(new List<string> { "<color=orange>1/2</color>", "<color=green>1/1</color>", "<color=green>0/0</color>" }, condition.GetSuffix());
        Assert.Equal(0, successes);
        // This kill brings the escorts to 2/2; now every group is met, and the one success
        // follows.
        EventManager.EnemyKilled(escorts.DestructibleItems[1]);

        Assert.Equal(1, successes);
        Assert.Equal(new[] { 4, 4 }, updated);
        Assert.Equal(new List<string> { "<color=green>2/2</color>", "<color=green>1/1</color>", "<color=green>0/0</color>" }, condition.GetSuffix());
        condition.Stop();
        escorts.gameObject.SetActive(false);
        freighters.gameObject.SetActive(false);
    }

    [Fact]
    public void EnoughConvoyArrivalsFailDestroyTargets()
    {
        ConvoyObjective convoy = (ConvoyObjective)Group(true, "Ship1", "Ship2", "Early");
        convoy.Destination = new GameObject("Harbour").transform;
        convoy.Destination.position = new Vector3(100, 0, 0);
        // With a threshold of 2 arrivals, the convoy condition reports failure.
        DestroyTargetsCondition condition = new DestroyTargetsCondition(new MissionDestructibles[] { convoy }, 2, false, new uint[0]);
        int fails = 0;
        condition.ConditionFail = () => fails++;
        // An arrival before Begin does not count.
        convoy.DestructibleItems[2].position = convoy.Destination.position;
        // The frame is stepped while the condition is not yet running, so Early's arrival is
        // handled before Begin.
        EngineLoop.Step();
        condition.Begin();

        // Ship1 stops 5 units short on x and still counts as arrived, as the final count of 2
        // shows. One arrival stays below the threshold, so nothing fails yet.
        convoy.DestructibleItems[0].position = new Vector3(95, 0, 0);
        EngineLoop.Run(2);
        Assert.Equal(0, fails);
        // Ship2 is 5 units off on z. This second arrival reaches 2 and fails the condition once.
        convoy.DestructibleItems[1].position = new Vector3(100, 0, 5);
        EngineLoop.Step();

        Assert.Equal(1, fails);
        // Only arrivals after Begin count, so the total is 2 and not 3.
        Assert.Equal(2u, condition.DestinationReachedTargets);
        condition.Stop();
        convoy.gameObject.SetActive(false);
    }

    [Fact]
    public void GlobalConditionMirrorsTheOtherConditionsSuccessAndFailureWhileRunning()
    {
        ConvoyObjective convoy = (ConvoyObjective)Group(true, "Ship1", "Ship2");
        convoy.Destination = new GameObject("Harbour").transform;
        convoy.Destination.position = new Vector3(100, 0, 0);
        DestroyTargetsCondition other = new DestroyTargetsCondition(new MissionDestructibles[] { convoy }, 1, false, new uint[0]);
        GlobalCondition mirror = new GlobalCondition(other);
        List<string> log = new List<string>();
        mirror.ConditionSuccess = () => log.Add("success");
        mirror.ConditionFail = () => log.Add("fail");
        // The mirror is started before the condition it wraps, and it forwards that condition's
        // outcomes to its own callbacks.
        mirror.Begin();
        other.Begin();

        // With a threshold of 1, Ship1's arrival fails the wrapped condition, and the mirror logs
        // "fail".
        convoy.DestructibleItems[0].position = convoy.Destination.position;
        EngineLoop.Step();
        // This kill meets the kill count of 1, so the wrapped condition reports success after its
        // failure, and the mirror logs "success".
        EventManager.EnemyKilled(convoy.DestructibleItems[1]);
        mirror.Stop();
        convoy.DestructibleItems[1].position = convoy.Destination.position;
        // After mirror.Stop, Ship2's arrival adds nothing to the log.
        EngineLoop.Step();

        Assert.Equal(new[] { "fail", "success" }, log);
        convoy.gameObject.SetActive(false);
    }
}
