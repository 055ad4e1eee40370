using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hub's daily quest board. An accepted daily offer leaves its slot counting down to a new
/// offer; the countdown runs on real time, also while the board is closed.
/// </summary>
public class DailyQuestPage : QuestGiver
{
    public static DailyQuestPage DailyQuestPageInstance;

    /// <summary>
    /// Seconds a slot waits for its next offer.
    /// </summary>
    public int TimeForNextQuest = 86400;

    readonly List<QuestObjectiveUI> waitingSlots = new List<QuestObjectiveUI>();
    float closedAt;

    protected override bool isDaily => true;

    protected override void Awake()
    {
        base.Awake();
        DailyQuestPageInstance = this;
    }

    /// <summary>
    /// Waiting slots, hidden as accepted by the base page, show their timers again, less the time
    /// the board was closed; a timer that ran out gives its new offer at once.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        int secondsPassed = (int)(Time.realtimeSinceStartup - closedAt);
        for (int i = 0; i < QuestSlots.Length; i++)
        {
            QuestObjectiveUI slot = QuestSlots[i];
            if (waitingSlots.Contains(slot))
            {
                slot.CheckDailyTimers(secondsPassed, (int)slot.waitTimeForNextQuest);
                slot.gameObject.SetActive(true);
                if (!slot.SetQuestTimers(i))
                {
                    slot.UpdateTimer(0);
                }
            }
        }
    }

    protected override void OnDisable()
    {
        closedAt = Time.realtimeSinceStartup;
    }

    protected override void AcceptQuest(QuestObjectiveUI quest)
    {
        base.AcceptQuest(quest);
        quest.gameObject.SetActive(true);
        quest.SetTimerActive(TimeForNextQuest);
        quest.OnTimerGoing += CountDown;
        waitingSlots.Add(quest);
    }

    void CountDown(QuestObjectiveUI slot)
    {
        slot.UpdateTimer(Time.unscaledDeltaTime);
    }

    public void StopTimer(QuestObjectiveUI slot)
    {
        slot.OnTimerGoing -= CountDown;
        waitingSlots.Remove(slot);
        slot.SetReceivableQuest(false, true);
    }
}
