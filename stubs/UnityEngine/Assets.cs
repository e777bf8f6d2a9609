// Stand-in for the Unity engine, written for this project: renderers, materials, textures, meshes, audio,
// camera, raycast, downloads, application, debug log, time and screen. Nothing is drawn or played.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Material : Object
	{
		public Texture mainTexture { get; set; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		byte[] data;
		public Texture2D(int width, int height) { }
		static readonly byte[] Png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
		// Accepts PNG bytes (by their signature) and keeps them.
		public bool LoadImage(byte[] bytes)
		{
			if (bytes == null || bytes.Length < Png.Length) return false;
			for (int i = 0; i < Png.Length; i++) if (bytes[i] != Png[i]) return false;
			data = bytes;
			return true;
		}
		public byte[] EncodeToPNG() => (byte[])(data ?? Png).Clone();
	}

	public class Sprite : Object { }
	public class Mesh : Object { }
	public class AudioClip : Object { }

	// Renderer.material returns the very material assigned: materials are never copied.
	public class Renderer : Component
	{
		[SerializeField] bool _enabled = true;
		[SerializeField] Material[] mats = new Material[0];
		public bool enabled { get => _enabled; set => _enabled = value; }
		public Material material
		{
			get => mats.Length > 0 ? mats[0] : null;
			set { if (mats.Length == 0) mats = new[] { value }; else { mats = (Material[])mats.Clone(); mats[0] = value; } }
		}
		public Material sharedMaterial { get => material; set => material = value; }
		public Material[] materials { get => (Material[])mats.Clone(); set => mats = (Material[])(value ?? new Material[0]).Clone(); }
		public Material[] sharedMaterials { get => materials; set => materials = value; }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Collider : Component { }

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public void Play() { }
		public void PlayOneShot(AudioClip clip) { }
	}

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5, fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;

		// The enabled camera on an active object tagged "MainCamera", else the first enabled camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Component c in Scene.comps)
					if (c is Camera cam && cam.enabled && !cam.destroyed && cam.go.activeInHierarchy)
					{
						if (cam.tag == "MainCamera") return cam;
						first ??= cam;
					}
				return first;
			}
		}

		public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.rotation * new Vector3(0, 0, 1));
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		// Hits the object the driver clicked this frame (its collider, or a bare one if it has none).
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = default;
			GameObject g = Input.target;
			if (g == null) return false;
			hit.collider = g.GetComponent<Collider>() ?? new Collider { go = g };
			return true;
		}
	}

	// No network here: a download finishes at once with an error.
	public class WWW
	{
		public WWW(string url) { }
		public bool isDone => true;
		public string error => "no network in this stand-in";
		public Texture2D texture => null;
	}

	public static class Application
	{
		public static bool isMobilePlatform => false;
		public static string persistentDataPath
		{
			get { string p = Path.Combine(Path.GetTempPath(), "standin-persistent-data"); Directory.CreateDirectory(p); return p; }
		}
		// The run ends when the frame is over.
		public static void Quit() => Loop.QuitRequested = true;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message ?? "Null");
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	public static class Time
	{
		public static float time => Scene.frame / 30f;
		public static float deltaTime => Loop.Step;
	}

	public static class Screen
	{
		public static int width => 1280;
		public static int height => 800;
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}
}
