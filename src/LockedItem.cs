/*
 * Shows a locked entry; clicking it opens the hub's upgrade page.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockedItem : MonoBehaviour
{
    public Text Level;

    public void OnClick()
    {
        HubEvents.OpenUpgradePage();
    }
}
