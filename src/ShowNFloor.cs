/*
 * Shows the current floor as three digit sprites, with a Thai background when the language is
 * "th".
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowNFloor : MonoBehaviour {

	[SerializeField]
	private Image _bg;
	[SerializeField]
	private Image _n1;
	[SerializeField]
	private Image _n2;
	[SerializeField]
	private Image _n3;
	// Use this for initialization
	void Start () {
		if (PlayerStatus.isLanguage == "th") {
			var sp = new SpriteCollection ("Sprites/Ui/04_Game");
			_bg.sprite = sp.GetSprite ("num_Fbg_th.png");
		}
		var sp2 = new SpriteCollection ("Sprites/Ui/number_F");
		// The floor is zero-padded to three digits, so floor 7 becomes "007" and uses number_F_0,
		// number_F_0 and number_F_7.
		var n = GameStatus.FLOOR.ToString ("000");
		_n1.sprite = sp2.GetSprite ("number_F_"+n.Substring(0,1));
		_n2.sprite = sp2.GetSprite ("number_F_"+n.Substring(1,1));
		_n3.sprite = sp2.GetSprite ("number_F_"+n.Substring(2,1));
	}
}
