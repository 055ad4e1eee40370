using System;
using UnityEngine;

namespace WelbeVel.UI
{
    /// <summary>
    /// Opens the game's menus by ID, the name of the menu's GameObject among Menus. Opening a menu
    /// closes the current one unless keepCurrent is set; a menu opened in the stack becomes the
    /// current menu, one opened outside it is shown over the current menu without taking its place.
    /// Opening and closing are announced through HubEvents.
    /// </summary>
    public class MenuManager : Singleton<MenuManager>
    {
        public GameObject[] Menus = new GameObject[0];
        protected GameObject _currentMenu;

        public void OpenMenu(string id, bool inStack, bool keepCurrent = false)
        {
            GameObject menu = Array.Find(Menus, m => m.name == id);
            if (menu == null)
            {
                Debug.LogError("MenuManager: no menu " + id);
                return;
            }

            if (!keepCurrent && _currentMenu != null && _currentMenu != menu)
            {
                _currentMenu.SetActive(false);
                HubEvents.MenuClosed(_currentMenu.name);
            }

            menu.SetActive(true);
            if (inStack)
                _currentMenu = menu;
            HubEvents.MenuOpened(id);
        }
    }
}
