/*
 * Skin picker for the ship on screen, shown as a previous/next carousel over the skins unlocked
 * for that ship's class. OnEnable loads the unlocks, builds _unlockedSkins with "Default" first,
 * and points index and equippedItem at the saved skin. Next and previous write the skin to the
 * ship's save stats as a preview without saving, and Equip saves the ship. OnDisable writes the
 * equipped skin back, which drops an unsaved preview.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.Analytics;
using WelbeVel.Garage;
using WelbeVel.UI;

namespace WelbeVel.Hub {
    public class SkinsCustomize : BuySelectListPage<Database.Skin> {

        public FlagListItem ListItem;

        protected SkinsTab _skinsTab;
        public GarageMenu GarageMenu;

        public UIButton NextButton;
        public UIButton PreviousButton;
        public UIButton EquipButton;

        public GameObject NoItems;

        protected int index = 0;
        /// <summary>
        /// Position of the saved skin in _unlockedSkins, or -1 when it is not there; index is the
        /// skin being shown.
        /// </summary>
        protected int equippedItem = 0;
        protected List<Database.Skin> _unlockedSkins = new List<Database.Skin>();
        protected string item = string.Empty;

        protected override BuySelectListItem ListItemPrefab => ListItem;
        protected override List<Database.Skin> ShopList => Database.Instance.Skins;

        public override string SaveID => "SkinUnlocks";

        protected override void Init() {
            Load();
            base.Init();

            // "Default" is always counted as unlocked.
            if (!_unLockedItem.Contains("Default")) {
                _unLockedItem.Add("Default");
            }
        }

        protected override void OnEnable() {
            base.OnEnable();

            if (NextButton != null) {
                NextButton.onClick.AddListener(ShowNextItem);
            }
            if (PreviousButton != null) {
                PreviousButton.onClick.AddListener(ShowPreviousItem);
            }
            if (EquipButton != null) {
                EquipButton.onClick.AddListener(EquipItem);
            }

            if (GarageMenu == null) {
                GarageMenu = ItemSelect<GaragePlayer>.GetInstance("Shop") as GarageMenu;
            }

            if(GarageMenu == null || GarageMenu.CurrentItem == null) {
                // Without a garage item this returns before subscribing to OnItemChanged.
                return;
            }

            // Reloads the saved unlocks each time the page opens.
            Load();

            SetUnlockedSkinList();                          //Get the list of unlocked items of the current shipclass
            equippedItem = GetIndex();                      //Get the equipped item
            index = equippedItem;                           //Set the selected item to the equipped one

            bool showButtons = _unlockedSkins.Count > 1;    //Show the buttons only if there are enough unlocked items to switch between them

            if (PreviousButton != null) {
                PreviousButton.gameObject.SetActive(showButtons);
            }
            if (NextButton != null) {
                NextButton.gameObject.SetActive(showButtons);
            }
            if (NoItems != null) {
                NoItems.SetActive(!showButtons);
            }

            //Update the list when the ship changed
            GarageMenu.OnItemChanged += OnItemChanged;
        }

        protected override void OnDisable() {
            base.OnDisable();

            if (NextButton != null) {
                NextButton.onClick.RemoveListener(ShowNextItem);
            }

            if (PreviousButton != null) {
                PreviousButton.onClick.RemoveListener(ShowPreviousItem);
            }

            if (EquipButton != null) {
                EquipButton.onClick.RemoveListener(EquipItem);
            }

            if (GarageMenu == null) {
                return;
            }

            //Set the old skin back when exiting the customize menu without equipping
            if (GarageMenu.CurrentItem != null && _unlockedSkins != null && _unlockedSkins.Count > 0 && equippedItem != -1) {
                SetID(_unlockedSkins[equippedItem].ID);
                GarageMenu.CurrentItem.ShipStatsChanged();
            }

            GarageMenu.OnItemChanged -= OnItemChanged;
        }

        /// <summary>
        /// Runs when the garage switches ship; the carousel restarts at that ship's saved skin.
        /// </summary>
        protected void OnItemChanged() {
            // Rebuilds the skin list and finds the new ship's equipped skin in it.
            SetUnlockedSkinList();
            equippedItem = GetIndex();
            index = equippedItem;
        }

        protected override void MenuUpdate() {
            _skinsTab = MenuData.GetMenuTab<SkinsTab>();
            if (_skinsTab != null) {
                base.MenuUpdate();
            }
        }

        private void ShowNextItem() {
            index++;
            // With three skins, index 2 wraps to 0. When equippedItem is -1, the Equip button
            // shows for every skin.
            if (index >= _unlockedSkins.Count) {
                index = 0;
            }
            SetID(_unlockedSkins[index].ID);
            GarageMenu.CurrentItem.ShipStatsChanged();

            EquipButton.gameObject.SetActive(index != equippedItem);
        }

        private void ShowPreviousItem() {
            index--;
            // From -1 (saved skin not found) this reaches -2 and wraps to the last skin.
            if (index < 0) {
                index = _unlockedSkins.Count - 1;
            }
            SetID(_unlockedSkins[index].ID);
            GarageMenu.CurrentItem.ShipStatsChanged();

            EquipButton.gameObject.SetActive(index != equippedItem);
        }

        private void EquipItem() {
            // Writes and saves the shown skin, making it the one OnDisable restores.
            SetID(_unlockedSkins[index].ID);
            GarageMenu.CurrentItem.Save();

            equippedItem = index;

            EquipButton.gameObject.SetActive(false);
            AnalyticsEvent(_unlockedSkins[index].ID);
        }

        protected virtual void AnalyticsEvent(string eventID) {
            AnalyticsManager.CreateEvent("Set Skins/Skin Customization", eventID);
        }

        protected virtual void SetID(string ID) {
            GarageMenu.CurrentItem.ShipSaveStats.SkinId = ID;
        }

        protected virtual int GetIndex() {
            // Returns -1 when the saved skin is not in the unlocked list for this ship class; an empty id is "Default".
            return (_unlockedSkins.IndexOf(_unlockedSkins.Find(x => x.ID == GarageMenu.CurrentItem.ShipSaveStats.SkinId || (x.ID == "Default" && string.IsNullOrEmpty(GarageMenu.CurrentItem.ShipSaveStats.SkinId)))));
        }

        private void SetUnlockedSkinList() {
            // A new "Default" entry goes first, so it always sits at index 0; the saved "Default"
            // id is skipped so it does not appear twice.
            _unlockedSkins.Clear();
            int count = _unLockedItem.Count;
            Database.Skin firstSkin = new Database.Skin();
            firstSkin.ID = "Default";
            _unlockedSkins.Add(firstSkin);

            for (int i = 0; i < count; i++) {
                if (_unLockedItem[i] == "Default") {
                    continue;
                }

                var skin = Database.Instance.GetSkin(_unLockedItem[i]);
                // Keeps only skins for the current ship class; an id the database lacks is skipped.
                if (skin != null && GarageMenu.CurrentItem.PlayerShipData.ShipClass == skin.ShipClass) { 
                    _unlockedSkins.Add(skin);
                }
            }
        }

        //These Should Probably Do Nothing As There Is No List
        protected override BuySelectListItem GetListItem(int index, int shopListindex) {
            return null;
        }

        protected override void SetListdata(BuySelectListItem ListItem, Database.Skin ShopItem, int index) {
            
        }

        /// <summary>
        /// Reports a failed check only when Database.Instance.Skins is null.
        /// </summary>
        protected override bool NullCheck() {
            if (ShopList == null) {
                return true;
            }
            return false;
        }
    }
}
