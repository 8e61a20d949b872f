using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part of the start: it creates the persistent managers, opens the first scene, steps frames
/// and carries out the user's actions, one a line.
/// </summary>
public static class Host
{
	public const float Frame = 0.02f;

	public static void Boot()
	{
		EngineHost.Reset();
		GameSparks.Core.GS.Reset();
		GooglePlayConnection.Reset();
		Facebook.Unity.FB.SetAccount(null, null);
		SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene opened: " + scene.name);
		SceneManager.sceneUnloaded += scene => Console.WriteLine("scene closed: " + scene.name);
		EngineHost.SceneBuilder = Scenes.Build;
		EngineHost.Batch(() => {
			Scenes.RegisterPrefabs();
			GameScene.RegisterPrefabs();
			foreach (var type in new[] { typeof(AdMobManager), typeof(AnalyticsManager), typeof(FacebookManager),
				typeof(GameServicesManager), typeof(GameSparkManager), typeof(AudioSFX), typeof(Dispatcher) }) {
				var manager = new GameObject(type.Name);
				manager.AddComponent(type);
				UnityEngine.Object.DontDestroyOnLoad(manager);
			}
		});
		SceneManager.LoadScene(PlayerStatus.isLanguage + "_Loading");
		Wait(Frame);
	}

	public static void Wait(float seconds)
	{
		for (float t = 0; t < seconds - 0.0001f; t += Frame)
			EngineHost.Step(Frame);
	}

	/// <summary>Wires a button or toggle of a scene to a public method of a component, as a scene file does.</summary>
	public static T Wire<T>(T ui, Component target, string method) where T : Component
	{
		var wired = ui.gameObject.AddComponent<Wired>();
		wired.target = target;
		wired.method = method;
		return ui;
	}

	public static void Do(string line)
	{
		string[] part = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (part.Length == 0 || part[0].StartsWith("#"))
			return;
		switch (part[0]) {
		case "click":
			Click(part[1], part.Length > 2 ? part[2] : null);
			Wait(Frame);
			break;
		case "press":
		case "release":
			EngineHost.SetMouse(part[0] == "press");
			Wait(Frame);
			break;
		case "wait":
			Wait(float.Parse(part[1], CultureInfo.InvariantCulture));
			break;
		case "show":
			Show();
			break;
		case "account":
			string name = part.Length > 2 ? line.Trim().Split(' ', 4)[3] : null;
			if (part[1] == "facebook")
				Facebook.Unity.FB.SetAccount(part[2].Split(' ')[0], name);
			else
				GooglePlayConnection.SetAccount(part[2].Split(' ')[0], name);
			break;
		default:
			Console.WriteLine("unknown action: " + line);
			break;
		}
	}

	/// <summary>
	/// Clicks the button wired to Type.Method (a toggle flips), else calls the method of the active component;
	/// a last word that names the component's object picks among several.
	/// </summary>
	static void Click(string target, string arg)
	{
		string[] tm = target.Split('.');
		var wires = EngineHost.AllObjects.SelectMany(o => o.GetComponents<Wired>())
			.Where(w => w.target != null && w.target.GetType().Name == tm[0] && w.method == tm[1]).ToList();
		var live = wires.Where(w => w.gameObject.activeInHierarchy).ToList();
		var byName = live.Where(w => w.target.gameObject.name == arg).ToList();
		if (byName.Count > 0) {
			live = byName;
			arg = null;
		}
		Component component = null;
		if (live.Count > 0) {
			var toggle = live[0].GetComponent<Toggle>();
			if (toggle != null) {
				toggle.isOn = !toggle.isOn;
				return;
			}
			var button = live[0].GetComponent<Button>();
			if (button != null && !button.interactable) {
				Console.WriteLine("button off: " + target);
				return;
			}
			component = live[0].target;
		} else if (wires.Count == 0) {
			component = EngineHost.AllObjects.OrderBy(o => !o.activeInHierarchy)
				.SelectMany(o => o.GetComponents<Component>()).FirstOrDefault(c => c.GetType().Name == tm[0]);
		}
		if (component == null) {
			Console.WriteLine("nothing to click: " + target);
			return;
		}
		MethodInfo method = component.GetType().GetMethod(tm[1]);
		if (method == null) {
			component.gameObject.SetActive(arg != "false");
			return;
		}
		var parameters = method.GetParameters();
		object[] args = parameters.Select((p, i) => i == 0 && arg != null
			? Convert.ChangeType(arg, p.ParameterType, CultureInfo.InvariantCulture) : p.DefaultValue).ToArray();
		method.Invoke(component, args);
	}

	/// <summary>Prints every active Text, and the sprite of every active Image and SpriteRenderer (with where it stands).</summary>
	public static void Show()
	{
		foreach (GameObject obj in EngineHost.AllObjects.Where(o => o.activeInHierarchy).ToList()) {
			foreach (var text in obj.GetComponents<Text>())
				Console.WriteLine("  text   " + obj.name + ": " + text.text);
			foreach (var image in obj.GetComponents<Image>())
				Console.WriteLine("  image  " + obj.name + ": " + (image.sprite != null ? image.sprite.name : "-"));
			foreach (var sprite in obj.GetComponents<SpriteRenderer>())
				Console.WriteLine("  sprite " + obj.name + ": " + (sprite.sprite != null ? sprite.sprite.name : "-")
					+ string.Format(CultureInfo.InvariantCulture, " at ({0:F1}, {1:F1})", obj.transform.position.x, obj.transform.position.y));
		}
	}
}

/// <summary>The link a scene file keeps from a button or toggle to the method it calls.</summary>
public class Wired : MonoBehaviour
{
	public Component target;
	public string method;
}
