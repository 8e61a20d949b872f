/*
 * Runs the landing screen before login. Pressing start asks GameSparkManager to log in, status
 * messages appear in _t_status, an error brings back the start button, and a USER_INFO event loads
 * the language-prefixed LeaderBoard scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class Landing : MonoBehaviour {
	[SerializeField]
	private GameObject _b_start;
	[SerializeField]
	private Text _t_status;
	[SerializeField]
	private AnimationCharWalk hero;

	[SerializeField]
	private GameObject[] g_event;

	void Awake() {
		// The handlers are subscribed in Awake, so they are in place before Start runs. OnDestroy
		// detaches them from the singleton.
		GameSparkManager.instance.ERROR += AuthorizeError;
		GameSparkManager.instance.LOAD_STATUS += Loading;
		GameSparkManager.instance.USER_INFO += LoadComplete;
	}

	void Start () {
		SettingEvent ();
		hero._animator.tid = PlayerStatus.CTID;
		SpriteCollection sprites = new SpriteCollection("Sprites/Ui/01_Leaderboard");
		if (PlayerStatus.isLanguage == "th") {
			_b_start.GetComponent<Image> ().sprite = sprites.GetSprite ("b_start_landing_th.png");
		}
	}

	void OnDestroy() {
		GameSparkManager.instance.ERROR -= AuthorizeError;
		GameSparkManager.instance.LOAD_STATUS -= Loading;
		GameSparkManager.instance.USER_INFO -= LoadComplete;
	}

	void AuthorizeError( string msg ) {
		_b_start.SetActive (true);
	}

	void Loading( string msg ) {
		_t_status.text = msg;
	}

	void LoadComplete() {
		CloseScene.open (PlayerStatus.isLanguage+"_LeaderBoard");
	}

	public void OpenLeaderBoard() {
		// The button is hidden during login, and AuthorizeError shows it again.
		_b_start.SetActive (false);
		GameSparkManager.instance.LoginManeger ();
	}

	void SettingEvent() {
		// With no current event, the event objects are removed and the start button moves to (0,
		// -100, 0).
		if (PlayerStatus.isEventCurrent == 0) {
			for (int i = 0; i < g_event.Length; i++)
			{
				Destroy(g_event[i]);
			}
			_b_start.transform.localPosition = new Vector3 (0, -100, 0);
		}
	}
}
