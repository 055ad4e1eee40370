/*
 * Base quest page: builds six quest slots from a prefab at the serialized container positions and
 * records the id of each accepted quest. Subclasses work on QuestSlots and acceptedQuests, and
 * GetQuests reads the slots back as six quests.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.Hub;

public class QuestPage : MonoBehaviour, IMenuData {

    protected MenuBaseData _menuData;
    public virtual MenuBaseData MenuData {
        get { return _menuData; }
        set { _menuData = value; }
    }
    /// <summary>
    /// Set to the page enabled most recently.
    /// </summary>
    public static QuestPage instance;

    [Space]
    public GameObject questObject;
    public GameObject questHolder;

    protected bool initialized;

    [SerializeField]
    protected Transform[] Containers = new Transform[6];
    protected QuestObjectiveUI[] QuestSlots = new QuestObjectiveUI[6];
    protected List<int> acceptedQuests = new List<int> ();

    protected virtual void OnEnable () {
        instance = this;

        // Slots are created only when missing, so re-enabling reuses them and does not add
        // OnQuestAccepted twice.
        for (int i = 0; i < 6; i++) {
            if (QuestSlots[i] == null) {
                Transform newQuest = Instantiate (questObject).transform;
                newQuest.SetParent (questHolder.transform);
                newQuest.localPosition = Containers[i].localPosition;
                newQuest.localScale = Vector3.one;
                QuestSlots[i] = newQuest.GetComponent<QuestObjectiveUI> ();

                QuestSlots[i].OnAccept += OnQuestAccepted;
            }
        }

        initialized = true;
    }

    /// <summary>
    /// Accepting the same quest again adds its id a second time.
    /// </summary>
    private void OnQuestAccepted (QuestObjectiveUI questObjective) {
        acceptedQuests.Add (questObjective.OldQuest.QuestID);
    }

    protected virtual void OnDisable () {
        initialized = false;
    }

    public virtual void SetLocationID (LocationID id, MenuBaseData MenuData) { }

    public Quest[] GetQuests () {
        Quest[] quests = new Quest[6];

        for (int i = 0; i < quests.Length; i++) {
            if (QuestSlots != null && QuestSlots[i].OldQuest != null) {
                quests[i] = QuestSlots[i].OldQuest;
            } else {
                // Empty slots are filled with a new settlement offer, so callers always get six
                // entries.
                quests[i] = QuestGenerator.GenerateQuest (true, false);
            }
        }

        return quests;
    }
}
