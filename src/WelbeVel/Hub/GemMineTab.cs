using UnityEngine;

namespace WelbeVel.Hub
{
    /// <summary>
    /// The gem mine tab of a building: a run of MaxHours fills the cart with GemAmount gems.
    /// </summary>
    public class GemMineTab : MonoBehaviour
    {
        public int GemAmount = 5;
        public int MaxHours = 24;
    }
}
