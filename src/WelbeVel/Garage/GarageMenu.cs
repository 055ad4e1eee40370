using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.Garage
{
    /// <summary>
    /// The garage ship browser: one showcase ship per shop ship of the database, opening on the
    /// player's current ship. The shown ship is selected, so it builds its model.
    /// </summary>
    public class GarageMenu : ItemSelect<GaragePlayer>
    {
        public GaragePlayer ShipPrefab;

        protected override void Start()
        {
            base.Start();
            CurrentItemIndex = Singleton<Database>.Instance.GetShipIndex(Account.Instance.CurrentShipId.Property, true);
        }

        protected override List<GaragePlayer> SpawnShopItems()
        {
            base.SpawnShopItems();

            List<GaragePlayer> items = new List<GaragePlayer>();

            foreach (Database.Ship ship in Singleton<Database>.Instance.Ships)
            {
                if (ship.ShopItem)
                {
                    GaragePlayer item = Instantiate(ShipPrefab, ItemParent);
                    item.SpawnShip(ship.ID);
                    items.Add(item);
                }
            }
            return items;
        }

        protected override void ShowItems()
        {
            base.ShowItems();
            SelectItem(_currentItemIndex, true, true);
        }

        public GaragePlayer GetItem(string shipId)
        {
            return Items.Find(x => x.ShipID == shipId);
        }
    }
}
