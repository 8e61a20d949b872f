/*
 * When the main camera rises to spawnLocation's height, every listed animator gets isPlay set.
 * When it reaches spawnDel's height, this object is destroyed. An unset transform skips its check.
 */
using UnityEngine;

public class SpawnAnimation : MonoBehaviour {

	public Transform spawnLocation;
	public Transform spawnDel;
	public Animator[] anim;

	// Update is called once per frame
	void Update () {
		if (spawnLocation != null) {
			if (Camera.main.transform.position.y >= spawnLocation.TransformPoint (new Vector3 (0, 0, 0)).y) {
				for (int i = 0; i < anim.Length; i++) {
					anim [i].SetBool ("isPlay", true);
				}
			}
		}
		if (spawnDel != null) {
			if (Camera.main.transform.position.y >= spawnDel.TransformPoint (new Vector3 (0, 0, 0)).y) {
				Destroy (gameObject);
			}
		}
	}
}
