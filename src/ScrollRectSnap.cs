using UnityEngine;

public class ScrollRectSnap : MonoBehaviour {
	// The group (character cid) the view is snapped to.
	public int selected;

	public void SelectGroup (int index) {
		selected = index;
	}
}
