using System;
using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.MiniGames.Treasury
{
    /// <summary>
    /// A chest type: its 3D mesh and icon, how it can be unlocked at once and how long its unlock
    /// timer runs, and the rewards it gives when opened.
    /// </summary>
    [Serializable]
    public class TreasureChest
    {
        public string ItemName;
        public TreasureFX MeshPrefab;
        public Sprite Icon;
        public UnlockType UnlockType;
        /// <summary>
        /// Seconds of the unlock timer.
        /// </summary>
        public int WaitTime;
        public List<TreasureItem> Rewards = new List<TreasureItem>();

        public TreasureItemType SupportedTypes
        {
            get
            {
                TreasureItemType types = 0;
                foreach (TreasureItem item in Rewards)
                    types |= item.Type;
                return types;
            }
        }
    }
}
