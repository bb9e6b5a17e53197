// Stand-in for the engine's analytics: page views are not sent anywhere.
namespace kairo.unity.analytics
{
	public class AnalyticsTracker
	{
		public static void TrackPageView(bool packageName, string id, string[] pages)
		{
		}
	}
}
