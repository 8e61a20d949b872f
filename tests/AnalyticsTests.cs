/*
 * Checks the analytics events that AnalyticsManager records, read back from the shared
 * Analytics.events list, where each entry pairs an event name with its parameter dictionary.
 * Parallel test runs are turned off for the assembly because these tests and the others reset and
 * read the same static state.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AnalyticsTests
{
	/// <summary>
	/// FindLast picks the newest event of that name, so events left by Host.Boot or earlier loop
	/// passes do not interfere; if none exists the lookup has no dictionary and the test fails.
	/// </summary>
	static IDictionary<string, object> Sent(string name)
	{
		return Analytics.events.FindLast(e => e.Key == name).Value;
	}

	[Fact]
	public void GameContinueSendsTheFloorBucketUnderItsType()
	{
		Host.Boot();
		// Floor to expected bucket, with both sides of each boundary: 48 gives "0-48" but 49 gives
		// "49-64", and -1 gives "error".
		var expected = new Dictionary<int, string> {
			{ -1, "error" }, { 0, "0-48" }, { 48, "0-48" }, { 49, "49-64" }, { 80, "65-80" },
			{ 96, "81-96" }, { 97, "97-150" }, { 151, "151-200" }, { 201, "200+" } };
		foreach (var pair in expected) {
			AnalyticsManager.instance.GameContinue(pair.Key, "Diamond");
			Assert.Equal(pair.Value, Sent("Continue")["Diamond"]);
		}
	}

	[Fact]
	public void GameResultSendsTheCountersThenTheResult()
	{
		Host.Boot();
		GameStatus.Reset();
		GameStatus.G_WARP = 50;
		GameStatus.G_SPIKE = 51;
		GameStatus.G_DIAMOND = 11;
		GameStatus.G_GHOST = 2;
		GameStatus.G_KEEP = 1;
		// G_TIMER holds the start time in milliseconds since 1970, so this moves the start 150000
		// ms earlier.
		GameStatus.G_TIMER -= 150000;
		GameStatus.SCORE = 10000000;
		GameStatus.COIN = 51;
		GameStatus.DIAMOND = 26;
		// A negative floor is reported as "0-48" here, unlike GameContinue, which reports -1 as
		// "error".
		GameStatus.FLOOR = -3;
		GameStatus.BRICK = 101;
		GameStatus.G_FLOORFULL = 26;
		// Cleared so the order check below sees only what GameResult sends.
		Analytics.events.Clear();
		AnalyticsManager.instance.GameResult();

		Assert.Equal(new[] { "Game", "GameResult" }, Analytics.events.ConvertAll(e => e.Key));
		var game = Sent("Game");
		Assert.Equal("26-50", game["Warp"]);
		Assert.Equal("50+", game["Spike"]);
		Assert.Equal("11-25", game["Diamond"]);
		var result = Sent("GameResult");
		Assert.Equal("keep 1", result["Spit 2"]);
		Assert.Equal("<=5", result["Time to play"]);
		Assert.Equal("5000001-10000000", result["Score"]);
		Assert.Equal("51-100", result["Coin"]);
		Assert.Equal("26-50", result["Diamond"]);
		Assert.Equal("0-48", result["Floor"]);
		Assert.Equal("101-250", result["Block"]);
		Assert.Equal("26-50", result["BlFull"]);
	}
}
