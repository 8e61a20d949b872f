/*
 * Level-up popup: it plays the lvlUp sound and shows the portrait, level and score of the
 * character looked up by GhostStatusList.CTID. The score label is in English for "en" and in Thai
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
public class LevelUpChar : MonoBehaviour {

	[SerializeField]
	private Image _img;
	[SerializeField]
	private Text _t_lvl;
	[SerializeField]
	private Text _t_score;

	void Start () {
		SoundManager.PlaySFX("lvlUp", false, 0f, float.MaxValue, float.MaxValue);
		var cha = PlayerStatus.GetCharacterByID (GhostStatusList.CTID);
		var sprites = new SpriteCollection ("Sprites/char/" + cha.tid);
		_img.sprite = sprites.GetSprite (cha.tid + "_0");
		_t_lvl.text = cha.lvl.ToString ();
		if (PlayerStatus.isLanguage == "en") {
			_t_score.text = "score " + cha.score;
		} else {
			_t_score.text = "คะแนน " + cha.score;
		}
	}
	public void Close(){
		Destroy (gameObject);
	}
}
