// Stand-in for the Unity engine's UI, scene and event parts (UnityEngine.UI, .SceneManagement, .Events): plain state, no drawing.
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
		internal List<Delegate> ls = new List<Delegate>();
		internal UnityEventBase Copy() { var c = (UnityEventBase)MemberwiseClone(); c.ls = new List<Delegate>(ls); return c; }
		public void RemoveAllListeners() => ls.Clear();
	}

	public class UnityEvent : UnityEventBase {
		public void AddListener(UnityAction call) => ls.Add(call);
		public void RemoveListener(UnityAction call) => ls.Remove(call);
		public void Invoke() { foreach (UnityAction a in ls.ToArray()) a(); }
	}

	public class UnityEvent<T0> : UnityEventBase {
		public void AddListener(UnityAction<T0> call) => ls.Add(call);
		public void RemoveListener(UnityAction<T0> call) => ls.Remove(call);
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in ls.ToArray()) a(arg0); }
	}
}

namespace UnityEngine.EventSystems { internal class Namespace { } }
namespace UnityEngine.SocialPlatforms { internal class Namespace { } }

namespace UnityEngine.UI {
	public class Image : Behaviour { public Sprite sprite; public Color color = Color.white; public float fillAmount = 1; }
	public class Text : Behaviour { public string text = ""; }
	public class Button : Behaviour { public bool interactable = true; public UnityEvent onClick = new UnityEvent(); }
	public class ToggleGroup : Behaviour { internal List<Toggle> ts = new List<Toggle>(); }

	public class Toggle : Behaviour {
		bool on;
		ToggleGroup g;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
		public ToggleGroup group {
			get => g;
			set { if (g) g.ts.Remove(this); g = value; if (g) g.ts.Add(this); }
		}
		// Raises onValueChanged only on a change; turning on switches the group's other toggles off.
		public bool isOn {
			get => on;
			set {
				if (on == value) return;
				on = value;
				if (on && g) foreach (var t in g.ts.ToArray()) if (t && (object)t != this) t.isOn = false;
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
		public GameObject[] GetRootGameObjects() { var s = d; return E.Live.Where(g => !g.tr.p && g.sc == s).ToArray(); }
		public static bool operator ==(Scene a, Scene b) => a.d == b.d;
		public static bool operator !=(Scene a, Scene b) => a.d != b.d;
	}

	// Loads and unloads are queued and done at the start of the next EngineHost.Step.
	public static class SceneManager {
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;
		public static int sceneCount => E.scenes.Count;
		public static Scene GetActiveScene() => new Scene(E.active);
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => E.ops.Add(() => Load(sceneName, mode));
		public static object UnloadSceneAsync(Scene scene) { E.ops.Add(() => Unload(scene.d)); return null; }
		internal static void Clear() { sceneLoaded = null; sceneUnloaded = null; }

		static void Load(string n, LoadSceneMode m) {
			if (m == LoadSceneMode.Single) foreach (var s in E.scenes.ToArray()) Unload(s);
			var d = new SD { n = n, l = true };
			E.scenes.Add(d);
			if (m == LoadSceneMode.Single || E.active == null) E.active = d;
			E.hold++;
			E.building = d;
			try { E.SceneBuilder?.Invoke(n); } finally { E.building = null; E.Release(); }
			sceneLoaded?.Invoke(new Scene(d), m);
		}

		static void Unload(SD s) {
			if (s == null || !s.l) return;
			foreach (var g in E.Live.Where(g => g.Root.sc == s).ToList()) E.KillGo(g);
			s.l = false;
			E.scenes.Remove(s);
			if (E.active == s) E.active = E.scenes.FirstOrDefault();
			sceneUnloaded?.Invoke(new Scene(s));
		}
	}
}
