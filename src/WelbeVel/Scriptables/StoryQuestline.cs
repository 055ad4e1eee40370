using UnityEngine;

namespace WelbeVel.Scriptables
{
    /// <summary>
    /// The story questline asset, the counterpart of MainQuestline.
    /// </summary>
    [CreateAssetMenu(fileName = "StoryQuestline", menuName = "Warships/StoryQuestline", order = 1)]
    public class StoryQuestline : ScriptableObject
    {
    }
}
