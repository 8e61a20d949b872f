/// <summary>
/// Static state of the current run, shared across scenes. Reset zeroes the counters and the G_
/// tallies, sets G_BXSCORE back to 1 and stamps G_TIMER with local-clock ms since 1970; it leaves
/// CHARACTER, C_ENTRY, BOXFIX and msg_error as they are.
/// </summary>
public static class GameStatus {
	public static int SCORE, COIN, DIAMOND, FLOOR, BRICK, LIFE;
	public static CharacterStatus CHARACTER;
	public static string[] C_ENTRY = { string.Empty };
	// First: code, Second: English text, Third: Thai text.
	public static Tuple<int, string, string> msg_error = new Tuple<int, string, string> (0, string.Empty, string.Empty);
	public static float G_BXSCORE = 1f;
	public static int BOXFIX = 10;
	public static long G_TIMER;
	public static int G_WARP, G_SPIKE, G_DIAMOND, G_GHOST, G_KEEP, G_FLOORFULL;

	public static void Reset () {
		SCORE = COIN = DIAMOND = FLOOR = BRICK = LIFE = 0;
		G_BXSCORE = 1f;
		G_WARP = G_SPIKE = G_DIAMOND = G_GHOST = G_KEEP = G_FLOORFULL = 0;
		G_TIMER = (long)System.DateTime.Now.Subtract (new System.DateTime (1970, 1, 1)).TotalMilliseconds;
	}
}
