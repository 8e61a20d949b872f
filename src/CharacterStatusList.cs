/*
 * A fixed roster of characters, built once by the static constructor in the order of the Add
 * calls, with each name and skill given in both languages. GetCharacterByID hands out a copy, so a
 * caller changing its level or score leaves the roster entry as it was.
 */
using System.Collections.Generic;

public static class CharacterStatusList {
	public static List<CharacterStatus> cStatus = new List<CharacterStatus> ();

	/// <summary>
	/// Texts shared by the characters with no skill (N, NT) and by the two that survive a spike hit
	/// (S, ST).
	/// </summary>
	const string N = "No skill.", NT = "ไม่มีทักษะ", S = "Survives one spike hit.", ST = "ทนหนามได้ 1 ครั้ง";

	static CharacterStatusList () {
		Add ("n001", 1, 0, "Blocky", "บล็อกกี้", N, NT);
		Add ("n002", 1, 10, "Pinky", "พิงกี้", N, NT);
		Add ("n003", 1, 10, "Mossy", "มอสซี่", N, NT);
		Add ("n004", 1, 10, "Sunny", "ซันนี่", N, NT);
		Add ("n005", 1, 10, "Pebble", "เพบเบิล", N, NT);
		Add ("n006", 1, 10, "Frosty", "ฟรอสตี้", N, NT);
		Add ("n007", 1, 10, "Shade", "เชด", "Turns into Reaper with its ghost.", "กลายร่างเป็นรีปเปอร์");
		Add ("p001", 1, 5, "Gambler", "แกมเบลอร์", "Dying on its own ghost adds 5% to the score.", "ตายทับวิญญาณตัวเอง คะแนนเพิ่ม 5%");
		Add ("p002", 1, 5, "Jassy", "แจสซี่", "Full floor: extra bonus.", "เต็มชั้น ได้โบนัสเพิ่ม");
		Add ("p003", 1, 5, "Uwargg", "อูวาร์ก", "Full floor: bonus and a half.", "เต็มชั้น ได้โบนัสอีกครึ่ง");
		Add ("p004", 1, 5, "Andy", "แอนดี้", "Floor counts full at 4 bricks.", "เหยียบ 4 ก้อนนับเต็มชั้น");
		Add ("p006", 2, 5, "Tanky", "แทงกี้", S, ST);
		Add ("p015", 2, 5, "Shelly", "เชลลี่", S, ST);
		Add ("p017", 1, 5, "Reaper", "รีปเปอร์", "Shade becomes it.", "เชดกลายร่างเป็นตัวนี้");
		Add ("p024", 1, 5, "Hoody", "ฮู้ดดี้", "Death adds 100,000 score.", "ตายแล้วได้ 100,000 คะแนน");
		Add ("p026", 1, 5, "Bomber", "บอมเบอร์", "Death drops a bonus.", "ตายแล้วได้โบนัส");
		Add ("p027", 1, 5, "Phoenix", "ฟีนิกซ์", "Its ghost returns as itself.", "วิญญาณคืนร่างเดิม");
		Add ("p029", 1, 5, "Warper", "วาร์ปเปอร์", "Warp exit drops a bonus.", "ออกวาร์ปได้โบนัส");
		Add ("p031", 2, 5, "Spiky", "สไปกี้", "Breaks spikes.", "ทำลายหนาม");
	}

	static void Add (string tid, int life, int ghostfull, string en, string th, string sen, string sth) {
		// cid follows the order of the calls from 1, so n001 gets 1 and p031, the nineteenth, gets
		// 19; every entry starts at level 1 with nextexp 100.
		cStatus.Add (new CharacterStatus { tid = tid, cid = cStatus.Count + 1, lvl = 1, nextexp = 100, life = life,
			ghostfull = ghostfull, nameen = en, nameth = th, skillen = sen, skillth = sth });
	}

	public static CharacterStatus GetCharacterByID (string tid) {
		// Find returns the first match, and an unknown tid returns null.
		CharacterStatus cs = cStatus.Find (c => c.tid == tid);
		return cs == null ? null : cs.Copy ();
	}
}
