/*
 * Handles the player's session with the GameSparks backend. Start connects, then LoginManeger
 * signs in through Facebook, a platform flag or GameServicesManager, and both the sign-in and the
 * Facebook request reply to Authorized, which loads the saved data. Load copies the server's data
 * into PlayerStatus, and Save sends all of it back as one object. So each change below (shop, game
 * result, fairy, Facebook reward) edits PlayerStatus first and then calls Save. Results reach
 * screens through the events, and server failures go to Fail, which opens the error scene.
 */
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class GameSparkManager : MonoBehaviour {

	[HideInInspector]
	public static GameSparkManager instance = null;

	public delegate void update();
	public delegate void message(string msg);
	public delegate void achievement(string c1, string c2);

	/// <summary>
	/// Each event starts with an empty delegate, so raising it with no subscriber does not throw a
	/// NullReferenceException.
	/// </summary>
	public event update USER_INFO = delegate { };
	public event update USER_CHAR = delegate { };
	public event update G_FAIRY = delegate { };
	public event update BUY_FINISHED = delegate { };
	public event message ERROR = delegate { };
	public event message LOAD_STATUS = delegate { };
	public event message BUY_ERROR = delegate { };
	public event achievement ACH_RANK = delegate { };
	public event achievement ACH_FACEBOOK = delegate { };

	/// <summary>
	/// Filled by LoadLeaderBoard, which clears and refills it only when the request succeeds.
	/// </summary>
	public List<LeaderboardStatus> leaderboard = new List<LeaderboardStatus> ();

	public const int START_DIAMOND = 10;
	public const int FB_REWARD = 5;
	public const int FAIRY_REWARD = 2;
	// A fairy comes at the start of every 3 hours (UTC) and stays 1 hour; watching an ad earns it.
	public const long FAIRY_PERIOD = 3 * 3600000L;
	public const long FAIRY_STAY = 3600000L;
	// the fairy's clock (a test may set it)
	public System.Func<System.DateTime> clock = () => System.DateTime.UtcNow;

	// Fields the server keeps for the player and for each character (the rest comes from CharacterStatusList).
	private static string[] PLAYER_FIELDS = { "COIN", "DIAMOND", "LVL", "EXP", "NEXTEXP", "HFLOOR", "HBRICK", "HSCORE" };
	/// <summary>
	/// Each name in PLAYER_FIELDS and CHAR_FIELDS must match a public int field of PlayerStatus or
	/// CharacterStatus exactly: Load and Save reach them by reflection, and a name GetField cannot
	/// find gives null and then a NullReferenceException.
	/// </summary>
	private static string[] CHAR_FIELDS = { "lvl", "exp", "nextexp", "score", "ghost", "hfloor", "hbrick", "hscore" };
	/// <summary>
	/// Indexed by Fail's code, so only 0 and 1 exist; each row holds the English text, then the
	/// Thai.
	/// </summary>
	private static string[][] ERRORS = {
		new string[] { "Cannot connect to the server. Please try again.", "ไม่สามารถเชื่อมต่อเซิร์ฟเวอร์ได้ กรุณาลองใหม่อีกครั้ง" },
		new string[] { "Sign in failed. Please try again.", "เข้าสู่ระบบไม่สำเร็จ กรุณาลองใหม่อีกครั้ง" }
	};

	private bool isReady;
	/// <summary>
	/// Start of the fairy period whose reward was last taken, in ms since 1970 (UTC); FairyState
	/// compares it with the current period's start.
	/// </summary>
	private long fairyEarned;
	private bool fbRewarded;
	/// <summary>
	/// Read from the server's AWARD; a value above zero sets isAwardLeaderboard and is passed to
	/// ACH_RANK after loading.
	/// </summary>
	private int award;

	#region Event
	void Awake () {
		// The last Awake wins; other classes reach this object through instance.
		instance = this;
	}

	void Start () {
		Connect ();
	}
	#endregion

	#region Sign In
	void Connect () {
		// When GS.Available is false, Fail(0) shows the cannot-connect message and isReady stays
		// false, so Refesh tries Connect again.
		if (GS.Available) {
			isReady = true;
			CloseScene.open (PlayerStatus.isLanguage + "_Landing");
		} else {
			Fail (0);
		}
	}

	public void Refesh () {
		// Retries the step that last stopped: connecting, or signing in once connected.
		if (isReady) {
			LoginManeger ();
		} else {
			Connect ();
		}
	}

	public void LoginManeger () {
		LOAD_STATUS (Say ("Signing in...", "กำลังเข้าสู่ระบบ..."));
		// A Facebook id goes to the server directly; isGameCenterConnect passes straight to
		// SignedIn(true); otherwise GameServicesManager signs in and calls SignedIn.
		if (FacebookManager.instance.isConnected && PlayerStatus.isSocialConnect) {
			new FacebookConnectRequest ().SetFacebookId (FacebookManager.instance.UserId).Send (Authorized);
		} else if (PlayerStatus.isGameCenterConnect) {
			SignedIn (true);
		} else {
			GameServicesManager.instance.SignIn (SignedIn);
		}
	}

	void SignedIn (bool success) {
		GameServicesManager services = GameServicesManager.instance;
		if (!success) {
			// A failed sign-in plays as a guest; the id is made once and kept in PlayerPrefs, so
			// the same guest comes back on later runs.
			string uid = PlayerPrefs.GetString ("GUEST_UID", string.Empty);
			if (uid == string.Empty) {
				// Format N gives 32 hex digits with no hyphens; the display name takes the first
				// four in upper case, e.g. Guest3F2A.
				uid = System.Guid.NewGuid ().ToString ("N");
				PlayerPrefs.SetString ("GUEST_UID", uid);
				PlayerPrefs.Save ();
			}
			PlayerStatus.UID = uid;
			PlayerStatus.displayName = "Guest" + uid.Substring (0, 4).ToUpper ();
			services.GuestDataUser ();
		}
		// A successful sign-in authenticates with services.id, a guest with services.userName; the
		// reply goes to Authorized.
		new AuthenticationRequest ().SetUserName (success ? services.id : services.userName).SetDisplayName (services.displayName).Send (Authorized);
	}

	void Authorized (AuthenticationResponse response) {
		if (response.HasErrors) {
			// Fail() picks code 1 while the server is reachable, 0 otherwise.
			Fail ();
			return;
		}
		PlayerStatus.UID = response.UserId;
		PlayerStatus.displayName = response.DisplayName;
		LOAD_STATUS (Say ("Loading data...", "กำลังโหลดข้อมูล..."));
		LoadUserData ();
	}
	#endregion

	#region User Data
	public void LoadUserData () {
		Load (() => {
			USER_INFO ();
			if (PlayerStatus.isAwardLeaderboard) {
				ACH_RANK ("0", award.ToString ());
			}
		});
	}

	void Load (System.Action done) {
		new LogEventRequest ().SetEventKey ("LOAD").Send (response => {
			if (response.HasErrors) {
				Fail ();
				return;
			}
			// a new player has no data yet: zeros, then the starting values below
			GSData data = response.ScriptData;
			foreach (string f in PLAYER_FIELDS) {
				// The null target is there because the fields are static; each listed value lands
				// in the PlayerStatus field of the same name.
				typeof(PlayerStatus).GetField (f).SetValue (null, data.GetInt (f));
			}
			PlayerStatus.CTID = data.GetString ("CTID") ?? "n001";
			fairyEarned = data.GetLong ("FAIRY");
			fbRewarded = data.GetInt ("FACEBOOK") > 0;
			award = data.GetInt ("AWARD");
			PlayerStatus.isAwardLeaderboard = award > 0;
			PlayerStatus.cList = new List<CharacterStatus> ();
			// A null list reads as empty; a tid that CharacterStatusList does not know is skipped,
			// and the next Save then leaves it out.
			foreach (GSData item in data.GetGSDataList ("CHARS") ?? new List<GSData> ()) {
				CharacterStatus cs = CharacterStatusList.GetCharacterByID (item.GetString ("tid"));
				if (cs == null) {
					continue;
				}
				foreach (string f in CHAR_FIELDS) {
					typeof(CharacterStatus).GetField (f).SetValue (cs, item.GetInt (f));
				}
				PlayerStatus.cList.Add (cs);
			}
			// A missing CTID marks a new player: the starting values (10 diamonds, level 1, 100
			// EXP to the next level, character n001) are saved before done runs.
			if (data.GetString ("CTID") == null) {
				PlayerStatus.DIAMOND = START_DIAMOND;
				PlayerStatus.LVL = 1;
				PlayerStatus.NEXTEXP = 100;
				PlayerStatus.cList.Add (CharacterStatusList.GetCharacterByID ("n001"));
				Save (done);
				return;
			}
			done ();
		});
	}

	// done runs once the data is saved; on a failure, failed runs, else the error shows.
	void Save (System.Action done, System.Action failed = null) {
		// Sends the whole state, not a change: CTID, the fairy, Facebook and award values, every
		// PLAYER_FIELDS value and each character in cList with its CHAR_FIELDS.
		GSData data = new GSData ().Add ("CTID", PlayerStatus.CTID).Add ("FAIRY", fairyEarned).Add ("FACEBOOK", fbRewarded ? 1 : 0).Add ("AWARD", award);
		foreach (string f in PLAYER_FIELDS) {
			data.Add (f, typeof(PlayerStatus).GetField (f).GetValue (null));
		}
		List<GSData> chars = new List<GSData> ();
		foreach (CharacterStatus cs in PlayerStatus.cList) {
			GSData item = new GSData ().Add ("tid", cs.tid);
			foreach (string f in CHAR_FIELDS) {
				item.Add (f, typeof(CharacterStatus).GetField (f).GetValue (cs));
			}
			chars.Add (item);
		}
		data.Add ("CHARS", chars);
		new LogEventRequest ().SetEventKey ("SAVE").SetEventAttribute ("DATA", data).Send (response => {
			if (!response.HasErrors) {
				done ();
			} else if (failed != null) {
				failed ();
			} else {
				Fail ();
			}
		});
	}
	#endregion

	#region Shop
	// currency 1 = diamonds, the only one the shop takes.
	public void Buy (int cate, int id, int amount, int currency) {
		// The key is cate * 100 + id; for example Buy(1, 2, 1, 1) takes item 102, costing 50
		// diamonds for 6000 coins.
		var item = ShopCategoryList.GetItem (cate, id);
		int price = item.price * amount;
		int coin = item.coin * amount;
		if (PlayerStatus.DIAMOND < price) {
			BUY_ERROR (Say ("Not enough diamonds.", "เพชรไม่พอ"));
			return;
		}
		// The balance changes before saving; if the save fails, the second callback puts both
		// values back (60 diamonds go to 10, then return to 60) and raises BUY_ERROR with the
		// connection message.
		PlayerStatus.DIAMOND -= price;
		PlayerStatus.COIN += coin;
		Save (() => {
			BUY_FINISHED ();
			USER_INFO ();
		}, () => {
			PlayerStatus.DIAMOND += price;
			PlayerStatus.COIN -= coin;
			BUY_ERROR (Say (ERRORS[0][0], ERRORS[0][1]));
		});
	}
	#endregion

	#region Game
	public void StartGame () {
		GameStatus.Reset ();
		// LIFE is set by Game when the heroes that walked in start playing.
		GameStatus.CHARACTER = PlayerStatus.GetCharacterByID (PlayerStatus.CTID);
		// EndGame credits and reports the character stored here.
		GhostStatusList.CTID = PlayerStatus.CTID;
		CloseScene.open (PlayerStatus.isLanguage + "_Game");
	}

	public void EndGame () {
		// EXP rule: 10 EXP for each floor plus 1 for each brick, to the character and to the player.
		int exp = GameStatus.FLOOR * 10 + GameStatus.BRICK;
		// Find returns the object held in cList, so the changes below are what the later Save
		// sends; a character missing from cList gets nothing, yet the player still gains the EXP.
		CharacterStatus cs = PlayerStatus.cList.Find (c => c.tid == GhostStatusList.CTID);
		if (cs != null) {
			cs.exp += exp;
			LevelUp (ref cs.lvl, ref cs.exp, ref cs.nextexp);
			cs.score = Mathf.Max (cs.score, GameStatus.SCORE);
			cs.hscore = Mathf.Max (cs.hscore, GameStatus.SCORE);
			cs.hfloor = Mathf.Max (cs.hfloor, GameStatus.FLOOR);
			cs.hbrick = Mathf.Max (cs.hbrick, GameStatus.BRICK);
		}
		PlayerStatus.EXP += exp;
		if (LevelUp (ref PlayerStatus.LVL, ref PlayerStatus.EXP, ref PlayerStatus.NEXTEXP)) {
			PlayerStatus.isLvLUp = true;
		}
		AnalyticsManager.instance.GameResult ();
		// The score event goes first; the full save, then USER_CHAR, follow only if it succeeds,
		// and a failure opens the error scene with nothing saved.
		new LogEventRequest ().SetEventKey ("SCORE").SetEventAttribute ("SCORE", GameStatus.SCORE)
			.SetEventAttribute ("FLOOR", GameStatus.FLOOR).SetEventAttribute ("BRICK", GameStatus.BRICK)
			.SetEventAttribute ("CTID", GhostStatusList.CTID).Send (response => {
				if (response.HasErrors) {
					Fail ();
					return;
				}
				Save (() => { USER_CHAR (); });
			});
	}

	// Each level passed takes nextexp, and the next one needs half as much again.
	static bool LevelUp (ref int lvl, ref int exp, ref int nextexp) {
		bool up = false;
		// For example level 1, exp 260, nextexp 100: exp 160, level 2, nextexp 150; then exp 10,
		// level 3, nextexp 225, and it returns true. A nextexp of 0 ends the loop at once instead
		// of running forever.
		while (nextexp > 0 && exp >= nextexp) {
			exp -= nextexp;
			lvl++;
			nextexp += nextexp / 2;
			up = true;
		}
		return up;
	}

	public void LoadLeaderBoard () {
		new LeaderboardDataRequest ().Send (response => {
			if (response.HasErrors) {
				Fail ();
				return;
			}
			// Rows keep the server's order; rank, score, floor, brick and character are copied as
			// they are.
			leaderboard.Clear ();
			foreach (LeaderboardData e in response.Data) {
				leaderboard.Add (new LeaderboardStatus { rank = e.Rank, uid = e.UserId, name = e.UserName,
					score = e.GetInt ("SCORE"), floor = e.GetInt ("FLOOR"), brick = e.GetInt ("BRICK"), ctid = e.GetString ("CTID") });
			}
		});
	}
	#endregion

	#region Fairy
	// Answered on the next frame, as the server answers: Header reloads on G_FAIRY at minute :00 and :30.
	public void LoadFairy () {
		FairyState ();
		Dispatcher.Instance.Invoke (() => { G_FAIRY (); });
	}

	// Sets PlayerStatus.fairy (number or 0, now, next one due) and isFairyEarned; returns this period's start.
	long FairyState () {
		long now = (long)(clock () - new System.DateTime (1970, 1, 1)).TotalMilliseconds;
		long start = now - now % FAIRY_PERIOD;
		// A reward taken this period keeps the fairy shown after its hour is over.
		PlayerStatus.isFairyEarned = fairyEarned == start;
		// For example now = 22,000,000: start = 21,600,000 and 400,000 ms have passed, under
		// FAIRY_STAY, so number = 21,600,000 / 10,800,000 % 3 + 1 = 3, and the next one is due at
		// 32,400,000.
		int number = (PlayerStatus.isFairyEarned || now - start < FAIRY_STAY) ? (int)(start / FAIRY_PERIOD % 3) + 1 : 0;
		PlayerStatus.fairy = new Tuple<int, long, long> (number, now, start + FAIRY_PERIOD);
		return start;
	}

	public void ReceiveFairy () {
		long start = FairyState ();
		// Nothing happens outside the fairy's hour or when this period is already paid.
		if (PlayerStatus.fairy.First == 0 || PlayerStatus.isFairyEarned) {
			return;
		}
		// The period is marked paid before saving; a failed save opens the error scene and keeps
		// these local values.
		fairyEarned = start;
		PlayerStatus.DIAMOND += FAIRY_REWARD;
		Save (() => {
			LoadFairy ();
			USER_INFO ();
		});
	}
	#endregion

	#region Facebook
	public void FBLogin () {
		FacebookManager.instance.CallFBLogin (success => {
			if (!success) {
				return;
			}
			// Time scale goes back to 1 once login succeeds; FBLogout does the same.
			Time.timeScale = 1;
			FacebookManager fb = FacebookManager.instance;
			new FacebookConnectRequest ().SetFacebookId (fb.UserId).SetDisplayName (fb.userName).Send (response => {
				if (response.HasErrors) {
					Fail ();
					return;
				}
				PlayerStatus.UID = response.UserId;
				PlayerStatus.displayName = response.DisplayName;
				// Load replaces the local data with the server's, so fbRewarded tells whether this
				// account was already paid and FB_REWARD is paid once per account.
				Load (() => {
					if (fbRewarded) {
						USER_INFO ();
						return;
					}
					fbRewarded = true;
					PlayerStatus.DIAMOND += FB_REWARD;
					Save (() => {
						USER_INFO ();
						ACH_FACEBOOK ("0", FB_REWARD.ToString ());
					});
				});
			});
		});
	}

	public void FBLogout () {
		FacebookManager.instance.FBLogout ();
		Time.timeScale = 1;
	}

	public void ShareFB () {
		FacebookManager.instance.ShareFB ();
	}
	#endregion

	#region Error
	string Say (string en, string th) {
		// Only "th" picks the Thai text; any other language gets English.
		return PlayerStatus.isLanguage == "th" ? th : en;
	}

	void Fail () {
		Fail (GS.Available ? 1 : 0);
	}

	// 0: the server cannot be reached; 1: the server refused (sign in or save). Error's Close signs in again.
	void Fail (int code) {
		// Both texts are kept in msg_error, while ERROR gets only the one for the current
		// language.
		GameStatus.msg_error = new Tuple<int, string, string> (code, ERRORS[code][0], ERRORS[code][1]);
		ERROR (Say (ERRORS[code][0], ERRORS[code][1]));
		CloseScene.openAdditive (PlayerStatus.isLanguage + "_Error");
	}
	#endregion
}
