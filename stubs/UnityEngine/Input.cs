// Stand-in for the Unity engine, written for this project: keyboard, mouse and touch input, fed one frame at a
// time by the driver (UnityEngine.StandIn.Loop).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Tab = 9, Escape = 27 }

	public enum TouchPhase { Began, Moved, Ended }

	public struct Touch
	{
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public int tapCount { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<string> keys = new HashSet<string>();
		static Touch[] touches = new Touch[0];
		internal static GameObject target;
		static bool mouse;

		internal static void Set(IEnumerable<string> k, GameObject click, Touch[] t)
		{
			keys.UnionWith(k);
			target = click;
			mouse = !(click is null);
			touches = t ?? new Touch[0];
		}
		internal static void Clear() { keys.Clear(); target = null; mouse = false; touches = new Touch[0]; }

		public static bool GetKeyDown(KeyCode key) => keys.Contains(key.ToString().ToLowerInvariant());
		public static bool GetKeyDown(string name) => keys.Contains(name.ToLowerInvariant());
		public static bool GetMouseButtonDown(int button) => button == 0 && mouse;
		/// <summary>
		/// Always the screen centre here, whatever is clicked or touched; in Unity it is the
		/// pointer's current position in pixels.
		/// </summary>
		public static Vector3 mousePosition => new Vector3(Screen.width / 2, Screen.height / 2, 0);
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
	}
}
