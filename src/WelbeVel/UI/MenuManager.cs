using System;
using UnityEngine;

namespace WelbeVel.UI
{
    /// <summary>
    /// Opens the game's menus by ID, the name of the menu's GameObject among Menus, and announces it
    /// through HubEvents. The callers open their menus outside the menu stack (inStack false), over
    /// whatever is shown.
    /// </summary>
    public class MenuManager : Singleton<MenuManager>
    {
        public GameObject[] Menus = new GameObject[0];

        public void OpenMenu(string id, bool inStack, bool keepCurrent = false)
        {
            GameObject menu = Array.Find(Menus, m => m.name == id);
            if (menu == null)
            {
                Debug.LogError("MenuManager: no menu " + id);
                return;
            }

            menu.SetActive(true);
            HubEvents.MenuOpened(id);
        }
    }
}
