using UnityEngine;

namespace WelbeVel.Hub
{
    /// <summary>
    /// Marks a building whose menu has the skin customisation.
    /// </summary>
    public class SkinsTab : MonoBehaviour
    {
    }
}
