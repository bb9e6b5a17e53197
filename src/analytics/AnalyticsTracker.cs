/*
 * Joins the path segments with slashes into one page string and passes it, with a property id, to
 * the kairo analytics tracker; the constructor and DispatchPageView have empty bodies.
 */
using UnityEngine;
using kairo.unity.analytics;

namespace analytics
{
	public class AnalyticsTracker
	{
		private const string PROPERTY_ID = "UA-XXXXXXXX-X";
		
		public AnalyticsTracker ()
		{
		}

		public static void TrackPageView(bool packageName, params string[] p)
		{
			TrackPageViewId(packageName, PROPERTY_ID, p);
		}

		public static void TrackPageViewId(bool packageName, string id, params string[] p)
		{
			string page = string.Empty;
			// For p = {"menu", "shop"} the loop builds "menu/shop"; an empty array sends an empty
			// page.
			for (int i = 0; i < p.Length; i ++) {
				if (i != 0) {
					page += "/";
				}
				page += p [i];
			}
			kairo.unity.analytics.AnalyticsTracker.TrackPageView (packageName, id, new string[] { page });
		}

		public static void DispatchPageView ()
		{
		}
	}
}
