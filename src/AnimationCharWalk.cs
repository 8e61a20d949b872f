/*
 * Moves the object in a straight line from startTrans to endTrans at runSpeed units a second. At
 * the end it jumps back to the start when isLoop is set; otherwise it stops and clears the
 * animator's Walk flag.
 */
using UnityEngine;

public class AnimationCharWalk : MonoBehaviour {
	public SplitAnimation _animator;
	public string tid;
	public Vector3 startTrans, endTrans;
	public bool isLoop = true;
	public Transform hero;
	public float runSpeed = 2f;
	// True from the start, so a walker counts as walking before its first frame.
	public bool isWalking = true;

	void Start () {
		if (!string.IsNullOrEmpty (tid)) {
			_animator.tid = tid;
		}
		transform.position = startTrans;
		isWalking = true;
		_animator.Walk = true;
	}

	void Update () {
		if (!isWalking) {
			return;
		}
		Vector3 gap = endTrans - transform.position;
		float step = runSpeed * Time.deltaTime;
		if (gap.magnitude > step) {
			transform.position += gap.normalized * step;
		} else if (isLoop) {
			transform.position = startTrans;
		} else {
			transform.position = endTrans;
			isWalking = false;
			_animator.Walk = false;
		}
	}
}
