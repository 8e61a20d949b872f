/*
 * Shows either a random tip or a fairy image, depending on PlayerStatus.fairy.First. It also
 * offers a rewarded ad that claims the fairy through GameSparkManager. Ad handlers are attached
 * only for the length of one ad and are removed on both success and failure.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Responses;

public class Fairy : MonoBehaviour {

	#region Serialized Field
	[SerializeField] private Button b_watchads;
	[SerializeField] private Image image;
	#endregion

	#region Event
	void OnEnable(){
		AdMobManager.instance.HideBanner();
		Tips ();
	}

	void OnDisable(){
	}

	#endregion

	#region Public Function
	public void Tips(){
		// When the value is 0, only a tip is shown and no ad can be watched. Random.Range with int
		// arguments returns 1 to 12, so a path looks like "Sprites/tips/tip7_en".
		if (PlayerStatus.fairy.First == 0) {
			b_watchads.gameObject.SetActive (false);
			image.sprite = Resources.Load ("Sprites/tips/tip"+(Mathf.CeilToInt(Random.Range(1,13)))+"_"+PlayerStatus.isLanguage, typeof(Sprite)) as Sprite;
		} else {
			// The ad button stays hidden once the fairy reward has already been earned.
			b_watchads.gameObject.SetActive (!PlayerStatus.isFairyEarned);
			image.sprite = Resources.Load ("Sprites/tips/fairy" + PlayerStatus.fairy.First, typeof(Sprite)) as Sprite;
		}
	}

	public void WatchAds(){
		// Removing the handlers before adding them means repeated taps leave exactly one handler
		// of each kind attached.
		AdMobManager.instance.REWARD -= AdsFinished;
		AdMobManager.instance.FAILED -= AdsFailed;
		AdMobManager.instance.REWARD += AdsFinished;
		AdMobManager.instance.FAILED += AdsFailed;
		AdMobManager.instance.ShowRewardedAd();
	}
	#endregion

	#region Private Function
	private void AdsFinished(){
		AdMobManager.instance.REWARD -= AdsFinished;
		AdMobManager.instance.FAILED -= AdsFailed;
		GameSparkManager.instance.ReceiveFairy ();
	}

	/// <summary>
	/// A failed ad only detaches the handlers. No reward is requested, so the player can try again.
	/// </summary>
	private void AdsFailed(){
		AdMobManager.instance.REWARD -= AdsFinished;
		AdMobManager.instance.FAILED -= AdsFailed;
	}
	#endregion
}
