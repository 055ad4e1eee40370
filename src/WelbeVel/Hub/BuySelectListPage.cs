using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Serialize;

namespace WelbeVel.Hub
{
    /// <summary>
    /// A shop page listing ShopList, one list item per entry, made under ListParent. Each refresh
    /// fills the items through SetListdata; a click on an item calls the handler of the state it
    /// shows. The ids of the unlocked entries are saved as XML in SecurePlayerPrefs under SaveID.
    /// </summary>
    public abstract class BuySelectListPage<T> : PageBase
    {
        public Transform ListParent;

        protected List<string> _unLockedItem = new List<string>();
        protected List<BuySelectListItem> _listItem = new List<BuySelectListItem>();

        bool _initialized;

        protected abstract BuySelectListItem ListItemPrefab { get; }
        protected abstract List<T> ShopList { get; }

        public abstract string SaveID { get; }

        /// <summary>
        /// Runs on the first refresh and builds the list.
        /// </summary>
        protected virtual void Init()
        {
            _initialized = true;
            UpdateList();
        }

        protected override void MenuUpdate()
        {
            if (_initialized)
                UpdateList();
            else
                Init();
        }

        public void UpdateList()
        {
            if (NullCheck())
                return;

            for (int i = 0; i < ShopList.Count; i++)
            {
                BuySelectListItem listItem = GetListItem(i, i);
                if (listItem != null)
                    SetListdata(listItem, ShopList[i], i);
            }
        }

        /// <summary>
        /// The item of row index, made from ListItemPrefab the first time; its button then acts on
        /// ShopList[shopListIndex].
        /// </summary>
        protected virtual BuySelectListItem GetListItem(int index, int shopListIndex)
        {
            if (index < _listItem.Count)
                return _listItem[index];

            BuySelectListItem listItem = Instantiate(ListItemPrefab, ListParent);
            listItem.BuyButton.onClick.AddListener(() => OnClick(shopListIndex, listItem));
            _listItem.Add(listItem);
            return listItem;
        }

        void OnClick(int index, BuySelectListItem listItem)
        {
            switch (listItem.State)
            {
                case ActiveType.Select:
                    OnClickSelect(index, listItem);
                    break;
                case ActiveType.LevelRequired:
                    OnLevelRequired(index, listItem);
                    break;
                default:
                    OnClickBuy(index, listItem);
                    break;
            }
        }

        protected abstract void SetListdata(BuySelectListItem listItem, T shopItem, int index);

        protected virtual void OnClickSelect(int index, BuySelectListItem listItem)
        {
        }

        protected virtual void OnClickBuy(int index, BuySelectListItem listItem)
        {
        }

        protected virtual void OnLevelRequired(int index, BuySelectListItem listItem)
        {
        }

        /// <summary>
        /// True when there is nothing to build the list from.
        /// </summary>
        protected virtual bool NullCheck()
        {
            return ShopList == null || ListItemPrefab == null;
        }

        protected void Load()
        {
            _unLockedItem = SerializeToString.XmlDeserializeFromString<List<string>>(SecurePlayerPrefs.GetString(SaveID, string.Empty)) ?? new List<string>();
        }

        protected void Save()
        {
            SecurePlayerPrefs.SetString(SaveID, SerializeToString.XmlSerializeToString(_unLockedItem));
        }
    }
}
