using UnityEngine;

public class SpawnDropScene : MonoBehaviour {
	public float dropY = 10f;

	// Update is called once per frame
	void Update () {
		// Uses the camera's parent; removed once it is more than dropY above this object, for
		// example 10 units by default.
		if (Camera.main.transform.parent.position.y > transform.position.y + dropY) {
			Destroy (gameObject);
		}
	}
}
