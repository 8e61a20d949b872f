/*
 * Keeps the character id of the run and a list of (tid, position) ghost spots; AddGhost adds a
 * pair only when GetGhost finds no exact match on tid and all three coordinates.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GhostStatusList {
	public static string CTID = "n001";
	public static List<Tuple<string, Vector3>> ghosts = new List<Tuple<string, Vector3>> ();

	public static bool AddGhost (string tid, Vector3 pos) {
		if (GetGhost (tid, pos)) {
			return false;
		}
		ghosts.Add (new Tuple<string, Vector3> (tid, pos));
		return true;
	}

	public static bool GetGhost (string tid, Vector3 pos) {
		return ghosts.Exists (g => g.First == tid && g.Second.x == pos.x && g.Second.y == pos.y && g.Second.z == pos.z);
	}
}
