/*
 * Runs a carousel over a list of MonoBehaviour items in which only the item at the current index
 * is active, stepped by next and previous buttons that either stop at the ends or wrap around.
 * Items come lazily from SpawnShopItems, which subclasses supply. ShowItem records the index,
 * toggles visibility and raises OnItemChanged. Each component registers under its ID in a static
 * table that GetInstance searches, and the pose of a camera focus point, captured in Awake, is
 * restored when the menu opens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.UI;

namespace WelbeVel.Garage
{
    public abstract class ItemSelect<T> : MonoBehaviour, IMenuOpen where T : MonoBehaviour
    {
        /// <summary>
        /// Key in the static instance table; components sharing an ID share one entry.
        /// </summary>
        public string ID;
        /// <summary>
        /// The field is static in a generic class, so each closed type T has its own table.
        /// </summary>
        private static Dictionary<string, ItemSelect<T>> _instances = new Dictionary<string, ItemSelect<T>>();

        public Action OnItemChanged;
        public Action OnSpawnShopItems;

        #region SELECT_ITEM

        [Header("Item Select Buttons")]
        public bool clampItemSelect;

        public UIButton NextButton;
        public UIButton PreviousButton;

        public Transform ItemParent;

        public virtual T CurrentItem
        {
            get
            {
                // Returns null for a missing or empty list; otherwise it returns the current item
                // with the index clamped.
                return (Items != null && Items.Count > 0) ? GetItem() : null;
            }
        }

        public List<T> Items { get; protected set; }

        public virtual int CurrentItemIndex
        {
            get
            {
                return _currentItemIndex;
            }
            set
            {
                // The raw value is stored, and ShowItem then overwrites it with the clamped index:
                // setting 10 with 4 items shows and keeps index 3.
                _currentItemIndex = value;
                ShowItem(Mathf.Clamp(value, 0, Items.Count - 1));
            }
        }
        /// <summary>
        /// -1 means nothing has been shown yet; GetItem() clamps it to the first item.
        /// </summary>
        protected int _currentItemIndex = -1;

        #endregion

        #region FOCUS_POINT

        [Header("Camera")]
        public Transform FocusPoint;

        /// <summary>
        /// Captured in Awake and restored by ResetFocus.
        /// </summary>
        protected Quaternion FocusPointRotation;
        protected Vector3 FocusPointPosition;
        public bool ResetFocusPoint = true;

        #endregion

        #region INIT

        protected virtual void Awake()
        {
            // Awake registers only if the ID is free, and OnDestroy removes only its own entry, so a
            // duplicate's destruction leaves the first registered.
            if (_instances != null && !_instances.ContainsKey(ID))
            {
                _instances.Add(ID, this);
            }

            // A subclass that fills Items before base.Awake runs skips spawning.
            if (Items == null)
            {
                Items = SpawnShopItems();
            }

            if (FocusPoint != null)
            {
                FocusPointRotation = FocusPoint.transform.rotation;
                FocusPointPosition = FocusPoint.transform.position;
            }
        }

        protected virtual void Start()
        {

        }

        protected virtual void OnDestroy()
        {
            if (_instances != null && GetInstance(ID) == this)
            {
                _instances.Remove(ID);
            }
        }

        protected virtual void OnEnable()
        {
            // Clearing first stops repeated enables from adding each button handler twice.
            ResetListeners();

            if (NextButton != null)
            {
                NextButton.onClick.AddListener(ShowNextItem);
            }

            if (PreviousButton != null)
            {
                PreviousButton.onClick.AddListener(ShowPreviousItem);
            }
        }

        void ResetListeners()
        {
            if (NextButton != null)
            {
                NextButton.onClick.RemoveListener(ShowNextItem);
            }

            if (PreviousButton != null)
            {
                PreviousButton.onClick.RemoveListener(ShowPreviousItem);
            }
        }

        protected virtual void OnDisable()
        {
            ResetListeners();
            // Deselects the current item on disable; SelectItem ignores -1 and other out-of-range
            // indexes.
            SelectItem(CurrentItemIndex, false, false);
        }

        #endregion

        protected virtual void Update()
        {

        }

        #region ITEM

        /// <summary>
        /// The base version raises OnSpawnShopItems and returns null, so a subclass must override
        /// it to supply items.
        /// </summary>
        protected virtual List<T> SpawnShopItems()
        {
            if (OnSpawnShopItems != null)
            {
                OnSpawnShopItems();
            }
            return null;
        }

        protected virtual bool ItemOwned(int index)
        {
            return true;
        }

        /// <summary>
        /// The index is used as given, so callers clamp or wrap it first. Items are spawned if
        /// missing, then visibility is updated and OnItemChanged is raised.
        /// </summary>
        protected virtual void ShowItem(int index)
        {
            _currentItemIndex = index;

            if (Items == null)
            {
                Items = SpawnShopItems();
            }

            ShowItems();
            ItemChanged();
        }

        protected virtual void ShowItems()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].gameObject.SetActive(_currentItemIndex == i);
            }
        }

        protected void SelectItem(int index, bool currentItem, bool select)
        {
            // An invalid index or a null entry returns without effect. Otherwise currentItem
            // chooses OnSelect, which receives select and the index, over OnDeselect.
            if (Items == null || index < 0 || index >= Items.Count || Items[index] == null)
            {
                return;
            }

            IGarageItem item = GetItem(index).GetComponent<IGarageItem>();

            if (item != null)
            {
                if (currentItem)
                    item.OnSelect(select, index);
                else
                    item.OnDeselect();
            }
        }

        protected virtual T GetItem()
        {
            return Items[Mathf.Clamp(_currentItemIndex, 0, Items.Count - 1)];
        }

        /// <summary>
        /// Returns null for an empty list and clamps any other index: 7 with 3 items gives item 2.
        /// </summary>
        public virtual T GetItem(int index)
        {
            var length = Items.Count;

            if (length == 0)
            {
                return null;
            }

            index = Mathf.Clamp(index, 0, length - 1);

            return Items[index];
        }

        public virtual void ShowNextItem()
        {
            if (clampItemSelect)
            {
                if (CurrentItemIndex + 1 < Items.Count)
                {
                    ShowItem(CurrentItemIndex + 1);
                }
            }
            else
            {
                // When wrapping with 4 items, next from index 3 is Repeat(4, 4) = 0.
                ShowItem((int)Mathf.Repeat(CurrentItemIndex + 1, Items.Count));
            }
        }

        public virtual void ShowPreviousItem()
        {
            if (clampItemSelect)
            {
                if (CurrentItemIndex - 1 >= 0)
                {
                    ShowItem(CurrentItemIndex - 1);
                }
            }
            else
            {
                // When wrapping with 4 items, previous from index 0 is Repeat(-1, 4) = 3.
                ShowItem((int)Mathf.Repeat(CurrentItemIndex - 1, Items.Count));
            }
        }

        /// <summary>
        /// Returns null for an unknown ID.
        /// </summary>
        public static ItemSelect<T> GetInstance(string id)
        {
            if (_instances != null && _instances.ContainsKey(id))
            {
                return _instances[id];
            }
            return null;
        }

        #endregion

        #region MENU_OPEN

        public virtual void MenuOpen()
        {
            // Reapplies the current index so item visibility matches after reopening; -1 (nothing
            // shown yet) shows the first item.
            ShowItem(Mathf.Clamp(CurrentItemIndex, 0, Items.Count - 1));

            if (ResetFocusPoint)
            {
                ResetFocus();
            }
        }

        #endregion

        #region FOCUS_POINT

        public virtual void ResetFocus()
        {
            // Puts the focus point back at the pose captured in Awake.
            if (FocusPoint != null)
            {
                FocusPoint.transform.rotation = FocusPointRotation;
                FocusPoint.transform.position = FocusPointPosition;
            }
        }

        #endregion

        public virtual void ItemChanged(BuildingType buildingType = BuildingType.None)
        {
            if (OnItemChanged != null)
            {
                OnItemChanged();
            }
        }
    }
}
