// Stand-in for the Unity Ads plugin (UnityEngine.Advertisements): no ad network. Show "plays" the ad at once
// and reports its result through ShowOptions.resultCallback. Called members only, written from the callers.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isSupported = true;
		public static bool isInitialized { get; private set; }
		public static bool isShowing { get; private set; }
		public static string gameId;
		// Test hook: the result of the next Show; back to Finished after each show.
		public static ShowResult nextResult = ShowResult.Finished;

		public static void Initialize(string id)
		{
			gameId = id;
			isInitialized = true;
		}

		public static bool IsReady(string placementId)
		{
			return isInitialized && !isShowing;
		}

		public static void Show(string placementId, ShowOptions options)
		{
			ShowResult result = isInitialized ? nextResult : ShowResult.Failed;
			nextResult = ShowResult.Finished;
			isShowing = true;
			EngineHost.Focus(false);
			Debug.Log("Ad shown: " + placementId + " -> " + result);
			isShowing = false;
			EngineHost.Focus(true);
			if (options != null && options.resultCallback != null)
				options.resultCallback(result);
		}
	}
}
