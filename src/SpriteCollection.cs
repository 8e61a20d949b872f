/*
 * Loads a sprite by name from a Resources folder, dropping a trailing .png first.
 */
using UnityEngine;

public class SpriteCollection {
	private string path;

	public SpriteCollection (string path) {
		this.path = path;
	}

	public Sprite GetSprite (string name) {
		if (name.EndsWith (".png")) {
			name = name.Substring (0, name.Length - 4);
		}
		return Resources.Load<Sprite> (path + "/" + name);
	}
}
