// Stand-in for Unity: the player itself (scene, frame loop, message dispatch, Instantiate/Destroy, coroutines, Invoke, level loading).
//
// Stand-in-only members the host uses (nothing in the game calls them):
//   Player.sceneLoader, LoadLevel(n), Frame(), Run(seconds), quit, Template(go), SceneObjects(), guiDrawn,
//     Background(), RegisterLayer(layer, name).
//   Input.SetTouches(params Touch[]), SetAcceleration(Vector3), PressKey(KeyCode). A touch set as Began is
//     Stationary on the frames after it, and an Ended/Canceled touch is gone the frame after, until set again.
//   new Touch(fingerId, position, phase).
//   new AnimationClip(name, length), clip.AddEvent(new AnimationEvent { time, functionName }) (the function is
//     called on the animated object's scripts), clip.SetCurve(relativePath, typeof(Script), "floatField",
//     AnimationCurve.Linear(t0, v0, t1, v1)). Setting animation.clip also adds a state named after the clip;
//     AddClip(clip, name) adds more. A state plays once, then stops and rewinds.
//   Renderer.size: the placeholder mesh's size (default 1,1,1); renderer.bounds = position, size * lossyScale.
//   BoxCollider.size (default 1,1,1); collider.bounds likewise. new Texture(name, width, height),
//     new Font(name), new Mesh(name).
//   GUITexture screen rect: transform.position x,y * screen size - localScale * screen size / 2 + pixelInset,
//     width/height localScale * screen size + pixelInset size (so a GUITexture wants localScale 0,0,z to be
//     placed by its pixelInset alone).
//   Camera.pixelHeight: its rect times the screen (800x480).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		internal const int fps = 30;
		internal const float step = 1f / fps;
		public static Action<int> sceneLoader;
		public static bool quit;
		public static List<string> guiDrawn = new List<string>();

		static List<GameObject> scene = new List<GameObject>();
		static bool loading;
		internal static int frame;
		internal static double time, unscaledTime;
		static int pendingLevel = -1;
		static List<Object> destroyQueue = new List<Object>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		class Inv { public MonoBehaviour b; public string name; public double due; }
		static List<Inv> invokes = new List<Inv>();
		internal static Dictionary<string, int> layers = new Dictionary<string, int>();

		public static void RegisterLayer(int layer, string name) { layers[name] = layer; }

		public static List<GameObject> SceneObjects() { return scene.FindAll(g => !g.destroyed); }

		public static void Run(float seconds)
		{
			// seconds * fps, not seconds / step: step is not exactly 1/30, and "wait 0.25" must stay 8 frames.
			int n = (int)Math.Round(seconds * fps);
			for (int i = 0; i < n && !quit; i++) Frame();
		}

		public static void Frame()
		{
			frame++;
			unscaledTime += step;
			// Every frame advances a fixed 1/30 s of unscaled time here, unlike Unity, whose frame
			// time follows the real time between frames.
			Time.deltaTime = step * Time.timeScale;
			time += Time.deltaTime;
			Input.NextFrame();
			foreach (MonoBehaviour b in Behaviours())
				if (!b.started && live(b)) { b.started = true; Call(b, "Start"); }
			Each("Update");
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && frame >= c.resumeFrame && time + 1e-4 >= c.waitUntil) resume(c);
			coroutines.RemoveAll(c => c.done);
			List<Inv> due = invokes.FindAll(i => i.due <= time + 1e-4);
			due.Sort((a, b) => a.due.CompareTo(b.due));
			foreach (Inv i in due)
				if (invokes.Remove(i)) Call(i.b, i.name);
			foreach (GameObject g in scene.ToArray())
			{
				Animation a = g.destroyed ? null : g.GetComponent<Animation>();
				if (a != null && a._enabled && g.activeInHierarchy) a.step(Time.deltaTime);
			}
			Each("LateUpdate");
			// This stub sends no FixedUpdate and checks collisions once a frame after LateUpdate,
			// unlike Unity, which runs physics and OnCollisionEnter on a fixed timestep before
			// Update.
			Physics.Step(scene);
			guiDrawn.Clear();
			GUI.BeginFrame();
			// OnGUI runs once a frame here, unlike Unity, which calls it once per GUI event, with
			// at least a layout pass and a repaint pass each frame.
			Each("OnGUI");
			foreach (MonoBehaviour b in Behaviours())
			{
				Renderer r = b.GetComponent<Renderer>();
				// Sent once a frame to every live script whose renderer is enabled, with no camera
				// or visibility test, unlike Unity, which sends it for each camera that sees the
				// object.
				if (r != null && r.enabled && live(b)) Call(b, "OnWillRenderObject");
			}
			foreach (MonoBehaviour b in Behaviours())
			{
				Camera c = b.GetComponent<Camera>();
				if (c != null && c._enabled && live(b)) Call(b, "OnPostRender");
			}
			EndFrame();
		}

		static void EndFrame()
		{
			// Destroys queued during these OnDestroy calls wait for the next frame.
			List<Object> due = destroyQueue;
			destroyQueue = new List<Object>();
			foreach (Object o in due) DestroyNow(o);
			scene.RemoveAll(g => g.destroyed);
			if (pendingLevel >= 0) { int n = pendingLevel; pendingLevel = -1; LoadLevel(n); }
		}

		internal static void RequestLevel(int n) { pendingLevel = n; }

		public static void LoadLevel(int n)
		{
			foreach (GameObject g in scene.ToArray())
				if (!g.destroyed && g.transform._parent == null) DestroyNow(g);
			scene.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			invokes.Clear();
			Physics.overlaps.Clear();
			Application.loadedLevel = n;
			loading = true;
			try { if (sceneLoader != null) sceneLoader(n); }
			finally { loading = false; }
			foreach (GameObject g in scene.ToArray())
				if (g.inScene && !g.destroyed && g.activeInHierarchy) Activate(g);
		}

		public static GameObject Template(GameObject go)
		{
			foreach (GameObject g in Tree(go)) { g.inScene = false; scene.Remove(g); }
			go.transform.parent = null;
			return go;
		}

		public static void Background()
		{
			foreach (bool b in new bool[] { true, false })
				foreach (MonoBehaviour m in Behaviours())
					if (live(m)) { Call(m, "OnApplicationPause", b); Call(m, "OnApplicationFocus", !b); }
		}

		// ---- objects ----

		internal static void Register(GameObject g)
		{
			g.inScene = true;
			scene.Add(g);
		}

		internal static void Added(Component c)
		{
			GameObject g = c.gameObject;
			if (c is MonoBehaviour && g.inScene && !loading && g.activeInHierarchy) Activate(g);
		}

		internal static List<GameObject> Tree(GameObject root)
		{
			List<GameObject> l = new List<GameObject>();
			l.Add(root);
			for (int i = 0; i < l.Count; i++)
				foreach (Transform c in l[i].transform.children) l.Add(c.gameObject);
			return l;
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			foreach (GameObject g in scene)
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.comps)
						if (c is MonoBehaviour) l.Add((MonoBehaviour)c);
			return l;
		}

		static bool live(MonoBehaviour b)
		{
			return !b.destroyed && b._enabled && b.awoken && b.gameObject.inScene && b.gameObject.activeInHierarchy;
		}

		static void Each(string method)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && live(b)) Call(b, method);
		}

		internal static void ChangeActivation(GameObject root, Action change)
		{
			List<GameObject> tree = Tree(root);
			bool[] before = tree.ConvertAll(g => g.activeInHierarchy).ToArray();
			change();
			if (loading) return;
			for (int i = 0; i < tree.Count; i++)
			{
				GameObject g = tree[i];
				if (!g.inScene || g.destroyed || before[i] == g.activeInHierarchy) continue;
				if (before[i]) Deactivate(g); else Activate(g);
			}
		}

		static void Activate(GameObject g)
		{
			foreach (Component c in g.comps.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || !g.activeInHierarchy) continue;
				if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
				if (b._enabled && !b.onEnableCalled && !b.destroyed && g.activeInHierarchy) { b.onEnableCalled = true; Call(b, "OnEnable"); }
			}
		}

		static void Deactivate(GameObject g)
		{
			foreach (Component c in g.comps.ToArray())
			{
				// As in Unity, a deactivated object's animations stop.
				if (c is Animation) ((Animation)c).Stop();
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null) continue;
				StopCoroutines(b, null);
				if (b.onEnableCalled) { b.onEnableCalled = false; Call(b, "OnDisable"); }
			}
		}

		internal static void EnabledChanged(Behaviour c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || !b.awoken || loading || !b.gameObject.inScene || !b.gameObject.activeInHierarchy) return;
			if (b._enabled && !b.onEnableCalled) { b.onEnableCalled = true; Call(b, "OnEnable"); }
			else if (!b._enabled && b.onEnableCalled) { b.onEnableCalled = false; Call(b, "OnDisable"); }
		}

		internal static void Destroy(Object o) { destroyQueue.Add(o); }

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			if (go == null)
			{
				Component c = (Component)o;
				if (c is MonoBehaviour) Destroyed((MonoBehaviour)c);
				c.gameObject.comps.Remove(c);
				c.destroyed = true;
				return;
			}
			if (go.transform._parent != null) go.transform._parent.children.Remove(go.transform);
			foreach (GameObject g in Tree(go))
			{
				foreach (Component c in g.comps.ToArray())
				{
					if (c is MonoBehaviour && g.inScene) Destroyed((MonoBehaviour)c);
					c.destroyed = true;
				}
				g.destroyed = true;
			}
		}

		static void Destroyed(MonoBehaviour b)
		{
			StopCoroutines(b, null);
			CancelInvoke(b, null);
			if (b.onEnableCalled) { b.onEnableCalled = false; Call(b, "OnDisable"); }
			if (b.awoken) Call(b, "OnDestroy");
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Clone(src, null, map);
			copy.name = src.name + "(Clone)";
			copy.transform.lp = src.transform.position;
			copy.transform.lr = src.transform.rotation;
			Func<Object, Object> mapper = delegate(Object x) { Object y; return x != null && map.TryGetValue(x, out y) ? y : x; };
			foreach (KeyValuePair<Object, Object> kv in map)
			{
				if (kv.Key is MonoBehaviour) CopyFields(kv.Key, kv.Value, kv.Key.GetType(), mapper);
				else if (kv.Value is Component) ((Component)kv.Value).CopyFixup();
			}
			List<GameObject> tree = Tree(copy);
			foreach (GameObject g in tree) Register(g);
			if (!loading)
				foreach (GameObject g in tree)
					if (!g.destroyed && g.activeInHierarchy) Activate(g);
			return map[original];
		}

		static GameObject Clone(GameObject g, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject c = new GameObject(g.name, false);
			c.tag = g.tag; c.layer = g.layer; c._activeSelf = g._activeSelf;
			map[g] = c;
			foreach (Component k in g.comps)
			{
				if (k.destroyed) continue;
				Component n = k is MonoBehaviour ? (Component)Activator.CreateInstance(k.GetType(), true) : (Component)k.MemberwiseCopy();
				n.gameObject = c;
				// A new MonoBehaviour starts with its flags unset; it takes the original's enabled.
				if (n is MonoBehaviour) ((Behaviour)n)._enabled = ((Behaviour)k)._enabled;
				c.comps.Add(n);
				map[k] = n;
			}
			Transform t = c.transform;
			t._parent = parent;
			t.children = new List<Transform>();
			if (parent != null) parent.children.Add(t);
			foreach (Transform ch in g.transform.children) Clone(ch.gameObject, t, map);
			return c;
		}

		static void CopyFields(object from, object to, Type type, Func<Object, Object> map)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					object v;
					if (CopyValue(f.GetValue(from), f.FieldType, map, out v)) f.SetValue(to, v);
				}
		}

		// Unity's serialization: values, strings, Unity objects (remapped), arrays/lists of those, [Serializable] classes.
		static bool CopyValue(object v, Type type, Func<Object, Object> map, out object result)
		{
			result = v;
			if (v == null || type.IsValueType || v is string) return true;
			if (v is Object) { result = map((Object)v); return true; }
			if (v is Array)
			{
				Array a = (Array)v, n = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e; CopyValue(a.GetValue(i), type.GetElementType(), map, out e); n.SetValue(e, i); }
				result = n;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(type);
				foreach (object x in (IList)v) { object e; CopyValue(x, type.GetGenericArguments()[0], map, out e); l.Add(e); }
				result = l;
				return true;
			}
			if (!type.IsDefined(typeof(SerializableAttribute), false) || (type.Namespace ?? "").StartsWith("System")) return false;
			object o = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
			// Private fields of a [Serializable] class are copied too, and [NonSerialized] is not
			// checked here, unlike Unity, which copies only public or SerializeField fields and
			// skips NonSerialized ones.
			foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				object e;
				if (CopyValue(f.GetValue(v), f.FieldType, map, out e)) f.SetValue(o, e);
			}
			result = o;
			return true;
		}

		// ---- messages ----

		static Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		static MethodInfo Method(Type type, string name)
		{
			Dictionary<string, MethodInfo> d;
			if (!methods.TryGetValue(type, out d)) methods[type] = d = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (d.TryGetValue(name, out m)) return m;
			for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				foreach (MethodInfo x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (x.Name == name && x.GetParameters().Length <= 1) { m = x; break; }
			return d[name] = m;
		}

		internal static void Call(MonoBehaviour b, string name, object arg = null)
		{
			MethodInfo m = Method(b.GetType(), name);
			if (m != null) Invoke(b, m, arg);
		}

		internal static object CallReturn(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = Method(b.GetType(), name);
			if (m == null) { Debug.LogError("Coroutine '" + name + "' couldn't be started!"); return null; }
			return Invoke(b, m, arg);
		}

		internal static object Invoke(object target, MethodInfo m, object arg)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				if (arg != null && !pt.IsInstanceOfType(arg) && arg is IConvertible) arg = Convert.ChangeType(arg, pt);
				args = new object[] { arg };
			}
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); return null; }
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator e, string name)
		{
			if (!b.gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!"); return null; }
			Coroutine c = new Coroutine();
			c.owner = b; c.name = name;
			c.stack.Push(e);
			coroutines.Add(c);
			resume(c);
			return c;
		}

		static void resume(Coroutine c)
		{
			while (!c.done)
			{
				if (c.waitFor != null && !c.waitFor.done) return;
				c.waitFor = null;
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogError(e.ToString()); c.done = true; return; }
				if (c.done) return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				c.resumeFrame = frame + 1;
				c.waitUntil = y is WaitForSeconds ? time + ((WaitForSeconds)y).seconds : 0;
				c.waitFor = y as Coroutine;
				return;
			}
		}

		internal static void StopCoroutines(MonoBehaviour b, string name)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == (object)b && (name == null || c.name == name)) c.done = true;
		}

		internal static void Invoke(MonoBehaviour b, string name, float t)
		{
			Inv i = new Inv();
			i.b = b; i.name = name; i.due = time + t;
			invokes.Add(i);
		}

		internal static bool IsInvoking(MonoBehaviour b, string name)
		{
			return invokes.Exists(i => i.b == (object)b && i.name == name);
		}

		internal static void CancelInvoke(MonoBehaviour b, string name)
		{
			invokes.RemoveAll(i => i.b == (object)b && (name == null || i.name == name));
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string name;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal int resumeFrame;
		internal double waitUntil;
		internal Coroutine waitFor;
	}
}
