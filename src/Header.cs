/*
 * Drives the top bar of the leaderboard screen: the player's name, the diamond and coin counts,
 * the experience bar and the reward, fairy and event markers, all read from the static
 * PlayerStatus. Start draws the first values and subscribes to the GameSparkManager singleton and
 * the EXP bar, and OnDestroy removes the same handlers. Each USER_INFO event calls UserInfo, which
 * either sets the values at once or animates them. Each G_FAIRY event calls Tips, which either
 * counts down the fairy timer or polls for a new fairy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Header : MonoBehaviour {
	/// <summary>
	/// Values shown on screen while IncrementPoints moves them toward PlayerStatus.
	/// </summary>
	private int diamond, coin;
	[SerializeField]
	private Text _t_diamond;
	[SerializeField]
	private Text _t_coin;
	[SerializeField]
	private Text _t_name;
	/// <summary>
	/// Handle to the running IncrementPoints coroutine, so that coroutine can stop itself.
	/// </summary>
	private Coroutine isUpdate;

	[SerializeField]
	private EXPBar _EXP_gate;

	[SerializeField]
	private Animator _b_reward;

	[SerializeField]
	private Animator _b_fairy;

	[SerializeField]
	private Image _m_board;

	[SerializeField]
	private Text _t_fairy;

	void Start() {
		UserInfo ();
		_EXP_gate.Level = PlayerStatus.LVL;
		// The fill is EXP over NEXTEXP as a float, for example 30 over 120 gives 0.25.
		_EXP_gate.Percent = PlayerStatus.EXP * 1.0f / (PlayerStatus.NEXTEXP * 1.0f);
		GameSparkManager.instance.USER_INFO += UserInfo;
		GameSparkManager.instance.G_FAIRY += Tips;
		GameSparkManager.instance.ACH_RANK += AcheivementRank;
		GameSparkManager.instance.ACH_FACEBOOK += AcheivementFacebook;
		_EXP_gate.LEVELUP += LevelUp;
		GameSparkManager.instance.LoadFairy ();
		if (PlayerStatus.isLvLUp) {
			LevelUp ();
		}
		// The flag is cleared after it is read, so the level-up prefab appears only once per
		// level-up.
		PlayerStatus.isLvLUp = false;
		if( PlayerStatus.isEventCurrent > 0 ) {
			_m_board.gameObject.SetActive( true );
		}
		else {
			Destroy( _m_board );
		}
		_b_reward.SetBool( "reward", PlayerStatus.isAwardLeaderboard );
	}

	void OnApplicationFocus(bool hasFocus) {
		if( hasFocus ) {
			GameSparkManager.instance.LoadFairy();
		}
	}

	void OnDestroy() {
		GameSparkManager.instance.USER_INFO -= UserInfo;
		GameSparkManager.instance.G_FAIRY -= Tips;
		GameSparkManager.instance.ACH_RANK -= AcheivementRank;
		GameSparkManager.instance.ACH_FACEBOOK -= AcheivementFacebook;
		_EXP_gate.LEVELUP -= LevelUp;
		StopAllCoroutines ();
	}

	void Tips(  ) {
		_b_fairy.SetBool( "isFairyEarned", PlayerStatus.isFairyEarned );
		_t_fairy.text = string.Empty;
		// Both coroutines are started by name, so stopping them by name works and leaves at most
		// one of each running.
		StopCoroutine ("CountDown");
		StopCoroutine ("LoadFairy");
		if( PlayerStatus.fairy.First > 0 && PlayerStatus.isFairyEarned ) {
			// The gap between Third and Second, divided by 1000, is counted down in seconds. For
			// example, 5400000 gives 5400, and the first tick shows "01:29".
			StartCoroutine ("CountDown", Mathf.FloorToInt((PlayerStatus.fairy.Third - PlayerStatus.fairy.Second) / 1000));
		}
		else {
			StartCoroutine ("LoadFairy");
		}
	}

	IEnumerator CountDown( int time ) {
		while( time > 0 ) {
			time--;
			// Integer division drops the seconds, so the label shows only hours and minutes.
			int hour = Mathf.FloorToInt( time / 3600);
			int minute = Mathf.FloorToInt( (time % 3600)/60);
			_t_fairy.text = hour.ToString("00")+":"+minute.ToString("00");
			yield return new WaitForSeconds(1);
		}
		_t_fairy.text = string.Empty;
	}

	IEnumerator LoadFairy() {
		while (true) {
			// The coroutine checks once a minute and reloads the fairy when the UTC minute is 0 or
			// 30.
			if (System.DateTime.UtcNow.TimeOfDay.Minutes == 0 || System.DateTime.UtcNow.TimeOfDay.Minutes == 30) {
				GameSparkManager.instance.LoadFairy();
			}
			yield return new WaitForSeconds(60);
		}
	}

	public void UserInfo() {
		// On a new login the values are set directly. Later USER_INFO events animate the bar and
		// the counters instead, because isNewLogin is cleared at the end.
		if (PlayerStatus.isNewLogin) {
			_EXP_gate.Level = PlayerStatus.LVL;
			_EXP_gate.Percent = PlayerStatus.EXP * 1.0f / (PlayerStatus.NEXTEXP * 1.0f);
			_t_diamond.text = PlayerStatus.DIAMOND.ToString("N0");
			_t_coin.text = PlayerStatus.COIN.ToString("N0");
		} else {
			_EXP_gate.Exp(PlayerStatus.LVL, PlayerStatus.EXP * 1.0f / (PlayerStatus.NEXTEXP * 1.0f));
			isUpdate = StartCoroutine (IncrementPoints ());
		}
		_t_name.text = PlayerStatus.displayName.ToString();
		_b_reward.SetBool ("normal", false);
		_b_reward.SetBool ("reward", false);
		_b_reward.SetBool ("claimed", false);
		PlayerStatus.isNewLogin = false;
	}

	void AcheivementRank(string currency1, string currency2) {
		_b_reward.SetBool( "reward", PlayerStatus.isAwardLeaderboard );
	}

	IEnumerator IncrementPoints(){
		while(true){
			// Every 0.01 s the counters are advanced with IncreaseScore.plus. The coroutine stops
			// itself through isUpdate once both counters equal PlayerStatus.
			yield return new WaitForSeconds(0.01f);
			diamond = IncreaseScore.plus(diamond, PlayerStatus.DIAMOND);
			coin = IncreaseScore.plus(coin, PlayerStatus.COIN);
			_t_diamond.text = diamond.ToString("N0");
			_t_coin.text = coin.ToString("N0");
			if(diamond == PlayerStatus.DIAMOND && coin == PlayerStatus.COIN){
				StopCoroutine(isUpdate);
			}
		}
	}

	public void OpenShop(int id = 1) {
		// The Shop scene reads cate_id in its Start, so it must be set before the scene opens.
		ShopCategoryList.cate_id = id;
		CloseScene.openAdditive(PlayerStatus.isLanguage + "_Shop");
	}

	void LevelUp() {
		Instantiate (Resources.Load ("Prefabs/LeaderBoard/LevelUp"));
	}

	public void OpenEvent() {
		AdMobManager.instance.HideBanner ();
		Instantiate (Resources.Load ("Prefabs/LeaderBoard/Event"));
	}

	public void AcheivementFacebook( string Currency1, string Currency2 ) {
		GameObject _ach_facebook = Instantiate (Resources.Load ("Prefabs/Acheivements/Ach_Facebook")) as GameObject;
		// The two currency strings from the event are passed to the spawned achievement prefab.
		_ach_facebook.GetComponent<Achievement> ().currency1 = Currency1;
		_ach_facebook.GetComponent<Achievement> ().currency2 = Currency2;
	}
}
