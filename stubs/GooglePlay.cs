// Stand-in for the Google Play / Game Center sign-in plugin (SA.*, GooglePlayConnection, GooglePlayManager,
// GameCenterManager, IOSNativePopUpManager): no service. Connect succeeds only for the player a test or the
// start gives with GooglePlayConnection.SetAccount. Called members only.
using System;
using SA.Common.Pattern;
using UnityEngine;

namespace SA.Common.Pattern
{
	public static class Singleton<T> where T : class, new()
	{
		static T instance;
		public static T Instance { get { return instance ?? (instance = new T()); } }
	}
}

namespace SA.Common.Models
{
	public class Result
	{
		public Result(bool succeeded) { IsSucceeded = succeeded; }
		public bool IsSucceeded { get; private set; }
		public bool IsFailed { get { return !IsSucceeded; } }
	}
}

public enum GPConnectionState { STATE_UNCONFIGURED, STATE_CONNECTING, STATE_CONNECTED, STATE_DISCONNECTED }
public enum UM_ConnectionState { UNDEFINED, CONNECTING, CONNECTED, DISCONNECTED }
public enum GP_ConnectionResultCode { SUCCESS, SIGN_IN_REQUIRED }

public class GooglePlayConnectionResult
{
	public GP_ConnectionResultCode code;
	public bool IsSuccess { get { return code == GP_ConnectionResultCode.SUCCESS; } }
}

public class GooglePlayerTemplate
{
	public string playerId, name;
}

public class GooglePlayConnection
{
	static string playerId, playerName;
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived = delegate { };
	public static GPConnectionState State { get; private set; }

	// Test/start hook: the player the service knows (null id: none, and a connection is dropped).
	public static void SetAccount(string playerId, string name)
	{
		if (playerId != GooglePlayConnection.playerId) Singleton<GooglePlayConnection>.Instance.Disconnect();
		GooglePlayConnection.playerId = playerId;
		playerName = name;
	}

	// Test hook: a fresh start in the same process (no subscribers, no account, not connected).
	public static void Reset()
	{
		ActionConnectionResultReceived = delegate { };
		GooglePlayManager.Reset();
		SetAccount(null, null);
		State = GPConnectionState.STATE_UNCONFIGURED;
	}

	public void Connect()
	{
		State = GPConnectionState.STATE_CONNECTING;
		var result = new GooglePlayConnectionResult();
		if (playerId == null)
		{
			result.code = GP_ConnectionResultCode.SIGN_IN_REQUIRED;
			State = GPConnectionState.STATE_DISCONNECTED;
		}
		else
		{
			Singleton<GooglePlayManager>.Instance.player = new GooglePlayerTemplate { playerId = playerId, name = playerName };
			State = GPConnectionState.STATE_CONNECTED;
		}
		Debug.Log("Google Play connect: " + result.code);
		ActionConnectionResultReceived(result);
	}

	public void Disconnect()
	{
		Singleton<GooglePlayManager>.Instance.player = null;
		if (State == GPConnectionState.STATE_CONNECTED) State = GPConnectionState.STATE_DISCONNECTED;
	}
}

public class GooglePlayManager
{
	static int loads;
	public static event Action<string> ActionOAuthTokenLoaded = delegate { };
	public GooglePlayerTemplate player;

	internal static void Reset() { ActionOAuthTokenLoaded = delegate { }; }

	public void LoadToken()
	{
		if (player != null) ActionOAuthTokenLoaded("gp-" + player.playerId + "-" + ++loads);
	}
}

public class GK_Player
{
	public string Id, Alias, DisplayName;
}

public static class GameCenterManager
{
	public static GK_Player Player;
}

public static class IOSNativePopUpManager
{
	public static void showMessage(string title, string message)
	{
		Debug.Log("Popup " + title + ": " + message);
	}
}
