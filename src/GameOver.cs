/*
 * Shows the results of a finished run. It adds the run's coins and diamonds to the player's
 * totals, raises personal bests only when they are beaten, and then asks GameSparkManager to end
 * the game. The USER_CHAR event that follows fills in the score, coin and experience display and
 * loads the leaderboard. The experience bar's LEVELUP event adds a level-up popup under this
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class GameOver : MonoBehaviour {

	#region Serialized Field
	[SerializeField] private Image _img;
	[SerializeField] private Text _t_score;
	[SerializeField] private Text _t_coin;
	[SerializeField] private EXPBar _exp;
	[SerializeField] private GameObject _Result;
	[SerializeField] private GameObject _SelectionCharacter;
	#endregion

	#region Event
	void Awake(){
		// The character that played the run is taken from GhostStatusList.CTID. The bar starts
		// from its current level and experience, before CharacterInfo animates it.
		CharacterStatus _cs = PlayerStatus.GetCharacterByID (GhostStatusList.CTID);
		SpriteCollection _sprites = new SpriteCollection ("Sprites/char/" + _cs.tid);
		_img.sprite = _sprites.GetSprite (_cs.tid+"_0");
		_exp.Level = _cs.lvl;
		_exp.Percent = _cs.exp * 1.0f / (_cs.nextexp*1.0f);

		PlayerStatus.COIN += GameStatus.COIN;
		PlayerStatus.DIAMOND += GameStatus.DIAMOND;

		// The character's previous bests are read only for the log lines below.
		int _oldhFloor = GameStatus.CHARACTER.hfloor;
		int _oldhBrick = GameStatus.CHARACTER.hbrick;
		int _oldhScore = GameStatus.CHARACTER.hscore;

		if(GameStatus.FLOOR > PlayerStatus.HFLOOR){
			Debug.Log ("New Floor : "+GameStatus.FLOOR + ">>" + _oldhFloor);
			PlayerStatus.HFLOOR = GameStatus.FLOOR;
		}
		if(GameStatus.BRICK > PlayerStatus.HBRICK){
			Debug.Log ("New Brick : "+GameStatus.BRICK + ">>" + _oldhBrick);
			PlayerStatus.HBRICK = GameStatus.BRICK;
		}
		if(GameStatus.SCORE > PlayerStatus.HSCORE){
			Debug.Log ("New Score : "+GameStatus.SCORE + ">>" + _oldhScore);
			PlayerStatus.HSCORE = GameStatus.SCORE;
		}
		// The handler is subscribed before EndGame is called, so a USER_CHAR raised from then on
		// reaches CharacterInfo.
		GameSparkManager.instance.USER_CHAR += CharacterInfo;
		_exp.LEVELUP += LevelUp;
		GameSparkManager.instance.EndGame ();

		// The entry list is reset to a single empty string.
		GameStatus.C_ENTRY = new string[]{string.Empty};
		AdMobManager.instance.ShowBannerOver();
	}

	void OnDestroy(){
		GameSparkManager.instance.USER_CHAR -= CharacterInfo;
		_exp.LEVELUP -= LevelUp;
		AdMobManager.instance.HideBannerOver();
	}
	#endregion

	#region Public Function
	public void ShareFB(){
		GameSparkManager.instance.ShareFB ();
	}
	#endregion
	
	#region Private Function
	private void CharacterInfo(){
		// "N0" formats with group separators and no decimals, so 12345 becomes "12,345" in
		// cultures that use commas.
		_t_score.text = GameStatus.SCORE.ToString ("N0");
		_t_coin.text = GameStatus.COIN.ToString ("N0");
		SoundManager.PlayConnection ("GameOver",false,0);
		CharacterStatus _cs = PlayerStatus.GetCharacterByID (GhostStatusList.CTID);
		// The character is read again after the update and the bar is animated to the new level
		// and fraction.
		_exp.Exp(_cs.lvl,_cs.exp*1.0f/(_cs.nextexp*1.0f));
		GameSparkManager.instance.LoadLeaderBoard ();
	}

	void LevelUp(){
		// The popup prefab is chosen by language and parented to this object.
		GameObject _levelup = Instantiate(Resources.Load("Prefabs/GameOver/LevelUpChar_"+PlayerStatus.isLanguage)) as GameObject;
		_levelup.transform.parent = this.transform;
	}
	#endregion
}
