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

    /// <summary>
    /// The slot lets go of the accepted quest before it shows again, so it does not follow that
    /// quest in the log.
    /// </summary>
    protected override void AcceptQuest(QuestObjectiveUI slot)
    {
        base.AcceptQuest(slot);
        slot.ResetQuest();
        slot.SetTimerActive(TimeForNextQuest);
        slot.gameObject.SetActive(true);
        slot.OnTimerGoing += CountDown;
        waitingSlots.Add(slot);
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
