/*
 * Runs the shop overlay. It selects the tab chosen in ShopCategoryList.cate_id, and it closes its
 * own scene after a purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour {
	[SerializeField]
	private Toggle _b_gold;
	[SerializeField]
	private Toggle _b_diamond;

	void Start() {
		OpenCategory (ShopCategoryList.cate_id);
		AdMobManager.instance.HideBanner ();
	}

	public void OpenCategory(int id = 1) {
		// Id 1 selects gold and id 2 selects diamond. Any other id leaves the toggles unchanged.
		if (id == 1) {
			_b_gold.isOn = true;
		} 
		else if (id == 2) {
			_b_diamond.isOn = true;
		}
	}

	public void Close() {
		CloseScene.close (this.gameObject.scene);
		Destroy (this);
	}

	public void BuyCoin( int id ) {
		GameSparkManager.instance.Buy (1, id, 1, 1);
		Close ();
	}
}
