using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

namespace WelbeVel.MiniGames.Treasury
{
    /// <summary>
    /// Base of the chest screens: the chest data, and the slot strip, where a click on a slot shows
    /// its chest. OnChanged runs whenever the data is saved and lists the save indices of the slot
    /// chests.
    /// </summary>
    public class BaseTreasureUI : MonoBehaviour
    {
        public TreasuryItemsData Data;
        public TreasurySlotItem[] SlotItems = new TreasurySlotItem[0];
        protected List<int> _slotOnlyTreasureIndex = new List<int>();

        protected virtual void Awake()
        {
            for (int i = 0; i < SlotItems.Length; i++)
            {
                int index = i;
                SlotItems[i].Button.onClick.AddListener(() => ShowTreasure(index));
            }
        }

        protected virtual void OnEnable()
        {
            LocalizationManager.OnLocalizeEvent += SetLocalizationText;
            Data.OnDataChanged += OnChanged;
            SetLocalizationText();
        }

        protected virtual void OnDisable()
        {
            LocalizationManager.OnLocalizeEvent -= SetLocalizationText;
            Data.OnDataChanged -= OnChanged;
        }

        protected virtual void SetLocalizationText()
        {
        }

        protected virtual void OnChanged()
        {
            _slotOnlyTreasureIndex.Clear();
            for (int i = 0; i < Data.TreasureSaveData.Count; i++)
            {
                if (Data.TreasureSaveData[i].SlotOnly)
                    _slotOnlyTreasureIndex.Add(i);
            }
        }

        /// <summary>
        /// index is the position in the slot strip.
        /// </summary>
        protected virtual void ShowTreasure(int index)
        {
        }

        /// <summary>
        /// One line per kind of reward, by the term "TreasureChest/" and the kind's name.
        /// </summary>
        protected string GetTreasureContainsList(TreasureItemType types)
        {
            List<string> lines = new List<string>();
            foreach (TreasureItemType type in Enum.GetValues(typeof(TreasureItemType)))
            {
                if ((types & type) != 0)
                    lines.Add(ScriptLocalization.Get("TreasureChest/" + type));
            }
            return string.Join("\n", lines);
        }
    }
}
