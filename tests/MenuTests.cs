/*
 * These xUnit tests drive the menu scenes through the Play helper, which boots the start, carries
 * out scripted lines such as clicks and waits, and returns the captured console output. Tests
 * check that output for "scene opened" lines and also read the shared static state in
 * PlayerStatus, GameStatus and GameSparkManager. Because that state is static and outlives each
 * test, tests that change a character id or the language set it back themselves. A second class
 * checks a single CharacterItem against a bare parent object outside the scene flow.
 */
using System;
using System.Linq;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	[Fact]
	public void StartOpensLandingAfterLoadingWithTheChosenHero()
	{
		// Set before Run so the boot starts with this hero.
		PlayerStatus.CTID = "p006";
		string log = Play.Run("show");
		// Restored before the asserts, so a failing assert cannot leave p006 as the hero for later
		// tests.
		PlayerStatus.CTID = "n001";
		// Compares where the two lines appear in the captured log, so Loading must be printed
		// before Landing.
		Assert.True(log.IndexOf("scene opened: en_Loading") < log.IndexOf("scene opened: en_Landing"));
		Assert.Contains("sprite sprite: Sprites/char/p006/p006_", log);
	}

	[Fact]
	public void GuestSignsInAsANewPlayerAndTheLeaderBoardOpens()
	{
		// SignIn boots, clicks Landing.OpenLeaderBoard and waits one second.
		string log = Play.SignIn();
		Assert.Contains("scene opened: en_LeaderBoard", log);
		Assert.StartsWith("Guest", PlayerStatus.displayName);
		// A new guest owns only the n001 character.
		Assert.Equal(new[] { "n001" }, PlayerStatus.cList.Select(c => c.tid));
		Assert.Equal(PlayerStatus.displayName, Play.Text("t_name", "Header"));
		Assert.Equal(GameSparkManager.START_DIAMOND.ToString(), Play.Text("t_diamond"));
		// Only the t_lvl text whose parent is named "exp" is read.
		Assert.Equal("1", Play.Text("t_lvl", "exp"));
	}

	[Fact]
	public void GooglePlayerSignsInUnderTheirName()
	{
		Play.Run("account google g-7 Ann Lee", "click Landing.OpenLeaderBoard", "wait 1");
		Assert.Equal("Ann Lee", PlayerStatus.displayName);
		// Null tells a callback that never ran apart from one that reported false, and Assert.True
		// fails on both.
		bool? signedIn = null;
		GameServicesManager.instance.SignIn(ok => signedIn = ok);
		Assert.True(signedIn);
	}

	[Fact]
	public void OfflineSignInShowsTheErrorAndCloseSignsInAgain()
	{
		// Boots while the server is reachable, so only the sign-in click runs offline.
		Play.Run();
		GS.Available = false;
		string log = Play.Then("click Landing.OpenLeaderBoard", "wait 0.1");
		Assert.Equal(0, GameStatus.msg_error.First);
		Assert.Contains("scene opened: en_Error", log);
		Assert.Equal(GameStatus.msg_error.Second, Play.Text("t_error"));
		Assert.NotNull(Play.Find<Button>("b_start"));
		Assert.Equal("Signing in...", Play.Text("t_status"));
		// Availability comes back before Close, so the sign-in that Close starts again can
		// succeed.
		GS.Available = true;
		log = Play.Then("click Error.Close", "wait 1");
		Assert.Contains("scene opened: en_LeaderBoard", log);
	}

	[Fact]
	public void HeaderOpensTheShopOnItsCategoryAndTheEventPopup()
	{
		// The argument 2 is expected to open the shop on the diamond tab, and 1 on the gold tab.
		string log = Play.SignIn("click Header.OpenShop 2", "wait 0.1");
		Assert.Contains("scene opened: en_Shop", log);
		Assert.True(Play.Find<Toggle>("_b_diamond").isOn);
		Play.Then("click Header.OpenEvent", "click EventBoard.close");
		// Find only sees active objects, so null means no active EventBoard is left.
		Assert.Null(Play.Find<EventBoard>());
	}

	[Fact]
	public void AchievementCloseReloadsTheUserDataAndARankAwardLightsTheBadge()
	{
		Play.SignIn();
		Play.Find<Header>().AcheivementFacebook("0", "5");
		Play.Then("wait 0.02");
		Assert.Equal("x5", Play.Text("x5"));
		// The award goes into the player's server data before Close, so the reload that Close
		// starts can read it.
		GS.PlayerData(PlayerStatus.UID).Add("AWARD", 20);
		Play.Then("click Achievement.Close");
		Assert.Null(Play.Find<Achievement>());
		Assert.True(Play.Find<Animator>("b_reward").GetBool("reward"));
	}

	[Fact]
	public void APendingLevelUpShowsThePlayerLevel()
	{
		Play.SignIn();
		// The level and the pending flag are set directly; the language change then reopens the
		// scene, which should show the level-up popup.
		PlayerStatus.LVL = 3;
		PlayerStatus.isLvLUp = true;
		Play.Then("click Setting.SetActive true", "click Setting.Language en", "wait 0.1");
		Assert.Equal("3", Play.Text("t_lvl", "LevelUp(Clone)"));
	}

	[Fact]
	public void CollectionPagesTheCharactersAndSelectsAnOwnedOne()
	{
		Play.SignIn();
		var pages = Play.Find<DynamicScrollView>().layout.transform;
		// Each page holds ten characters, and the expected page count is count / 10 + 1, so 23
		// characters give 3 pages.
		Assert.Equal(CharacterStatusList.cStatus.Count / 10 + 1, pages.childCount);
		Assert.Equal(10, pages.GetChild(0).childCount);
		Assert.Equal("Blocky", Play.Text("t_name", "Canvas_Collection"));
		Assert.NotNull(Play.Find<Image>("t_infinity"));

		PlayerStatus.cList.Add(CharacterStatusList.GetCharacterByID("p006"));
		// Refreshes the collection after p006 was added to the owned list.
		Play.Find<Collection>().CharacterInfo();
		Play.Then("wait 0.1", "click CollectionItem.OnClick p006");
		var p006 = CharacterStatusList.GetCharacterByID("p006");
		Assert.Equal("p006", PlayerStatus.CTID);
		Assert.Equal(p006.nameen, Play.Text("t_name", "Canvas_Collection"));
		// The display is remaining over full, and a fresh p006 shows full over full.
		Assert.Equal(p006.ghostfull + "/" + p006.ghostfull, Play.Text("t_ghost"));

		Assert.Contains("scene opened: en_ShopSummon", Play.Then("click Collection.Summon", "wait 0.1"));
		Assert.Contains("scene opened: en_Game", Play.Then("click CollectionItem.PlayGame", "wait 0.1"));
		Assert.Equal("p006", GameStatus.CHARACTER.tid);
	}

	[Fact]
	public void ACharacterWithNoGhostsLeftCannotStart()
	{
		Play.SignIn();
		var spent = CharacterStatusList.GetCharacterByID("p006");
		// All ghosts are marked used, so the display reads "0/" plus ghostfull.
		spent.ghost = spent.ghostfull;
		PlayerStatus.cList.Add(spent);
		Play.Find<Collection>().CharacterInfo();
		string log = Play.Then("wait 0.1", "click CollectionItem.OnClick p006", "click CollectionItem.PlayGame");
		Assert.Equal("0/" + spent.ghostfull, Play.Text("t_ghost"));
		// The log says "nothing to click" when PlayGame had no active target.
		Assert.Contains("nothing to click", log);
	}

	[Fact]
	public void FacebookLoginConnectsRewardsOnceAndLogoutDisconnects()
	{
		// The account line comes before the clicks, so the Facebook login has an account to use.
		Play.SignIn("account facebook f-1 Bo Chan", "click Setting.SetActive true", "click Setting.LoginFB");
		Assert.True(PlayerStatus.isSocialConnect);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("x" + GameSparkManager.FB_REWARD, Play.Text("x5"));
		Play.Then("click Achievement.Close", "click Setting.SetActive false", "click Setting.SetActive true");
		Assert.NotNull(Play.Find<Button>("b_fblogout"));
		Assert.Null(Play.Find<Button>("b_fblogin"));
		Play.Then("click Setting.LogoutFB");
		Assert.False(PlayerStatus.isSocialConnect);
		// A second login is expected to connect again without opening the reward popup.
		Play.Then("click Setting.SetActive false", "click Setting.SetActive true", "click Setting.LoginFB");
		Assert.True(PlayerStatus.isSocialConnect);
		Assert.Null(Play.Find<Achievement>());
	}

	[Fact]
	public void FacebookLoginWithoutAnAccountStaysDisconnected()
	{
		// No account line is given, and the boot in Run clears isSocialConnect.
		Play.SignIn("click Setting.SetActive true", "click Setting.LoginFB");
		Assert.False(PlayerStatus.isSocialConnect);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void SoundTogglesTheMuteAndSavesIt()
	{
		Play.SignIn("click Setting.SetActive true", "click Setting.Sound");
		Assert.True(SoundManager.IsMuted());
		// The mute setting is saved as the int 1.
		Assert.Equal(1, PlayerPrefs.GetInt("mute"));
		Play.Then("click Setting.Sound");
		Assert.False(SoundManager.IsMuted());
	}

	[Fact]
	public void LanguageIsSavedAndOpensTheThaiScene()
	{
		string log = Play.SignIn("click Setting.SetActive true", "click Setting.Language th", "wait 0.1");
		// Put back right away because the language is static; the asserts read only the log and
		// the saved preference.
		PlayerStatus.isLanguage = "en";
		Assert.Contains("scene opened: th_LeaderBoard", log);
		Assert.Equal("th", PlayerPrefs.GetString("language"));
	}

	[Fact]
	public void BuyCoinTradesDiamondsForCoinsAndRefusesWhenShort()
	{
		Play.SignIn("click Header.OpenShop 1", "wait 0.1");
		Assert.True(Play.Find<Toggle>("_b_gold").isOn);
		int price = ShopCategoryList.GetItem(1, 1).price, coins = ShopCategoryList.GetItem(1, 1).coin;
		Play.Then("click Shop.BuyCoin 1", "wait 2");
		Assert.Equal(GameSparkManager.START_DIAMOND - price, PlayerStatus.DIAMOND);
		Assert.Equal(coins, PlayerStatus.COIN);
		// "N0" formats the coins with group separators and no decimals in the current culture.
		Assert.Equal(coins.ToString("N0"), Play.Text("t_coin"));
		// After the first purchase, item 3 is expected to be refused, so the coins stay the same
		// and the shop closes.
		Play.Then("click Header.OpenShop 1", "wait 0.1", "click Shop.BuyCoin 3", "wait 0.1");
		Assert.Equal(coins, PlayerStatus.COIN);
		Assert.Null(Play.Find<Shop>());
	}

	[Fact]
	public void WatchingTheFairyAdEarnsItAndTheHeaderCountsDown()
	{
		Play.Run();
		// The clock is pinned to 00:10 UTC, and the fairy is expected to be due then; the next
		// test pins 02:00, when only a tip shows.
		GameSparkManager.instance.clock = () => new DateTime(2026, 1, 1, 0, 10, 0, DateTimeKind.Utc);
		Play.Then("click Landing.OpenLeaderBoard", "wait 1", "click Fairy.SetActive true");
		Assert.Equal("Sprites/tips/fairy" + PlayerStatus.fairy.First, Play.Sprite("image"));
		// This first watch fails; the next WatchAds is expected to earn the fairy.
		Advertisement.nextResult = ShowResult.Failed;
		Play.Then("click Fairy.WatchAds");
		Assert.False(PlayerStatus.isFairyEarned);
		Play.Then("click Fairy.WatchAds", "wait 1.5");
		Assert.True(PlayerStatus.isFairyEarned);
		// The header shows the countdown as mm:ss.
		Assert.Matches(@"^\d\d:\d\d$", Play.Text("t_fairy"));
		// a reload is answered later, else Header, reloading on G_FAIRY at minute :00 and :30, calls itself back
		bool answered = false;
		GameSparkManager.instance.G_FAIRY += () => answered = true;
		GameSparkManager.instance.LoadFairy();
		Assert.False(answered);
		Play.Then("wait 0.1");
		Assert.True(answered);
	}

	[Fact]
	public void WithNoFairyDueTheFairyPanelShowsATip()
	{
		Play.Run();
		GameSparkManager.instance.clock = () => new DateTime(2026, 1, 1, 2, 0, 0, DateTimeKind.Utc);
		Play.Then("click Landing.OpenLeaderBoard", "wait 1", "click Fairy.SetActive true");
		Assert.StartsWith("Sprites/tips/tip", Play.Sprite("image"));
		Assert.Null(Play.Find<Button>("b_watchads"));
	}

	[Fact]
	public void ErrorShowsTheMessageInThePlayersLanguageAndCodeFiveOffersTheUpdate()
	{
		Play.Run();
		PlayerStatus.isLanguage = "th";
		GameStatus.msg_error = new Tuple<int, string, string>(5, "Update", "อัปเดต");
		// Opens the Thai error scene directly, added on top of what is already open.
		CloseScene.openAdditive("th_Error");
		string log = Play.Then("wait 0.1", "click Error.AppUpdate");
		// Put back before the asserts so the static language does not leak into later tests.
		PlayerStatus.isLanguage = "en";
		Assert.Equal("อัปเดต", Play.Text("t_error"));
		Assert.Contains("OpenURL market://", log);
		Assert.NotNull(Play.Find<Button>("b_ok"));
		Assert.Null(Play.Find<Button>("b_update"));
	}

	[Fact]
	public void ScreensHideTheBanner()
	{
		Play.SignIn();
		// Takes the second-to-last banner that has been created.
		var banner = GoogleMobileAd.controller.banners[^2];
		foreach (string open in new[] { "click Header.OpenEvent", "click Fairy.SetActive true", "click Setting.SetActive true",
			"click Header.OpenShop 1", "click Collection.SetActive false" }) {
			// Shown again before each screen, so a hidden banner can only be caused by the screen
			// just opened.
			AdMobManager.instance.ShowBanner();
			// Collection is reactivated after each step, which also undoes the step that
			// deactivates it.
			Play.Then(open, "click Collection.SetActive true", "wait 0.1");
			Assert.False(banner.IsShown, open);
		}
		var configured = new GameObject("AdMobManager");
		// The object stays inactive while the id is set, because Unity runs Awake on a component
		// added to an inactive object only once that object is activated.
		configured.SetActive(false);
		configured.AddComponent<AdMobManager>().BannersAndroidId = "banner-android";
		configured.SetActive(true);
		Assert.Equal("banner-android", GoogleMobileAd.controller.banners[^1].unitId);
	}
}

public class CharacterItemTests
{
	/// <summary>
	/// Gets the ClickCharacterItem message that the item sends up to its parent.
	/// </summary>
	class Receiver : MonoBehaviour
	{
		public CharacterItem clicked;
		void ClickCharacterItem(CharacterItem item) { clicked = item; }
	}

	[Fact]
	public void ItemShowsItsCharacterResizesAndSendsItsClickUp()
	{
		EngineHost.Reset();
		var receiver = new GameObject("list").AddComponent<Receiver>();
		var obj = new GameObject("item");
		obj.AddComponent<RectTransform>();
		obj.transform.SetParent(receiver.transform);
		var item = obj.AddComponent<CharacterItem>();
		item.status = CharacterStatusList.GetCharacterByID("p015");
		// Fills the item's non-public "img" field with the Image it should draw into.
		EngineHost.Set(item, "img", obj.AddComponent<Image>());
		// One engine step lets the item set its sprite from its status.
		EngineHost.Step();
		Assert.Equal("Sprites/char/p015/p015_0", obj.GetComponent<Image>().sprite.name);
		item.Selected();
		// The item is 256 wide when selected and 75 when not.
		Assert.Equal(256f, obj.GetComponent<RectTransform>().sizeDelta.x);
		item.DisSelected();
		Assert.Equal(75f, obj.GetComponent<RectTransform>().sizeDelta.x);
		item.Click();
		Assert.Same(item, receiver.clicked);
	}
}
