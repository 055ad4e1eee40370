/*
 * Runs the flags customization flow for sails: it reads the Database sails, saves unlocks under
 * "SailsUnlocks" and writes the choice to the ship's SailId. MenuUpdate runs the base only when
 * the menu data has a SailsTab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.Analytics;
using WelbeVel.Garage;

namespace WelbeVel.Hub {
    public class SailsCustomize : FlagsCustomize {
        protected SailsTab _sailsTab;

        protected override BuySelectListItem ListItemPrefab => ListItem;
        protected override List<Database.Flag> ShopList => Database.Instance.Sails;

        public override string SaveID => "SailsUnlocks";

        protected override void MenuUpdate () {
            _sailsTab = MenuData.GetMenuTab<SailsTab> ();
            if (_sailsTab != null) {
                base.MenuUpdate ();
            }
        }

        protected override void AnalyticsEvent (string eventID) {
            // Uses the same event category as the sail shop page.
            AnalyticsManager.CreateEvent ("Set Flags/Sails Customization", eventID);
        }

        protected override void SetID (string ID) {
            GarageMenu.CurrentItem.ShipSaveStats.SailId = ID;
        }

        protected override int GetIndex () {
            // Returns -1 when the equipped sail has not been unlocked; an empty id is "Default".
            string id = GarageMenu.CurrentItem.ShipSaveStats.SailId;
            return (_unLockedItem.IndexOf (string.IsNullOrEmpty (id) ? "Default" : id));
        }
    }
}
