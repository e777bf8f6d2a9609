// Stand-in for the Unity engine, written for this project: objects, game objects, components, transforms,
// behaviours, coroutines, Instantiate/Destroy and the attributes the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Object
	{
		internal string _name = "";
		internal bool destroyed;

		public string name
		{
			get => this is Component c ? c.go._name : _name;
			set { if (this is Component c) c.go._name = value; else _name = value; }
		}

		// A destroyed object equals null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);

		// Removed at the end of the frame.
		public static void Destroy(Object obj) { if (!(obj is null) && !Scene.doomed.Contains(obj)) Scene.doomed.Add(obj); }
		public static T Instantiate<T>(T original) where T : Object => Scene.Instantiate(original, null, default);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Scene.Instantiate(original, position, rotation);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which throws when the tag is not
		/// defined in the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer;
		public Transform transform { get; }

		public GameObject(string name)
		{
			_name = name;
			transform = new Transform { go = this };
			components.Add(transform);
			Scene.objects.Add(this);
		}

		public GameObject gameObject => this;
		public bool activeInHierarchy => active && (transform.parent is null || transform.parent.go.activeInHierarchy);
		public void SetActive(bool value) { active = value; if (value && Scene.started) Scene.WakeTree(this); }

		public T AddComponent<T>() where T : Component => (T)Scene.Add(this, typeof(T));

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default;
		}
		public T GetComponentInChildren<T>() { T[] all = GetComponentsInChildren<T>(); return all.Length > 0 ? all[0] : default; }
		public T[] GetComponentsInChildren<T>()
		{
			var list = new List<T>();
			Collect(transform, list);
			return list.ToArray();
		}
		static void Collect<T>(Transform t, List<T> list)
		{
			if (!t.go.activeInHierarchy) return;
			foreach (Component c in t.go.components) if (c is T x) list.Add(x);
			foreach (Transform ch in t.children) Collect(ch, list);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; !(t is null); t = t.parent)
			{
				T c = t.go.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}

		public void SendMessage(string methodName) => Scene.Send(this, methodName);

		// Active objects only; "A/B" finds child B of an object A.
		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject g in Scene.objects)
			{
				if (g._name != parts[0] || g.destroyed || !g.activeInHierarchy || name.StartsWith("/") && !(g.transform.parent is null)) continue;
				Transform t = g.transform;
				for (int i = 1; i < parts.Length && !(t is null); i++) t = t.Find(parts[i]);
				if (!(t is null) && t.go.activeInHierarchy) return t.go;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (GameObject g in Scene.objects) if (g.tag == tag && !g.destroyed && g.activeInHierarchy) list.Add(g);
			return list.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public string tag { get => go.tag; set => go.tag = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
	}

	public class Transform : Component
	{
		internal Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

		internal Vector3 lossyScale => _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

		public Vector3 position
		{
			get => _parent is null ? localPosition : _parent.position + _parent.rotation * Vector3.Scale(_parent.lossyScale, localPosition);
			set
			{
				if (_parent is null) { localPosition = value; return; }
				Vector3 s = _parent.lossyScale, p = _parent.rotation.Inverse() * (value - _parent.position);
				localPosition = new Vector3(Div(p.x, s.x), Div(p.y, s.y), Div(p.z, s.z));
			}
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		public Quaternion rotation
		{
			get => _parent is null ? localRotation : _parent.rotation * localRotation;
			set => localRotation = _parent is null ? value : _parent.rotation.Inverse() * value;
		}

		// Setting the parent keeps the world position, rotation and scale.
		public Transform parent
		{
			get => _parent;
			set
			{
				if (ReferenceEquals(value, _parent)) return;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				SetParentRaw(value);
				position = p;
				rotation = r;
				Vector3 ps = _parent is null ? new Vector3(1, 1, 1) : _parent.lossyScale;
				localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
		}
		internal void SetParentRaw(Transform value)
		{
			_parent?.children.Remove(this);
			_parent = value;
			value?.children.Add(this);
		}

		public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);

		// Direct child by name, or a "A/B" path below this transform.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.go._name == part) { next = c; break; }
				if (next is null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) => Find(name);
	}

	public class Behaviour : Component
	{
		[SerializeField] bool _enabled = true;
		/// <summary>
		/// The setter only stores the flag, unlike Unity, where enabling or disabling an active
		/// behaviour also calls its OnEnable or OnDisable.
		/// </summary>
		public bool enabled { get => _enabled; set => _enabled = value; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		/// <summary>
		/// A coroutine starts here even when the game object is inactive, unlike Unity, which
		/// refuses and logs an error in that case.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { owner = this, done = destroyed };
			if (destroyed) return c;
			c.stack.Push(routine);
			Scene.coroutines.Add(c);
			Scene.Step(c);
			return c;
		}

		public static void print(object message) => Debug.Log(message);
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal float resumeAt;
		internal Coroutine waitFor;
		internal bool done;
		internal int lastStep = -1;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type type;
		public RequireComponent(Type type) { this.type = type; }
	}
}
