using System.Collections.Generic;
using UnityEngine;

namespace MissionMap
{
    /// <summary>
    /// Answers the settlement boards' request for offers: each settlement gets six new settlement
    /// offers on its first request and the same ones after that, for as long as the map holds this.
    /// An accepted offer is emptied, so later requests leave its slot empty.
    /// </summary>
    public class SettlementQuests : MonoBehaviour
    {
        private Dictionary<LocationID, Quest[]> offers = new Dictionary<LocationID, Quest[]>();

        private void OnEnable()
        {
            MissionMapEvents.OnRequestSettlementQuests += OnRequestSettlementQuests;
            MissionMapEvents.OnAcceptQuest += OnAcceptQuest;
        }

        private void OnDisable()
        {
            MissionMapEvents.OnRequestSettlementQuests -= OnRequestSettlementQuests;
            MissionMapEvents.OnAcceptQuest -= OnAcceptQuest;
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

        private void OnAcceptQuest(int questID)
        {
            foreach (Quest[] quests in offers.Values)
                for (int i = 0; i < quests.Length; i++)
                    if (quests[i] != null && quests[i].QuestID == questID)
                        quests[i] = null;
        }
    }
}
