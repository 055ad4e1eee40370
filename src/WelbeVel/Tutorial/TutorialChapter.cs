using UnityEngine;

namespace WelbeVel.Tutorial
{
    /// <summary>
    /// A tutorial narrative chapter, attached to an objective as its Narrative.
    /// </summary>
    public class TutorialChapter : ScriptableObject
    {
    }
}
