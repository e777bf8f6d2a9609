// Stand-in for the Unity engine, written for this project: the frame loop (lifecycle calls, coroutines,
// Instantiate/Destroy, SendMessage) and the driver API (Loop) used by the start program and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
	/// <summary>Drives the scene: build it with ordinary engine calls, then StartScene and Frame/Run.</summary>
	public static class Loop
	{
		public const float Step = 1f / 30;
		static readonly HashSet<string> keys = new HashSet<string>();
		static GameObject click;
		static Touch[] touches;
		static string press;

		/// <summary>Set by Application.Quit; Frame does nothing afterwards.</summary>
		public static bool QuitRequested { get; internal set; }
		/// <summary>Whether the last frame's OnGUI pressed the control asked for by Press.</summary>
		public static bool Pressed { get; private set; }

		public static void Reset()
		{
			foreach (GameObject g in Scene.objects)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			Scene.objects.Clear(); Scene.comps.Clear(); Scene.woken.Clear(); Scene.doomed.Clear(); Scene.coroutines.Clear();
			Scene.started = false; Scene.frame = 0;
			QuitRequested = Pressed = false;
			keys.Clear(); click = null; touches = null; press = null;
			Input.Clear();
			GUI.Reset();
			EventSystems.EventSystem.current = null;
		}

		/// <summary>Awake for every component built so far, in creation order; later ones wake when added.</summary>
		public static void StartScene()
		{
			Scene.started = true;
			foreach (Component c in Scene.comps.ToArray()) Scene.Wake(c);
		}

		public static void Frame()
		{
			if (QuitRequested) return;
			Input.Set(keys, click, touches);
			keys.Clear(); click = null; touches = null;
			GUI.Begin(press);
			press = null;
			MonoBehaviour[] snap = Scene.comps.OfType<MonoBehaviour>().ToArray();
			// Start in the order the scripts woke, so a script added in another's Awake starts before
			// the scripts that woke after that Awake.
			foreach (MonoBehaviour m in Scene.woken.ToArray())
				if (!m.started && Live(m)) { m.started = true; Scene.Call(m, "Start"); }
			foreach (MonoBehaviour m in snap) if (m.started && Live(m)) Scene.Call(m, "Update");
			Scene.RunCoroutines();
			foreach (MonoBehaviour m in snap) if (m.started && Live(m)) Scene.Call(m, "LateUpdate");
			foreach (MonoBehaviour m in snap)
				if (m.started && Live(m)) { GUI.matrix = Matrix4x4.identity; Scene.Call(m, "OnGUI"); }
			Pressed = GUI.End();
			Scene.Flush();
			Scene.frame++;
			Input.Clear();
		}
		static bool Live(MonoBehaviour m) => !m.destroyed && m.enabled && m.go.activeInHierarchy;

		/// <summary>Next frame: mouse button 0 goes down and the camera's raycast hits target.</summary>
		public static void Click(GameObject target) => click = target;
		/// <summary>Next frame: GetKeyDown is true for this key ("Escape", "Tab", "r"...).</summary>
		public static void Key(string key) => keys.Add(key.ToLowerInvariant());
		/// <summary>Next frame: the first on-screen GUI button or toggle showing this text (or texture name, or
		/// "CAPTION/TEXT"; "TEXT#N" for the N-th) is pressed. Read Pressed after the frame.</summary>
		public static void Press(string text) => press = text;
		/// <summary>The touches seen in the next frame.</summary>
		public static void Touch(params Touch[] t) => touches = t;
		/// <summary>What the GUI drew in the last frame, window by window (off-screen windows left out).</summary>
		public static string Screen() => GUI.Text();
	}

	internal static class Scene
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> comps = new List<Component>();
		internal static readonly List<MonoBehaviour> woken = new List<MonoBehaviour>();
		internal static readonly List<Object> doomed = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool started;
		internal static int frame;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		const BindingFlags Flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		// Type, message and the script's part of the stack (the reflection call below it left out).
		internal static void Report(Exception e) => Console.WriteLine(e.GetType().FullName + ": " + e.Message + "\n"
			+ string.Join("\n", (e.StackTrace ?? "").Split('\n').TakeWhile(l => !l.Contains("InvokeStub_") && !l.Contains("System.Reflection."))));

		// The most derived method of that name without parameters, public or not.
		static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethod(name, Flags, null, Type.EmptyTypes, null);
			return methods[(type, name)] = m;
		}

		internal static void Call(Component c, string name)
		{
			MethodInfo m = Method(c.GetType(), name);
			if (m != null) Invoke(c, m, null);
		}
		static void Invoke(object target, MethodInfo m, object[] args)
		{
			try { m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e) { Report(e); }
		}

		internal static void Wake(Component c)
		{
			if (c is MonoBehaviour m && !m.awoken && !m.destroyed && m.go.activeInHierarchy) { m.awoken = true; woken.Add(m); Call(m, "Awake"); }
		}
		internal static void WakeTree(GameObject g)
		{
			foreach (Component c in g.GetComponentsInChildren<Component>()) Wake(c);
		}

		internal static Component Add(GameObject g, Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (g.components.All(c => !r.type.IsInstanceOfType(c))) Add(g, r.type);
			Component comp = Create(g, type);
			if (started) Wake(comp);
			return comp;
		}
		static Component Create(GameObject g, Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = g;
			g.components.Add(c);
			if (objects.Contains(g)) comps.Add(c);
			return c;
		}

		internal static void Send(GameObject g, string name)
		{
			bool found = false;
			foreach (Component c in g.components.ToArray())
			{
				if (!(c is MonoBehaviour)) continue;
				MethodInfo m = null;
				for (Type t = c.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(name, Flags, null, Type.EmptyTypes, null);
				if (m == null) continue;
				found = true;
				Invoke(c, m, null);
			}
			if (!found) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// Copies the object's hierarchy with its components; serialized fields are copied, and references into
		// the copied hierarchy point at the copy's counterparts.
		internal static T Instantiate<T>(T original, Vector3? pos, Quaternion rot) where T : Object
		{
			GameObject src = original as GameObject ?? (original as Component).go;
			var map = new Dictionary<Object, Object>();
			GameObject copy = Clone(src, null, map);
			copy._name = src._name + "(Clone)";
			copy.transform.localPosition = pos ?? src.transform.position;
			copy.transform.localRotation = pos.HasValue ? rot : src.transform.rotation;
			foreach (KeyValuePair<Object, Object> p in map) if (p.Key is Component) CopyFields(p.Key, p.Value, map);
			if (started) WakeTree(copy);
			return (T)map[original];
		}
		static GameObject Clone(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(s._name) { tag = s.tag, layer = s.layer, active = s.active };
			map[s] = g;
			map[s.transform] = g.transform;
			g.transform.SetParentRaw(parent);
			g.transform.localPosition = s.transform.localPosition;
			g.transform.localRotation = s.transform.localRotation;
			g.transform.localScale = s.transform.localScale;
			foreach (Component c in s.components) if (!(c is Transform)) map[c] = Create(g, c.GetType());
			foreach (Transform ch in s.transform.children) Clone(ch.go, g.transform, map);
			return g;
		}
		static void CopyFields(object s, object d, Dictionary<Object, Object> map)
		{
			for (Type t = s.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Flags))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && !f.IsLiteral
						&& Copy(f.GetValue(s), map, out object v)) f.SetValue(d, v);
		}
		static bool Copy(object v, Dictionary<Object, Object> map, out object r)
		{
			r = v;
			if (v == null || v is string) return true;
			if (v is Object o) { if (map.TryGetValue(o, out Object m)) r = m; return true; }
			Type t = v.GetType();
			if (t.IsValueType) return true;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) if (Copy(a.GetValue(i), map, out object e)) n.SetValue(e, i);
				r = n;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) n.Add(Copy(x, map, out object e) ? e : null);
				r = n;
				return true;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
			{
				r = Activator.CreateInstance(t, true);
				CopyFields(v, r, map);
				return true;
			}
			return false;
		}

		internal static void Flush()
		{
			if (doomed.Count == 0) return;
			Object[] list = doomed.ToArray();
			doomed.Clear();
			foreach (Object o in list)
			{
				if (o is GameObject g) { g.transform.SetParentRaw(null); Kill(g); }
				else if (o is Component c && !(c is Transform)) { c.go.components.Remove(c); c.destroyed = true; }
				else if (!(o is Component)) o.destroyed = true;
			}
			objects.RemoveAll(x => x.destroyed);
			comps.RemoveAll(x => x.destroyed);
			woken.RemoveAll(x => x.destroyed);
		}
		static void Kill(GameObject g)
		{
			foreach (Transform ch in g.transform.children) Kill(ch.go);
			foreach (Component c in g.components) c.destroyed = true;
			g.destroyed = true;
		}

		internal static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.owner.destroyed) { c.done = true; continue; }
				if (c.lastStep == frame || !c.owner.go.activeInHierarchy || c.waitFor != null && !c.waitFor.done
					|| Time.time + 1e-4f < c.resumeAt) continue;
				Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// Runs the coroutine to its next yield: null waits a frame, WaitForSeconds waits, a nested IEnumerator runs
		// inside it, a Coroutine is waited for.
		internal static void Step(Coroutine c)
		{
			c.lastStep = frame;
			c.waitFor = null;
			c.resumeAt = 0;
			try
			{
				while (true)
				{
					IEnumerator top = c.stack.Peek();
					if (!top.MoveNext())
					{
						c.stack.Pop();
						if (c.stack.Count == 0) { c.done = true; return; }
						continue;
					}
					object y = top.Current;
					if (y is IEnumerator e) { c.stack.Push(e); continue; }
					if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
					else if (y is Coroutine k) c.waitFor = k;
					return;
				}
			}
			catch (Exception e) { c.done = true; Report(e); }
		}
	}
}
