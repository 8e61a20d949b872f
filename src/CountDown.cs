/*
 * Counts down one image per second from _COUNT_START and plays a tick sound for each number, then
 * hides itself and raises FNISHED.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountDown : MonoBehaviour {

	public delegate void update ();

	/// <summary>
	/// Starts with an empty delegate, so raising it with no subscribers does not throw.
	/// </summary>
	public event update FNISHED = delegate () { };

	private int _count;
	[SerializeField]
	private int _COUNT_START = 3;
	private Image im;
	private SpriteCollection sprites;
	// Use this for initialization

	private void Awake(){
		sprites = new SpriteCollection ("Sprites/Ui/number");
		im = GetComponent<Image> ();
		this.gameObject.SetActive (false);
	}

	public void StartCount(){
		SoundManager.PlaySFX("countDown", false, 0f, float.MaxValue, float.MaxValue);
		this.gameObject.SetActive (true);
		_count = _COUNT_START;
		im.sprite = sprites.GetSprite(_COUNT_START.ToString() + ".png");
		InvokeRepeating ("Continuing", 1f, 1f);
	}

	private void Continuing(){
		// With the default 3, the first two ticks show 2 and 1 with a sound. The third reaches 0,
		// stops repeating, shows 0.png and calls GameContinue half a second later.
		if (--_count == 0) {
			CancelInvoke ();
			Invoke ("GameContinue", 0.5f);
		} else {
			SoundManager.PlaySFX("countDown", false, 0f, float.MaxValue, float.MaxValue);
		}
		im.sprite = sprites.GetSprite(_count.ToString() + ".png");
	}

	private void GameContinue(){
		CancelInvoke ();
		this.gameObject.SetActive (false);
		FNISHED ();
	}
}
