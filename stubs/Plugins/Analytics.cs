// Stand-in for Unity Analytics (UnityEngine.Analytics): CustomEvent prints the event and its data instead of sending it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName)
		{
			return CustomEvent(customEventName, null);
		}

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string data = eventData == null ? "" : " {" + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)) + "}";
			Debug.Log("analytics: " + customEventName + data);
			return AnalyticsResult.Ok;
		}
	}
}
