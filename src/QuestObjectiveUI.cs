/*
 * Shows one quest slot with its objective, reward and progress, the buttons to accept, abandon or
 * claim it, and a countdown that can stand in for the quest view. SetQuest binds a quest already
 * in the log and subscribes to its amount and removal events, so UpdateQuest refreshes progress on
 * each change and QuestComplete clears and hides the slot when the quest is removed.
 * SetReceivableQuest shows an offered quest without subscribing, and AcceptQuest hands it to
 * QuestManager. OnEnable and OnDisable attach and detach those handlers, and the subscribed flag
 * keeps them from being attached twice.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.UI;
using DG.Tweening;
using WelbeVel.Hub;

public class QuestObjectiveUI : MonoBehaviour
{
    [SerializeField]
    private Image rewardIcon;
    [SerializeField]
    private Image objectiveIcon;
    [SerializeField]
    private Image questIcon;
    [SerializeField]
    private Text rewardAmountText;
    [SerializeField]
    private Text questProgressText;
    [SerializeField]
    private Text questObjectiveText;
    [SerializeField]
    private Image questProgressBar;
    [SerializeField]
    private Color questProgressColor;
    [SerializeField]
    private Color questProgressCompleteColor;
    [SerializeField]
    private GameObject[] inventoryFullUI;
    [SerializeField]
    private GameObject questLogFull;
    [SerializeField]
    private GameObject[] questCompleteUI;
    [SerializeField]
    private UIButton abandonQuestButton;
    [SerializeField]
    public GameObject abandonQuestPanel;
    [SerializeField]
    private GameObject acceptQuestPanel;
    [SerializeField]
    private UIButton confirmAbandonButton;
    [SerializeField]
    private UIButton cancelAbandonButton;
    [SerializeField]
    private GameObject acceptQuestButton;

    /// <summary>
    /// Taken from abandonQuestPanel by the SetQuest overloads; OnToggleAbandonQuestPanel plays it,
    /// so one of them must run before the panel is opened.
    /// </summary>
    private DOTweenAnimation abandonQuestTween;
    /// <summary>
    /// Each toggle flips this flag, while rebinding or confirming sets it back to false.
    /// </summary>
    private bool abandonPanelActive;

    public EventManager.Event OnClaim;
    public EventManager.GenericDelegate<QuestObjectiveUI> OnAccept;

    private bool actived;
    private Quest quest;

    /// <summary>
    /// Keeps the last quest shown after quest is cleared by ResetQuest or QuestComplete.
    /// </summary>
    public Quest OldQuest;

    public Quest Quest { get { return quest; } }

    /// <summary>
    /// When false, UpdateQuest stops before the completion UI, as it does for offered quests.
    /// </summary>
    private bool claimable;

    private bool receivable;
    public Text timerDisplay;
    public GameObject questDisplay;

    public GameObject questWaitTimer;
    public GameObject questRewardsDisplay;

    public System.Action<QuestObjectiveUI> OnAbandoned;
    public System.Action<QuestObjectiveUI> OnTimerGoing;
    /// <summary>
    /// Seconds left on the countdown; UpdateTimer lowers it and GetTime formats it.
    /// </summary>
    public float waitTimeForNextQuest;
    /// <summary>
    /// Records whether UpdateQuest and QuestComplete are attached to quest's events;
    /// UnsubscribeQuest clears it even when there is no quest.
    /// </summary>
    private bool subscribed;

    private bool tutorialQuest;
    /// <summary>
    /// Cached by ToggleQuestLogFullMessage so that UpdateQuest hides the inventory-full warning
    /// while the log-full warning is showing.
    /// </summary>
    private bool shouldShowQuestLogFull;

    private void OnEnable()
    {
        // Reattaches a slot that kept its quest while disabled, since OnDisable detached the
        // handlers.
        if (!subscribed && quest != null)
        {
            SubscribeToQuest();
        }

        HubEvents.OnQuestListUpdated += ToggleQuestLogFullMessage;
        EventManager.OnLanguageChanged += OnLanguageChanged;
        // Text and log-full state may have changed while the slot was disabled and received no
        // events, so both are refreshed now.
        OnLanguageChanged();
        ToggleQuestLogFullMessage();
    }

    private void OnDisable()
    {
        // Detaching stops a hidden slot from reacting to quest changes; OnEnable attaches again.
        if (subscribed && quest != null)
        {
            UnsubscribeQuest();
        }

        HubEvents.OnQuestListUpdated -= ToggleQuestLogFullMessage;
        EventManager.OnLanguageChanged -= OnLanguageChanged;
    }


    public void Claim()
    {
        // A missing or already claimed quest only clears and hides the slot, without firing
        // OnClaim or calling QuestManager.
        if (quest == null || quest.RewardClaimed)
        {
            UnsubscribeQuest();
            ResetQuest();
            gameObject.SetActive(false);
            return;
        }

        if (OnClaim != null)
        {
            OnClaim();
        }
        EventManager.PlayQuestCompleteEffect(GetComponent<RectTransform>());
        // The quest's removal event runs QuestComplete, which clears and hides the slot.
        QuestManager.ClaimQuest(quest.QuestID, transform.position);
    }
    
    public void AcceptQuest()
    {
        // When CreateQuest returns null nothing changes, and the offer stays in the slot.
        if (quest != null && QuestManager.CreateQuest(quest) != null)
        {
            if (OnAccept != null)
            {
                // OnAccept runs before ResetQuest, so handlers can still read Quest from the slot.
                OnAccept(this);
            }
            ResetQuest();
        }
    }

    public void ResetQuest()
    {
        quest = null;
    }

    /// <summary>
    /// Binds a quest that is already in the log. _quest must not be null because its fields are
    /// read at once, and the slot ends active and subscribed.
    /// </summary>
    public void SetQuest(Quest _quest, bool _claimable, bool isHQ)
    {
        receivable = false;
        // Stops listening to the quest the slot held before.
        UnsubscribeQuest();
        quest = _quest;
        OldQuest = quest;
        claimable = _claimable;
        if (acceptQuestButton != null)
        {
            acceptQuestButton.SetActive(false);
        }

        // A tutorial slot keeps its abandon button hidden; otherwise only quests outside the main
        // questline show it.
        if (!tutorialQuest)
        {
            abandonQuestButton.gameObject.SetActive(quest.MainQuestID == MainQuestID.None);
        }
        else
        {
            abandonQuestButton.gameObject.SetActive(false);
        }

            abandonQuestTween = abandonQuestPanel.GetComponent<DOTweenAnimation>();
        abandonQuestPanel.SetActive(false);

        // Removing every listener before adding one keeps repeated SetQuest calls from stacking
        // handlers that would run one click several times.
        confirmAbandonButton.onClick.RemoveAllListeners();
        confirmAbandonButton.onClick.AddListener(OnConfirmAbandonQuest);
        cancelAbandonButton.onClick.RemoveAllListeners();
        cancelAbandonButton.onClick.AddListener(OnToggleAbandonQuestPanel);

        abandonPanelActive = false;

        // UnsubscribeQuest above cleared subscribed, so this attaches to the new quest.
        if (!subscribed)
        {
            SubscribeToQuest();
        }

        abandonQuestButton.onClick.RemoveAllListeners();
        if (!tutorialQuest)
        {
            abandonQuestButton.onClick.AddListener(OnToggleAbandonQuestPanel);
        }

        rewardIcon.sprite = Singleton<Database>.Instance.GetItem(quest.RewardType).Icon;

        if (questIcon != null)
        {
            questIcon.sprite = Singleton<Database>.Instance.GetQuestIcon(quest.QuestType, quest.MainQuestID != MainQuestID.None);
        }

        // Kill quests show the faction icon, Deliver and Collect show the item icon only when an
        // item is set, and reaching a level or location shows none.
        switch (quest.QuestType)
        {
            case QuestType.Kill:
                objectiveIcon.gameObject.SetActive(true);
                objectiveIcon.sprite = Singleton<Database>.Instance.GetFaction(quest.FactionType).Icon;
                break;
            case QuestType.Deliver:
            case QuestType.Collect:
                objectiveIcon.gameObject.SetActive(quest.ItemType != ItemType.None);
                objectiveIcon.sprite = Singleton<Database>.Instance.GetItem(quest.ItemType).Icon;
                break;
            case QuestType.ReachLevel:
            case QuestType.ReachLocation:
                objectiveIcon.gameObject.SetActive(false);
                break;
        }
        // The shown reward doubles while the DoubleResources power-up is active, so a reward of 50
        // reads "x100". The product is taken as long, so doubling cannot overflow int.
        bool doubleRew = Singleton<PowerUpsManager>.Instance.HasActivePowerUp(PowerUpType.DoubleResources);
        rewardAmountText.text = "x" + ((long)quest.Reward * (doubleRew ? 2 : 1)).ToString();

        questObjectiveText.text = quest.GetLocalisedDescription();


        // Warnings left from the previous quest are cleared; UpdateQuest turns them back on if
        // they apply.
        for (int i = 0; i < inventoryFullUI.Length; i++)
        {
            inventoryFullUI[i].SetActive(false);
        }

        for (int i = 0; i < questCompleteUI.Length; ++i)
        {
            questCompleteUI[i].SetActive(false);
        }


        questProgressBar.transform.parent.gameObject.SetActive(true);
        // Main-questline quests hide the progress bar's container and use the questline's log text
        // in place of the quest description.
        if (quest.MainQuestID != MainQuestID.None)
        {
            questProgressBar.transform.parent.gameObject.SetActive(false);

            questObjectiveText.text = Singleton<Database>.Instance.MainQuestline.GetLogDescription(quest.MainQuestID);
        }

        // The slot is activated before UpdateQuest sets progress and warnings.
        gameObject.SetActive(true);
        UpdateQuest();
    }

    private void ToggleQuestLogFullMessage()
    {
        // The warning shows only when the log holds MaxQuests quests and this slot's quest is not
        // one of them, as with an offered quest while the log is full.
        bool shouldShowQuestLogFull = false;
        if (QuestManager.Quests.Count == QuestManager.MaxQuests && quest != null && QuestManager.GetQuestByID(quest.QuestID) ==  null)
            shouldShowQuestLogFull = true;
        questLogFull.SetActive(shouldShowQuestLogFull);
        this.shouldShowQuestLogFull = shouldShowQuestLogFull;
    }

    public void TutorialDisableAbandonQuest()
    {
        // The flag also makes later SetQuest calls keep the abandon button hidden and unbound.
        tutorialQuest = true;
        abandonQuestButton.onClick.RemoveAllListeners();
        abandonQuestButton.gameObject.SetActive(false);
    }

    public void SetReceivableQuest(bool isSettlement, bool isDaily)
    {
        // Generates a new quest and shows it as an offer.
        SetReceivableQuest(QuestGenerator.GenerateQuest(isSettlement, isDaily), isSettlement, isDaily);
    }

    /// <summary>
    /// Shows an offered quest that is not yet in the log. It is not subscribed, so its progress is
    /// read once, and claimable is false, so the completion UI stays hidden.
    /// </summary>
    public void SetReceivableQuest(Quest _quest, bool isSettlement, bool isDaily)
    {
        receivable = true;
        quest = _quest;
        OldQuest = quest;
        claimable = false;
        acceptQuestPanel.SetActive(false);
        abandonQuestButton.gameObject.SetActive(false);
        abandonQuestButton.onClick.RemoveAllListeners();

        rewardIcon.sprite = Singleton<Database>.Instance.GetItem(quest.RewardType).Icon;

        if (questIcon != null)
        {
            questIcon.sprite = Singleton<Database>.Instance.GetQuestIcon(quest.QuestType, quest.MainQuestID != MainQuestID.None);
        }

        switch (quest.QuestType)
        {
            case QuestType.Kill:
                objectiveIcon.gameObject.SetActive(true);
                objectiveIcon.sprite = Singleton<Database>.Instance.GetFaction(quest.FactionType).Icon;
                break;
            case QuestType.Deliver:
            case QuestType.Collect:
                objectiveIcon.gameObject.SetActive(quest.ItemType != ItemType.None);
                objectiveIcon.sprite = Singleton<Database>.Instance.GetItem(quest.ItemType).Icon;
                break;
            case QuestType.ReachLevel:
            case QuestType.ReachLocation:
                objectiveIcon.gameObject.SetActive(false);
                break;
        }
        bool doubleRew = Singleton<PowerUpsManager>.Instance.HasActivePowerUp(PowerUpType.DoubleResources);
        rewardAmountText.text = "x" + ((long)quest.Reward * (doubleRew ? 2 : 1)).ToString();

        questObjectiveText.text = quest.GetLocalisedDescription();


        for (int i = 0; i < inventoryFullUI.Length; i++)
        {
            inventoryFullUI[i].SetActive(false);
        }

        for (int i = 0; i < questCompleteUI.Length; ++i)
        {
            questCompleteUI[i].SetActive(false);
        }

        gameObject.SetActive(true);
        // The log-full state is refreshed before UpdateQuest, which reads it to decide on the
        // inventory-full warning.
        ToggleQuestLogFullMessage();
        UpdateQuest();
        acceptQuestButton.SetActive(true);
    }

    /// <summary>
    /// Refreshes progress text, bar and warnings on each amount update of a subscribed quest and
    /// once from each setter.
    /// </summary>
    private void UpdateQuest()
    {
        // Unity's overloaded null check is true for a destroyed component, so a handler still
        // attached to a destroyed slot detaches itself here.
        if (this == null || questProgressBar == null || questProgressBar.gameObject == null)
        {
            Debug.LogError("A gameobject is missing it's probably because this hasn't unsubscribed yet ");
            UnsubscribeQuest();
            return;
        }

        if (quest.MainQuestID == MainQuestID.None)
        {
            int progress = 0;
            // Kill and ReachLevel read the quest's own count, Collect counts the item in the hub
            // inventory, Deliver counts it in the ship inventory, and ReachLocation stays at 0.
            switch (quest.QuestType)
            {
                case QuestType.Kill:
                case QuestType.ReachLevel:
                    progress = (int)quest.CurrentAmount;
                    break;
                case QuestType.Collect:
                    progress = Singleton<Account>.Instance.GetItemCount(InventoryType.HubInventory, quest.ItemType);
                    break;
                case QuestType.Deliver:
                    progress = Singleton<Account>.Instance.GetItemCount(InventoryType.ShipInventory, quest.ItemType);
                    break;
                case QuestType.ReachLocation:
                    break;
            }
            questProgressText.text = progress + "/" + quest.Amount;
            questProgressBar.gameObject.SetActive(true);
            // The bar is clamped but the text is not: 7 of 10 fills 0.7 and reads "7/10", while 12
            // of 10 fills 1 and reads "12/10".
            questProgressBar.fillAmount = Mathf.Clamp01(progress / (float)quest.Amount);
            questProgressBar.color = questProgressColor;

            if (progress >= quest.Amount)
            {
                questProgressBar.color = questProgressCompleteColor;

                int space;
                bool hasSpace = true;
                bool doubleRew = Singleton<PowerUpsManager>.Instance.HasActivePowerUp(PowerUpType.DoubleResources);

                // The reward of a non-delivery quest may fit in the hub inventory or, failing
                // that, in the ship inventory; delivery quests check only the ship.
                if (quest.QuestType != QuestType.Deliver)
                {
                    hasSpace = Singleton<Account>.Instance.InventoryHasSpace(InventoryType.HubInventory, quest.RewardType, (int)((long)quest.Reward * (doubleRew ? 2 : 1)), out space);

                    if (!hasSpace)
                    {
                        hasSpace = Singleton<Account>.Instance.InventoryHasSpace(InventoryType.ShipInventory, quest.RewardType, (int)((long)quest.Reward * (doubleRew ? 2 : 1)), out space);
                    }
                }
                else
                {
                    hasSpace = Singleton<Account>.Instance.InventoryHasSpace(InventoryType.ShipInventory, quest.RewardType,  (int)((long)quest.Reward * (doubleRew ? 2 : 1)), out space);
                }

                for (int i = 0; i < inventoryFullUI.Length; i++)
                {
                    // The inventory-full warning shows when the reward has no room, unless the
                    // log-full warning is already showing.
                    inventoryFullUI[i].SetActive(!hasSpace && !shouldShowQuestLogFull);
                }

                // Unclaimable slots stop here, so their completion UI stays hidden.
                if (!claimable)
                {
                    return;
                }

                for (int i = 0; i < questCompleteUI.Length; ++i)
                {
                    // The completion UI appears only when the reward fits.
                    questCompleteUI[i].SetActive(hasSpace);
                }
            }
        }
        else
        {
            // Main-questline quests show no count and no bar.
            questProgressText.text = string.Empty;
            questProgressBar.gameObject.SetActive(false);
        }
    }

    private void SubscribeToQuest()
    {
        // Without a quest nothing attaches, and subscribed keeps its value.
        if (quest != null)
        {
            quest.OnAmountUpdated += UpdateQuest;
            quest.OnQuestRemoved += QuestComplete;
            subscribed = true;
        }

    }

    private void UnsubscribeQuest()
    {
        if (quest != null)
        {
            // Sets the quest's Actived flag before detaching both handlers.
            quest.Actived = true;
            quest.OnAmountUpdated -= UpdateQuest;
            quest.OnQuestRemoved -= QuestComplete;
        }
        subscribed = false;
    }

    private void OnLanguageChanged()
    {

        if (quest != null)
        {
            // Main-questline quests take their text from the questline log and others from their
            // localised description, as in SetQuest.
            questObjectiveText.text = quest.MainQuestID == MainQuestID.None ? quest.GetLocalisedDescription() : Singleton<Database>.Instance.MainQuestline.GetLogDescription(quest.MainQuestID);
        }
    }

    /// <summary>
    /// Runs from the quest's removal event. It keeps the quest in OldQuest, detaches, clears the
    /// slot and hides it.
    /// </summary>
    private void QuestComplete()
    {
        // A destroyed slot only detaches, since its GameObject can no longer be used.
        if (this == null || gameObject == null)
        {
            UnsubscribeQuest();
            return;
        }

        if (quest != null)
        {
            OldQuest = quest;
            UnsubscribeQuest();
            ResetQuest();
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Turns a slot back from the countdown to its quest view. It resets the abandon panel and
    /// rebinds its buttons without changing the quest.
    /// </summary>
    public void SetQuest(bool _claimable)
    {
        SetTimerUnActive();
        claimable = _claimable;
        abandonQuestTween = abandonQuestPanel.GetComponent<DOTweenAnimation>();
        abandonQuestPanel.SetActive(false);

        confirmAbandonButton.onClick.RemoveAllListeners();
        confirmAbandonButton.onClick.AddListener(OnConfirmAbandonQuest);
        cancelAbandonButton.onClick.RemoveAllListeners();
        cancelAbandonButton.onClick.AddListener(OnToggleAbandonQuestPanel);

        abandonPanelActive = false;

        abandonQuestButton.onClick.RemoveAllListeners();
        if (!tutorialQuest)
        {
            abandonQuestButton.onClick.AddListener(OnToggleAbandonQuestPanel);
        }
    }

    private void OnToggleAbandonQuestPanel()
    {
        abandonPanelActive = !abandonPanelActive;

        if (abandonPanelActive)
        {
            abandonQuestPanel.SetActive(true);
            // Rewinding first makes the open tween start from the beginning each time the panel
            // opens.
            abandonQuestTween.DORewind();
            abandonQuestTween.DOPlayForward();
        }
        else
        {
            abandonQuestPanel.SetActive(false);
        }
    }

    private void OnConfirmAbandonQuest()
    {
        abandonPanelActive = false;
        if (quest != null)
        {
            QuestManager.AbandonQuest(quest.QuestID);
        }

        // OnAbandoned fires even when no quest is set.
        if (OnAbandoned != null)
        {
            OnAbandoned(this);
        }
    }

    private void Update()
    {
        // This class never calls UpdateTimer; the countdown advances only through the OnTimerGoing
        // handler, which is invoked here every frame.
        if (OnTimerGoing != null)
        {
            OnTimerGoing(this);
        }


    }


    /// <summary>
    /// Hides the quest and reward views behind the countdown and loads its remaining seconds.
    /// </summary>
    public void SetTimerActive(float TimeForNextQuest)
    {
        questDisplay.SetActive(false);
        questRewardsDisplay.SetActive(false);
        questWaitTimer.SetActive(true);
        waitTimeForNextQuest = TimeForNextQuest;



    }
    public void SetTimerUnActive()
    {
        questDisplay.SetActive(true);
        questRewardsDisplay.SetActive(true);
        questWaitTimer.SetActive(false);

    }

    public void UpdateTimer(float timePassed)
    {
        // Each call subtracts timePassed, so 10 seconds left with 0.5 passed leaves 9.5 and shows
        // "00:00:09". At zero or below, the page stops this slot's timer and SetQuest(true)
        // restores the quest view as claimable.
        waitTimeForNextQuest -= timePassed;
        if (waitTimeForNextQuest <= 0)
        {
            DailyQuestPage.DailyQuestPageInstance.StopTimer(this);

            SetQuest(true);
        }
        else
        {
            timerDisplay.text = GetTime();
        }
    }

    /// <summary>
    /// Shows the countdown and returns true while time remains; otherwise it leaves the slot as it
    /// is and returns false.
    /// </summary>
    public bool SetQuestTimers(int i)
    {
        if (waitTimeForNextQuest > 0)
        {
            SetTimerActive(waitTimeForNextQuest);
            return true;
        }
        else
        {
            return false;
        }

    }

    public void CheckDailyTimers(int secondsPassed, int newTimer)
    {
        waitTimeForNextQuest = 0;
        // Remaining time is the timer minus the seconds passed: 3600 and 1200 leave 2400. If more
        // seconds have passed than the timer holds, the value goes negative and SetQuestTimers
        // treats the wait as over.
        waitTimeForNextQuest = newTimer - secondsPassed;
    }

    string GetTime()
    {
        // Truncates to whole seconds and joins the parts as HH:MM:SS, so 3725 seconds gives
        // "01:02:05".
        return GetHours((int)waitTimeForNextQuest) + ":" + GetMinutes((int)waitTimeForNextQuest) + ":" + GetSeconds((int)waitTimeForNextQuest);
    }

    string GetHours(int seconds)
    {
        // Hours do not wrap, so 100 hours or more prints three digits.
        if (seconds / 3600 < 10)
        {
            return "0" + (seconds / 3600).ToString();
        }
        else
        {
            return (seconds / 3600).ToString();
        }
      
    }

    string GetMinutes(int seconds)
    {
        // Minutes wrap at 60 and are padded to two digits, like seconds below.
        if (seconds / 60 % 60 < 10)
        {
            return "0" + (seconds / 60 % 60).ToString();
        }
        else
        {
            return (seconds / 60 % 60).ToString();
        }
        
    }

    string GetSeconds(int seconds)
    {
        if (seconds % 60 < 10)
        {
            return "0" + (seconds % 60).ToString();
        }
        else
        {
            return (seconds % 60).ToString();
        }
        
    }


}
