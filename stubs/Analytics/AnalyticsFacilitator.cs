// Stand-in for the game's analytics front (AnalyticsFacilitator): nothing is sent anywhere.
// It only holds the location name that analytics events are tagged with.
public static class AnalyticsFacilitator
{
	public static string IAPLocation;
}
