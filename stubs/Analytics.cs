// Stand-in for Unity Analytics (UnityEngine.Analytics): no service. Each custom event is kept in memory
// (Analytics.events, read by tests) and printed with its parameters. Called members only.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();

		public static void CustomEvent(string customEventName)
		{
			CustomEvent(customEventName, new Dictionary<string, object>());
		}

		public static void CustomEvent(string customEventName, Vector3 position)
		{
			CustomEvent(customEventName, new Dictionary<string, object> { { "position", position } });
		}

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			var data = new Dictionary<string, object>(eventData ?? new Dictionary<string, object>());
			events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, data));
			Debug.Log("Analytics: " + customEventName + " {" + string.Join(", ", data.Select(p => p.Key + "=" + p.Value)) + "}");
		}
	}
}
