using System.Collections.Generic;
using UnityEngine;

namespace MissionMap
{
    /// <summary>
    /// Answers the settlement boards' request for offers: each settlement gets six new settlement
    /// offers on its first request and the same ones after that, for as long as the map holds this.
    /// The board itself hides the ones accepted.
    /// </summary>
    public class SettlementQuests : MonoBehaviour
    {
        private Dictionary<LocationID, Quest[]> offers = new Dictionary<LocationID, Quest[]>();

        private void OnEnable()
        {
            MissionMapEvents.OnRequestSettlementQuests += OnRequestSettlementQuests;
        }

        private void OnDisable()
        {
            MissionMapEvents.OnRequestSettlementQuests -= OnRequestSettlementQuests;
        }

        private Quest[] OnRequestSettlementQuests(LocationID settlementID)
        {
            Quest[] quests;
            if (!offers.TryGetValue(settlementID, out quests))
            {
                quests = new Quest[6];
                for (int i = 0; i < quests.Length; i++)
                    quests[i] = QuestGenerator.GenerateQuest(true, false);
                offers.Add(settlementID, quests);
            }
            return quests;
        }
    }
}
