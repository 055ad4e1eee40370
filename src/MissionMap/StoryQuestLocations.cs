/*
 * Moves a map marker to the location configured for the player's current story quest. It hides the
 * marker when there is no story quest or no entry for its ID. Placement runs once in Awake and
 * again on each HubEvents.OnStoryQuestUpdated while enabled.
 */
using UnityEngine;

namespace MissionMap
{
    public class StoryQuestLocations : MonoBehaviour
    {
        [System.Serializable]
        public class StoryQuest
        {
            public StoryQuestID QuestID;
            public Transform QuestLocation;
        }

        public MapLocation StoryQuestMapLocation;
        public StoryQuest[] StoryQuests;

        #region Unity Functions
        private void OnEnable()
        {
            HubEvents.OnStoryQuestUpdated += PlaceStoryQuest;
        }

        private void OnDisable()
        {
            HubEvents.OnStoryQuestUpdated -= PlaceStoryQuest;
        }

        private void Awake()
        {
            PlaceStoryQuest();
        }
        #endregion Unity Functions

        #region Auxiliary Functions
        private void PlaceStoryQuest()
        {
            if (QuestManager.StoryQuest == null)
            {
                StoryQuestMapLocation.gameObject.SetActive(false);
                return;
            }

            StoryQuestID storyQuestID = QuestManager.StoryQuest.StoryQuestID;
            // The first entry with the matching ID wins, and later duplicates are ignored.
            int index = System.Array.FindIndex(StoryQuests, x => x.QuestID == storyQuestID);
            if(index == -1)
            {
                StoryQuestMapLocation.gameObject.SetActive(false);
                return;
            }

            // Only the position is copied from the quest location; rotation and scale stay the
            // marker's own.
            StoryQuestMapLocation.transform.position = StoryQuests[index].QuestLocation.position;
            StoryQuestMapLocation.gameObject.SetActive(true);
            
        }
        #endregion Auxiliary Functions

        #region API Functions
        #endregion API Functions
    }
}
