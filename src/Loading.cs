/*
 * Points the loading screen's walking hero at the current character id.
 */
using UnityEngine;
using UnityEngine.UI;

public class Loading : MonoBehaviour {

	[SerializeField]
	private AnimationCharWalk hero;

	void Start () {
		hero._animator.tid = PlayerStatus.CTID;
	}
}
