/*
 * Shows a modal error from GameStatus.msg_error, which holds a numeric code in First and messages
 * in Second and Third. Game time is frozen while the dialog is open. Code 5 shows an update button
 * instead of OK. Closing restores time and may trigger a GameSparkManager refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Error : MonoBehaviour 
{
	#region Serialized Field
	[SerializeField] private Text _t_error;
	[SerializeField] private GameObject _b_ok;
	[SerializeField] private GameObject _b_update;
	#endregion

	#region Event
	void Start () {
		// Time stays frozen until Close sets the time scale back to 1.
		Time.timeScale = 0.0f;
		// Second is used for "en" and Third for any other language.
		if (PlayerStatus.isLanguage == "en") {
			_t_error.text = GameStatus.msg_error.Second;
		} else {
			_t_error.text = GameStatus.msg_error.Third;
		}
		if(GameStatus.msg_error.First == 5){
			_b_ok.SetActive(false);
			_b_update.SetActive(true);
		}else{
			_b_ok.SetActive(true);
			_b_update.SetActive(false);
		}
	}
	#endregion

	#region Public Function
	public void Close(){
		// A refresh happens only for codes 0, 1 and 5. Any other code just closes the dialog.
		if(GameStatus.msg_error.First == 0 || GameStatus.msg_error.First == 1 || GameStatus.msg_error.First == 5){
			GameSparkManager.instance.Refesh();
		}
		Time.timeScale = 1.0f;
		CloseScene.close (this.gameObject.scene);
	}

	/// <summary>
	/// Opens the store page and then swaps back to the OK button, so the dialog can still be closed
	/// through Close.
	/// </summary>
	public void AppUpdate(){
		Application.OpenURL ("market://details?id=com.normevo.splitsq01");
		_b_update.SetActive(false);
		_b_ok.SetActive(true);
	}
	#endregion


}
