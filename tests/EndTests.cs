/*
 * Drives the end of a run through the Play helpers: a death opens the continue screen with a
 * countdown, and a rewarded ad or a diamond payment revives the team, while a failure or an
 * expired countdown opens game over. Game over settles coins, high score, high floor, leaderboard
 * and character level. Assertions read the scene log text returned by Play.Then, shown sprites and
 * texts, the recorded analytics events, and the shared static status classes.
 */
using System.Linq;
using Facebook.Unity;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class EndTests
{
	/// <summary>
	/// Floor bucket sent with the latest "Continue" event under the given payment type.
	/// </summary>
	static string Bucket(string type)
	{
		return (string)Analytics.events.FindLast(e => e.Key == "Continue").Value[type];
	}

	[Fact]
	public void ContinueCountsDownAClickSkipsAStepThenGameOverOpens()
	{
		Play.StartGame();
		Play.Die();
		Assert.Equal("Sprites/Ui/number/5", Play.Sprite("im"));
		Play.Then("wait 1");
		Assert.Equal("Sprites/Ui/number/4", Play.Sprite("im"));
		// A click takes one step off the countdown at once, from 4 to 3, without waiting.
		Play.Then("click GameContinue.Click");
		Assert.Equal("Sprites/Ui/number/3", Play.Sprite("im"));
		string log = Play.Then("wait 4.5");
		Assert.Contains("scene opened: en_GameOver", log);
		Assert.Contains("scene closed: en_GameContinue", log);
	}

	[Fact]
	public void TheRewardedAdContinuesOnceAndAFailedAdEndsTheGame()
	{
		Play.StartGame();
		Play.Die();
		string log = Play.Then("click GameContinue.UseAds");
		Assert.Equal("0-48", Bucket("Watch ADs"));
		Assert.Contains("scene closed: en_GameContinue", log);
		// The continue restores one life and a lead hero is back in play.
		Assert.Equal(1, GameStatus.LIFE);
		Assert.NotNull(Play.Lead());
		// A second death does not offer the ad again and goes on to game over.
		Assert.Contains("scene opened: en_GameOver", Play.Die("GameOver"));

		Play.StartGame();
		Play.Die();
		// A failed ad reports the bucket "error" and ends the game instead of continuing.
		Advertisement.nextResult = ShowResult.Failed;
		log = Play.Then("click GameContinue.UseAds", "wait 0.3");
		Assert.Equal("error", Bucket("Watch ADs"));
		Assert.Contains("scene opened: en_GameOver", log);
	}

	[Fact]
	public void DiamondsBuyAContinueAndWithoutThemTheGameEnds()
	{
		Play.StartGame();
		Play.Die();
		// Price of shop item (6, 1), charged for a diamond continue.
		int price = ShopCategoryList.GetItem(6, 1).price;
		Play.Then("click GameContinue.UseDiamond");
		Assert.Equal(GameSparkManager.START_DIAMOND - price, PlayerStatus.DIAMOND);
		Assert.Equal("0-48", Bucket("Diamond"));
		Assert.NotNull(Play.Lead());

		Play.StartGame();
		// With this flag off, the payment leaves the diamond count unchanged and game over opens.
		GS.Available = false;
		Play.Die();
		string log = Play.Then("click GameContinue.UseDiamond", "wait 0.3");
		Assert.Equal(GameSparkManager.START_DIAMOND, PlayerStatus.DIAMOND);
		Assert.Contains("scene opened: en_GameOver", log);

		Play.StartGame();
		// One diamond short of the price leaves the diamond button disabled.
		PlayerStatus.DIAMOND = price - 1;
		Play.Die();
		Assert.False(Play.Find<Button>("b_continue_diamond").interactable);
	}

	[Fact]
	public void GameOverAddsTheTakingsRanksTheScoreAndLevelsTheCharacterUp()
	{
		Play.StartGame("account facebook f-2 Di Lo");
		// At 99 experience the run lifts the starting character to level 2, as checked below.
		PlayerStatus.cList[0].exp = 99;
		// A known coin balance so the run's coins can be checked as added to it.
		PlayerStatus.COIN = 7;
		Play.Climb(3);
		Play.Die();
		string log = Play.Then("wait 6", "wait 2");
		Assert.Contains("scene opened: en_GameOver", log);
		Assert.Equal(7 + GameStatus.COIN, PlayerStatus.COIN);
		Assert.Equal(GameStatus.SCORE, PlayerStatus.HSCORE);
		Assert.Equal(GameStatus.FLOOR, PlayerStatus.HFLOOR);
		Assert.Equal(new[] { "Game", "GameResult" }, Analytics.events.Select(e => e.Key).Where(k => k.StartsWith("Game")).TakeLast(2));
		var cs = PlayerStatus.GetCharacterByID("n001");
		Assert.Equal(2, cs.lvl);
		Assert.Equal(GameStatus.SCORE.ToString("N0"), Play.Text("t_score", "GameOver"));
		Assert.Equal(GameStatus.COIN.ToString("N0"), Play.Text("t_coin", "GameOver"));
		Assert.Equal("2", Play.Text("t_lvl", "LevelUpChar_en(Clone)"));
		Assert.Equal("score " + cs.score, Play.Text("t_score", "LevelUpChar_en(Clone)"));
		var entry = GameSparkManager.instance.leaderboard.Single(e => e.uid == PlayerStatus.UID);
		Assert.Equal((1, GameStatus.SCORE), (entry.rank, entry.score));

		// The newest banner is shown while game over is open, and closing the scene hides it after
		// one frame.
		var over = GoogleMobileAd.controller.banners[^1];
		Assert.True(over.IsShown);
		// Logging in first lets the share button log a share.
		FB.LogInWithReadPermissions(null, r => { });
		Assert.Contains("Facebook share", Play.Then("click GameOver.ShareFB"));
		CloseScene.close(Play.Find<GameOver>().gameObject.scene);
		Play.Then("wait 0.02");
		Assert.False(over.IsShown);
	}
}
