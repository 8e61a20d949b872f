// Stand-in for the Unity engine (UnityEngine): no rendering; a plain object model stepped by the host (EngineHost).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using E = UnityEngine.EngineHost;
#pragma warning disable 660, 661
namespace UnityEngine;

public class SerializeField : Attribute { }
public class HideInInspector : Attribute { }
public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
class SD { internal string n; internal bool l; }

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
	public static Object Instantiate(Object o, Vector3 v, Quaternion q, Transform p = null) => E.Clone(o, true, v, p);
	public static T Instantiate<T>(T o) where T : Object => (T)E.Clone(o, false, default, null);
	public static T Instantiate<T>(T o, Vector3 v, Quaternion q, Transform p = null) where T : Object => (T)E.Clone(o, true, v, p);
	public static void Destroy(Object o) { if (o) E.doomed.Add(o); } // done at the end of the frame
	public static void DontDestroyOnLoad(Object o) => ((o as Component)?.go ?? (GameObject)o).Root.sc = E.ddol;
}

public sealed class GameObject : Object {
	internal List<Component> cs = new();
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
	public Scene scene => new(Root.sc);
	public bool activeSelf => self;
	public bool activeInHierarchy => self && (!tr.p || tr.p.go.activeInHierarchy);
	public void SetActive(bool v) { if (self != v) { self = v; E.Refresh(this); } }
	public static GameObject Find(string n) => E.Live.FirstOrDefault(g => g.activeInHierarchy && g.name == n);
	public static GameObject FindGameObjectWithTag(string t) => FindGameObjectsWithTag(t).FirstOrDefault();
	public static GameObject[] FindGameObjectsWithTag(string t) => E.Live.Where(g => g.activeInHierarchy && g.tag == t).ToArray();
	public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
	public T[] GetComponents<T>() => cs.Where(c => !c.dead).OfType<T>().ToArray();
	public T[] GetComponentsInChildren<T>(bool all = false) => Tree(all).SelectMany(g => g.GetComponents<T>()).ToArray();
	public T GetComponentInParent<T>() => tr.Up().Select(t => t.go.GetComponent<T>()).FirstOrDefault(c => c != null);
	IEnumerable<GameObject> Tree(bool all) => all || activeInHierarchy ? tr.ch.ToList().SelectMany(t => t.go.Tree(all)).Prepend(this) : new GameObject[0];
	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
	public Component AddComponent(Type t) {
		var c = (Component)Activator.CreateInstance(t, true);
		c.go = this;
		if (c is Transform) { // a RectTransform takes the Transform's place
			if (c is not RectTransform r || tr is RectTransform) return tr;
			(r.p, r.ch, r.localPosition, r.localScale) = (tr.p, tr.ch, tr.localPosition, tr.localScale);
			if (r.p) r.p.ch[r.p.ch.IndexOf(tr)] = r;
			r.ch.ForEach(k => k.p = r);
			return cs[cs.IndexOf(tr)] = tr = r;
		}
		cs.Add(c);
		if (c is MonoBehaviour b) if (E.hold > 0) E.pend.Add(b.Hold()); else E.RB(b);
		return c;
	}
	public void SendMessage(string n, object a = null, SendMessageOptions o = 0) => E.Send(new[] { tr }, n, a, o);
	public void SendMessageUpwards(string n, object a = null, SendMessageOptions o = 0) => E.Send(tr.Up(), n, a, o);
}

public class Component : Object {
	internal GameObject go;
	public GameObject gameObject => go;
	public Transform transform => go.tr;
	public override string name { get => go.name; set => go.name = value; }
	public string tag { get => go.tag; set => go.tag = value; }
	public T GetComponent<T>() => go.GetComponent<T>();
	public T[] GetComponents<T>() => go.GetComponents<T>();
	public T[] GetComponentsInChildren<T>(bool all = false) => go.GetComponentsInChildren<T>(all);
	public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
	public void SendMessageUpwards(string n, object a = null, SendMessageOptions o = 0) => go.SendMessageUpwards(n, a, o);
}

public class Behaviour : Component {
	internal bool en = true;
	public bool enabled { get => en; set { if (en != value) { en = value; E.RB(this); } } }
}

// Rotation is ignored: position = parent position + localPosition scaled by the parent's lossyScale.
public class Transform : Component {
	internal Transform p;
	internal List<Transform> ch = new();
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
			Vector3 s = p ? p.lossyScale : Vector3.one, d = value - (p ? p.position : default);
			localPosition = new(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
		}
	}
	public Vector3 TransformPoint(Vector3 v) => position + Vector3.Scale(lossyScale, v);
	public Vector3 TransformDirection(Vector3 v) => v;
	public void SetParent(Transform np, bool worldPositionStays = true) {
		Vector3 w = position;
		SD s = go.Root.sc;
		p?.ch.Remove(this);
		p = np ? np : null;
		if (p) p.ch.Add(this); else go.sc = s;
		if (worldPositionStays) position = w;
		E.Refresh(go);
	}
}

public class RectTransform : Transform { public Vector2 sizeDelta; }

public class YieldInstruction { }
public class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float seconds) { s = seconds; } }
// A running coroutine (e set) or an Invoke timer (e null; rep <= 0: a single call).
public sealed class Coroutine : YieldInstruction {
	internal MonoBehaviour b; internal string n; internal IEnumerator e; internal float t, rep; internal int f; internal bool gone;
}

public class MonoBehaviour : Behaviour {
	internal bool awoken, started, on, held;
	internal MonoBehaviour Hold() { held = true; return this; }
	public void Invoke(string n, float t) => InvokeRepeating(n, t, 0);
	public void InvokeRepeating(string n, float t, float r) => E.jobs.Add(new Coroutine { b = this, n = n, t = Time.time + t, rep = r });
	public void CancelInvoke(string n = null) => Stop(c => c.e == null && (n == null || c.n == n));
	public Coroutine StartCoroutine(IEnumerator e) => E.Run(new Coroutine { b = this, e = e });
	public Coroutine StartCoroutine(string n, object a = null) => E.Run(new Coroutine { b = this, n = n, e = E.Call(this, n, a) as IEnumerator });
	public void StopCoroutine(string n) => Stop(c => c.e != null && c.n == n);
	public void StopCoroutine(IEnumerator e) => Stop(c => c.e == e);
	public void StopCoroutine(Coroutine e) => Stop(c => c == e && c.e != null);
	public void StopAllCoroutines() => Stop(c => c.e != null);
	void Stop(Func<Coroutine, bool> f) { foreach (var c in E.jobs) if (c.b == this && f(c)) c.gone = true; }
}

public struct Quaternion { public static Quaternion identity => default; }

public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static implicit operator Vector3(Vector2 v) => new(v.x, v.y);
	public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
}

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero => default;
	public static Vector3 one => new(1, 1, 1);
	public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
	public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
	public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator /(Vector3 a, float d) => a * (1 / d);
	public static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);
	public static Vector3 MoveTowards(Vector3 a, Vector3 b, float d) { float m = (b - a).magnitude; return m <= d ? b : a + (b - a) * (d / m); }
	// Critically damped spring (exp(-w t) by its Pade approximant), no overshoot past the target.
	public static Vector3 SmoothDamp(Vector3 cur, Vector3 target, ref Vector3 vel, float smoothTime) {
		float dt = Time.deltaTime, w = 2f / Math.Max(1e-4f, smoothTime), k = w * dt;
		if (dt <= 0) return cur;
		float ex = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
		Vector3 off = cur - target, tmp = (vel + off * w) * dt;
		vel = (vel - tmp * w) * ex;
		Vector3 r = target + (off + tmp) * ex, a = target - cur, b = r - target;
		if (a.x * b.x + a.y * b.y + a.z * b.z > 0) { r = target; vel = zero; }
		return r;
	}
	public override string ToString() => FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})");
}

public struct Color {
	public float r, g, b, a;
	public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public static Color white => new(1, 1, 1);
	public static Color black => new(0, 0, 0);
	public static Color yellow => new(1, 0.92f, 0.016f);
	public static Color cyan => new(0, 1, 1);
}

public struct Color32 {
	public byte r, g, b, a;
	public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public static implicit operator Color(Color32 c) => new(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
}

public static class Mathf {
	public static float Sqrt(float f) => (float)Math.Sqrt(f);
	public static float Abs(float f) => Math.Abs(f);
	public static float Sign(float f) => f >= 0 ? 1 : -1;
	public static int Max(int a, int b) => Math.Max(a, b);
	public static float Clamp(float v, float lo, float hi) => v < lo ? lo : v > hi ? hi : v;
	public static float Clamp01(float v) => Clamp(v, 0, 1);
	public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	public static float Round(float f) => MathF.Round(f);
	public static int RoundToInt(float f) => (int)MathF.Round(f);
	public static int FloorToInt(float f) => (int)MathF.Floor(f);
	public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
}

public static class Random {
	internal static System.Random r = new(1);
	public static float value => (float)r.NextDouble();
	public static int Range(int min, int max) => min < max ? r.Next(min, max) : min;
	public static float Range(float min, float max) => min + value * (max - min);
}

public static class Time {
	public static float timeScale = 1;
	public static float time { get; internal set; }
	public static float deltaTime { get; internal set; }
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
	internal static Dictionary<string, Object> reg = new();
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
		Register(path, o = new GameObject(path));
		return o;
	}
}

public class Camera : Behaviour { public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); }
public class Sprite : Object { }
public class SpriteRenderer : Behaviour { public Sprite sprite; public Color color = Color.white; public int sortingOrder; }
public class Animator : Behaviour {
	Dictionary<string, bool> b = new();
	public void SetBool(string n, bool v) => b[n] = v;
	public bool GetBool(string n) => b.GetValueOrDefault(n);
}

public static class PlayerPrefs {
	internal static Dictionary<string, object> p = new();
	static T Get<T>(string k, T d) => p.TryGetValue(k, out var v) && v is T t ? t : d;
	public static int GetInt(string k, int d = 0) => Get(k, d);
	public static string GetString(string k, string d = "") => Get(k, d);
	public static void SetInt(string k, int v) => p[k] = v;
	public static void SetString(string k, string v) => p[k] = v;
	public static void Save() { }
}

// The host's side: builds scenes (SceneBuilder), steps frames, sets fields, feeds the mouse.
public static class EngineHost {
	public static Action<string> SceneBuilder;
	internal static List<GameObject> objs = new();
	internal static List<MonoBehaviour> pend = new();
	internal static List<Object> doomed = new();
	internal static List<Coroutine> jobs = new();
	internal static List<Action> ops = new();
	internal static List<SD> scenes = new();
	internal static SD active, building, ddol;
	internal static int hold, frame;
	static Queue<bool> mouse = new();
	static Dictionary<(Type, string, bool), MethodInfo> mc = new();
	static readonly object No = new();
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	internal static IEnumerable<GameObject> Live => objs.Where(g => !g.dead && !g.A);
	public static IEnumerable<GameObject> AllObjects => Live.ToList();

	static EngineHost() => Reset();
	public static void Reset() {
		foreach (var g in objs) { g.dead = true; g.cs.ForEach(c => c.dead = true); }
		objs.Clear(); pend.Clear(); doomed.Clear(); jobs.Clear(); ops.Clear(); scenes.Clear(); mouse.Clear();
		active = building = null; hold = frame = 0;
		ddol = new SD { n = "DontDestroyOnLoad", l = true };
		Resources.reg.Clear(); PlayerPrefs.p.Clear(); SceneManager.Clear();
		Time.time = Time.deltaTime = 0; Time.timeScale = 1;
		Input.d = Input.h = Input.u = false;
		Random.r = new(1);
	}

	// Objects made inside get Awake/OnEnable only when build returns.
	public static void Batch(Action build) { hold++; try { build(); } finally { Release(); } }

	public static void SetMouse(bool down) => mouse.Enqueue(down);

	public static void Set(object target, string field, object value) {
		FieldInfo f = null;
		for (var t = target.GetType(); f == null && t != null; t = t.BaseType) f = t.GetField(field, All);
		if (f == null) throw new MissingFieldException(target.GetType().Name, field);
		Type ft = f.FieldType;
		if (value is Array a && ft.IsArray && !ft.IsInstanceOfType(a)) {
			value = Array.CreateInstance(ft.GetElementType(), a.Length);
			Array.Copy(a, (Array)value, a.Length);
		} else if (value is IConvertible && !ft.IsInstanceOfType(value)) value = Convert.ChangeType(value, ft);
		f.SetValue(target, value);
	}

	// The application loses or regains focus, as when an ad or a sign-in dialog covers it.
	public static void Focus(bool has) {
		foreach (var b in Live.SelectMany(g => g.cs).OfType<MonoBehaviour>().Where(b => b.on).ToList()) Call(b, "OnApplicationFocus", has);
	}

	public static void Step(float dt = 0.02f) {
		frame++;
		var o = ops.ToArray(); ops.Clear();
		foreach (var a in o) a();
		Time.deltaTime = dt * Time.timeScale; Time.time += Time.deltaTime;
		bool m = mouse.Count > 0 ? mouse.Dequeue() : Input.h;
		(Input.d, Input.u, Input.h) = (m && !Input.h, !m && Input.h, m);
		foreach (var n in new[] { "FixedUpdate", "Update" }) {
			var bs = Live.SelectMany(g => g.cs).OfType<MonoBehaviour>().ToList();
			foreach (var b in bs) if (b.on && !b.started) { b.started = true; Call(b, "Start"); }
			foreach (var b in bs) if (b.on && b.started) Call(b, n);
		}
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
			foreach (var x in d)
				if (x is GameObject g) KillGo(g);
				else if (x is Component c) { if (c is Transform) continue; Hooks(c); c.dead = true; c.go.cs.Remove(c); }
				else x.dead = true;
		}
	}

	internal static void Release() {
		if (--hold > 0) return;
		var p = pend.ToArray(); pend.Clear();
		foreach (var b in p) b.held = false;
		foreach (var b in p) RB(b);
	}

	internal static void Refresh(GameObject g) {
		g.cs.ToList().ForEach(RB);
		g.tr.ch.ToList().ForEach(t => Refresh(t.go));
	}

	// Awake on the first activation, then OnEnable/OnDisable as "active and enabled" changes.
	internal static void RB(Component c) {
		if (c is not MonoBehaviour b || b.held || b.dead) return;
		if (!b.go.A && b.go.activeInHierarchy && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
		bool want = !b.go.A && b.go.activeInHierarchy && b.en && !b.dead;
		if (want != b.on) { b.on = want; Call(b, want ? "OnEnable" : "OnDisable"); }
	}

	// Calls a method (any access) by name; returns its result, or No when there is no such method.
	internal static object Call(MonoBehaviour b, string n, object a = null) {
		var k = (b.GetType(), n, a != null);
		if (!mc.TryGetValue(k, out var mi)) {
			var ms = new List<MethodInfo>();
			for (var t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) ms.AddRange(t.GetMethods(All).Where(x => x.Name == n));
			mc[k] = mi = ms.OrderBy(x => x.GetParameters().Length != (a != null ? 1 : 0)).FirstOrDefault();
		}
		if (mi == null) return No;
		try { return mi.Invoke(b, mi.GetParameters().Length == 0 ? null : new[] { a }); }
		catch (TargetInvocationException x) { Debug.LogError(x.InnerException); return null; }
	}

	internal static void Send(IEnumerable<Transform> ts, string n, object a, SendMessageOptions o) {
		bool found = false;
		foreach (var b in ts.Where(t => t.go.activeInHierarchy).SelectMany(t => t.GetComponents<MonoBehaviour>()).ToList()) found |= Call(b, n, a) != No;
		if (!found && o == 0) Debug.LogError("SendMessage " + n + " has no receiver!");
	}

	internal static Coroutine Run(Coroutine c) {
		if (c.e == null) return null;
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

	internal static void KillGo(GameObject g) {
		if (g.dead) return;
		g.cs.ToList().ForEach(Hooks);
		g.tr.ch.ToList().ForEach(t => KillGo(t.go));
		g.cs.ForEach(c => c.dead = true);
		g.dead = true;
		objs.Remove(g);
		g.tr.p?.ch.Remove(g.tr);
	}

	static void Hooks(Component c) {
		if (c is not MonoBehaviour b || b.dead) return;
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
				foreach (var f in t.GetFields(All)) f.SetValue(c, Map(f.GetValue(c), m));
			if (c is GameObject x) { x.asset = false; objs.Add(x); }
			if (c is MonoBehaviour b) { b.awoken = b.started = b.on = false; pend.Add(b.Hold()); }
		}
		var ng = (GameObject)m[g];
		var tr = ng.tr;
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
		g.tr.ch.ForEach(t => Collect(t.go, l));
	}

	static object Map(object v, Dictionary<Object, Object> m) {
		if (v is Object o) return m.GetValueOrDefault(o, o);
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
