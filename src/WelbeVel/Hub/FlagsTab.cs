using System;
using UnityEngine;

namespace WelbeVel.Hub
{
    /// <summary>
    /// The flag tab of a building: the building level that unlocks each flag category and its
    /// price, a share of the global maximum price.
    /// </summary>
    public class FlagsTab : MonoBehaviour
    {
        [Serializable]
        public class FlagUnlockInfo
        {
            public int LockedLevel;
            [Range(0, 3)]
            public float Price;
        }

        /// <summary>
        /// One entry per FlagCategory, in the enum's order.
        /// </summary>
        public FlagUnlockInfo[] UnlockInfo;

        public FlagUnlockInfo GetFlagUnlockInfo(FlagCategory category)
        {
            return UnlockInfo[(int)category];
        }
    }
}
