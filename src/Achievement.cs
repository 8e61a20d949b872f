/*
 * Reward popup: when the language is "th" it swaps in Thai header and OK-button sprites, and it
 * shows currency2 as a count such as "x5".
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
public class Achievement : MonoBehaviour {
	public Image header;
	public Image ic;
	public Image b_ok;
	public Text x5;
	public string currency1 = "0";
	public string currency2 = "0";
	// Use this for initialization
	void Start () {
		var sp = new SpriteCollection ("Sprites/Ui/02_Collection");
		if (PlayerStatus.isLanguage == "th") {
			header.sprite = sp.GetSprite ("h_ach_th.png");
			b_ok.sprite = sp.GetSprite ("b_ok_th.png");
		}
		x5.text = "x" + currency2;
	}
	public void Close(){
		// Closing reloads user data first, then destroys this popup.
		GameSparkManager.instance.LoadUserData ();
		Destroy (gameObject);
	}
}
