/*
 * Plays whole runs through the Play and Host helpers and checks what the player sees and what the
 * static GameStatus, PlayerStatus and GhostStatusList hold: the intro and countdown, turning and
 * jumping, finished floors, pickups, warps, spikes, team skills and lost lives. Tests that set
 * GameStatus.C_ENTRY put it back to an array holding one empty string, so later tests start with
 * only the default hero. GameRuleTests reuses the same helpers to check where a death leaves its
 * ghost and when that scores.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
	[Fact]
	public void IntroWalksInThenATapCountsDownAndTheHeroesRun()
	{
		// A leftover score, to show that starting a run resets it to 0.
		GameStatus.SCORE = 99;
		GameStatus.C_ENTRY = new[] { "p006" };
		Play.SignIn("click CollectionItem.PlayGame", "wait 1.5");
		Assert.Equal(0, GameStatus.SCORE);
		// The default hero n001 plus the one entry p006.
		Assert.Equal(2, Play.Find<HeroDialogStart>().hero.Count);
		Assert.NotNull(Play.Find<Transform>("dialog_tap"));
		Play.Then("press", "release");
		Assert.Null(Play.Find<Transform>("dialog_tap"));
		foreach (string n in new[] { "3", "2", "1", "0" }) {
			Assert.Equal("Sprites/Ui/number/" + n, Play.Sprite("CountDown"));
			Play.Then("wait 1");
		}
		Play.Then("wait 0.2");
		// G_TIMER is local time in milliseconds since 1970, set when the countdown ends, so it
		// must fall within the last 5 s.
		long now = (long)DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds;
		Assert.InRange(GameStatus.G_TIMER, now - 5000, now);
		Assert.Equal(new[] { "n001", "p006" }, Play.Find<HeroSkill>()._heroList.Select(h => h.tid));
		Assert.All(Play.Find<HeroSkill>()._heroList, h => Assert.True(h.runSpeed > 0));
		GameStatus.C_ENTRY = new[] { string.Empty };
	}

	[Fact]
	public void TheHeroTurnsAtTheEdgeAndATapJumpsWhileAHoldJumpsHigh()
	{
		Play.StartGame();
		var hero = Play.Lead();
		var touch = Play.Find<Animator>("touchbar");
		int direction = hero.direction;
		// Samples the direction every 0.02 s for up to 2 s and requires at least one turn.
		Assert.Contains(Enumerable.Range(0, 100).Select(i => { Host.Wait(0.02f); return hero.direction; }), d => d != direction);
		// Holds the press for the given time; holds over 0.2 s set isJumpHigh, shorter ones
		// isJump. Then it tracks the highest y for 40 steps of 0.02 s (0.8 s) and returns the
		// rise.
		Func<float, float> jump = hold => {
			float y = hero.transform.position.y, top = y;
			Play.Then("press", "wait " + hold);
			Assert.True(touch.GetBool(hold > 0.2f ? "isJumpHigh" : "isJump"));
			Play.Then("release");
			for (int i = 0; i < 40; i++, Host.Wait(0.02f))
				top = Math.Max(top, hero.transform.position.y);
			return top - y;
		};
		float low = jump(0.04f);
		Assert.True(low > 0.3f);
		Assert.True(jump(0.3f) > low);
		// Releasing clears the high-jump flag.
		Assert.False(touch.GetBool("isJumpHigh"));
	}

	[Fact]
	public void TreadingEveryBrickOfARowFinishesTheFloor()
	{
		Play.StartGame();
		// Reads y from the "sprite hero: (x, y)" line of the show output: the part after ", " with
		// ")" trimmed, parsed with the invariant culture so the decimal point does not depend on
		// the machine's locale.
		Func<float> shownHeroY = () => float.Parse(Play.Then("show").Split('\n').First(l => l.Contains("sprite hero: "))
			.Split(", ")[1].TrimEnd(')'), CultureInfo.InvariantCulture);
		float startY = shownHeroY();
		Play.Climb(6);
		Assert.True(shownHeroY() > startY);
		Assert.True(GameStatus.FLOOR > 0);
		// Every finished floor counted as full.
		Assert.Equal(GameStatus.FLOOR, GameStatus.G_FLOORFULL);
		// Score is at least ten per brick counted.
		Assert.True(GameStatus.SCORE >= GameStatus.BRICK * 10);
		var blCreate = Play.Find<BlCreate>();
		Assert.True(blCreate.floorfinished > 0);
		Assert.True(Camera.main.transform.parent.position.y > 0);
		// The n3 digit shows the floor's last digit; floor 12 would show number_F_2.
		Assert.Equal("Sprites/Ui/number_F/number_F_" + GameStatus.FLOOR % 10, Play.Sprite("n3"));

		// Raising the camera rig to y 13 removes the ground and starts the cloud animation.
		Camera.main.transform.parent.position = new Vector3(0, 13);
		Play.Then("wait 0.02");
		Assert.Null(Play.Find<SpawnDropScene>("ground"));
		Assert.True(Play.Find<Animator>("cloud").GetBool("isPlay"));
	}

	[Fact]
	public void ACoinPaysAndAGhostEggBecomesAWalkingFollower()
	{
		// Cleared so the only ghost is the p006 one at (3, 1).
		GhostStatusList.ghosts.Clear();
		GhostStatusList.AddGhost("p006", new Vector3(3, 1));
		Play.SignIn("click CollectionItem.PlayGame", "wait 1.5", "press", "release", "wait 3.6");
		var hero = Play.Lead();
		// Placed half a unit ahead in the running direction so the hero reaches it within 0.1 s.
		var coin = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Game/bl/coin"),
			hero.transform.position + new Vector3(0.5f * hero.direction, 0), Quaternion.identity);
		coin.tag = "Coin";
		var value = coin.GetComponent<BlStatus>();
		value.score = 10;
		value.gold = 5;
		value.diamond = 1;
		int score = GameStatus.SCORE, coins = GameStatus.COIN, diamonds = GameStatus.DIAMOND;
		Play.Then("wait 0.1");
		// Unity's overloaded == is true for a destroyed object, which a plain reference check such
		// as Assert.Null would miss.
		Assert.True(coin == null);
		Assert.Equal(coins + 5, GameStatus.COIN);
		Assert.Equal(diamonds + 1, GameStatus.DIAMOND);
		// At least, since the run can add more score in the same time.
		Assert.True(GameStatus.SCORE >= score + 10);

		// Within 1 s the hero reaches the p006 ghost, which is kept and joins the team second.
		Play.Then("wait 1");
		Assert.Equal(1, GameStatus.G_KEEP);
		var follower = Play.Find<HeroSkill>()._heroList[1];
		Assert.Equal("p006", follower.tid);
		float x = follower.transform.position.x;
		Play.Then("wait 0.2");
		Assert.NotEqual(x, follower.transform.position.x);
	}

	[Fact]
	public void AWarpTakesTheHeroToTheExitOfItsDoorAndItWalksOnWhenTheFloorsCatchUp()
	{
		Play.StartGame();
		var hero = Play.Lead();
		var blCreate = Play.Find<BlCreate>();
		// The entry below uses door 6; its exit is the WarpExit object with the same door number.
		blCreate.extraWarp(6);
		var entry = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Game/bl/warp"),
			hero.transform.position + new Vector3(0.5f * hero.direction, 0), Quaternion.identity);
		entry.tag = "WarpEntry";
		entry.GetComponent<BlWarp>().door = 6;
		Play.Then("wait 0.1");
		var exit = GameObject.FindGameObjectsWithTag("WarpExit").Single(w => w.GetComponent<BlWarp>().door == 6);
		Assert.True(hero.isWarp);
		Assert.Equal(exit.transform.position.x, hero.transform.position.x);
		Assert.InRange(hero.transform.position.y, 6f, 7f);
		var aura = entry.GetComponentsInChildren<BlHeroWarp>().Single();
		Assert.Equal("Sprites/char/n001/n001_0", aura.GetComponentsInChildren<SpriteRenderer>()[0].sprite.name);
		Assert.True(blCreate.floor >= 4);
		// Waits up to 500 steps of 0.02 s (10 s) for the warp to end.
		for (int i = 0; i < 500 && hero.isWarp; i++)
			Host.Wait(0.02f);
		Assert.False(hero.isWarp);
		Assert.True(hero.runSpeed > 0);

		// A copy tagged WarpExtra with door 14 creates an exit for that door and moves the hero to
		// between y 14 and 15.
		var extra = UnityEngine.Object.Instantiate(entry, hero.transform.position + new Vector3(0.5f * hero.direction, 0), Quaternion.identity);
		extra.tag = "WarpExtra";
		extra.GetComponent<BlWarp>().door = 14;
		Play.Then("wait 0.1");
		Assert.Contains(GameObject.FindGameObjectsWithTag("WarpExit"), w => w.GetComponent<BlWarp>().door == 14);
		Assert.InRange(hero.transform.position.y, 14f, 15f);
	}

	[Fact]
	public void ASpikeKillsAOneLifeHeroItsGhostIsKeptAndTheFollowerLeads()
	{
		GameStatus.C_ENTRY = new[] { "p006" };
		Play.StartGame();
		GameStatus.C_ENTRY = new[] { string.Empty };
		var hero = Play.Lead();
		var row = Play.Find<BlCreate>().transform.GetChild(0);
		// Column one unit ahead of the hero, clamped to -4..4; First below throws if the bottom
		// row has no brick there.
		int x = (int)Mathf.Clamp(Mathf.RoundToInt(hero.transform.position.x) + hero.direction, -4, 4);
		var brick = Enumerable.Range(0, row.childCount).Select(row.GetChild).First(b => b.position.x == x);
		brick.gameObject.AddComponent<BlSpike>();
		Play.Then("wait 0.3");
		Assert.True(hero == null);
		Assert.Equal(1, GameStatus.LIFE);
		// The dead hero's ghost is kept at the spike's x on row y 1.
		Assert.True(GhostStatusList.GetGhost("n001", new Vector3(brick.position.x, 1)));
		Assert.NotNull(Play.Find<Transform>("soul(Clone)"));
		var lead = Play.Lead();
		Assert.Equal("p006", lead.tid);
		Assert.True(lead.runSpeed > 0);
		x = (int)Mathf.Clamp(Mathf.RoundToInt(lead.transform.position.x) + lead.direction, -4, 4);
		Enumerable.Range(0, row.childCount).Select(row.GetChild).First(b => b.position.x == x).gameObject.AddComponent<BlSpike>();
		Play.Then("wait 0.3");
		// A second spike leaves the new lead immune and switches its split animation to p006s.
		Assert.True(lead.isImmune);
		Assert.Equal("p006s", lead.GetComponentsInChildren<SplitAnimation>()[0].tid);

		// Setting floorfinished to 5 leaves no hero and no life.
		Play.Find<BlCreate>().floorfinished = 5;
		Play.Then("wait 0.05");
		Assert.Empty(Play.Find<HeroSkill>()._heroList);
		Assert.Equal(0, GameStatus.LIFE);
	}

	[Fact]
	public void SkillsFollowTheTeamAlive()
	{
		GameStatus.C_ENTRY = new[] { "p002", "n001" };
		Play.StartGame();
		GameStatus.C_ENTRY = new[] { string.Empty };
		var skill = Play.Find<HeroSkill>();
		// The p002 and n001 team turns on the brick flag and a skill score of 2, with icons named
		// "1" and "9" in team order.
		Assert.True(skill.isWhenBrickJassy);
		Assert.Equal(2f, skill._score);
		var icons = Play.Find<IconSkill>().transform;
		Assert.Equal(new[] { "1", "9" }, Enumerable.Range(0, icons.childCount).Select(i => icons.GetChild(i).name));
		skill._heroList.First(h => h.tid == "p002").Dead();
		Play.Then("wait 0.02");
		Assert.False(skill.isWhenBrickJassy);
	}

	[Fact]
	public void WhenNoHeroIsLeftTheContinueScreenOpens()
	{
		// With no input the run ends within 5 s and the continue screen opens.
		string log = Play.StartGame("wait 5");
		Assert.Contains("scene opened: en_GameContinue", log);
		Assert.Equal(0, GameStatus.LIFE);
	}
}

public class GameRuleTests
{
	[Fact]
	public void ADeathLeavesItsGhostSnappedOntoTheRowsAndAGamblerOnItsOwnGhostGainsScore()
	{
		Play.SignIn();
		GhostStatusList.ghosts.Clear();
		// Adds p001 to the owned list so it can be picked and played as the lead.
		PlayerStatus.cList.Add(CharacterStatusList.GetCharacterByID("p001"));
		Play.Find<Collection>().CharacterInfo();
		Play.Then("wait 0.1", "click CollectionItem.OnClick p001", "click CollectionItem.PlayGame", "wait 1.5", "press", "release", "wait 3.6");
		PlayerStatus.CTID = "n001";
		GhostStatusList.AddGhost("p001", new Vector3(-2, 1));
		GameStatus.SCORE = 1000;
		var hero = Play.Lead();
		hero.transform.position = new Vector3(-2.2f, 0.4f);
		hero.Dead();
		// The lead, which is p001, dies next to its own ghost at (-2, 1), and the score rises from
		// 1000 to 1050.
		Assert.Equal(1050, GameStatus.SCORE);

		// CTID is p001 only around Continue, so the revived hero is p001.
		PlayerStatus.CTID = "p001";
		Play.Find<Game>().Continue();
		PlayerStatus.CTID = "n001";
		Play.Then("wait 0.1");
		hero = Play.Lead();
		hero.transform.position = new Vector3(4.6f, 10.3f);
		hero.Dead();
		// A death at (4.6, 10.3) records the ghost at (4, 9), and with no p001 ghost nearby the
		// score stays 1050.
		Assert.True(GhostStatusList.GetGhost("p001", new Vector3(4, 9)));
		Assert.Equal(1050, GameStatus.SCORE);
	}
}
