/*
 * Keeps the pages of a scroll view as children of layout.
 */
using UnityEngine;

public class DynamicScrollView : MonoBehaviour {
	public GameObject layout;

	public void ClearOldElement () {
		// Pages are detached before Destroy, which is deferred, so layout has no children right
		// after the call.
		for (int i = layout.transform.childCount - 1; i >= 0; i--) {
			Transform page = layout.transform.GetChild (i);
			page.SetParent (null);
			Destroy (page.gameObject);
		}
	}

	public GameObject AddNewElement (int page, int index) {
		GameObject element = new GameObject ("page" + page);
		element.transform.SetParent (layout.transform);
		element.transform.localScale = Vector3.one;
		return element;
	}
}
