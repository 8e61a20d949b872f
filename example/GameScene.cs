using UnityEngine;
using UnityEngine.UI;
using Prime31;
using static Scenes;

/// <summary>
/// What the Game scene file and the game's prefabs would hold: the objects, their components and the fields
/// the editor would have set.
/// </summary>
public static class GameScene
{
	/// <summary>Builds the Game scene.</summary>
	public static void Build()
	{
		// The camera sits under a parent that BlCreate raises with the finished floor.
		var rig = Obj("camera", null);
		var cam = Obj("Main Camera", rig.transform);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.transform.localPosition = new Vector3(0f, 3f, -10f);

		Obj("_Controller_Game", null).AddComponent<BlCreate>();
		var controller = Obj("GameController", null);
		controller.tag = "GameController";
		var skill = controller.AddComponent<HeroSkill>();
		var game = controller.AddComponent<Game>();
		Obj("_eggShadow", null).AddComponent<EggShadow>();

		var dialog = Obj("HeroDialogStart", null).AddComponent<HeroDialogStart>();
		var tap = Obj("dialog_tap", dialog.transform);
		tap.AddComponent<Image>();
		tap.SetActive(false);
		Set(dialog, "_HeroLivePrefabs", Load("char/walker"));
		var count = Obj("CountDown", null);
		count.AddComponent<Image>();
		var icons = Obj("IconSkill", null).AddComponent<IconSkill>();
		var ic = new GameObject[14];
		for (int i = 0; i < ic.Length; i++)
			ic[i] = Load("ic/" + (i + 1));
		Set(icons, "icPrefab", ic);
		Set(skill, "_iconSkill", icons);
		Set(game, "_heroDialog", dialog);
		Set(game, "_countDown", count.AddComponent<CountDown>());
		// The touch bar is wired to the lead hero as it would be in the scene.
		Set(Load("char/hero").GetComponent<HeroController>(), "_touchbar", Obj("touchbar", null).AddComponent<Animator>());

		// Scenery: the start ground drops away as the camera climbs, a cloud plays higher up.
		Art("ground", null).AddComponent<SpawnDropScene>();
		var cloud = Art("cloud", null).AddComponent<SpawnAnimation>();
		cloud.transform.position = new Vector3(0f, 12f, 0f);
		cloud.spawnLocation = Obj("spawn", cloud.transform).transform;
		cloud.spawnDel = Obj("del", cloud.transform).transform;
		cloud.spawnDel.localPosition = new Vector3(0f, 20f, 0f);
		cloud.anim = new[] { cloud.gameObject.AddComponent<Animator>() };
	}

	/// <summary>The game prefabs the scripts load by path (under Prefabs/Game/).</summary>
	public static void RegisterPrefabs()
	{
		var spiked = Art("bl-spiked", null);
		spiked.AddComponent<BoxCollider2D>();
		spiked.tag = "BlDanger";
		Register("bl/bl-spiked", spiked);
		Register("char/p031s", Art("p031s", null));
		Register("char/soul", Art("soul", null));
		Register("char/eff", Art("eff", null));
		Register("bl/brick", Piece<BlStatus>("brick", 1f).gameObject);
		Register("bl/coin", Piece<BlStatus>("coin", 0.6f).gameObject);
		Register("bl/egg", Piece<BlStatus>("egg", 0.8f).gameObject);

		var aura = Obj("aura", null).AddComponent<BlHeroWarp>();
		Set(aura, "_im", Art("im", aura.transform).GetComponent<SpriteRenderer>());
		Register("bl/aura", aura.gameObject);
		var warp = Piece<BlWarp>("warp", 1f);
		warp._auraPrefab = aura.gameObject;
		Register("bl/warp", warp.gameObject);
		Register("char/hero", Hero(true));
		Register("char/shadow", Hero(false));

		var floor = Obj("ShowNFloor", null).AddComponent<ShowNFloor>();
		foreach (string n in new[] { "_bg", "_n1", "_n2", "_n3" })
			Set(floor, n, Obj(n.Substring(1), floor.transform).AddComponent<Image>());
		Register("ShowNFloor", floor.gameObject);

		Register("char/walker", Walker(null).gameObject);
		for (int i = 1; i <= 14; i++)
			Register("ic/" + i, Art("ic" + i, null));
	}

	/// <summary>A brick, coin, egg or warp: a box that can slide in (BlMove), its animator on a child "brick".</summary>
	static T Piece<T>(string name, float size) where T : BlStatus
	{
		var go = Art(name, null);
		go.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/Game/" + name);
		go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
		go.AddComponent<BlMove>();
		var bl = go.AddComponent<T>();
		bl._anim = Obj("brick", go.transform).AddComponent<Animator>();
		return bl;
	}

	/// <summary>A playing hero (the lead) or a shadow hero (a follower): a one-unit box moved by CharacterController2D.</summary>
	static GameObject Hero(bool lead)
	{
		var go = Obj(lead ? "hero" : "shadow", null);
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<CharacterController2D>();
		Obj("herolive", go.transform).AddComponent<Animator>();
		var body = Art("hero", go.transform);
		body.AddComponent<SplitAnimation>();
		var hc = go.AddComponent<HeroController>();
		Set(hc, "hero", body);
		Set(hc, "isHero", lead);
		Set(hc, "soulPrefab", Load("char/soul"));
		Set(hc, "effPrefab", new[] { Load("char/eff") });
		return go;
	}

	static GameObject Art(string name, Transform parent)
	{
		var go = Obj(name, parent);
		go.AddComponent<SpriteRenderer>();
		return go;
	}

	static GameObject Load(string path)
	{
		return Resources.Load<GameObject>("Prefabs/Game/" + path);
	}

	static void Register(string path, GameObject prefab)
	{
		Resources.Register("Prefabs/Game/" + path, prefab);
	}
}
