/*
 * Runs the continue countdown after a run fails, which is a sprite counter from 5 down to 0
 * ticking once per second. The player can continue by watching a rewarded ad or by spending
 * diamonds on shop item (6, 1). If the countdown runs out or either option fails, the game-over
 * scene opens. If an option succeeds, the tagged Game controller's Continue is called. isContinue
 * makes the first chosen option final.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameContinue : MonoBehaviour {

	#region Serialized Field
	[SerializeField] private Image im;
	[SerializeField] private Button b_continue_video;
	[SerializeField] private Button b_continue_diamond;
	#endregion

	private SpriteCollection sprites;
	private int _COUNT_START = 5;
	private bool isContinue;

	#region Event
	void Start () {
		// The diamond option is disabled up front when the player cannot afford the price of shop
		// item (6, 1).
		if (PlayerStatus.DIAMOND < ShopCategoryList.GetItem (6, 1).price) {
			b_continue_diamond.interactable = false;
		}
		sprites = new SpriteCollection ("Sprites/Ui/number");
		im.sprite = sprites.GetSprite(_COUNT_START+".png");
		_COUNT_START = 5;
		SoundManager.PlaySFX ("countDown");
		// The first tick comes one second after start. With the counter at 5, the run reaches game
		// over about six seconds later.
		InvokeRepeating ("Continuing", 1, 1);
	}

	void OnDestroy(){
		GameSparkManager.instance.BUY_FINISHED -= FinisedBuy;
		GameSparkManager.instance.BUY_ERROR -= ErrorBuy;
	}
	#endregion

	#region Public Function
	/// <summary>
	/// Tapping restarts the timer and ticks at once, so each tap skips the counter ahead by one
	/// number.
	/// </summary>
	public void Click(){
		if (!isContinue) {
			CancelInvoke ();
			InvokeRepeating ("Continuing", 1, 1);
			Continuing ();
		}
	}

	public void UseAds(){
		if(!isContinue){
			CancelInvoke();
			AdMobManager.instance.REWARD += AdsFinished;
			AdMobManager.instance.FAILED += AdsFailed;
			AdMobManager.instance.ShowRewardedAd();
		}
		// This is set even if an option was already chosen, so the countdown, taps and the other
		// option all stay locked out from then on.
		isContinue = true;
	}

	public void UseDiamond(){
		if(!isContinue){
			CancelInvoke();
			GameSparkManager.instance.BUY_FINISHED += FinisedBuy;
			GameSparkManager.instance.BUY_ERROR += ErrorBuy;
			GameSparkManager.instance.Buy (6, 1, 1, 1);
		}
		isContinue = true;
	}
	#endregion

	#region Private Function
	private void Continuing(){
		// The counter is decremented before it is compared. At 0, both buttons are disabled and
		// "0" is shown. The next tick drops it to -1, which leads to game over after 0.2 seconds.
		if ((_COUNT_START -= 1) < 0) {
			CancelInvoke ();
			Invoke ("GameOver",0.2f);
		} else {
			if(_COUNT_START == 0){
				b_continue_video.interactable = false;
				b_continue_diamond.interactable = false;
			}else{
				SoundManager.PlaySFX ("countDown");
			}
			im.sprite = sprites.GetSprite (_COUNT_START + ".png");
		}
	}

	private void GameOver(){
		CloseScene.openAdditive (PlayerStatus.isLanguage + "_GameOver");
		CloseScene.close (this.gameObject.scene);
	}

	private void Continue(){
		// If no object is tagged GameController, nothing happens and this scene stays open.
		GameObject _gamecontroller = GameObject.FindGameObjectWithTag ("GameController");
		if (_gamecontroller != null) {
			_gamecontroller.GetComponent<Game> ().Continue ();
			CloseScene.close (this.gameObject.scene);
		}
	}
	#endregion

	#region Notification Function
	private void AdsFinished(){
		AdMobManager.instance.REWARD -= AdsFinished;
		AdMobManager.instance.FAILED -= AdsFailed;
		AnalyticsManager.instance.GameContinue (GameStatus.FLOOR,"Watch ADs");
		Continue ();
	}

	private void AdsFailed(){
		AdMobManager.instance.REWARD -= AdsFinished;
		AdMobManager.instance.FAILED -= AdsFailed;
		// Analytics records -1 as the floor for a failed ad continue.
		AnalyticsManager.instance.GameContinue (-1,"Watch ADs");
		GameOver ();
	}

	private void FinisedBuy(){
		GameSparkManager.instance.BUY_FINISHED -= FinisedBuy;
		GameSparkManager.instance.BUY_ERROR -= ErrorBuy;
		AnalyticsManager.instance.GameContinue (GameStatus.FLOOR,"Diamond");
		Continue ();
	}

	/// <summary>
	/// The error message is ignored, and any failed purchase ends the run.
	/// </summary>
	private void ErrorBuy(string msg){
		GameSparkManager.instance.BUY_FINISHED -= FinisedBuy;
		GameSparkManager.instance.BUY_ERROR -= ErrorBuy;
		GameOver ();
	}
	#endregion
}
