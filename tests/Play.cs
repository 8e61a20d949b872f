using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Runs the start as a player would, and reads what the open scenes show.</summary>
static class Play
{
	/// <summary>Boots the start and carries out the lines; returns what it printed.</summary>
	public static string Run(params string[] lines)
	{
		return Then(new[] { "boot" }.Concat(lines).ToArray());
	}

	/// <summary>Carries out more lines in the booted start; returns what they printed.</summary>
	public static string Then(params string[] lines)
	{
		var output = new StringWriter();
		var console = Console.Out;
		Console.SetOut(output);
		try {
			foreach (string line in lines) {
				if (line == "boot") {
					// a new start: what the last one signed in is gone
					PlayerStatus.isGameCenterConnect = PlayerStatus.isSocialConnect = false;
					PlayerStatus.isNewLogin = true;
					PlayerStatus.isLanguage = "en";
					Host.Boot();
					Host.Wait(0.1f);
				} else
					Host.Do(line);
			}
		} finally {
			Console.SetOut(console);
		}
		return output.ToString();
	}

	public static string SignIn(params string[] lines)
	{
		return Run(new[] { "click Landing.OpenLeaderBoard", "wait 1" }.Concat(lines).ToArray());
	}

	/// <summary>Signs in, starts a game with the player's character and taps through the countdown.</summary>
	public static string StartGame(params string[] lines)
	{
		GhostStatusList.ghosts.Clear();
		SignIn();
		return Then(new[] { "click CollectionItem.PlayGame", "wait 1.5", "press", "release", "wait 3.6" }.Concat(lines).ToArray());
	}

	/// <summary>Taps to climb onto each new row for the given seconds of play.</summary>
	public static string Climb(float seconds)
	{
		var log = new System.Text.StringBuilder();
		for (float t = 0; t < seconds; t += 0.53f)
			log.Append(Then("press", "wait 0.08", "release", "wait 0.45"));
		return log.ToString();
	}

	/// <summary>Lets the heroes die until the continue screen (or game over) opens.</summary>
	public static string Die(string screen = "GameContinue")
	{
		string log = "";
		for (int i = 0; i < 100 && !log.Contains("scene opened: en_" + screen); i++)
			log += Then("wait 0.1");
		return log;
	}

	public static HeroController Lead()
	{
		var list = Find<HeroSkill>()._heroList;
		return list.Count > 0 ? list[0] : null;
	}

	public static T Find<T>(string name = null) where T : Component
	{
		return EngineHost.AllObjects.Where(o => o.activeInHierarchy && (name == null || o.name == name))
			.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	public static string Text(string name, string under = null)
	{
		return EngineHost.AllObjects.Where(o => o.activeInHierarchy && o.name == name
			&& (under == null || o.transform.parent.name == under)).Select(o => o.GetComponent<Text>()).First(t => t != null).text;
	}

	public static string Sprite(string name)
	{
		return Find<Image>(name).sprite.name;
	}
}
