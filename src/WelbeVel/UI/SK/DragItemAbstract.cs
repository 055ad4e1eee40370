using UnityEngine;

namespace WelbeVel.UI.SK
{
    /// <summary>
    /// An item that can be shown on a drag key.
    /// </summary>
    public abstract class DragItemAbstract : ScriptableObject
    {
        public Sprite sprite;
    }
}
