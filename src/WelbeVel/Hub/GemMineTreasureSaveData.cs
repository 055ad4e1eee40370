using System;
using System.Xml.Serialization;
using WelbeVel.Serialize;
using WelbeVel.TimeTools;

namespace WelbeVel.Hub
{
    /// <summary>
    /// The treasures of a purchased gem mine, saved as XML in SecurePlayerPrefs under
    /// "GemMineTreasure": up to maxTreasures accrue over maxDays, one each maxDays / maxTreasures,
    /// and none while all are there.
    /// </summary>
    [Serializable]
    public class GemMineTreasureSaveData
    {
        const string SaveID = "GemMineTreasure";

        public int Amount;
        /// <summary>
        /// UTC ticks when the treasure now accruing began.
        /// </summary>
        public long StartTime;

        /// <summary>
        /// Minutes added to the clock.
        /// </summary>
        [XmlIgnore]
        public long CheatTime;

        [XmlIgnore]
        public TimeSpan RemainingTime { get; protected set; }

        /// <summary>
        /// How far the treasure now accruing has come, 0..1.
        /// </summary>
        [XmlIgnore]
        public float NormalizedTime { get; protected set; }

        public static GemMineTreasureSaveData Load()
        {
            return SerializeToString.XmlDeserializeFromString<GemMineTreasureSaveData>(SecurePlayerPrefs.GetString(SaveID, string.Empty)) ?? new GemMineTreasureSaveData();
        }

        public void Save()
        {
            SecurePlayerPrefs.SetString(SaveID, SerializeToString.XmlSerializeToString(this));
        }

        public void UpdateTime(int maxDays, int maxTreasures)
        {
            long now = ProtectedTime.GetUTCTime().AddMinutes(CheatTime).Ticks;
            long interval = TimeSpan.FromDays(maxDays).Ticks / maxTreasures;
            if (Amount >= maxTreasures)
            {
                StartTime = now;
            }
            else if (StartTime == 0)
            {
                StartTime = now;
                Save();
            }

            long earned = (now - StartTime) / interval;
            if (earned > 0)
            {
                Amount = (int)Math.Min(Amount + earned, maxTreasures);
                StartTime += earned * interval;
                Save();
            }

            RemainingTime = TimeSpan.FromTicks(interval - (now - StartTime));
            NormalizedTime = Amount >= maxTreasures ? 1 : (float)(now - StartTime) / interval;
        }
    }
}
