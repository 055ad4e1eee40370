using UnityEngine;

namespace WelbeVel.Hub
{
    /// <summary>
    /// Marks a building whose menu has the sail customisation.
    /// </summary>
    public class SailsTab : MonoBehaviour
    {
    }
}
