/*
 * Instance points at the last one to wake. PlaySFX plays "click" when given a null or empty name,
 * and Mute flips SoundManager's mute.
 */
using UnityEngine;

public class AudioSFX : MonoBehaviour {
	public static AudioSFX Instance;

	void Awake () {
		Instance = this;
	}

	public void PlaySFX (string name) {
		SoundManager.PlaySFX (string.IsNullOrEmpty (name) ? "click" : name);
	}

	public void Mute () {
		SoundManager.Mute (!SoundManager.IsMuted ());
	}
}
