// Stand-in for the Facebook SDK (Facebook.Unity): no network. Sign-in, profile and share are answered from the
// one account a test or the start gives with FB.SetAccount; with none, login is refused. Called members only.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
	public enum HttpMethod { GET, POST, DELETE }

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
	}
	public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
	public interface IGraphResult : IResult { }
	public interface IShareResult : IResult { string PostId { get; } }

	class Result : ILoginResult, IGraphResult, IShareResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public string RawResult { get; set; }
		public AccessToken AccessToken { get; set; }
		public string PostId { get; set; }
		public override string ToString() { return RawResult ?? Error; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; internal set; }
		public string TokenString { get; internal set; }
	}

	public static class FB
	{
		static string id, name, email;
		static string[] friends;
		static HideUnityDelegate onHide;
		static int sessions, posts;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		// Test/start hook: the account the service knows (null id: none). A different account ends the session.
		public static void SetAccount(string id, string name, string email = null, params string[] friendIds)
		{
			if (IsLoggedIn && AccessToken.CurrentAccessToken.UserId != id) LogOut();
			FB.id = id;
			FB.name = name;
			FB.email = email;
			friends = friendIds ?? new string[0];
		}

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
		{
			onHide = onHideUnity;
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		/// <summary>
		/// This stub only logs; the SDK's ActivateApp sends an app-activation event to Facebook.
		/// </summary>
		public static void ActivateApp()
		{
			Debug.Log("Facebook: app activated");
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			EngineHost.Focus(false);
			if (onHide != null) onHide(false);
			var result = new Result();
			if (!IsInitialized) result.Error = "FB.Init has not been called";
			else if (id == null) result.Error = "Login refused";
			else AccessToken.CurrentAccessToken = new AccessToken { UserId = id, TokenString = "fb-" + id + "-" + ++sessions };
			result.AccessToken = AccessToken.CurrentAccessToken;
			Debug.Log("Facebook login: " + (result.Error ?? id));
			if (onHide != null) onHide(true);
			EngineHost.Focus(true);
			if (callback != null) callback(result);
		}

		/// <summary>
		/// Only /me is answered, from the SetAccount data, and any other path is an error; the SDK
		/// sends every path to the Graph API.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			var result = new Result();
			string[] parts = query.Split('?');
			if (!IsLoggedIn) result.Error = "Not logged in";
			else if (parts[0] != "/me") result.Error = "Unknown path " + parts[0];
			else
			{
				string[] fields = parts.Length > 1 && parts[1].StartsWith("fields=") ? parts[1].Substring(7).Split(',') : new[] { "name", "id" };
				int space = name.IndexOf(' ');
				var data = new Dictionary<string, object>();
				foreach (string f in fields)
				{
					if (f == "id") data[f] = id;
					else if (f == "name") data[f] = name;
					else if (f == "first_name") data[f] = space < 0 ? name : name.Substring(0, space);
					else if (f == "last_name") data[f] = space < 0 ? string.Empty : name.Substring(space + 1);
					else if (f == "email" && email != null) data[f] = email;
					else if (f == "friends")
						data[f] = new Dictionary<string, object> { { "data", friends.Select(x => (object)new Dictionary<string, object> { { "id", x } }).ToList() } };
				}
				result.ResultDictionary = data;
				result.RawResult = "{" + string.Join(",", data.Keys) + "}";
			}
			if (callback != null) callback(result);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		/// <summary>
		/// No share dialog opens: a post id comes back at once while logged in, whereas the SDK
		/// shows the dialog and the user may cancel.
		/// </summary>
		public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			var result = new Result();
			if (IsLoggedIn) result.PostId = id + "_" + ++posts;
			else result.Error = "Not logged in";
			Debug.Log("Facebook share " + contentURL + ": " + (result.PostId ?? result.Error));
			if (callback != null) callback(result);
		}
	}
}
