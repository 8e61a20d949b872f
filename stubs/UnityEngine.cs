// Stand-in for the Unity engine (UnityEngine): no rendering; a plain object model stepped by the host (EngineHost).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
#pragma warning disable 660, 661

namespace UnityEngine
{
	public class SerializeField : Attribute { }
	public class HideInInspector : Attribute { }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	// A loaded (or unloaded) scene; objects point at the record of the scene they belong to.
	class SceneRecord
	{
		internal string name;
		internal bool loaded;
	}

	public class Object
	{
		internal bool dead;
		string objectName;

		public virtual string name { get => objectName; set => objectName = value; }

		// A destroyed object compares equal to null, as in the engine.
		static bool IsMissing(Object target) => (object)target == null || target.dead;
		public static bool operator ==(Object a, Object b) => IsMissing(a) ? IsMissing(b) : (object)a == b;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object target) => !IsMissing(target);

		internal Object Copy() => (Object)MemberwiseClone();

		public static Object Instantiate(Object original) => EngineHost.Clone(original, false, default, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent = null) => EngineHost.Clone(original, true, position, parent);
		public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Clone(original, false, default, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object => (T)EngineHost.Clone(original, true, position, parent);

		// Done at the end of the frame.
		public static void Destroy(Object target)
		{
			if (target) EngineHost.doomed.Add(target);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject gameObject = (target as Component)?.owner ?? (GameObject)target;
			// The root of any object is moved to the DontDestroyOnLoad scene here, whether the
			// target is a root or a child; Unity applies DontDestroyOnLoad only to root objects
			// and warns for a child.
			gameObject.Root.sceneRecord = EngineHost.dontDestroyOnLoadScene;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new();
		internal bool selfActive = true;
		internal bool isAsset;
		internal SceneRecord sceneRecord;
		internal Transform ownTransform;
		/// <summary>
		/// Any string can be set as a tag here; Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name = "New Game Object", params Type[] types)
		{
			this.name = name;
			ownTransform = new Transform { owner = this };
			components.Add(ownTransform);
			sceneRecord = EngineHost.buildingScene ?? EngineHost.activeScene;
			EngineHost.objects.Add(this);
			foreach (var type in types) AddComponent(type);
		}

		internal GameObject Root => ownTransform.root.owner;
		// Objects under a registered prefab are assets: out of the world, never woken.
		internal bool InAsset => Root.isAsset;
		public Transform transform => ownTransform;
		public GameObject gameObject => this;
		public Scene scene => new(Root.sceneRecord);
		public bool activeSelf => selfActive;
		public bool activeInHierarchy => selfActive && (!ownTransform.parentTransform || ownTransform.parentTransform.owner.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			selfActive = value;
			EngineHost.Refresh(this);
		}

		/// <summary>
		/// Matches by the name only; Unity's GameObject.Find also takes a slash-separated path from
		/// parent to child.
		/// </summary>
		public static GameObject Find(string name) => EngineHost.Live.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		/// <summary>
		/// A tag that is not defined gives an empty array here, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.Live.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

		public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.Where(c => !c.dead).OfType<T>().ToArray();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
		public T GetComponentInParent<T>() => ownTransform.SelfAndAncestors().Select(t => t.owner.GetComponent<T>()).FirstOrDefault(c => c != null);

		// This object and its children, depth first; an inactive branch is left out unless includeInactive.
		IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return new GameObject[0];
			return ownTransform.children.ToList().SelectMany(t => t.owner.SelfAndDescendants(includeInactive)).Prepend(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			var component = (Component)Activator.CreateInstance(componentType, true);
			component.owner = this;
			if (component is Transform)
			{
				// A RectTransform takes the Transform's place; any other Transform is the one already there.
				if (component is not RectTransform rectTransform || ownTransform is RectTransform) return ownTransform;
				rectTransform.parentTransform = ownTransform.parentTransform;
				rectTransform.children = ownTransform.children;
				rectTransform.localPosition = ownTransform.localPosition;
				rectTransform.localScale = ownTransform.localScale;
				if (rectTransform.parentTransform)
				{
					List<Transform> siblings = rectTransform.parentTransform.children;
					siblings[siblings.IndexOf(ownTransform)] = rectTransform;
				}
				rectTransform.children.ForEach(child => child.parentTransform = rectTransform);
				components[components.IndexOf(ownTransform)] = rectTransform;
				ownTransform = rectTransform;
				return rectTransform;
			}
			components.Add(component);
			if (component is MonoBehaviour behaviour)
			{
				if (EngineHost.holdDepth > 0)
					EngineHost.pending.Add(behaviour.Hold());
				else
					EngineHost.RefreshBehaviour(behaviour);
			}
			return component;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = 0) => EngineHost.Send(new[] { ownTransform }, methodName, value, options);
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = 0) => EngineHost.Send(ownTransform.SelfAndAncestors(), methodName, value, options);
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject => owner;
		public Transform transform => owner.ownTransform;
		public override string name { get => owner.name; set => owner.name = value; }
		public string tag { get => owner.tag; set => owner.tag = value; }
		public T GetComponent<T>() => owner.GetComponent<T>();
		public T[] GetComponents<T>() => owner.GetComponents<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = 0) => owner.SendMessageUpwards(methodName, value, options);
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				EngineHost.RefreshBehaviour(this);
			}
		}
	}

	// Rotation is ignored: position = parent position + localPosition scaled by the parent's lossyScale.
	public class Transform : Component
	{
		internal Transform parentTransform;
		internal List<Transform> children = new();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => parentTransform; set => SetParent(value); }
		public Transform root => parentTransform ? parentTransform.root : this;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// Matches a direct child's name only; Unity's Transform.Find also follows a
		/// slash-separated path to deeper children.
		/// </summary>
		public Transform Find(string name) => children.FirstOrDefault(t => t.name == name);
		public Vector3 lossyScale => parentTransform ? Vector3.Scale(parentTransform.lossyScale, localScale) : localScale;

		internal IEnumerable<Transform> SelfAndAncestors()
		{
			for (var t = this; t; t = t.parentTransform) yield return t;
		}

		public Vector3 position
		{
			get => parentTransform ? parentTransform.TransformPoint(localPosition) : localPosition;
			set
			{
				Vector3 parentScale = parentTransform ? parentTransform.lossyScale : Vector3.one;
				Vector3 offset = value - (parentTransform ? parentTransform.position : default);
				// A zero parent scale leaves that axis at 0.
				localPosition = new(parentScale.x == 0 ? 0 : offset.x / parentScale.x,
					parentScale.y == 0 ? 0 : offset.y / parentScale.y,
					parentScale.z == 0 ? 0 : offset.z / parentScale.z);
			}
		}

		public Vector3 TransformPoint(Vector3 point) => position + Vector3.Scale(lossyScale, point);
		public Vector3 TransformDirection(Vector3 direction) => direction;

		public void SetParent(Transform parent, bool worldPositionStays = true)
		{
			Vector3 worldPosition = position;
			SceneRecord scene = owner.Root.sceneRecord;
			parentTransform?.children.Remove(this);
			parentTransform = parent ? parent : null;
			// A root keeps the scene it was in under its old parent.
			if (parentTransform)
				parentTransform.children.Add(this);
			else
				owner.sceneRecord = scene;
			if (worldPositionStays) position = worldPosition;
			EngineHost.Refresh(owner);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	// A running coroutine (routine set) or an Invoke timer (routine null; repeatRate <= 0: a single call).
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour behaviour;
		internal string methodName;
		internal IEnumerator routine;
		internal float dueTime;
		internal float repeatRate;
		internal int lastFrame;
		internal bool gone;
	}

	public class MonoBehaviour : Behaviour
	{
		// awoken: Awake was called; started: Start was; running: OnEnable was, and no OnDisable since.
		internal bool awoken;
		internal bool started;
		internal bool running;
		// held: made inside a batch or a clone, woken only when that is done.
		internal bool held;

		internal MonoBehaviour Hold()
		{
			held = true;
			return this;
		}

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
		/// <summary>
		/// When the behaviour has no method of that name, the due call is skipped silently; Unity
		/// logs an error that the method couldn't be called.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.jobs.Add(new Coroutine { behaviour = this, methodName = methodName, dueTime = Time.time + time, repeatRate = repeatRate });
		public void CancelInvoke(string methodName = null) => StopJobs(job => job.routine == null && (methodName == null || job.methodName == methodName));
		/// <summary>
		/// Starts and runs to the first yield even on an inactive object; Unity refuses to start a
		/// coroutine on an inactive GameObject and logs an error.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.Run(new Coroutine { behaviour = this, routine = routine });
		public Coroutine StartCoroutine(string methodName, object value = null) => EngineHost.Run(new Coroutine { behaviour = this, methodName = methodName, routine = EngineHost.Call(this, methodName, value) as IEnumerator });
		public void StopCoroutine(string methodName) => StopJobs(job => job.routine != null && job.methodName == methodName);
		public void StopCoroutine(IEnumerator routine) => StopJobs(job => job.routine == routine);
		public void StopCoroutine(Coroutine routine) => StopJobs(job => job == routine && job.routine != null);
		public void StopAllCoroutines() => StopJobs(job => job.routine != null);

		void StopJobs(Func<Coroutine, bool> match)
		{
			foreach (var job in EngineHost.jobs)
				if (job.behaviour == this && match(job)) job.gone = true;
		}
	}

	public struct Quaternion
	{
		public static Quaternion identity => default;
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector3(Vector2 v) => new(v.x, v.y);
		public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z = 0)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => default;
		public static Vector3 one => new(1, 1, 1);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => a * (1 / d);
		public static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			float distance = (target - current).magnitude;
			return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
		}

		// Critically damped spring (exp(-omega t) by its Pade approximant), no overshoot past the target.
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
		{
			float deltaTime = Time.deltaTime;
			float omega = 2f / Math.Max(1e-4f, smoothTime);
			float step = omega * deltaTime;
			if (deltaTime <= 0) return current;
			float decay = 1f / (1f + step + 0.48f * step * step + 0.235f * step * step * step);
			Vector3 offset = current - target;
			Vector3 change = (currentVelocity + offset * omega) * deltaTime;
			currentVelocity = (currentVelocity - change * omega) * decay;
			Vector3 result = target + (offset + change) * decay;
			Vector3 before = target - current;
			Vector3 after = result - target;
			// Past the target: stop on it.
			if (before.x * after.x + before.y * after.y + before.z * after.z > 0)
			{
				result = target;
				currentVelocity = zero;
			}
			return result;
		}

		public override string ToString() => FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})");
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white => new(1, 1, 1);
		public static Color black => new(0, 0, 0);
		public static Color yellow => new(1, 0.92f, 0.016f);
		public static Color cyan => new(0, 1, 1);
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color(Color32 c) => new(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
	}

	public static class Mathf
	{
		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Abs(float f) => Math.Abs(f);
		public static float Sign(float f) => f >= 0 ? 1 : -1;
		public static int Max(int a, int b) => Math.Max(a, b);
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static float Clamp01(float value) => Clamp(value, 0, 1);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float Round(float f) => MathF.Round(f);
		public static int RoundToInt(float f) => (int)MathF.Round(f);
		public static int FloorToInt(float f) => (int)MathF.Floor(f);
		public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
	}

	public static class Random
	{
		// Seeded, so a run repeats.
		internal static System.Random generator = new(1);

		/// <summary>
		/// Never 1 here, since NextDouble stays below 1; Unity's Random.value can return both 0 and
		/// 1.
		/// </summary>
		public static float value => (float)generator.NextDouble();
		public static int Range(int min, int max) => min < max ? generator.Next(min, max) : min;
		/// <summary>
		/// max is never reached here, though Unity's float Range includes it.
		/// </summary>
		public static float Range(float min, float max) => min + value * (max - min);
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	// Mouse button 0 only; the host sets it each frame.
	public static class Input
	{
		internal static bool buttonDown;
		internal static bool buttonHeld;
		internal static bool buttonUp;

		public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;
		public static bool GetMouseButton(int button) => button == 0 && buttonHeld;
		public static bool GetMouseButtonUp(int button) => button == 0 && buttonUp;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
		/// <summary>
		/// Both draw nothing here; Unity draws these lines in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 direction, Color color) { }
	}

	public static class Application
	{
		/// <summary>
		/// Only prints the URL; nothing is opened.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
	}

	// Assets the host registered (kept out of the world); otherwise blank placeholders named by the path.
	public static class Resources
	{
		internal static Dictionary<string, Object> registered = new();

		public static void Register(string path, Object asset)
		{
			registered[path] = asset;
			if (asset is GameObject gameObject)
			{
				gameObject.isAsset = true;
				gameObject.sceneRecord = null;
			}
		}

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		/// <summary>
		/// Unity's Resources.Load gives null for any path with no asset, where this gives a
		/// placeholder for Sprite and GameObject types.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			if (registered.TryGetValue(path, out var asset) && type.IsInstanceOfType(asset)) return asset;
			if (type == typeof(Sprite)) return new Sprite { name = path };
			if (!type.IsAssignableFrom(typeof(GameObject))) return null;
			// A blank prefab, registered so the next load gives the same one.
			asset = new GameObject(path);
			Register(path, asset);
			return asset;
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Only the first active object tagged MainCamera is tried, enabled or not, and it must
		/// carry the Camera itself; Unity gives the first enabled Camera on any object tagged
		/// MainCamera.
		/// </summary>
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
	}

	public class Sprite : Object { }

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
		public int sortingOrder;
	}

	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new();

		public void SetBool(string name, bool value) => bools[name] = value;
		/// <summary>
		/// An unknown parameter gives false silently, and SetBool accepts any name; Unity's
		/// Animator warns when the parameter does not exist.
		/// </summary>
		public bool GetBool(string name) => bools.GetValueOrDefault(name);
	}

	// Kept in memory for the run.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> values = new();

		static T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;
		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static void SetInt(string key, int value) => values[key] = value;
		public static void SetString(string key, string value) => values[key] = value;
		/// <summary>
		/// Writes nothing; Unity keeps prefs on disk from one run to the next.
		/// </summary>
		public static void Save() { }
	}

	// The host's side: builds scenes (SceneBuilder), steps frames, sets fields, feeds the mouse.
	public static class EngineHost
	{
		public static Action<string> SceneBuilder;
		internal static List<GameObject> objects = new();
		// Behaviours made while holdDepth > 0, woken when it drops to 0.
		internal static List<MonoBehaviour> pending = new();
		internal static List<Object> doomed = new();
		// Running coroutines and Invoke timers.
		internal static List<Coroutine> jobs = new();
		// Scene loads and unloads, done at the start of the next frame.
		internal static List<Action> sceneOperations = new();
		internal static List<SceneRecord> scenes = new();
		internal static SceneRecord activeScene;
		internal static SceneRecord buildingScene;
		internal static SceneRecord dontDestroyOnLoadScene;
		internal static int holdDepth;
		internal static int frameCount;
		static Queue<bool> mouseQueue = new();
		static Dictionary<(Type, string, bool), MethodInfo> methodCache = new();
		// What Call returns when the behaviour has no such method.
		static readonly object NoMethod = new();
		const BindingFlags AllDeclared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static IEnumerable<GameObject> Live => objects.Where(g => !g.dead && !g.InAsset);
		public static IEnumerable<GameObject> AllObjects => Live.ToList();

		static EngineHost() => Reset();

		public static void Reset()
		{
			foreach (var gameObject in objects)
			{
				gameObject.dead = true;
				gameObject.components.ForEach(c => c.dead = true);
			}
			objects.Clear();
			pending.Clear();
			doomed.Clear();
			jobs.Clear();
			sceneOperations.Clear();
			scenes.Clear();
			mouseQueue.Clear();
			activeScene = null;
			buildingScene = null;
			holdDepth = 0;
			frameCount = 0;
			dontDestroyOnLoadScene = new SceneRecord { name = "DontDestroyOnLoad", loaded = true };
			Resources.registered.Clear();
			PlayerPrefs.values.Clear();
			SceneManager.Clear();
			Time.time = 0;
			Time.deltaTime = 0;
			Time.timeScale = 1;
			Input.buttonDown = false;
			Input.buttonHeld = false;
			Input.buttonUp = false;
			Random.generator = new(1);
		}

		// Objects made inside get Awake/OnEnable only when build returns.
		public static void Batch(Action build)
		{
			holdDepth++;
			try
			{
				build();
			}
			finally
			{
				Release();
			}
		}

		public static void SetMouse(bool down) => mouseQueue.Enqueue(down);

		// Sets a field of any access, as the editor does; arrays and plain values are converted to the field's type.
		public static void Set(object target, string field, object value)
		{
			FieldInfo fieldInfo = null;
			for (var type = target.GetType(); fieldInfo == null && type != null; type = type.BaseType)
				fieldInfo = type.GetField(field, AllDeclared);
			if (fieldInfo == null) throw new MissingFieldException(target.GetType().Name, field);
			Type fieldType = fieldInfo.FieldType;
			if (value is Array array && fieldType.IsArray && !fieldType.IsInstanceOfType(array))
			{
				value = Array.CreateInstance(fieldType.GetElementType(), array.Length);
				Array.Copy(array, (Array)value, array.Length);
			}
			else if (value is IConvertible && !fieldType.IsInstanceOfType(value))
				value = Convert.ChangeType(value, fieldType);
			fieldInfo.SetValue(target, value);
		}

		// The application loses or regains focus, as when an ad or a sign-in dialog covers it.
		public static void Focus(bool hasFocus)
		{
			var behaviours = Live.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.running).ToList();
			foreach (var behaviour in behaviours) Call(behaviour, "OnApplicationFocus", hasFocus);
		}

		// One frame: scene loads, time, mouse, Start/FixedUpdate/Update, coroutines and Invokes, then the destroyed.
		public static void Step(float deltaTime = 0.02f)
		{
			frameCount++;
			var operations = sceneOperations.ToArray();
			sceneOperations.Clear();
			foreach (var operation in operations) operation();
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			bool held = mouseQueue.Count > 0 ? mouseQueue.Dequeue() : Input.buttonHeld;
			Input.buttonDown = held && !Input.buttonHeld;
			Input.buttonUp = !held && Input.buttonHeld;
			Input.buttonHeld = held;
			// Behaviours made in FixedUpdate get their Start before this frame's Update.
			foreach (var message in new[] { "FixedUpdate", "Update" })
			{
				// FixedUpdate runs exactly once per Step, before Update, whatever deltaTime and
				// timeScale are; Unity runs it on a fixed timestep, so a frame may get several
				// calls or none, and none while timeScale is 0.
				var behaviours = Live.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
				foreach (var behaviour in behaviours)
				{
					if (behaviour.running && !behaviour.started)
					{
						behaviour.started = true;
						Call(behaviour, "Start");
					}
				}
				foreach (var behaviour in behaviours)
					if (behaviour.running && behaviour.started) Call(behaviour, message);
			}
			foreach (var job in jobs.ToArray())
			{
				if (job.gone) continue;
				if (job.behaviour.dead || job.routine != null && !job.behaviour.owner.activeInHierarchy)
					job.gone = true;
				else if (job.routine != null)
				{
					// A coroutine moves on at most once a frame, and not in the frame it last moved.
					if (job.lastFrame < frameCount && Time.time >= job.dueTime) Advance(job);
				}
				else
				{
					while (!job.gone && !job.behaviour.dead && Time.time >= job.dueTime)
					{
						if (job.repeatRate > 0)
							job.dueTime += job.repeatRate;
						else
							job.gone = true;
						Call(job.behaviour, job.methodName);
					}
				}
			}
			jobs.RemoveAll(job => job.gone);
			while (doomed.Count > 0)
			{
				var destroyed = doomed.ToArray();
				doomed.Clear();
				foreach (var target in destroyed)
				{
					if (target is GameObject gameObject)
						KillObject(gameObject);
					else if (target is Component component)
					{
						// Destroying a Transform is skipped silently here; Unity refuses it with
						// an error.
						if (component is Transform) continue;
						CallDestroyHooks(component);
						component.dead = true;
						component.owner.components.Remove(component);
					}
					else
						target.dead = true;
				}
			}
		}

		internal static void Release()
		{
			if (--holdDepth > 0) return;
			var released = pending.ToArray();
			pending.Clear();
			foreach (var behaviour in released) behaviour.held = false;
			foreach (var behaviour in released) RefreshBehaviour(behaviour);
		}

		internal static void Refresh(GameObject gameObject)
		{
			gameObject.components.ToList().ForEach(RefreshBehaviour);
			gameObject.ownTransform.children.ToList().ForEach(t => Refresh(t.owner));
		}

		// Awake on the first activation, then OnEnable/OnDisable as "active and enabled" changes.
		internal static void RefreshBehaviour(Component component)
		{
			if (component is not MonoBehaviour behaviour || behaviour.held || behaviour.dead) return;
			GameObject owner = behaviour.owner;
			if (!owner.InAsset && owner.activeInHierarchy && !behaviour.awoken)
			{
				behaviour.awoken = true;
				Call(behaviour, "Awake");
			}
			bool wanted = !owner.InAsset && owner.activeInHierarchy && behaviour.isEnabled && !behaviour.dead;
			if (wanted == behaviour.running) return;
			behaviour.running = wanted;
			Call(behaviour, wanted ? "OnEnable" : "OnDisable");
		}

		// Calls a method (any access) by name; returns its result, or NoMethod when there is no such method.
		internal static object Call(MonoBehaviour behaviour, string methodName, object argument = null)
		{
			var key = (behaviour.GetType(), methodName, argument != null);
			if (!methodCache.TryGetValue(key, out var method))
			{
				var candidates = new List<MethodInfo>();
				for (var type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
					candidates.AddRange(type.GetMethods(AllDeclared).Where(m => m.Name == methodName));
				// The overload whose parameter count fits the argument comes first.
				method = candidates.OrderBy(m => m.GetParameters().Length != (argument != null ? 1 : 0)).FirstOrDefault();
				methodCache[key] = method;
			}
			if (method == null) return NoMethod;
			try
			{
				return method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { argument });
			}
			catch (TargetInvocationException exception)
			{
				Debug.LogError(exception.InnerException);
				return null;
			}
		}

		internal static void Send(IEnumerable<Transform> targets, string methodName, object value, SendMessageOptions options)
		{
			bool found = false;
			var behaviours = targets.Where(t => t.owner.activeInHierarchy).SelectMany(t => t.GetComponents<MonoBehaviour>()).ToList();
			foreach (var behaviour in behaviours) found |= Call(behaviour, methodName, value) != NoMethod;
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal static Coroutine Run(Coroutine job)
		{
			if (job.routine == null) return null;
			jobs.Add(job);
			Advance(job);
			return job;
		}

		// Runs a coroutine to its next yield; a WaitForSeconds sets when it may move on.
		static void Advance(Coroutine job)
		{
			try
			{
				if (!job.routine.MoveNext())
					job.gone = true;
				else
				{
					job.lastFrame = frameCount;
					job.dueTime = job.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
				}
			}
			catch (Exception exception)
			{
				job.gone = true;
				Debug.LogError(exception);
			}
		}

		internal static void KillObject(GameObject gameObject)
		{
			if (gameObject.dead) return;
			gameObject.components.ToList().ForEach(CallDestroyHooks);
			gameObject.ownTransform.children.ToList().ForEach(t => KillObject(t.owner));
			gameObject.components.ForEach(c => c.dead = true);
			gameObject.dead = true;
			objects.Remove(gameObject);
			gameObject.ownTransform.parentTransform?.children.Remove(gameObject.ownTransform);
		}

		static void CallDestroyHooks(Component component)
		{
			if (component is not MonoBehaviour behaviour || behaviour.dead) return;
			if (behaviour.running)
			{
				behaviour.running = false;
				Call(behaviour, "OnDisable");
			}
			if (behaviour.awoken) Call(behaviour, "OnDestroy");
		}

		// Clones the whole tree of original; fields pointing into the tree are pointed at the clone's own parts.
		internal static Object Clone(Object original, bool hasPosition, Vector3 position, Transform parent)
		{
			var root = original as GameObject ?? ((Component)original).owner;
			var parts = new List<Object>();
			Collect(root, parts);
			// MemberwiseClone copies every field, private and unserialized ones included; Unity's
			// Instantiate copies only serialized fields and leaves the rest at their initial
			// values.
			var copies = parts.ToDictionary(part => part, part => part.Copy());
			holdDepth++;
			foreach (var copy in copies.Values)
			{
				for (var type = copy.GetType(); type != typeof(Object); type = type.BaseType)
					foreach (var field in type.GetFields(AllDeclared))
						field.SetValue(copy, MapToClone(field.GetValue(copy), copies));
				if (copy is GameObject copiedObject)
				{
					copiedObject.isAsset = false;
					objects.Add(copiedObject);
				}
				if (copy is MonoBehaviour behaviour)
				{
					behaviour.awoken = false;
					behaviour.started = false;
					behaviour.running = false;
					pending.Add(behaviour.Hold());
				}
			}
			var clone = (GameObject)copies[root];
			var cloneTransform = clone.ownTransform;
			clone.name += "(Clone)";
			clone.sceneRecord = buildingScene ?? activeScene;
			cloneTransform.parentTransform = null;
			cloneTransform.localPosition = parent ? root.ownTransform.localPosition : root.ownTransform.position;
			if (parent) cloneTransform.SetParent(parent, false);
			if (hasPosition) cloneTransform.position = position;
			Release();
			return copies[original];
		}

		static void Collect(GameObject gameObject, List<Object> parts)
		{
			parts.Add(gameObject);
			parts.AddRange(gameObject.components);
			gameObject.ownTransform.children.ForEach(t => Collect(t.owner, parts));
		}

		// A field's value in the clone: parts of the tree become their copies; lists, arrays and events are copied.
		static object MapToClone(object value, Dictionary<Object, Object> copies)
		{
			if (value is Object part) return copies.GetValueOrDefault(part, part);
			if (value is UnityEventBase unityEvent) return unityEvent.Copy();
			if (value is Array array)
			{
				array = (Array)array.Clone();
				for (int i = 0; i < array.Length; i++) array.SetValue(MapToClone(array.GetValue(i), copies), i);
				return array;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				list = (IList)Activator.CreateInstance(value.GetType(), value);
				for (int i = 0; i < list.Count; i++) list[i] = MapToClone(list[i], copies);
				return list;
			}
			return value is IDictionary ? Activator.CreateInstance(value.GetType(), value) : value;
		}
	}
}
