using System;
using WelbeVel.Serialize;
using WelbeVel.TimeTools;

namespace WelbeVel.Hub
{
    /// <summary>
    /// The gem mine's run, saved as XML in SecurePlayerPrefs under "GemMine": its end time in UTC
    /// ticks, whether it runs, and the gems of the run as indices of the gem prefabs.
    /// </summary>
    [Serializable]
    public class GemMineSaveData
    {
        const string SaveID = "GemMine";

        public long Time;
        public bool Active;
        public int[] Gems = new int[0];

        public static GemMineSaveData Load()
        {
            return SerializeToString.XmlDeserializeFromString<GemMineSaveData>(SecurePlayerPrefs.GetString(SaveID, string.Empty)) ?? new GemMineSaveData();
        }

        public static void Save(GemMineSaveData data)
        {
            SecurePlayerPrefs.SetString(SaveID, SerializeToString.XmlSerializeToString(data));
        }

        /// <summary>
        /// Picks maxGems random gem prefabs; the gems kept from before stay unless regenerate is
        /// set or their number differs.
        /// </summary>
        public void GenerateGems(int prefabCount, int maxGems, bool regenerate)
        {
            if (!regenerate && Gems.Length == maxGems)
                return;

            Gems = new int[maxGems];
            for (int i = 0; i < maxGems; i++)
                Gems[i] = UnityEngine.Random.Range(0, prefabCount);
        }

        /// <summary>
        /// Starts a run that ends maxHours from now.
        /// </summary>
        public void SetActive(long maxHours)
        {
            Active = true;
            Time = ProtectedTime.GetUTCTime().AddHours(maxHours).Ticks;
        }
    }
}
