/*
 * Static profile of the signed-in player: GameSparkManager fills most of it from the server and
 * saves it there, while language and mute live only in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PlayerStatus {
	public static string UID = string.Empty, displayName = string.Empty;
	public static int COIN, DIAMOND, LVL = 1, EXP, NEXTEXP = 100, HFLOOR, HBRICK, HSCORE;
	public static string CTID = "n001";
	public static List<CharacterStatus> cList = new List<CharacterStatus> { CharacterStatusList.GetCharacterByID ("n001") };
	// First: fairy number (0 = none due), Second: now (ms), Third: when the next one is due (ms).
	public static Tuple<int, long, long> fairy = new Tuple<int, long, long> (0, 0, 0);
	public static bool isFairyEarned, isAwardLeaderboard, isGameCenterConnect, isSocialConnect, isLvLUp, isNewLogin = true;
	public static int isEventCurrent, isSummonCount;
	public static string isLanguage = "en";

	/// <summary>
	/// Runs once, before the first use of any PlayerStatus member, and applies the stored mute
	/// setting at that moment.
	/// </summary>
	static PlayerStatus () {
		isLanguage = PlayerPrefs.GetString ("language", "en");
		if (PlayerPrefs.GetInt ("mute", 0) == 1) {
			SoundManager.Mute (true);
		}
	}

	public static CharacterStatus GetCharacterByID (string tid) {
		CharacterStatus cs = cList.Find (c => c.tid == tid);
		// Gives null for a tid not in cList; otherwise it returns cs.Copy() of the listed entry.
		return cs == null ? null : cs.Copy ();
	}

	public static void Save () {
		PlayerPrefs.SetString ("language", isLanguage);
		PlayerPrefs.SetInt ("mute", SoundManager.IsMuted () ? 1 : 0);
	}
}
