/*
 * Shows the quests a location offers in up to six slots, and covers slots the player's level has
 * not reached with locked placeholders. The base page's OnEnable creates the slots.
 * SetActiveQuests then hides any slot whose quest was already accepted or that holds no quest, and
 * UpdateMenu runs once menu data is set. SetLocationID fills the slots from the mission map for
 * non-hub locations, up to maxQuestAmount, while Start readies six slots for the hub. Accepting
 * goes through AcceptQuest, which tells the mission map and hides that slot; the base page records
 * the id that SetActiveQuests checks.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using WelbeVel;
using WelbeVel.Analytics;
using WelbeVel.Hub;

public class QuestGiver : QuestPage {
    public LocationID LocationID;

    public GameObject LockedQuestObject;
    /// <summary>
    /// Placeholders that cover locked slots, indexed like QuestSlots; UpdateMenu creates each entry
    /// on first need and reuses it after that.
    /// </summary>
    protected LockedItem[] LockedQuests = new LockedItem[6];

    /// <summary>
    /// -1 means not computed yet; the level formula is applied only while it is still -1, unless a
    /// QuestTab sets it.
    /// </summary>
    private int maxQuestAmount = -1;

    /// <summary>
    /// Assigning goes through SetMenuData, so the OnDataChange subscription follows the new data
    /// and the locked slots are redrawn at once.
    /// </summary>
    public override MenuBaseData MenuData {
        get { return _menuData; }
        set { SetMenuData (value); }
    }

    protected virtual bool isDaily => false;

    protected virtual void Awake () {
        EventManager.OnLanguageChanged += OnLanguageChanged;
    }

    /// <summary>
    /// The base call must come first, because it creates the slots that SetActiveQuests and
    /// UpdateMenu index.
    /// </summary>
    protected override void OnEnable () {
        base.OnEnable ();

        SetActiveQuests ();

        if (_menuData != null) {
            UpdateMenu ();
        }
    }

    //Turn off the quest that has just been accepted
    private void SetActiveQuests () {
        int QuestLength = QuestSlots.Length;
        int AmountOfActiveQuest = QuestManager.Quests.Count;
        List<int> QuestID = new List<int> ();

        foreach (Quest quest in QuestManager.Quests) {
            QuestID.Add (quest.QuestID);
        }

        // Each slot is shown first, then hidden again if its previous quest's id is in
        // acceptedQuests or if it holds no quest.
        for (int i = 0; i < QuestLength; i++) {
            QuestSlots[i].gameObject.SetActive (true);

            for (int j = 0; j < acceptedQuests.Count; j++) {
                if (QuestSlots[i].OldQuest != null && QuestSlots[i].OldQuest.QuestID == acceptedQuests[j]) {
                    QuestSlots[i].gameObject.SetActive (false);
                }

            }
            if (QuestSlots[i].Quest == null) {
                QuestSlots[i].gameObject.SetActive (false);
            }
        }
    }

    /// <summary>
    /// Overrides the base without calling it, so the base's initialized flag stays set while this
    /// page is disabled.
    /// </summary>
    protected override void OnDisable () { }

    private void Start () {
        if (LocationID != LocationID.Hub) {
            if (maxQuestAmount == -1) {
                // Example: level 20 gives 2 + floor(0.3 + 0.8) = 3 slots; level 10 gives 2 +
                // floor(0.7) = 2.
                maxQuestAmount = 2 + Mathf.FloorToInt (.3f + Account.Instance.Level * .04f);
            }
        } else {
            // The hub always offers six. Only in this branch does Start ready slots and subscribe
            // AcceptQuest; it passes false because the location is the hub.
            maxQuestAmount = 6;

            for (int i = 0; i < QuestSlots.Length; i++) {
                if (QuestSlots[i] != null && i < maxQuestAmount) {
                    QuestSlots[i].SetReceivableQuest (LocationID != LocationID.Hub, isDaily);
                    QuestSlots[i].OnAccept += AcceptQuest;
                }
            }
        }
    }

    private void OnDestroy () {
        for (int i = 0, len = QuestSlots.Length; i < len; i++) {
            if (QuestSlots[i] != null) {
                QuestSlots[i].OnAccept -= AcceptQuest;
            }
        }

        EventManager.OnLanguageChanged -= OnLanguageChanged;
        if (_menuData != null) {
            _menuData.OnDataChange -= UpdateMenu;
        }
    }

    /// <summary>
    /// Reports the quest by its previous quest id, hides its slot and logs the location to
    /// analytics.
    /// </summary>
    protected virtual void AcceptQuest (QuestObjectiveUI quest) {
        MissionMap.MissionMapEvents.AcceptQuest (quest.OldQuest.QuestID);
        quest.gameObject.SetActive (false);
        AnalyticsManager.CreateEvent ("Quests", "Accepted at " + LocationID);
    }

    /// <summary>
    /// For the hub only the id is stored; slots change only for other locations.
    /// </summary>
    public override void SetLocationID (LocationID id, MenuBaseData MenuData) {
        LocationID = id;
        if (LocationID != LocationID.Hub) {
            QuestTab questTab = null;
            if (MenuData != null) {
                questTab = MenuData.GetMenuTab<QuestTab> ();
            }

            if (questTab != null) {
                // A QuestTab replaces the base of 2 and recomputes even when a value is already
                // set; MinQuestAmount 3 at level 20 gives 4.
                maxQuestAmount = questTab.MinQuestAmount + Mathf.FloorToInt (.3f + Account.Instance.Level * .04f);
            } else if (maxQuestAmount == -1) {
                maxQuestAmount = 2 + Mathf.FloorToInt (.3f + Account.Instance.Level * .04f);
            }

            // quests is indexed by slot, so it needs at least as many entries as QuestSlots.
            var quests = MissionMap.MissionMapEvents.RequestSettlementQuests (LocationID);
            if (quests != null) {
                for (int i = 0; i < QuestSlots.Length; i++) {
                    if (QuestSlots[i] != null) {
                        // Removing the handler before adding it again keeps repeated calls from
                        // stacking AcceptQuest on one slot.
                        QuestSlots[i].OnAccept -= AcceptQuest;
                    }
                    QuestSlots[i].gameObject.SetActive (false);
                    if (QuestSlots[i] != null && quests[i] != null && i < maxQuestAmount) {
                        QuestSlots[i].gameObject.SetActive (true);
                        QuestSlots[i].SetReceivableQuest (quests[i], true, isDaily);
                        QuestSlots[i].OnAccept += AcceptQuest;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A null argument is ignored and keeps the current data.
    /// </summary>
    protected virtual void SetMenuData (MenuBaseData menuData) {
        if (menuData == null) {
            return;
        }

        // The subscription is swapped only when the object changes, so setting the same data twice
        // adds no second handler.
        if (_menuData != menuData) {
            if (_menuData != null) {
                _menuData.OnDataChange -= UpdateMenu;
            }

            menuData.OnDataChange += UpdateMenu;
        }

        _menuData = menuData;

        UpdateMenu ();
    }

    protected void UpdateMenu () {
        var playerLevel = _menuData.GetLevel ();

        // Four minus the player level slots stay locked: level 1 locks three, and level 4 or above
        // locks none.
        int lockedAmount = 6 - (2 + playerLevel);

        // Walking down from slot 5 locks the highest slots first; a null slot is passed over
        // without using up the count.
        for (int i = 5; i >= 0; i--) {
            if (lockedAmount > 0) {
                if (QuestSlots[i] != null) {
                    QuestSlots[i].gameObject.SetActive (false);
                    if (LockedQuests[i] == null) {
                        Transform newLockedQuest = Instantiate (LockedQuestObject).transform;
                        newLockedQuest.SetParent (questHolder.transform);
                        newLockedQuest.localPosition = Containers[i].localPosition;
                        newLockedQuest.localScale = Vector3.one;
                        LockedQuests[i] = newLockedQuest.GetComponent<LockedItem> ();
                    }
                    LockedQuests[i].Level.text = ScriptLocalization.Get ("General/Tier") + " " + i;
                    LockedQuests[i].gameObject.SetActive (true);
                    lockedAmount--;
                }
            } else if (LockedQuests[i] != null) {
                LockedQuests[i].gameObject.SetActive (false);
            }
        }
    }

    private void OnLanguageChanged () {
        for (int i = 0; i < LockedQuests.Length; i++) {
            if (LockedQuests[i] != null) {
                LockedQuests[i].Level.text = I2.Loc.ScriptLocalization.Get ("General/Tier") + " " + i;
            }
        }
    }
}
