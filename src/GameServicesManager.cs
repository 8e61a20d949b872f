/*
 * Handles Google Play sign-in, keeps the player's id, names and OAuth token in public fields, and
 * mirrors the outcome in PlayerStatus.isGameCenterConnect. Start sets instance and subscribes to
 * connection results. SignIn moves the private state to CONNECTING and asks the plugin to connect.
 * After a successful connection the OAuth token is requested, and only the token handler reports
 * success to the caller; a failed connection reports false at once. OnAuthFinished treats a Game
 * Center result the same way, filling the fields from the Game Center player.
 */
using System;
using SA.Common.Pattern;
using UnityEngine;

public class GameServicesManager : MonoBehaviour
{
    [HideInInspector]
    public static GameServicesManager instance = null;

    public string password = "password";

    public string code;
    public string token;
    public string id;
    public string userName;
    public string displayName;
    private Action<bool> _callback;
    private UM_ConnectionState _ConnectionSate;

    void Start()
    {
        instance = this;

        GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
    }

    private void ActionConnectionResultReceived(GooglePlayConnectionResult result)
    {
        if (result.IsSuccess || result == null)
        {
            Debug.Log("Connected!");
            // Removing the handler before adding it keeps a single subscription across repeated
            // successful connections, so the callback is not invoked twice for one token.
            GooglePlayManager.ActionOAuthTokenLoaded -= ActionOAuthTokenLoaded;
            GooglePlayManager.ActionOAuthTokenLoaded += ActionOAuthTokenLoaded;
            Singleton<GooglePlayManager>.Instance.LoadToken();
            // The state becomes CONNECTED here, while the caller's callback still waits for the
            // token to load.
            SetConnectionState(UM_ConnectionState.CONNECTED);
        }
        else
        {
            Debug.Log("Connection failed with code: " + result.code);
            PlayerStatus.isGameCenterConnect = false;
            SetConnectionState(UM_ConnectionState.DISCONNECTED);
            if (_callback != null)
                _callback(false);
        }
    }

    private void ActionOAuthTokenLoaded(string tok)
    {
        GooglePlayerTemplate player = Singleton<GooglePlayManager>.Instance.player;
        token = tok;
        id = player.playerId;
        userName = player.name;
        displayName = player.name;
        PlayerStatus.isGameCenterConnect = true;
        if (_callback != null)
            _callback(true);
    }

    private void OnAuthFinished(SA.Common.Models.Result result)
    {
        if (result.IsSucceeded || result == null)
        {
            PlayerStatus.isGameCenterConnect = true;
            id = GameCenterManager.Player.Id;
            userName = GameCenterManager.Player.Alias;
            displayName = GameCenterManager.Player.DisplayName;
            SetConnectionState(UM_ConnectionState.CONNECTED);
            if (_callback != null)
                _callback(true);
        }
        else
        {
            IOSNativePopUpManager.showMessage("Game Center ", "Player authentication failed");
            PlayerStatus.isGameCenterConnect = false;
            SetConnectionState(UM_ConnectionState.DISCONNECTED);
            if (_callback != null)
                _callback(false);
        }
    }

    /// <summary>
    /// The callback is replaced even when the call returns early, so it receives the outcome of the
    /// attempt already in progress, or success at once when already signed in.
    /// </summary>
    public void SignIn(Action<bool> callback = null)
    {
        _callback = callback;
        if (_ConnectionSate == UM_ConnectionState.CONNECTED || _ConnectionSate == UM_ConnectionState.CONNECTING)
        {
            if (PlayerStatus.isGameCenterConnect && _callback != null)
                _callback(true);
            return;
        }
        SetConnectionState(UM_ConnectionState.CONNECTING);
        Singleton<GooglePlayConnection>.Instance.Connect();
    }

    /// <summary>
    /// Resets both the shared flag and the private state, so the next SignIn starts a fresh
    /// connection instead of returning early.
    /// </summary>
    public void SignOut()
    {
        Singleton<GooglePlayConnection>.Instance.Disconnect();
        PlayerStatus.isGameCenterConnect = false;
        SetConnectionState(UM_ConnectionState.DISCONNECTED);
    }

    /// <summary>
    /// Reads the plugin's own connection state, not the private _ConnectionSate that SignIn checks.
    /// </summary>
    public bool authenticated
    {
        get
        {
            return GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED;
        }
    }

    /// <summary>
    /// Fills the name fields from PlayerStatus for play without an account; token and id keep their
    /// previous values.
    /// </summary>
    public void GuestDataUser()
    {
        userName = PlayerStatus.UID;
        password = "GUEST_PASSWORD_PLACEHOLDER";
        displayName = PlayerStatus.displayName;
    }

    private void SetConnectionState(UM_ConnectionState NewState)
    {
        if (_ConnectionSate != NewState)
        {
            _ConnectionSate = NewState;
        }
    }
}
