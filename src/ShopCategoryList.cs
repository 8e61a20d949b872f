/*
 * Holds the shop's fixed price list; GetItem turns a category and id into the key category * 100 +
 * id and gives null for an unknown pair.
 */
using System.Collections.Generic;

public class ShopItem {
	public int price, coin, continues;

	public ShopItem (int price, int coin, int continues) {
		this.price = price;
		this.coin = coin;
		this.continues = continues;
	}
}

public static class ShopCategoryList {
	public static int cate_id = 1;

	// Key: category * 100 + id. Prices are in diamonds.
	static Dictionary<int, ShopItem> items = new Dictionary<int, ShopItem> {
		{ 101, new ShopItem (10, 1000, 0) },
		{ 102, new ShopItem (50, 6000, 0) },
		{ 103, new ShopItem (100, 15000, 0) },
		{ 601, new ShopItem (5, 0, 1) }
	};

	public static ShopItem GetItem (int cate, int id) {
		ShopItem item;
		// For example category 6, id 1 is key 601: 5 diamonds, no coins, 1 continue.
		return items.TryGetValue (cate * 100 + id, out item) ? item : null;
	}
}
