// Stand-in for the Unity engine's UI, scene and event parts (UnityEngine.UI/SceneManagement/Events): plain state, no drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
#pragma warning disable 660, 661

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		internal List<Delegate> listeners = new();

		// A copy with its own list of the same listeners (for a cloned object).
		internal UnityEventBase Copy()
		{
			var copy = (UnityEventBase)MemberwiseClone();
			copy.listeners = new(listeners);
			return copy;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => listeners.Add(call);

		public void Invoke()
		{
			foreach (UnityAction listener in listeners.ToArray()) listener();
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => listeners.Add(call);

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> listener in listeners.ToArray()) listener(arg0);
		}
	}
}

namespace UnityEngine.EventSystems
{
	class Namespace { }
}

namespace UnityEngine.SocialPlatforms
{
	class Namespace { }
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
		public float fillAmount = 1;
	}

	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
		public UnityEvent onClick = new();
	}

	public class ToggleGroup : Behaviour
	{
		internal List<Toggle> toggles = new();
	}

	public class Toggle : Behaviour
	{
		bool isOnValue;
		ToggleGroup toggleGroup;
		public UnityEvent<bool> onValueChanged = new();

		public ToggleGroup group
		{
			get => toggleGroup;
			set
			{
				if (toggleGroup) toggleGroup.toggles.Remove(this);
				toggleGroup = value;
				if (toggleGroup) toggleGroup.toggles.Add(this);
			}
		}

		// Raises onValueChanged only on a change; turning on turns the group's other toggles off.
		public bool isOn
		{
			get => isOnValue;
			set
			{
				// Any toggle can be turned off here, even the only one in its group that is on;
				// Unity's Toggle keeps it on when its ToggleGroup does not allow switching off,
				// which is the default.
				if (isOnValue == value) return;
				isOnValue = value;
				if (isOnValue && toggleGroup)
				{
					foreach (var other in toggleGroup.toggles.ToArray())
						if (other && other != this) other.isOn = false;
				}
				onValueChanged.Invoke(isOnValue);
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal SceneRecord sceneRecord;

		internal Scene(SceneRecord sceneRecord)
		{
			this.sceneRecord = sceneRecord;
		}

		public string name => sceneRecord?.name;
		public bool isLoaded => sceneRecord != null && sceneRecord.loaded;
		public bool IsValid() => isLoaded;
		public static bool operator ==(Scene a, Scene b) => a.sceneRecord == b.sceneRecord;
		public static bool operator !=(Scene a, Scene b) => a.sceneRecord != b.sceneRecord;
	}

	// Loads and unloads are queued and done at the start of the next EngineHost.Step.
	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;

		public static int sceneCount => EngineHost.scenes.Count;
		public static Scene GetActiveScene() => new(EngineHost.activeScene);
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => EngineHost.sceneOperations.Add(() => Load(sceneName, mode));

		public static object UnloadSceneAsync(Scene scene)
		{
			// Even the only loaded scene is queued for unload here; Unity does not unload the last
			// loaded scene.
			EngineHost.sceneOperations.Add(() => Unload(scene.sceneRecord));
			// Gives null here, where Unity returns an AsyncOperation that tracks the unload.
			return null;
		}

		internal static void Clear()
		{
			sceneLoaded = null;
			sceneUnloaded = null;
		}

		// Single closes the open scenes first; the host's SceneBuilder makes the new scene's objects.
		static void Load(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single) EngineHost.scenes.ToList().ForEach(Unload);
			var scene = new SceneRecord { name = sceneName, loaded = true };
			EngineHost.scenes.Add(scene);
			if (mode == LoadSceneMode.Single || EngineHost.activeScene == null) EngineHost.activeScene = scene;
			EngineHost.holdDepth++;
			EngineHost.buildingScene = scene;
			try
			{
				EngineHost.SceneBuilder?.Invoke(sceneName);
			}
			finally
			{
				EngineHost.buildingScene = null;
				EngineHost.Release();
			}
			sceneLoaded?.Invoke(new(scene), mode);
		}

		static void Unload(SceneRecord scene)
		{
			if (scene == null || !scene.loaded) return;
			EngineHost.Live.Where(g => g.Root.sceneRecord == scene).ToList().ForEach(EngineHost.KillObject);
			scene.loaded = false;
			EngineHost.scenes.Remove(scene);
			if (EngineHost.activeScene == scene) EngineHost.activeScene = EngineHost.scenes.FirstOrDefault();
			sceneUnloaded?.Invoke(new(scene));
		}
	}
}
