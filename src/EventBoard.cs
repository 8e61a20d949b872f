/*
 * Event popup that uses Thai sprites for its image and back button when the language is "th".
 * close destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventBoard : MonoBehaviour {
	[SerializeField]
	private Image _img;
	[SerializeField]
	private Image _back;
	// Use this for initialization
	void Start () {
		if (PlayerStatus.isLanguage == "th") {
			var sp = new SpriteCollection ("Sprites/popup/popup_th");
			_img.sprite = sp.GetSprite ("popup_th");
			var sp2 = new SpriteCollection ("Sprites/Ui/01_LeaderBoard");
			_back.sprite = sp2.GetSprite ("b_back_th.png");
		}
	
	}
	public void close(){
		Destroy (gameObject);
	}
}
