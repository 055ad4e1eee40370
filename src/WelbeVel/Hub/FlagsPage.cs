using UnityEngine;
using WelbeVel.Analytics;

namespace WelbeVel.Hub
{
    /// <summary>
    /// Base of the flag-style shop lists (SailsPage): the current showcase ship, the building's
    /// flag tab for levels and prices, and the buy path, which pays with hard currency and saves
    /// the unlock.
    /// </summary>
    public abstract class FlagsPage : BuySelectListPage<Database.Flag>
    {
        public FlagListItem ListItem;

        protected GaragePlayer _garagePlayer;
        protected FlagsTab _flagsTab;
        protected GlobalStats _globalStats;
        protected string item = string.Empty;

        /// <summary>
        /// The row shown as selected while the ship has no saved id.
        /// </summary>
        [SerializeField]
        protected int _defaultSeltect;

        protected override void Init()
        {
            _globalStats = Database.Instance.GlobalStats;
            Load();
            base.Init();
        }

        protected override void OnClickBuy(int index, BuySelectListItem listItem)
        {
            if (Account.Instance.HardCurrencyProperty.PurchaseItem(listItem.price, listItem.BuyButton.transform.position))
            {
                _unLockedItem.Add(ShopList[index].ID);
                Save();
                UpdateList();
                AnalyticsManager.CreateEvent("Bought Flags", ShopList[index].ID);
            }
        }
    }
}
