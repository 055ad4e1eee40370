/*
 * Sail shop list built on the flags page. Each Database sail becomes an item whose button shows
 * select, level required or buy. Checks run in order: the equipped sail, then unlocked or
 * "Default" sails, then the flag category's unlock level against the menu level; any other sail
 * shows a price. Selecting saves the sail on the current ship and redraws the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.Analytics;
using WelbeVel.Garage;

namespace WelbeVel.Hub {
    public class SailsPage : FlagsPage {
        protected override BuySelectListItem ListItemPrefab => ListItem;
        protected override List<Database.Flag> ShopList => Database.Instance.Sails;

        public override string SaveID => "SailsUnlocks";

        protected override void MenuUpdate () {
            // Uses the garage item for the account's current ship; the base runs only when the
            // menu data has a FlagsTab.
            _garagePlayer = ((GarageMenu) ItemSelect<GaragePlayer>.GetInstance ("Shop")).GetItem (Account.Instance.CurrentShipId.Property);
            _flagsTab = MenuData.GetMenuTab<FlagsTab> ();
            if (_flagsTab != null) {
                base.MenuUpdate ();
            }
        }

        protected override void SetListdata (BuySelectListItem ListItem, Database.Flag ShopItem, int index) {
            FlagListItem flagListItem = (FlagListItem) ListItem;
            flagListItem.FlagIconImage.sprite = ShopItem.Icon;
            // Outline and shadow are added once per icon; the Outline check stops repeated redraws
            // from stacking them.
            if (ShopItem.HasMenuOutline && flagListItem.FlagIconImage.GetComponent<Outline> () == null) {
                Outline o = flagListItem.FlagIconImage.gameObject.AddComponent<Outline> ();
                Shadow s = flagListItem.FlagIconImage.gameObject.AddComponent<Shadow> ();

                o.effectColor = s.effectColor = new Color (.152f, .0667f, .0275f, .6275f);
                o.effectDistance = s.effectDistance = new Vector2 (1, -1);
            }
            // Ends up holding the last item filled in.
            item = ShopItem.ID;
            ListItem.Select = false;

            // With no saved sail, the item at _defaultSeltect counts as equipped.
            if (_garagePlayer.ShipSaveStats.SailId == ShopItem.ID || (string.IsNullOrEmpty (_garagePlayer.ShipSaveStats.SailId) && _defaultSeltect == index)) {
                ListItem.Select = true;
                ListItem.SetButtonState (WelbeVel.Hub.ActiveType.Select);
            } else if (_unLockedItem.Contains (ShopItem.ID) || ShopItem.ID == "Default") {
                ListItem.SetButtonState (WelbeVel.Hub.ActiveType.Select);
            } else {
                var unlockInfo = _flagsTab.GetFlagUnlockInfo (ShopItem.FlagCat);
                if (unlockInfo.LockedLevel > MenuData.GetLevel ()) {
                    ListItem.SetLevel (unlockInfo.LockedLevel + 1); //+1 so it represents the player level needed to buy
                    ListItem.SetButtonState (WelbeVel.Hub.ActiveType.LevelRequired);
                } else {
                    // Example: unlockInfo.Price 0.25 with SailsMaxPrice 400 gives a price of 100.
                    ListItem.SetPrice (Mathf.RoundToInt (unlockInfo.Price * _globalStats.SailsMaxPrice));
                    ListItem.SetButtonState (WelbeVel.Hub.ActiveType.Buy);
                }
            }
        }

        protected override void OnClickSelect (int index, BuySelectListItem listItem) {
            // Saves the ship at once and redraws, so the select mark moves to the new item.
            _garagePlayer.ShipSaveStats.SailId = ShopList[index].ID;
            _garagePlayer.Save ();
            UpdateList ();
            AnalyticsManager.CreateEvent ("Set Flags/Sails Customization", ShopList[index].ID);
        }
    }
}
