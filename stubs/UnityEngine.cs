// Stand-in for the Unity engine (UnityEngine): no rendering; a plain object model stepped by the host (EngineHost).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using E = UnityEngine.EngineHost;
using F = System.Reflection.BindingFlags;
#pragma warning disable 660, 661

namespace UnityEngine;
public class SerializeField : Attribute { }
public class HideInInspector : Attribute { }
public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
internal class SD { internal string n; internal bool l; }

public class Object {
	internal bool dead;
	string n;
	public virtual string name { get => n; set => n = value; }
	static bool Nil(Object o) => (object)o == null || o.dead;
	public static bool operator ==(Object a, Object b) => Nil(a) ? Nil(b) : (object)a == b;
	public static bool operator !=(Object a, Object b) => !(a == b);
	public static implicit operator bool(Object o) => !Nil(o);
	internal Object Copy() => (Object)MemberwiseClone();
	public static Object Instantiate(Object o) => E.Clone(o, false, default, null);
	public static Object Instantiate(Object o, Transform p) => E.Clone(o, false, default, p);
	public static Object Instantiate(Object o, Vector3 v, Quaternion q, Transform p = null) => E.Clone(o, true, v, p);
	public static T Instantiate<T>(T o) where T : Object => (T)E.Clone(o, false, default, null);
	public static T Instantiate<T>(T o, Vector3 v, Quaternion q, Transform p = null) where T : Object => (T)E.Clone(o, true, v, p);
	// Destroyed at the end of the current frame (Step).
	public static void Destroy(Object o) { if (o) E.doomed.Add(o); }
	public static void DontDestroyOnLoad(Object o) => ((o as Component)?.go ?? (GameObject)o).Root.sc = E.ddol;
}

public sealed class GameObject : Object {
	internal List<Component> cs = new List<Component>();
	internal bool self = true, asset;
	internal SD sc;
	internal Transform tr;
	public string tag = "Untagged";
	public GameObject(string name = "New Game Object", params Type[] types) {
		this.name = name;
		cs.Add(tr = new Transform { go = this });
		sc = E.building ?? E.active;
		E.objs.Add(this);
		foreach (var t in types) AddComponent(t);
	}
	internal GameObject Root => tr.root.go;
	internal bool A => Root.asset;
	public Transform transform => tr;
	public GameObject gameObject => this;
	public Scene scene => new Scene(Root.sc);
	public bool activeSelf => self;
	public bool activeInHierarchy => self && (!tr.p || tr.p.go.activeInHierarchy);
	public void SetActive(bool v) { if (self != v) { self = v; E.Refresh(this); } }
	public static GameObject Find(string n) => E.Live.FirstOrDefault(g => g.activeInHierarchy && g.name == n);
	public static GameObject FindGameObjectWithTag(string t) => FindGameObjectsWithTag(t).FirstOrDefault();
	public static GameObject[] FindGameObjectsWithTag(string t) => E.Live.Where(g => g.activeInHierarchy && g.tag == t).ToArray();
	public Component GetComponent(Type t) => cs.FirstOrDefault(c => !c.dead && t.IsInstanceOfType(c));
	public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
	public T[] GetComponents<T>() => cs.Where(c => !c.dead).OfType<T>().ToArray();
	public T GetComponentInChildren<T>(bool all = false) => GetComponentsInChildren<T>(all).FirstOrDefault();
	public T[] GetComponentsInChildren<T>(bool all = false) => Tree(all).SelectMany(g => g.GetComponents<T>()).ToArray();
	public T GetComponentInParent<T>() => tr.Up().Select(t => t.go.GetComponent<T>()).FirstOrDefault(c => c != null);
	IEnumerable<GameObject> Tree(bool all) => all || activeInHierarchy ? tr.ch.ToList().SelectMany(t => t.go.Tree(all)).Prepend(this) : new GameObject[0];
	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
	public Component AddComponent(Type t) {
		var c = (Component)Activator.CreateInstance(t, true);
		c.go = this;
		if (c is Transform) {
			if (!(c is RectTransform r) || tr is RectTransform) return tr;
			r.p = tr.p; r.ch = tr.ch; r.localPosition = tr.localPosition; r.localScale = tr.localScale;
			if (r.p) r.p.ch[r.p.ch.IndexOf(tr)] = r;
			foreach (var k in r.ch) k.p = r;
			cs[cs.IndexOf(tr)] = tr = r;
			return r;
		}
		cs.Add(c);
		E.Added(c);
		return c;
	}
	public void SendMessage(string n, object a = null, SendMessageOptions o = 0) => E.Sent(E.Send(this, n, a), n, o);
	public void SendMessageUpwards(string n, object a = null, SendMessageOptions o = 0) =>
		E.Sent(tr.Up().Aggregate(false, (f, t) => E.Send(t.go, n, a) | f), n, o);
}

public class Component : Object {
	internal GameObject go;
	public GameObject gameObject => go;
	public Transform transform => go.tr;
	public override string name { get => go.name; set => go.name = value; }
	public string tag { get => go.tag; set => go.tag = value; }
	public T GetComponent<T>() => go.GetComponent<T>();
	public Component GetComponent(Type t) => go.GetComponent(t);
	public T[] GetComponents<T>() => go.GetComponents<T>();
	public T GetComponentInChildren<T>(bool all = false) => go.GetComponentInChildren<T>(all);
	public T[] GetComponentsInChildren<T>(bool all = false) => go.GetComponentsInChildren<T>(all);
	public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
	public void SendMessage(string n, object a = null, SendMessageOptions o = 0) => go.SendMessage(n, a, o);
	public void SendMessageUpwards(string n, object a = null, SendMessageOptions o = 0) => go.SendMessageUpwards(n, a, o);
}

public class Behaviour : Component {
	internal bool en = true;
	public bool enabled { get => en; set { if (en != value) { en = value; E.RB(this); } } }
}

// Rotation is ignored: world position = parent's TransformPoint(localPosition) (parent position + scaled offset).
public class Transform : Component {
	internal Transform p;
	internal List<Transform> ch = new List<Transform>();
	public Vector3 localPosition, localScale = Vector3.one;
	public Transform parent { get => p; set => SetParent(value); }
	public Transform root => p ? p.root : this;
	internal IEnumerable<Transform> Up() { for (var t = this; t; t = t.p) yield return t; }
	public int childCount => ch.Count;
	public Transform GetChild(int i) => ch[i];
	public Transform Find(string n) => ch.FirstOrDefault(t => t.name == n);
	public Vector3 lossyScale => p ? Vector3.Scale(p.lossyScale, localScale) : localScale;
	public Vector3 position {
		get => p ? p.TransformPoint(localPosition) : localPosition;
		set {
			if (!p) { localPosition = value; return; }
			Vector3 s = p.lossyScale, d = value - p.position;
			localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
		}
	}
	public Vector3 TransformPoint(Vector3 v) => position + Vector3.Scale(lossyScale, v);
	public Vector3 TransformDirection(Vector3 v) => v;
	public void SetParent(Transform np, bool worldPositionStays = true) {
		Vector3 w = position;
		SD s = go.Root.sc;
		if (p) p.ch.Remove(this);
		p = np ? np : null;
		if (p) p.ch.Add(this); else go.sc = s;
		if (worldPositionStays) position = w;
		E.Refresh(go);
	}
}

public class RectTransform : Transform { public Vector2 sizeDelta; }

public class YieldInstruction { }
public class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float seconds) { s = seconds; } }
// A running coroutine (e set) or an Invoke timer (e null, rep < 0 for a single call).
public sealed class Coroutine : YieldInstruction {
	internal MonoBehaviour b; internal string n; internal IEnumerator e; internal float t, rep; internal int f; internal bool gone;
}

public class MonoBehaviour : Behaviour {
	internal bool awoken, started, on, held;
	public void Invoke(string n, float t) => InvokeRepeating(n, t, -1);
	public void InvokeRepeating(string n, float t, float r) =>
		E.jobs.Add(new Coroutine { b = this, n = n, t = Time.time + t, rep = r });
	public void CancelInvoke(string n = null) => Stop(c => c.e == null && (n == null || c.n == n));
	public bool IsInvoking(string n) => E.jobs.Any(c => !c.gone && (object)c.b == this && c.e == null && c.n == n);
	public Coroutine StartCoroutine(IEnumerator e) => E.Run(new Coroutine { b = this, e = e });
	public Coroutine StartCoroutine(string n, object a = null) =>
		E.Run(new Coroutine { b = this, n = n, e = E.Call(this, n, a) as IEnumerator });
	public void StopCoroutine(string n) => Stop(c => c.e != null && c.n == n);
	public void StopCoroutine(IEnumerator e) => Stop(c => c.e == e);
	public void StopCoroutine(Coroutine e) => Stop(c => c == e && c.e != null);
	public void StopAllCoroutines() => Stop(c => c.e != null);
	void Stop(Func<Coroutine, bool> f) { foreach (var c in E.jobs) if ((object)c.b == this && f(c)) c.gone = true; }
}

public struct Quaternion { public static Quaternion identity => default; }

public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static Vector2 zero => default;
	public static Vector2 one => new Vector2(1, 1);
	public static Vector2 up => new Vector2(0, 1);
	public float magnitude => (float)Math.Sqrt(x * x + y * y);
	public Vector2 normalized => (Vector2)((Vector3)this).normalized;
	public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
	public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
	public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
	public static Vector2 operator *(float d, Vector2 a) => a * d;
	public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
	public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
	public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	public override string ToString() => ((Vector3)this).ToString();
}

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero => default;
	public static Vector3 one => new Vector3(1, 1, 1);
	public static Vector3 up => new Vector3(0, 1);
	public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
	public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator -(Vector3 a) => a * -1;
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator *(float d, Vector3 a) => a * d;
	public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
	public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
	public static Vector3 MoveTowards(Vector3 a, Vector3 b, float d) { float m = Distance(a, b); return m <= d || m == 0 ? b : a + (b - a) * (d / m); }
	// Critically damped spring toward target reaching it in about smoothTime (exp(-w t) by its Pade approximant).
	public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime) {
		float dt = Time.deltaTime, w = 2f / Math.Max(1e-4f, smoothTime), k = w * dt;
		if (dt <= 0) return current;
		float ex = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
		Vector3 off = current - target, tmp = (currentVelocity + off * w) * dt;
		currentVelocity = (currentVelocity - tmp * w) * ex;
		Vector3 r = target + (off + tmp) * ex, a = target - current, b = r - target;
		if (a.x * b.x + a.y * b.y + a.z * b.z > 0) { r = target; currentVelocity = zero; }
		return r;
	}
	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
}

public struct Color {
	public float r, g, b, a;
	public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public static Color white => new Color(1, 1, 1);
	public static Color black => new Color(0, 0, 0);
	public static Color yellow => new Color(1, 0.92f, 0.016f);
	public static Color cyan => new Color(0, 1, 1);
}

public struct Color32 {
	public byte r, g, b, a;
	public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
}

public static class Mathf {
	public static float Sqrt(float f) => (float)Math.Sqrt(f);
	public static float Abs(float f) => Math.Abs(f);
	public static float Sign(float f) => f >= 0 ? 1 : -1;
	public static float Min(float a, float b) => Math.Min(a, b);
	public static float Max(float a, float b) => Math.Max(a, b);
	public static int Min(int a, int b) => Math.Min(a, b);
	public static int Max(int a, int b) => Math.Max(a, b);
	public static float Clamp(float v, float lo, float hi) => v < lo ? lo : v > hi ? hi : v;
	public static int Clamp(int v, int lo, int hi) => v < lo ? lo : v > hi ? hi : v;
	public static float Clamp01(float v) => Clamp(v, 0, 1);
	public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	public static float MoveTowards(float a, float b, float d) => Math.Abs(b - a) <= d ? b : a + Sign(b - a) * d;
	public static float Round(float f) => (float)Math.Round(f);
	public static int RoundToInt(float f) => (int)Math.Round(f);
	public static int FloorToInt(float f) => (int)Math.Floor(f);
	public static int CeilToInt(float f) => (int)Math.Ceiling(f);
}

public static class Random {
	internal static System.Random r = new System.Random(1);
	public static int Range(int min, int max) => min < max ? r.Next(min, max) : min;
	public static float Range(float min, float max) => min + value * (max - min);
	public static float value => (float)r.NextDouble();
}

public static class Time {
	public static float timeScale = 1, fixedDeltaTime = 0.02f;
	public static float time { get; internal set; }
	public static float deltaTime { get; internal set; }
	public static float unscaledDeltaTime { get; internal set; }
}

public static class Input {
	internal static bool d, h, u;
	public static bool GetMouseButtonDown(int b) => b == 0 && d;
	public static bool GetMouseButton(int b) => b == 0 && h;
	public static bool GetMouseButtonUp(int b) => b == 0 && u;
}

public static class Debug {
	public static void Log(object m) => Console.WriteLine(m);
	public static void LogError(object m) => Console.WriteLine("Error: " + m);
	public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
	public static void DrawRay(Vector3 a, Vector3 d, Color c) { }
}

public static class Application { public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url); }

// Assets the host registered (kept out of the world); otherwise blank placeholders named by the path.
public static class Resources {
	internal static Dictionary<string, Object> reg = new Dictionary<string, Object>();
	public static void Register(string path, Object asset) {
		reg[path] = asset;
		if (asset is GameObject g) { g.asset = true; g.sc = null; }
	}
	public static Object Load(string path) => Load(path, typeof(Object));
	public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
	public static Object Load(string path, Type t) {
		if (reg.TryGetValue(path, out var o) && t.IsInstanceOfType(o)) return o;
		if (t == typeof(Sprite)) return new Sprite { name = path };
		if (!t.IsAssignableFrom(typeof(GameObject))) return null;
		var g = new GameObject(path);
		Register(path, g);
		return g;
	}
}

public class Camera : Behaviour { public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); }
public class Sprite : Object { }
public class SpriteRenderer : Behaviour { public Sprite sprite; public Color color = Color.white; public int sortingOrder; }
public class Animator : Behaviour {
	Dictionary<string, bool> b = new Dictionary<string, bool>();
	public void SetBool(string n, bool v) => b[n] = v;
	public bool GetBool(string n) => b.TryGetValue(n, out var v) && v;
}

public static class PlayerPrefs {
	internal static Dictionary<string, object> p = new Dictionary<string, object>();
	static T Get<T>(string k, T d) => p.TryGetValue(k, out var v) && v is T t ? t : d;
	public static int GetInt(string k, int d = 0) => Get(k, d);
	public static float GetFloat(string k, float d = 0) => Get(k, d);
	public static string GetString(string k, string d = "") => Get(k, d);
	public static void SetInt(string k, int v) => p[k] = v;
	public static void SetFloat(string k, float v) => p[k] = v;
	public static void SetString(string k, string v) => p[k] = v;
	public static bool HasKey(string k) => p.ContainsKey(k);
	public static void DeleteAll() => p.Clear();
	public static void Save() { }
}

// The host's side of the engine: builds scenes through SceneBuilder and steps frames.
public static class EngineHost {
	public static Action<string> SceneBuilder;
	internal static List<GameObject> objs = new List<GameObject>();
	internal static List<MonoBehaviour> pend = new List<MonoBehaviour>();
	internal static List<Object> doomed = new List<Object>();
	internal static List<Coroutine> jobs = new List<Coroutine>();
	internal static List<Action> ops = new List<Action>();
	internal static List<SD> scenes = new List<SD>();
	internal static SD active, building, ddol = new SD { n = "DontDestroyOnLoad", l = true };
	internal static int hold, frame;
	static Queue<bool> mouse = new Queue<bool>();
	static Dictionary<(Type, string, bool), MethodInfo> mc = new Dictionary<(Type, string, bool), MethodInfo>();
	static readonly object No = new object();

	internal static IEnumerable<GameObject> Live => objs.Where(g => !g.dead && !g.A);
	public static IEnumerable<GameObject> AllObjects => Live.ToList();

	public static void Reset() {
		foreach (var g in objs) { g.dead = true; g.cs.ForEach(c => c.dead = true); }
		objs.Clear(); pend.Clear(); doomed.Clear(); jobs.Clear(); ops.Clear(); scenes.Clear(); mouse.Clear();
		active = building = null; hold = frame = 0;
		ddol = new SD { n = "DontDestroyOnLoad", l = true };
		Resources.reg.Clear(); PlayerPrefs.p.Clear(); SceneManager.Clear();
		Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0; Time.timeScale = 1;
		Input.d = Input.h = Input.u = false;
		Random.r = new System.Random(1);
	}

	public static void Batch(Action build) { hold++; try { build(); } finally { Release(); } }

	public static void SetMouse(bool down) => mouse.Enqueue(down);

	public static void Set(object target, string field, object value) {
		FieldInfo f = null;
		for (var t = target.GetType(); f == null && t != null; t = t.BaseType) f = t.GetField(field, F.Instance | F.Public | F.NonPublic | F.DeclaredOnly);
		if (f == null) throw new MissingFieldException(target.GetType().Name, field);
		Type ft = f.FieldType;
		if (value is Array a && ft.IsArray && !ft.IsInstanceOfType(a)) {
			var n = Array.CreateInstance(ft.GetElementType(), a.Length);
			Array.Copy(a, n, a.Length);
			value = n;
		} else if (value is IConvertible && !ft.IsInstanceOfType(value)) value = Convert.ChangeType(value, ft);
		f.SetValue(target, value);
	}

	public static void Step(float dt = 0.02f) {
		frame++;
		var o = ops.ToArray(); ops.Clear();
		foreach (var a in o) a();
		Time.unscaledDeltaTime = dt; Time.deltaTime = dt * Time.timeScale; Time.time += Time.deltaTime;
		bool m = mouse.Count > 0 ? mouse.Dequeue() : Input.h;
		Input.d = m && !Input.h; Input.u = !m && Input.h; Input.h = m;
		var bs = Live.SelectMany(g => g.cs).OfType<MonoBehaviour>().ToList();
		foreach (var b in bs) if (b.on && !b.started) { b.started = true; Call(b, "Start"); }
		foreach (var n in new[] { "FixedUpdate", "Update" })
			foreach (var b in bs) if (b.on && b.started) Call(b, n);
		foreach (var c in jobs.ToArray()) {
			if (c.gone) continue;
			if (c.b.dead || c.e != null && !c.b.go.activeInHierarchy) c.gone = true;
			else if (c.e != null) { if (c.f < frame && Time.time >= c.t) Advance(c); }
			else while (!c.gone && !c.b.dead && Time.time >= c.t) {
				if (c.rep > 0) c.t += c.rep; else c.gone = true;
				Call(c.b, c.n);
			}
		}
		jobs.RemoveAll(c => c.gone);
		while (doomed.Count > 0) {
			var d = doomed.ToArray(); doomed.Clear();
			foreach (var x in d) Kill(x);
		}
	}

	internal static void Release() {
		if (--hold > 0) return;
		var p = pend.ToArray(); pend.Clear();
		foreach (var b in p) b.held = false;
		foreach (var b in p) RB(b);
	}

	internal static void Added(Component c) {
		if (!(c is MonoBehaviour b)) return;
		if (hold > 0) { b.held = true; pend.Add(b); } else RB(b);
	}

	internal static void Refresh(GameObject g) {
		foreach (var c in g.cs.ToArray()) RB(c);
		foreach (var t in g.tr.ch.ToArray()) Refresh(t.go);
	}

	// Awake on first activation, then OnEnable/OnDisable as "active and enabled" changes.
	internal static void RB(Component c) {
		if (!(c is MonoBehaviour b) || b.held || b.dead) return;
		bool act = !b.go.A && b.go.activeInHierarchy;
		if (act && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
		bool want = act && b.en && !b.dead && b.go.activeInHierarchy;
		if (want != b.on) { b.on = want; Call(b, want ? "OnEnable" : "OnDisable"); }
	}

	// Calls a method (any access) by name; returns its result, or No when the behaviour has no such method.
	internal static object Call(MonoBehaviour b, string n, object a = null) {
		var k = (b.GetType(), n, a != null);
		if (!mc.TryGetValue(k, out var mi)) {
			var ms = new List<MethodInfo>();
			for (var t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				ms.AddRange(t.GetMethods(F.Instance | F.Public | F.NonPublic | F.DeclaredOnly).Where(x => x.Name == n));
			mc[k] = mi = ms.OrderBy(x => x.GetParameters().Length != (a != null ? 1 : 0)).FirstOrDefault();
		}
		if (mi == null) return No;
		try { return mi.Invoke(b, mi.GetParameters().Length == 0 ? null : new[] { a }); }
		catch (TargetInvocationException x) { Debug.LogError(x.InnerException); return null; }
	}

	internal static bool Send(GameObject g, string n, object a) =>
		g.activeInHierarchy && g.cs.ToArray().OfType<MonoBehaviour>().Aggregate(false, (f, b) => Call(b, n, a) != No | f);

	internal static void Sent(bool found, string n, SendMessageOptions o) {
		if (!found && o == 0) Debug.LogError("SendMessage " + n + " has no receiver!");
	}

	internal static Coroutine Run(Coroutine c) {
		if (c.e == null) { Debug.LogError("Coroutine " + c.n + " not found"); return null; }
		jobs.Add(c);
		Advance(c);
		return c;
	}

	static void Advance(Coroutine c) {
		try {
			if (!c.e.MoveNext()) c.gone = true;
			else { c.f = frame; c.t = c.e.Current is WaitForSeconds w ? Time.time + w.s : 0; }
		} catch (Exception x) { c.gone = true; Debug.LogError(x); }
	}

	static void Kill(Object o) {
		if (o is GameObject g) KillGo(g);
		else if (o is Transform) return;
		else if (o is Component c) { Hooks(c); c.dead = true; c.go.cs.Remove(c); }
		else o.dead = true;
	}

	internal static void KillGo(GameObject g) {
		if (g.dead) return;
		foreach (var c in g.cs.ToArray()) Hooks(c);
		foreach (var t in g.tr.ch.ToArray()) KillGo(t.go);
		g.cs.ForEach(c => c.dead = true);
		g.dead = true;
		objs.Remove(g);
		if (g.tr.p) g.tr.p.ch.Remove(g.tr);
	}

	static void Hooks(Component c) {
		if (!(c is MonoBehaviour b) || b.dead) return;
		if (b.on) { b.on = false; Call(b, "OnDisable"); }
		if (b.awoken) Call(b, "OnDestroy");
	}

	// Clones the whole tree of o; fields pointing into the tree are pointed at the clone's own parts.
	internal static Object Clone(Object o, bool hasPos, Vector3 pos, Transform parent) {
		var g = o as GameObject ?? ((Component)o).go;
		var l = new List<Object>();
		Collect(g, l);
		var m = l.ToDictionary(x => x, x => x.Copy());
		hold++;
		foreach (var c in m.Values) {
			for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(F.Instance | F.Public | F.NonPublic | F.DeclaredOnly)) f.SetValue(c, Map(f.GetValue(c), m));
			if (c is GameObject x) { x.asset = false; objs.Add(x); }
			if (c is MonoBehaviour b) { b.awoken = b.started = b.on = false; b.held = true; pend.Add(b); }
		}
		var ng = (GameObject)m[g];
		Transform tr = ng.tr;
		ng.name += "(Clone)";
		ng.sc = building ?? active;
		tr.p = null;
		tr.localPosition = parent ? g.tr.localPosition : g.tr.position;
		if (parent) tr.SetParent(parent, false);
		if (hasPos) tr.position = pos;
		Release();
		return m[o];
	}

	static void Collect(GameObject g, List<Object> l) {
		l.Add(g); l.AddRange(g.cs);
		foreach (var t in g.tr.ch) Collect(t.go, l);
	}

	static object Map(object v, Dictionary<Object, Object> m) {
		if (v is Object o) return m.TryGetValue(o, out var r) ? r : v;
		if (v is UnityEventBase e) return e.Copy();
		if (v is Array a) {
			a = (Array)a.Clone();
			for (int i = 0; i < a.Length; i++) a.SetValue(Map(a.GetValue(i), m), i);
			return a;
		}
		if (v is IList l && v.GetType().IsGenericType) {
			l = (IList)Activator.CreateInstance(v.GetType(), v);
			for (int i = 0; i < l.Count; i++) l[i] = Map(l[i], m);
			return l;
		}
		return v is IDictionary ? Activator.CreateInstance(v.GetType(), v) : v;
	}
}
