// Stand-in for the Unity engine's UI, scene and event parts (UnityEngine.UI/SceneManagement/Events): plain state, no drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using E = UnityEngine.EngineHost;
#pragma warning disable 660, 661

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public abstract class UnityEventBase {
		internal List<Delegate> ls = new();
		internal UnityEventBase Copy() { var c = (UnityEventBase)MemberwiseClone(); c.ls = new(ls); return c; }
	}
	public class UnityEvent : UnityEventBase {
		public void AddListener(UnityAction call) => ls.Add(call);
		public void Invoke() { foreach (UnityAction a in ls.ToArray()) a(); }
	}
	public class UnityEvent<T0> : UnityEventBase {
		public void AddListener(UnityAction<T0> call) => ls.Add(call);
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in ls.ToArray()) a(arg0); }
	}
}

namespace UnityEngine.EventSystems { class Namespace { } }
namespace UnityEngine.SocialPlatforms { class Namespace { } }

namespace UnityEngine.UI {
	public class Image : Behaviour { public Sprite sprite; public Color color = Color.white; public float fillAmount = 1; }
	public class Text : Behaviour { public string text = ""; }
	public class Button : Behaviour { public bool interactable = true; public UnityEvent onClick = new(); }
	public class ToggleGroup : Behaviour { internal List<Toggle> ts = new(); }
	public class Toggle : Behaviour {
		bool on;
		ToggleGroup g;
		public UnityEvent<bool> onValueChanged = new();
		public ToggleGroup group { get => g; set { if (g) g.ts.Remove(this); if (g = value) g.ts.Add(this); } }
		// Raises onValueChanged only on a change; turning on turns the group's other toggles off.
		public bool isOn {
			get => on;
			set {
				if (on == value) return;
				if (on = value) foreach (var t in g ? g.ts.ToArray() : new Toggle[0]) if (t && t != this) t.isOn = false;
				onValueChanged.Invoke(on);
			}
		}
	}
}

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single, Additive }

	public struct Scene {
		internal SD d;
		internal Scene(SD d) { this.d = d; }
		public string name => d?.n;
		public bool isLoaded => d != null && d.l;
		public bool IsValid() => isLoaded;
		public static bool operator ==(Scene a, Scene b) => a.d == b.d;
		public static bool operator !=(Scene a, Scene b) => a.d != b.d;
	}

	// Loads and unloads are queued and done at the start of the next EngineHost.Step.
	public static class SceneManager {
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;
		public static int sceneCount => E.scenes.Count;
		public static Scene GetActiveScene() => new(E.active);
		public static void LoadScene(string sceneName, LoadSceneMode mode = 0) => E.ops.Add(() => Load(sceneName, mode));
		public static object UnloadSceneAsync(Scene scene) { E.ops.Add(() => Unload(scene.d)); return null; }
		internal static void Clear() => (sceneLoaded, sceneUnloaded) = (null, null);

		static void Load(string n, LoadSceneMode m) {
			if (m == 0) E.scenes.ToList().ForEach(Unload);
			var d = new SD { n = n, l = true };
			E.scenes.Add(d);
			if (m == 0 || E.active == null) E.active = d;
			E.hold++;
			E.building = d;
			try { E.SceneBuilder?.Invoke(n); } finally { E.building = null; E.Release(); }
			sceneLoaded?.Invoke(new(d), m);
		}

		static void Unload(SD s) {
			if (s == null || !s.l) return;
			E.Live.Where(g => g.Root.sc == s).ToList().ForEach(E.KillGo);
			s.l = false;
			E.scenes.Remove(s);
			if (E.active == s) E.active = E.scenes.FirstOrDefault();
			sceneUnloaded?.Invoke(new(s));
		}
	}
}
