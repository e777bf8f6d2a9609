// Stand-in for the Unity engine, written for this project: the immediate-mode GUI (nothing drawn; each frame
// records what every window shows, and the driver can press a button by its text), the UI Text/Image/Button
// components and the event system.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public enum TextAnchor { MiddleLeft }
	public enum FontStyle { Normal, Bold }
	public enum ScaleMode { StretchToFill }

	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public int fontSize;
		public TextAnchor alignment;
		public FontStyle fontStyle;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { name = other.name; fontSize = other.fontSize; alignment = other.alignment; fontStyle = other.fontStyle; }
	}

	public class GUISkin : Object
	{
		public GUIStyle window = new GUIStyle { name = "window" }, button = new GUIStyle { name = "button" },
			box = new GUIStyle { name = "box" }, label = new GUIStyle { name = "label" }, toggle = new GUIStyle { name = "toggle" };
		public GUIStyle[] customStyles = new GUIStyle[0];
		public GUIStyle GetStyle(string styleName)
		{
			foreach (GUIStyle s in new[] { window, button, box, label, toggle }) if (s.name == styleName) return s;
			foreach (GUIStyle s in customStyles) if (s != null && s.name == styleName) return s;
			Debug.LogWarning("Unable to find style '" + styleName + "' in skin");
			return new GUIStyle();
		}
	}

	public class GUIContent
	{
		public string text;
		public Texture image;
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
	}

	public sealed class GUILayoutOption { }

	public static class GUIUtility
	{
		/// <summary>
		/// Always 0 here, so no control ever counts as held; in Unity it is the ID of the control
		/// that has the mouse, such as a button being held down.
		/// </summary>
		public static int hotControl => 0;
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static GUISkin skin { get; set; } = new GUISkin();

		// A window as drawn this frame: its visible screen area and one line per control.
		class Win
		{
			public string caption;
			public float x, y;
			public float[] clip;
			public bool visible;
			public readonly List<string> lines = new List<string>();
		}
		static List<Win> wins = new List<Win>(), last = new List<Win>();
		static Win cur;
		static string press;
		static bool pressed;
		static int skip;

		internal static void Reset() { wins = new List<Win>(); last = new List<Win>(); cur = null; press = null; pressed = false; matrix = Matrix4x4.identity; skin = new GUISkin(); }
		// "TEXT#N" presses the N-th control that shows TEXT.
		internal static void Begin(string p)
		{
			wins = new List<Win>(); cur = null; press = p; pressed = false; skip = 0;
			Match m = Regex.Match(p ?? "", "^(.*)#([0-9]+)$");
			if (m.Success) { press = m.Groups[1].Value; skip = int.Parse(m.Groups[2].Value) - 1; }
		}
		internal static bool End() { last = wins; press = null; return pressed; }

		static float[] Map(float x, float y, float w, float h)
		{
			Vector2 a = matrix.Map(x, y), b = matrix.Map(x + w, y + h);
			return new[] { Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Max(a.x, b.x), Math.Max(a.y, b.y) };
		}
		static bool Overlap(float[] a, float[] b) => a[0] < b[2] && b[0] < a[2] && a[1] < b[3] && b[1] < a[3];
		static float[] Cut(float[] a, float[] b) => new[] { Math.Max(a[0], b[0]), Math.Max(a[1], b[1]), Math.Min(a[2], b[2]), Math.Min(a[3], b[3]) };
		static readonly float[] ScreenArea = { 0, 0, Screen.width, Screen.height };

		internal static string Plain(string s) => s == null ? "" : Regex.Replace(s, "</?(b|i|size|color)(=[^>]*)?>", "").Replace("\n", " ");
		static bool Is(string p, string s) => s != null && (p == s || p == Plain(s));

		// Records a control if it lies on the screen; a pressable one returns true when the driver pressed it.
		static bool Control(Rect? r, string line, bool pressable, params string[] names)
		{
			Win w = cur;
			if (w == null)
			{
				if (wins.Count == 0 || wins[wins.Count - 1].caption != null) wins.Add(new Win { clip = ScreenArea, visible = true });
				w = wins[wins.Count - 1];
			}
			if (!w.visible || r.HasValue && !Overlap(Map(r.Value.x + w.x, r.Value.y + w.y, r.Value.width, r.Value.height), w.clip)) return false;
			if (!string.IsNullOrEmpty(line)) w.lines.Add(line);
			if (!pressable || press == null || pressed) return false;
			foreach (string n in names)
				if (Is(press, n) || w.caption != null && n != null && Is(press, w.caption + "/" + n)) return skip-- == 0 && (pressed = true);
			return false;
		}
		static string Name(Texture t) => t is null ? null : t.name;

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
		{
			var w = new Win { caption = text ?? "", x = clientRect.x, y = clientRect.y };
			w.clip = Cut(Map(clientRect.x, clientRect.y, clientRect.width, clientRect.height), ScreenArea);
			w.visible = w.clip[0] < w.clip[2] && w.clip[1] < w.clip[3];
			wins.Add(w);
			Win prev = cur;
			cur = w;
			try { func(id); }
			finally { cur = prev; }
			return clientRect;
		}

		public static bool Button(Rect r, string text) => Control(r, "[" + Plain(text) + "]", true, text);
		/// <summary>
		/// The style is ignored, so a styled button is recorded and pressed exactly as a plain one;
		/// Unity draws it with the given style.
		/// </summary>
		public static bool Button(Rect r, string text, GUIStyle style) => Button(r, text);
		public static bool Button(Rect r, Texture image) => Control(r, "[" + Name(image) + "]", true, Name(image));
		public static bool Button(Rect r, GUIContent content, GUIStyle style)
		{
			string shown = string.IsNullOrEmpty(content.text) ? Name(content.image) : Plain(content.text);
			return Control(r, "[" + shown + "]", true, content.text, Name(content.image));
		}
		public static bool Toggle(Rect r, bool value, string text, GUIStyle style) =>
			Control(r, (value ? "[x] " : "[ ] ") + Plain(text), true, text) ? !value : value;
		public static void Label(Rect r, string text) => Control(r, Plain(text), false);
		public static void Label(Rect r, string text, GUIStyle style) => Label(r, text);
		public static void Label(Rect r, Texture image) => Control(r, image is null ? null : "(" + image.name + ")", false);
		public static void Box(Rect r, string text) => Control(r, Plain(text), false);
		public static void Box(Rect r, string text, GUIStyle style) => Box(r, text);
		public static void DrawTexture(Rect r, Texture image, ScaleMode scaleMode) => Label(r, image);

		internal static void LayoutLabel(string text) => Control(null, Plain(text), false);

		internal static string Text()
		{
			var sb = new StringBuilder();
			foreach (Win w in last)
			{
				if (!w.visible) continue;
				sb.Append("== ").Append(w.caption == null ? "(screen)" : Plain(w.caption)).Append(" ==\n");
				foreach (string l in w.lines) sb.Append("  ").Append(l).Append('\n');
			}
			return sb.ToString();
		}
	}

	// Layout groups take no room here; their controls count as on screen when their window is.
	public static class GUILayout
	{
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		/// <summary>
		/// Returns the position it was given, since nothing ever scrolls; Unity returns the
		/// position as changed by the user's scrolling that frame.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
		public static void EndScrollView() { }
		public static void Label(string text, params GUILayoutOption[] options) => GUI.LayoutLabel(text);
		/// <summary>
		/// The size is ignored and every option is alike; in Unity these fix the width or height
		/// that a layout control takes.
		/// </summary>
		public static GUILayoutOption Width(float width) => new GUILayoutOption();
		public static GUILayoutOption Height(float height) => new GUILayoutOption();
	}
}

namespace UnityEngine.UI
{
	/// <summary>
	/// No members here; Unity's UI Text holds the shown string and its font settings.
	/// </summary>
	public class Text : MonoBehaviour
	{
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
	}

	public class Button : MonoBehaviour
	{
		[SerializeField] Image _image;
		// The Image on the same object unless one was set.
		public Image image { get => _image ?? GetComponent<Image>(); set => _image = value; }
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject { get; set; }
	}
}
