using UnityEngine;
using WelbeVel.InfoScreens.Api;

namespace WelbeVel.InfoScreens.Impl
{
    /// <summary>
    /// An info panel: showing it activates its GameObject, hiding it deactivates it.
    /// </summary>
    public class InfoScreen : MonoBehaviour, IScreen
    {
        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
