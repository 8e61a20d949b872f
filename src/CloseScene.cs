/*
 * Thin wrappers on SceneManager: open replaces the loaded scenes, openAdditive adds one beside
 * them, and close starts an asynchronous unload.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class CloseScene {
	public static void open (string name) {
		SceneManager.LoadScene (name);
	}

	public static void openAdditive (string name) {
		SceneManager.LoadScene (name, LoadSceneMode.Additive);
	}

	public static void close (Scene scene) {
		SceneManager.UnloadSceneAsync (scene);
	}
}
