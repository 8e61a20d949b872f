/*
 * Shows the player's current level in its text on start.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUp : MonoBehaviour {

	[SerializeField]
	private Text _t_lvl;

	void Start () {
		_t_lvl.text = PlayerStatus.LVL.ToString ();
	}
}
