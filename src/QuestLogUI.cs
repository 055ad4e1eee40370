/*
 * Shows the player's quest log. Awake creates one hidden slot per QuestManager.MaxQuests plus a
 * separate main-quest slot, Start fills them, and inventory, quest-list and main-quest events
 * refresh parts of the log while it is enabled. The language-change subscription lasts from Awake
 * to OnDestroy, so main-quest text is relocalised even while disabled. ToggleQuestLog and Close
 * play a DOTween forwards or backwards and register or unregister Close with EscapeHandler.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;

public class QuestLogUI : MonoBehaviour
{
    [SerializeField] private GameObject QuestUIPrefab;
    [SerializeField] private RectTransform QuestContent;
    [SerializeField] private RectTransform MainQuestParentRect;
    [SerializeField] private DOTweenAnimation QuestLogTween;

    public Text ReachLevelMainQuestText;
    public GameObject NoQuestsText;
    public GameObject ClosePanel;

    private QuestObjectiveUI[] questsUI;
    private QuestObjectiveUI mainQuestUI;

    private bool toggle;

    #region Unity Functions

    private void Awake()
    {
        QuestManager.Initialise();

        //Setup the Player's Quest Log
        questsUI = new QuestObjectiveUI[QuestManager.MaxQuests];

        for (int i = 0; i < questsUI.Length; i++)
        {
            questsUI[i] = Instantiate(QuestUIPrefab, QuestContent, false).GetComponent<QuestObjectiveUI>();
            questsUI[i].gameObject.SetActive(false);
        }

        mainQuestUI = Instantiate(QuestUIPrefab, MainQuestParentRect, false).GetComponent<QuestObjectiveUI>();
        mainQuestUI.gameObject.SetActive(false);
        // Zeroing localPosition places the main slot at its parent's origin.
        mainQuestUI.transform.localPosition = Vector3.zero;

        EventManager.OnLanguageChanged += UpdateMainQuest;
    }

    private void OnDestroy()
    {
        EventManager.OnLanguageChanged -= UpdateMainQuest;
    }

    private void OnEnable()
    {
        HubEvents.OnInventoryUpated += OnInventoryUpdated;
        HubEvents.OnMainQuestUpdated += UpdateMainQuest;
        HubEvents.OnQuestListUpdated += ToggleNoQuestsText;
        MissionMap.MissionMapEvents.OnTutorialDisableAbandonQuest += OnTutorialDisableAbandonQuest;

        // The close panel starts hidden on each enable; only an open log shows it.
        ClosePanel.SetActive(false);
    }

    private void OnDisable()
    {
        HubEvents.OnInventoryUpated -= OnInventoryUpdated;
        HubEvents.OnMainQuestUpdated -= UpdateMainQuest;
        HubEvents.OnQuestListUpdated -= ToggleNoQuestsText;
        MissionMap.MissionMapEvents.OnTutorialDisableAbandonQuest -= OnTutorialDisableAbandonQuest;
    }

    private void Start()
    {
        UpdateQuests();
    }

    #endregion Unity Functions

    #region Auxiliary Functions

    private void UpdateQuests()
    {
        //Update Quests depending on how many the player has
        int numQuestsToUpdate = QuestManager.TotalQuestsCount;
        int questIndex = 0;

        foreach (Quest q in QuestManager.Quests)
        {
            // Quests beyond the slot count get no slot: with 4 slots and 6 quests, quests 5 and 6
            // are not shown.
            if (questIndex < questsUI.Length)
            {
                questsUI[questIndex].gameObject.SetActive(true);
                // The second argument is true for every quest type except Deliver.
                questsUI[questIndex].SetQuest(q, q.QuestType != QuestType.Deliver, false);
                questIndex++;
            }
        }

        //Disable the Remaining
        for (; questIndex < QuestManager.MaxQuests; questIndex++)
        {
            if (questIndex < questsUI.Length)
            {
                questsUI[questIndex].gameObject.SetActive(false);
            }
        }

        ToggleNoQuestsText();
        UpdateMainQuest();
    }

    private void ToggleNoQuestsText()
    {
        NoQuestsText.SetActive(QuestManager.TotalQuestsCount == 0);
    }

    private void UpdateMainQuest()
    {
        //Update Main Quest
        if (QuestManager.MainQuest != null)
        {
            if (QuestManager.MainQuest.QuestType == QuestType.ReachLevel)
            {
                // Example: with Amount 10 and level 7, the level text shows 11 and no new main
                // quest is reported. At level 10 or above, the next-main-quest text shows and one
                // is reported available.
                if (Account.Instance.Level < QuestManager.MainQuest.Amount)
                {
                    ReachLevelMainQuestText.text = I2.Loc.ScriptLocalization.Get("Quests/Reach Level").Replace("%{PLAYER_LEVEL}", (QuestManager.MainQuest.Amount + 1).ToString());
                    MissionMap.MissionMapEvents.NewMainQuestAvailible(false);
                }
                else
                {
                    //Got to tell the player that they have to finish the main quest and come back at a later time
                    ReachLevelMainQuestText.text = I2.Loc.ScriptLocalization.Get("Quests/Next Main Quest");
                    MissionMap.MissionMapEvents.NewMainQuestAvailible(true);
                }
                // The ReachLevel case always shows only the text and never the quest slot.
                mainQuestUI.gameObject.SetActive(false);
                ReachLevelMainQuestText.gameObject.SetActive(true);
            }
            else
            {
                mainQuestUI.SetQuest(QuestManager.MainQuest, false, false);
                mainQuestUI.gameObject.SetActive(true);
                ReachLevelMainQuestText.gameObject.SetActive(false);
            }
        }
        else
        {
            mainQuestUI.gameObject.SetActive(false);
            //The main quest is ongoing but not currently active, use the level as the criteria
            if(Account.Instance.CurrentMainQuestIndex < Database.Instance.MainQuestline.MainQuestLineProperties.Length)
            {
                MainQuestProperties properties = Database.Instance.MainQuestline.MainQuestLineProperties[Account.Instance.CurrentMainQuestIndex];
                if (Account.Instance.Level >= properties.LevelRequired)
                {
                    ReachLevelMainQuestText.text = I2.Loc.ScriptLocalization.Get("Quests/Next Main Quest");
                    MissionMap.MissionMapEvents.NewMainQuestAvailible(true);
                    ReachLevelMainQuestText.gameObject.SetActive(true);
                }
            }
        }
    }
    #endregion Auxiliary Functions

    #region API Functions - Entry Points from UI Elements

    public void ToggleQuestLog()
    {
        // Refreshes before flipping, so opening always shows current quests.
        UpdateQuests();
        toggle = !toggle;
        if (toggle)
        {
            QuestLogTween.DOPlayForward();
            ClosePanel.SetActive(true);
            // Close is registered under 7 on open and unregistered under the same key on every
            // close path, keeping the two paired.
            EscapeHandler.Instance.Register(7, Close);
        }
        else
        {
            QuestLogTween.DOPlayBackwards();
            ClosePanel.SetActive(false);
            EscapeHandler.Instance.UnRegister(7);
        }
    }

    public void Close()
    {
        EscapeHandler.Instance.UnRegister(7);
        // Resetting toggle keeps ToggleQuestLog in step, so the next toggle opens the log again.
        toggle = false;
        QuestLogTween.DOPlayBackwards();
        ClosePanel.SetActive(false);
    }
    #endregion API Functions - Entry Points from UI Elements

    #region API Functions - Entry Points from Events

    private void OnInventoryUpdated()
    {
        UpdateQuests();
    }

    /// <summary>
    /// Only the first four quests have slots, as in UpdateQuests.
    /// </summary>
    private void OnTutorialDisableAbandonQuest()
    {
        int questIndex = 0;
        foreach (Quest q in QuestManager.Quests)
        {
            if (questIndex < questsUI.Length)
            {
                questsUI[questIndex].TutorialDisableAbandonQuest();
            }
            // questIndex advances for every quest, so only quests that have a slot are affected.
            questIndex++;
        }
    }
    #endregion API Functions - Entry Points from Events

}
