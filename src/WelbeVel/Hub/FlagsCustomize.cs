/*
 * Previews a flag by writing its id into the current ship's save stats and calling
 * ShipStatsChanged, but writes the save only when the player equips. The fields index and
 * equippedItem are positions in _unLockedItem and are shared by the button handlers. OnEnable sets
 * both from the ship's saved flag. OnDisable writes the equipped flag back, which undoes any
 * preview left unsaved.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Analytics;
using WelbeVel.Garage;
using WelbeVel.UI;

namespace WelbeVel.Hub
{
    /// <summary>
    /// Flag picker, built like SkinsCustomize: next/previous preview the unlocked flags ("Default"
    /// first and always there) on the current showcase ship without saving, equip saves the ship,
    /// and leaving puts the equipped flag back.
    /// </summary>
    public class FlagsCustomize : BuySelectListPage<Database.Flag>
    {
        public FlagListItem ListItem;
        public GarageMenu GarageMenu;

        public UIButton NextButton;
        public UIButton PreviousButton;
        public UIButton EquipButton;

        public GameObject NoItems;

        /// <summary>
        /// index is the flag being previewed and equippedItem the saved one; equippedItem is -1
        /// when the ship's saved id is not in the unlocked list.
        /// </summary>
        protected int index;
        protected int equippedItem;

        protected override BuySelectListItem ListItemPrefab => ListItem;
        protected override List<Database.Flag> ShopList => Database.Instance.Flags;

        public override string SaveID => "FlagsUnlocks";

        protected override void OnEnable()
        {
            base.OnEnable();

            NextButton.onClick.AddListener(ShowNextItem);
            PreviousButton.onClick.AddListener(ShowPreviousItem);
            EquipButton.onClick.AddListener(EquipItem);

            // When no menu is assigned in the Inspector, the item-select instance registered as
            // "Shop" is used instead.
            if (GarageMenu == null)
                GarageMenu = ItemSelect<GaragePlayer>.GetInstance("Shop") as GarageMenu;

            // With no garage menu or no ship there is nothing to preview, so loading and the
            // button setup are skipped.
            if (GarageMenu == null || GarageMenu.CurrentItem == null)
                return;

            Load();
            // A save that lacks "Default" gets it at position 0, so the list has at least one
            // entry from here on.
            if (!_unLockedItem.Contains("Default"))
                _unLockedItem.Insert(0, "Default");

            // Preview starts on the equipped flag; if it is -1, Next goes to 0 (-1 + 1 is below
            // Count) and Previous goes to the last entry.
            equippedItem = GetIndex();
            index = equippedItem;

            // When only "Default" is unlocked, the arrows are hidden and NoItems is shown instead.
            bool showButtons = _unLockedItem.Count > 1;
            PreviousButton.gameObject.SetActive(showButtons);
            NextButton.gameObject.SetActive(showButtons);
            if (NoItems != null)
                NoItems.SetActive(!showButtons);
            EquipButton.gameObject.SetActive(false);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            NextButton.onClick.RemoveListener(ShowNextItem);
            PreviousButton.onClick.RemoveListener(ShowPreviousItem);
            EquipButton.onClick.RemoveListener(EquipItem);

            // Putting the equipped id back and refreshing the ship undoes an unsaved preview; when
            // equippedItem is -1, nothing is written back.
            if (GarageMenu != null && GarageMenu.CurrentItem != null && equippedItem != -1)
            {
                SetID(_unLockedItem[equippedItem]);
                GarageMenu.CurrentItem.ShipStatsChanged();
            }
        }

        void ShowNextItem()
        {
            // Wraps around: with three entries, Next from index 2 goes to 0.
            Show(index + 1 < _unLockedItem.Count ? index + 1 : 0);
        }

        void ShowPreviousItem()
        {
            // Wraps around: Previous from index 0 goes to Count - 1.
            Show(index > 0 ? index - 1 : _unLockedItem.Count - 1);
        }

        void Show(int newIndex)
        {
            index = newIndex;
            SetID(_unLockedItem[index]);
            GarageMenu.CurrentItem.ShipStatsChanged();
            // Equip is offered only while the preview differs from the saved flag.
            EquipButton.gameObject.SetActive(index != equippedItem);
        }

        void EquipItem()
        {
            SetID(_unLockedItem[index]);
            // Only here is the ship saved; updating equippedItem makes OnDisable restore this flag
            // rather than the old one.
            GarageMenu.CurrentItem.Save();
            equippedItem = index;
            EquipButton.gameObject.SetActive(false);
            AnalyticsEvent(_unLockedItem[index]);
        }

        protected virtual void AnalyticsEvent(string eventID)
        {
            AnalyticsManager.CreateEvent("Set Flags/Flags Customization", eventID);
        }

        protected virtual void SetID(string ID)
        {
            GarageMenu.CurrentItem.ShipSaveStats.FlagId = ID;
        }

        /// <summary>
        /// -1 when the equipped id is not in the unlocked list.
        /// </summary>
        protected virtual int GetIndex()
        {
            // An empty id is "Default".
            string id = GarageMenu.CurrentItem.ShipSaveStats.FlagId;
            // IndexOf gives -1 when the id is not unlocked.
            return _unLockedItem.IndexOf(string.IsNullOrEmpty(id) ? "Default" : id);
        }

        // A picker, not a list: no list items.
        protected override BuySelectListItem GetListItem(int index, int shopListIndex)
        {
            return null;
        }

        protected override void SetListdata(BuySelectListItem listItem, Database.Flag shopItem, int index)
        {
        }

        protected override bool NullCheck()
        {
            return ShopList == null;
        }
    }
}
