using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Notification;
using WelbeVel.Serialize;
using WelbeVel.TimeTools;

namespace WelbeVel.MiniGames.Treasury
{
    /// <summary>
    /// The chest types and the player's chests, saved as XML in SecurePlayerPrefs under
    /// "TreasuryItems". Saving raises OnDataChanged.
    /// </summary>
    public class TreasuryItemsData : ScriptableObject
    {
        /// <summary>
        /// One chest of the player.
        /// </summary>
        [Serializable]
        public class TreasureInfo
        {
            public int TreasureChestIndex;
            public bool Unlocking;
            /// <summary>
            /// A slot chest must run its unlock timer before it can be opened.
            /// </summary>
            public bool SlotOnly;
            public int PushNotificationId = -1;

            long _remainingTime = -1;

            /// <summary>
            /// The UTC tick deadline of the unlock timer; -1 when no timer runs, which it reads as
            /// once the deadline has passed.
            /// </summary>
            public long RemainingTime
            {
                get { return _remainingTime > -1 && _remainingTime <= ProtectedTime.GetUTCTime().Ticks ? -1 : _remainingTime; }
                set { _remainingTime = value; }
            }
        }

        const string SaveID = "TreasuryItems";

        public TreasureChest[] TreasureChest;
        /// <summary>
        /// The number of chest slots.
        /// </summary>
        public int MaxSlots = 3;

        public event Action OnDataChanged;

        List<TreasureInfo> _treasureSaveData;

        public List<TreasureInfo> TreasureSaveData
        {
            get
            {
                if (_treasureSaveData == null)
                    _treasureSaveData = SerializeToString.XmlDeserializeFromString<List<TreasureInfo>>(SecurePlayerPrefs.GetString(SaveID, string.Empty)) ?? new List<TreasureInfo>();

                return _treasureSaveData;
            }
        }

        /// <summary>
        /// Null for no chest.
        /// </summary>
        public TreasureChest GetTreasureChest(TreasureInfo info)
        {
            return info == null ? null : TreasureChest[info.TreasureChestIndex];
        }

        /// <summary>
        /// A new chest of that type, not yet among the player's chests.
        /// </summary>
        public TreasureInfo GetNewFixed(int chestIndex, bool slotOnly)
        {
            return new TreasureInfo { TreasureChestIndex = chestIndex, SlotOnly = slotOnly };
        }

        /// <summary>
        /// Starts the chest's unlock timer and schedules the notification for its end; an instant
        /// unlock ends it at once.
        /// </summary>
        public void UnlockTreasure(TreasureInfo info, bool instant)
        {
            TimeSpan waitTime = TimeSpan.FromSeconds(GetTreasureChest(info).WaitTime);
            info.Unlocking = true;
            info.RemainingTime = instant ? -1 : ProtectedTime.GetUTCTime().Add(waitTime).Ticks;
            if (!instant)
                info.PushNotificationId = PushNotification.ScheduleLocalNotification("Chest opened. Claim Now!", waitTime, IconType.TreasureIcon);
            Save();
        }

        public List<TreasureItem> OpenTreasure(int index)
        {
            return OpenTreasure(TreasureSaveData[index]);
        }

        /// <summary>
        /// Gives the chest's rewards and takes the chest from the player's chests.
        /// </summary>
        public List<TreasureItem> OpenTreasure(TreasureInfo info)
        {
            List<TreasureItem> rewards = new List<TreasureItem>(GetTreasureChest(info).Rewards);
            foreach (TreasureItem item in rewards)
                item.Give();

            TreasureSaveData.Remove(info);
            Save();
            return rewards;
        }

        public void Save()
        {
            SecurePlayerPrefs.SetString(SaveID, SerializeToString.XmlSerializeToString(TreasureSaveData));
            if (OnDataChanged != null)
                OnDataChanged();
        }
    }
}
