/*
 * List entry for a character: it shows the first frame of the character's sprite sheet, widens
 * when selected, narrows when deselected and passes clicks up to its ancestors.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterItem : MonoBehaviour {

	[SerializeField]
	private Image img;

	public CharacterStatus status;

	void Start () {
		// Any exception while loading this character's sprites, such as a missing sheet for
		// status.tid, falls back to the n001 sheet.
		try{
		SpriteCollection sprites = new SpriteCollection ("Sprites/char/"+status.tid);
		img.GetComponent<Image>().sprite = sprites.GetSprite(status.tid+"_0");
		}catch{
			SpriteCollection sprites = new SpriteCollection ("Sprites/char/"+"n001");
			img.GetComponent<Image>().sprite = sprites.GetSprite("n001_0");
		}
	}
	public void Selected(){
		RectTransform rt = gameObject.GetComponent<RectTransform> ();
		rt.sizeDelta = new Vector2 (256, 144);
	}
	public void DisSelected(){
		RectTransform rt = gameObject.GetComponent<RectTransform> ();
		rt.sizeDelta = new Vector2 (75, 144);
	}
	public void Click(){
		gameObject.SendMessageUpwards("ClickCharacterItem",this,SendMessageOptions.DontRequireReceiver);
	}
}
