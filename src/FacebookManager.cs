/*
 * Wraps the Facebook SDK for login, profile fetch, logout and link sharing, and keeps the
 * signed-in user's details in public fields. Start sets instance and starts SDK initialisation.
 * OnHiddenUnity pauses the game by setting Time.timeScale to 0 while the SDK covers it, and sets
 * it back to 1 when the game is shown again. CallFBLogin stores the caller's callback and logs in
 * if needed; AuthCallback and then UserCallBack fetch the profile and report through that callback
 * and the connect, failed and disconnect events. PlayerStatus.isSocialConnect mirrors each
 * outcome.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class FacebookManager : MonoBehaviour
{
    [HideInInspector]
    public static FacebookManager instance = null;

    public string UserId;
    public string accessToken;//access tocken
    public string userName;//Username
    public string first_name;
    public string last_name;
    public string email;
    public List<string> friendIds;

    /// <summary>
    /// Holds only the latest CallFBLogin caller, so a second request made before the first finishes
    /// replaces it and only the newer caller hears the result.
    /// </summary>
    private Action<bool> _callback;

    public delegate void update();
    public event update FACEBOOK_CONNECT = delegate { };
    public event update FACEBOOK_FAILED = delegate { };
    public event update FACEBOOK_DISCONNECT = delegate { };

    void Start()
    {
        instance = this;
        CallFBInit();
    }

    void CallFBInit()
    {
        FB.Init(OnInitComplete, OnHiddenUnity);
    }

    void OnInitComplete()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            Debug.Log("FB.Init completed: is user logged in? " + FB.IsLoggedIn);
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    void OnHiddenUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    public bool isConnected
    {
        get
        {
            return FB.IsLoggedIn;
        }
    }

    /// <summary>
    /// When the user is already logged in, the permission dialog is skipped and the profile request
    /// goes out at once.
    /// </summary>
    public void CallFBLogin(Action<bool> callback)
    {
        _callback = callback;
        if (!FB.IsLoggedIn)
        {
            var perms = new List<string>() { "public_profile", "email", "user_friends" };
            FB.LogInWithReadPermissions(perms, AuthCallback);
        }
        else
        {
            FB.API("/me?fields=name,first_name,last_name,email,friends", HttpMethod.GET, UserCallBack);
        }
    }

    /// <summary>
    /// After a failed or cancelled login, the game is unpaused and the caller receives false; no
    /// event is raised on this path.
    /// </summary>
    void AuthCallback(ILoginResult result)
    {
        Debug.Log("FB.IsLoggedIn : ----------" + (FB.IsLoggedIn));
        if (FB.IsLoggedIn)
        {
            FB.API("/me?fields=name,first_name,last_name,email,friends", HttpMethod.GET, UserCallBack);
        }
        else
        {
            PlayerStatus.isSocialConnect = false;
            Time.timeScale = 1;
            _callback(false);
        }
    }

    /// <summary>
    /// There are three outcomes. On success, the user fields and friend ids are filled, the flag is
    /// set, FACEBOOK_CONNECT is raised and the callback receives true. On cancellation, only
    /// timeScale is reset. On error, FACEBOOK_FAILED is raised. In neither of the last two cases is
    /// the callback called.
    /// </summary>
    void UserCallBack(IResult result)
    {
        if (result.Error == null || (result.Error) == string.Empty)
        {
            if (!result.Cancelled)
            {
                AccessToken token = AccessToken.CurrentAccessToken;
                UserId = token.UserId;
                accessToken = token.TokenString;
                userName = result.ResultDictionary["name"].ToString();
                first_name = result.ResultDictionary["first_name"].ToString();
                last_name = result.ResultDictionary["last_name"].ToString();
                email = string.Empty;
                // The email field may be absent from the response, and indexing a Dictionary with
                // a missing key throws, so the catch leaves email empty instead of aborting the
                // login.
                try
                {
                    email = result.ResultDictionary["email"].ToString();
                }
                catch (Exception ex)
                {
                    Debug.Log(ex);
                }

                Debug.Log("userId : ----------" + UserId);
                Debug.Log("userName " + userName);
                Debug.Log("first_name " + first_name);
                Debug.Log("last_name " + last_name);
                Debug.Log("email " + email);

                // Friends arrive as a nested dictionary whose "data" list holds one dictionary per
                // friend; friendIds is rebuilt from scratch on each call.
                List<object> objs = (List<object>)(result.ResultDictionary["friends"] as Dictionary<string, object>)["data"];
                int length = objs.Count;
                friendIds = new List<string>();
                for (int i = 0; i < length; i++)
                {
                    string friendId = getDataValueForKey((Dictionary<string, object>)objs[i], "id");
                    friendIds.Add(friendId);
                }

                PlayerStatus.isSocialConnect = true;
                FACEBOOK_CONNECT();
                _callback(true);
            }
            else
            {
                Time.timeScale = 1;
            }
        }
        else
        {
            Debug.Log("** Facebook Read User Data Failure **");
            Debug.Log("****" + result + "----" + result.Error);
            PlayerStatus.isSocialConnect = false;
            FACEBOOK_FAILED();
        }
    }

    /// <summary>
    /// Does nothing when not logged in, so FACEBOOK_DISCONNECT is raised only on an actual logout.
    /// </summary>
    public void FBLogout()
    {
        if (FB.IsLoggedIn)
        {
            FB.LogOut();
            PlayerStatus.isSocialConnect = false;
            FACEBOOK_DISCONNECT();
        }
    }

    public void ShareFB()
    {
        FB.ShareLink(new Uri("https://developers.facebook.com/"), "SplitSquad", string.Empty, null, ShareCallback);
    }

    private void ShareCallback(IShareResult result)
    {
        if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: " + result.Error);
        }
        else if (!String.IsNullOrEmpty(result.PostId))
        {
            // Print post identifier of the shared content
            Debug.Log(result.PostId);
        }
        else
        {
            // Share succeeded without postID
            Debug.Log("ShareLink success!");
        }
    }

    /// <summary>
    /// Returns an empty string instead of throwing when the key is absent; a present value that is
    /// not a string makes the cast throw.
    /// </summary>
    private string getDataValueForKey(Dictionary<string, object> dict, string key)
    {
        object value;
        if (dict.TryGetValue(key, out value))
        {
            return (string)value;
        }
        return string.Empty;
    }
}
