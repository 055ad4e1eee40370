using UnityEngine;

namespace WelbeVel.Hub
{
    /// <summary>
    /// The quest-board tab of a building: the number of offers a settlement shows at level 0.
    /// </summary>
    public class QuestTab : MonoBehaviour
    {
        public int MinQuestAmount = 2;
    }
}
