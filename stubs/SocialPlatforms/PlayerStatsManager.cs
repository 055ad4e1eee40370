// Stand-in for the social-platform stats front (WelbeVel.SocialPlatforms.PlayerStatsManager and the stat
// names of PlayerStatsUpdater): no platform; it keeps the stats it is told and sends nothing.
using System.Collections.Generic;

namespace WelbeVel.SocialPlatforms
{
    public static class PlayerStatsUpdater
    {
        public const string Cannon_Normal = "Cannon_Normal";
    }

    public class PlayerStatsManager
    {
        static PlayerStatsManager s_Instance;
        readonly Dictionary<string, int> m_Stats = new Dictionary<string, int>();

        public static PlayerStatsManager Instance => s_Instance ?? (s_Instance = new PlayerStatsManager());

        public void IncrementStat(string stat, int amount)
        {
            m_Stats[stat] = GetStat(stat) + amount;
        }

        public int GetStat(string stat) => m_Stats.TryGetValue(stat, out int value) ? value : 0;
    }
}
