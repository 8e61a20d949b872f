/*
 * Runs the settings panel. Each time the panel is enabled, it syncs the Facebook and sound
 * controls from the saved state. It also handles Facebook login and logout, muting, and switching
 * the language by reopening the current scene under the other language prefix.
 */
using UnityEngine;
using UnityEngine.UI;

public class Setting : MonoBehaviour {
	[SerializeField]
	private GameObject _b_fblogin;
	[SerializeField]
	private GameObject _b_fblogout;
	[SerializeField]
	private Toggle _b_sound;
	private bool isStarted;

	void OnEnable() {
		AdMobManager.instance.HideBanner ();
		bool isFacebook = PlayerStatus.isSocialConnect;
		_b_fblogin.SetActive (!isFacebook);
		_b_fblogout.SetActive (isFacebook);
		_b_sound.isOn = SoundManager.IsMuted ();
		// Sound does nothing until this flag is set. That way, assigning _b_sound.isOn above does
		// not count as a user toggle.
		isStarted = true;
	}

	public void LoginFB() {
		Time.timeScale = 0;
		GameSparkManager.instance.FBLogin ();
	}

	public void LogoutFB() {
		Time.timeScale = 0;
		GameSparkManager.instance.FBLogout ();
	}

	public void Sound() {
		if (isStarted) {
			AudioSFX.Instance.Mute ();
			PlayerStatus.Save();
		}
	}

	public void Language(string lang) {
		PlayerStatus.isLanguage = lang;
		PlayerStatus.Save ();
		string nextscene;
		if (PlayerStatus.isLanguage == "en") {
			// For example, "th_LeaderBoard" becomes "en_LeaderBoard". A name without the prefix
			// stays unchanged.
			nextscene = this.gameObject.scene.name.Replace ("th_", "en_");
		} else {
			nextscene = this.gameObject.scene.name.Replace ("en_", "th_");
		}
		CloseScene.open (nextscene);
	}
}
