/*
 * Serializable leaderboard row; ctid defaults to the n001 character.
 */
using UnityEngine;
[System.Serializable]
public class LeaderboardStatus {
	public int rank;
	public string uid;
	public string name;
	public int floor;
	public int brick;
	public int score;
	public string ctid = "n001";
}
