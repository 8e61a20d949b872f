/*
 * Builds the objects each menu scene and popup is made of, in place of scene and prefab files.
 * Build picks a scene by its name with the language prefix cut off, then creates that scene's root
 * objects, their children and their field values. RegisterPrefabs builds the popups and collection
 * items once and files them under Resources paths. It has to run before the LeaderBoard scene is
 * built, because that scene loads the item prefabs by those paths. Fields are filled by name
 * through Set and buttons through Host.Wire, so Host.Click can later find a button by its
 * component type and method name.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the scene and prefab files would hold: the objects of each menu scene and popup, their components,
/// and the fields and buttons the editor would have set.
/// </summary>
public static class Scenes
{
	/// <summary>Builds the scene named "en_Name" or "th_Name".</summary>
	public static void Build(string name)
	{
		// The first three characters are the language prefix, so "th_GameOver" and "en_GameOver"
		// build the same objects, and a name not listed below builds nothing.
		switch (name.Substring(3)) {
		case "Loading":
			Set(Root<Loading>("Canvas_Loading"), "hero", Walker(null));
			break;
		case "Landing":
			Landing();
			break;
		case "LeaderBoard":
			LeaderBoard();
			break;
		case "Shop":
			Shop();
			break;
		case "Game":
			GameScene.Build();
			break;
		case "GameContinue":
			var cont = Root<GameContinue>("GameContinue");
			Set(cont, "im", Image("im", cont));
			// Both continue buttons call methods of the GameContinue component itself.
			Set(cont, "b_continue_video", Button("b_continue_video", cont, "UseAds"));
			Set(cont, "b_continue_diamond", Button("b_continue_diamond", cont, "UseDiamond"));
			break;
		case "GameOver":
			var over = Root<GameOver>("GameOver");
			Set(over, "_img", Image("img", over));
			Set(over, "_t_score", Text("t_score", over));
			Set(over, "_t_coin", Text("t_coin", over));
			Set(over, "_exp", Exp(over));
			Set(over, "_Result", Obj("Result", over.transform));
			Set(over, "_SelectionCharacter", Obj("SelectionCharacter", over.transform));
			break;
		case "Error":
			var error = Root<Error>("Error");
			Set(error, "_t_error", Text("t_error", error));
			// These two fields are given the button's object, not its Button component.
			Set(error, "_b_ok", Button("b_ok", error, "Close").gameObject);
			Set(error, "_b_update", Button("b_update", error, "AppUpdate").gameObject);
			break;
		}
	}

	/// <summary>The popups and the collection items the scripts load by path.</summary>
	public static void RegisterPrefabs()
	{
		// Each popup is built once here and registered under the path the scripts load it from.
		var levelUp = Root<LevelUp>("LevelUp");
		Set(levelUp, "_t_lvl", Text("t_lvl", levelUp));
		Resources.Register("Prefabs/LeaderBoard/LevelUp", levelUp.gameObject);
		var board = Root<EventBoard>("Event");
		Set(board, "_img", Image("img", board));
		Set(board, "_back", Image("back", board));
		Resources.Register("Prefabs/LeaderBoard/Event", board.gameObject);
		var ach = Root<Achievement>("Ach_Facebook");
		ach.header = Image("header", ach);
		ach.ic = Image("ic", ach);
		ach.b_ok = Image("b_ok", ach);
		ach.x5 = Text("x5", ach);
		Resources.Register("Prefabs/Acheivements/Ach_Facebook", ach.gameObject);
		// One LevelUpChar is built per language, and its path ends in the same code as the scene
		// prefix, e.g. LevelUpChar_th.
		foreach (string lang in new[] { "en", "th" }) {
			var levelUpChar = Root<LevelUpChar>("LevelUpChar_" + lang);
			Set(levelUpChar, "_img", Image("img", levelUpChar));
			Set(levelUpChar, "_t_lvl", Text("t_lvl", levelUpChar));
			Set(levelUpChar, "_t_score", Text("t_score", levelUpChar));
			Resources.Register("Prefabs/GameOver/LevelUpChar_" + lang, levelUpChar.gameObject);
		}
		// There are two variants of the collection item. With have true it gets a toggle, a start
		// button and a new marker and is filed as item; with false it keeps only its image and is
		// filed as item_lock.
		foreach (bool have in new[] { true, false }) {
			var item = Root<CollectionItem>("item");
			Image("img", item);
			Set(item, "isHave", have);
			if (have) {
				// Host.Click flips a wired toggle instead of calling OnClick, and no listener is
				// added to this toggle here.
				Host.Wire(item.gameObject.AddComponent<Toggle>(), item, "OnClick");
				Set(item, "_MethodName", "SelectCharItem");
				Set(item, "b_start", Button("b_start", item, "PlayGame").gameObject);
				Set(item, "_new", Image("new", item).gameObject);
			}
			Resources.Register(have ? "Prefabs/Collection/item" : "Prefabs/Collection/item_lock", item.gameObject);
		}
	}

	static void Landing()
	{
		var landing = Root<Landing>("Canvas_Landing");
		Set(landing, "_b_start", Button("b_start", landing, "OpenLeaderBoard").gameObject);
		Set(landing, "_t_status", Text("t_status", landing));
		// Unlike the Loading walker, which sits at the root, this one is parented to the landing
		// canvas.
		Set(landing, "hero", Walker(landing.transform));
		Set(landing, "g_event", new[] { Image("event", landing).gameObject });
	}

	static void LeaderBoard()
	{
		var header = Root<Header>("Header");
		Set(header, "_t_name", Text("t_name", header));
		Set(header, "_t_coin", Text("t_coin", header));
		Set(header, "_t_diamond", Text("t_diamond", header));
		Set(header, "_EXP_gate", Exp(header));
		Set(header, "_b_reward", Obj("b_reward", header.transform).AddComponent<Animator>());
		Set(header, "_b_fairy", Obj("b_fairy", header.transform).AddComponent<Animator>());
		// The board image is made inactive before it is stored.
		var board = Image("m_board", header);
		board.gameObject.SetActive(false);
		Set(header, "_m_board", board);
		Set(header, "_t_fairy", Text("t_fairy", header));

		var collection = Root<Collection>("Canvas_Collection");
		collection.gameObject.AddComponent<ToggleGroup>();
		// The view's layout child is the parent that DynamicScrollView adds its pages under.
		var view = Obj("view", collection.transform).AddComponent<DynamicScrollView>();
		view.layout = Obj("layout", view.transform);
		Set(collection, "_CollectionView", view);
		Set(collection, "_ScrollRectSnap", Obj("snap", collection.transform).AddComponent<ScrollRectSnap>());
		Set(collection, "_t_name", Text("t_name", collection));
		Set(collection, "_img_char", Image("img_char", collection));
		Set(collection, "_t_score", Text("t_score", collection));
		Set(collection, "_t_infinity", Image("t_infinity", collection).gameObject);
		Set(collection, "_t_ghost", Text("t_ghost", collection));
		Set(collection, "_t_skill", Text("t_skill", collection));
		Set(collection, "_t_lvl", Text("t_lvl", collection));
		Set(collection, "_g_exp", Exp(collection));
		// The unlocked item comes first and the locked item second; both are registered in
		// RegisterPrefabs.
		Set(collection, "ItemPrefabs", new[] { Resources.Load<GameObject>("Prefabs/Collection/item"),
			Resources.Load<GameObject>("Prefabs/Collection/item_lock") });

		var setting = Root<Setting>("Setting");
		Set(setting, "_b_fblogin", Button("b_fblogin", setting, "LoginFB").gameObject);
		Set(setting, "_b_fblogout", Button("b_fblogout", setting, "LogoutFB").gameObject);
		// Host.Click only flips a wired toggle, so the listener below is what makes each flip call
		// Setting.Sound.
		var sound = Host.Wire(Obj("b_sound", setting.transform).AddComponent<Toggle>(), setting, "Sound");
		sound.onValueChanged.AddListener(on => setting.Sound());
		Set(setting, "_b_sound", sound);
		setting.gameObject.SetActive(false);

		var fairy = Root<Fairy>("Fairy");
		Set(fairy, "b_watchads", Button("b_watchads", fairy, "WatchAds"));
		Set(fairy, "image", Image("image", fairy));
		fairy.gameObject.SetActive(false);
	}

	static void Shop()
	{
		var shop = Root<Shop>("Shop");
		var group = shop.gameObject.AddComponent<ToggleGroup>();
		// For each toggle, its object's name, the field it fills and the name passed to Set are
		// the same string.
		foreach (string name in new[] { "_b_gold", "_b_diamond" }) {
			var toggle = Obj(name, shop.transform).AddComponent<Toggle>();
			toggle.group = group;
			Set(shop, name, toggle);
		}
	}

	/// <summary>A walking hero: the walker and, under it, the sprite that SplitAnimation draws.</summary>
	internal static AnimationCharWalk Walker(Transform parent)
	{
		// With runSpeed left at 2, walking from x -5 to x 5 takes 10 / 2 = 5 seconds.
		var walk = Obj("hero", parent).AddComponent<AnimationCharWalk>();
		var sprite = Obj("sprite", walk.transform);
		sprite.AddComponent<SpriteRenderer>();
		walk._animator = sprite.AddComponent<SplitAnimation>();
		// The walker moves itself, while hero points at the child that holds the sprite.
		walk.hero = sprite.transform;
		walk.startTrans = new Vector3(-5f, 0f, 0f);
		walk.endTrans = new Vector3(5f, 0f, 0f);
		return walk;
	}

	static EXPBar Exp(Component parent)
	{
		var exp = Obj("exp", parent.transform).AddComponent<EXPBar>();
		Set(exp, "_t_lvl", Text("t_lvl", exp));
		Set(exp, "_t_percent", Text("t_percent", exp));
		return exp;
	}

	static Button Button(string name, Component target, string method)
	{
		// A button is an Image object with a Button added, wired to method on target.
		var button = Image(name, target).gameObject.AddComponent<Button>();
		return Host.Wire(button, target, method);
	}

	static T Root<T>(string name) where T : Component
	{
		return Obj(name, null).AddComponent<T>();
	}

	internal static GameObject Obj(string name, Transform parent)
	{
		var obj = new GameObject(name);
		// SetParent with false keeps the new object's local position at zero under the parent
		// instead of keeping its world position.
		if (parent != null)
			obj.transform.SetParent(parent, false);
		return obj;
	}

	static Text Text(string name, Component parent)
	{
		return Obj(name, parent.transform).AddComponent<Text>();
	}

	static Image Image(string name, Component parent)
	{
		return Obj(name, parent.transform).AddComponent<Image>();
	}

	internal static void Set(object target, string field, object value)
	{
		EngineHost.Set(target, field, value);
	}
}
