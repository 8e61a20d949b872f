/*
 * Collection entry for one character: it shows the portrait, swaps in Thai start and "new"
 * sprites, and joins the parent toggle group when isHave is set. Each toggle change refreshes the
 * start button; turning it on sends the status to Canvas_Collection through the method named in
 * _MethodName. PlayGame records the chosen character id, logs an analytics event and starts the
 * game.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CollectionItem : MonoBehaviour {

	public GameObject _Controller;

	[SerializeField]
	private string _MethodName;

	public CharacterStatus status;
	public bool isNew;
	[SerializeField]
	private bool isHave = true;
	[SerializeField]
	private GameObject b_start;
	[SerializeField]
	private GameObject _new;
	private Toggle _toggle;

	/// <summary>
	/// _toggle is only fetched when isHave is true, so the isOn accessors check isHave before they
	/// use it.
	/// </summary>
	private void Awake(){
		if (isHave) {
			_toggle = gameObject.GetComponent<Toggle> ();
		}
	}

	void Start () {
		_Controller = GameObject.Find ("Canvas_Collection");
		SpriteCollection sprites = new SpriteCollection ("Sprites/char/"+status.tid);
		Image _img = transform.Find ("img").GetComponent<Image> ();
		_img.sprite = sprites.GetSprite (status.tid + "_0");

		if (PlayerStatus.isLanguage == "th" && b_start != null) {
			var sp = new SpriteCollection ("Sprites/Ui/02_Collection");
			b_start.GetComponent<Image>().sprite = sp.GetSprite ("b_start_th.png");
			var sp2 = new SpriteCollection ("Sprites/Ui/04_Game");
			_new.GetComponent<Image>().sprite = sp2.GetSprite ("new_th.png");
		}

		if (isHave) {
			if (status.tid == string.Empty) {
				status.tid = "n001";
			}

			_toggle.group = GetComponentInParent<ToggleGroup> ();
			_toggle.onValueChanged.AddListener ((bool a) => {
				OnClick ();
			});

			if (_new != null) {
				_new.SetActive (isNew);
			}
		}
	}

	public bool isOn{
		get{ if (isHave) {
				return _toggle.isOn;
			} else {
				return false;
			}
		}
		set{ if (isHave) {
				_toggle.isOn = value;
				isSelected ();
			}
		}
	}

	public void OnClick(){
		isSelected ();
		if (_toggle.isOn) {
			_Controller.SendMessage (_MethodName, status, SendMessageOptions.DontRequireReceiver);
		}
	}

	private void isSelected(){
		if (_toggle.isOn) {
			// The start button shows only while ghost is below ghostfull, or when ghostfull is 0.
			// For example, ghost 3 of 5 shows it and 5 of 5 hides it.
			if (status.ghostfull > status.ghost || status.ghostfull == 0) {
				b_start.SetActive (true);
			} else {
				b_start.SetActive (false);
			}
		} else {
			b_start.SetActive (false);
		}
	}

	public void PlayGame(){
		AudioSFX.Instance.PlaySFX (string.Empty);
		PlayerStatus.CTID = status.tid;
		AnalyticsManager.instance.AnalyticsEvent ("B PlayGame", new System.Collections.Generic.Dictionary<string,object> {
			{ "Collection", 1 }
		});
		GameSparkManager.instance.StartGame ();
	}
}
