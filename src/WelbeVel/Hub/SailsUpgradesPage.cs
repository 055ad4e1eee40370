/*
 * Shop list of sail upgrades; each item shows its name, description, boost and icon, with a button
 * to select, buy or see the level required. The equipped upgrade is stored on the account in
 * CurrentSailUpgradeId, and bought ids go into the list saved as "SailUpgrades". Init loads that
 * list before the base init. A purchase equips the upgrade, redraws the list and saves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.Analytics;
using WelbeVel.Garage;

namespace WelbeVel.Hub {
    public class SailsUpgradesPage : BuySelectListPage<SailsModifiere> {
        protected override BuySelectListItem ListItemPrefab => UpgradeListItem;
        protected override List<SailsModifiere> ShopList => Database.Instance.SailsUpgrades;

        public override string SaveID => "SailUpgrades";

        public UpgradeListItem UpgradeListItem;

        protected GaragePlayer _garagePlayer;
        protected GlobalStats _globalStats;

        private string item = string.Empty;

        protected override void Init () {
            _globalStats = Database.Instance.GlobalStats;

            Load ();
            base.Init ();
        }

        protected override void MenuUpdate () {
            _garagePlayer = ((GarageMenu) ItemSelect<GaragePlayer>.GetInstance ("Shop")).GetItem (Account.Instance.CurrentShipId.Property);
            base.MenuUpdate ();
        }

        protected override void SetListdata (BuySelectListItem ListItem, SailsModifiere ShopItem, int index) {
            UpgradeListItem upgrade = (UpgradeListItem) ListItem;

            // An upgrade tied to a treasure stays hidden until that treasure id is among the
            // account's collected treasures.
            if (ShopItem.TreasureRequirement && Account.Instance.CollectedTreasures.Property.FindIndex (x => x == ShopItem.TreasureID) == -1) {
                upgrade.gameObject.SetActive (false);
                return;
            }

            item = ShopItem.name;
            upgrade.SetName (ShopItem.Name);
            upgrade.SetDescription (ShopItem.Description);
            upgrade.SetItemDescription (ShopItem.Boost);

            upgrade.SetIcon (ShopItem.Icon);

            ListItem.Select = false;
            // The account's equipped upgrade comes first, then bought or "Default" items, then the
            // level check, and otherwise a price.
            if (Account.Instance.CurrentSailUpgradeId.Property == ShopItem.ID) {
                ListItem.Select = true;
                ListItem.SetButtonState (WelbeVel.Hub.ActiveType.Select);

            } else if (_unLockedItem.Contains (ShopItem.ID) || ShopItem.ID == "Default") {
                ListItem.SetButtonState (WelbeVel.Hub.ActiveType.Select);

            } else if (ShopItem.ShopLvlRequired > MenuData.GetLevel ()) {
                ListItem.SetLevel (ShopItem.ShopLvlRequired + 1); //+1 so it represents the player level needed to buy
                ListItem.SetButtonState (WelbeVel.Hub.ActiveType.LevelRequired);
            } else {
                // Example: Price 0.5 with SailsUpgradeMaxPrice 300 costs 150.
                ListItem.SetPrice (Mathf.RoundToInt (ShopItem.Price * _globalStats.SailsUpgradeMaxPrice));
                ListItem.SetButtonState (WelbeVel.Hub.ActiveType.Buy);
            }
        }

        protected override void OnClickSelect (int index, BuySelectListItem listItem) {
            Account.Instance.CurrentSailUpgradeId.Property = ShopList[index].ID;
            UpdateList ();
            HubEvents.SailsSelected ();
        }

        protected override void OnClickBuy (int index, BuySelectListItem listItem) {
            string id = ShopList[index].ID;
            // A failed purchase changes nothing; on success the id is added once, equipped, and
            // the unlock list is saved.
            if (Account.Instance.HardCurrencyProperty.PurchaseItem (listItem.price, listItem.BuyButton.transform.position)) {
                _listItem[index].SetButtonState (WelbeVel.Hub.ActiveType.Select);
                if (!_unLockedItem.Contains (id)) {
                    _unLockedItem.Add (id);
                }
                Account.Instance.CurrentSailUpgradeId.Property = ShopList[index].ID;
                UpdateList ();

                Save ();
                AnalyticsManager.CreateEvent ("Bought Sails", ShopList[index].name);
            }
        }

        /// <summary>
        /// Every level-required click opens the upgrade page, whatever the item.
        /// </summary>
        protected override void OnLevelRequired (int index, BuySelectListItem listItem) {
            HubEvents.OpenUpgradePage ();
        }
    }
}
