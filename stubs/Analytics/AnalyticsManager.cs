// Stand-in for the game's analytics service front (WelbeVel.Analytics.AnalyticsManager): nothing is sent anywhere.
namespace WelbeVel.Analytics
{
	public static class AnalyticsManager
	{
		public static void CreateEvent(string category, string action)
		{
		}
	}
}
