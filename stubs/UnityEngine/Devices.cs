// Stand-in for the Unity engine: time, input, screen, application, saved values, resources,
// downloads and the components that the scripts use. Output devices print one line each.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public static class Time {
		public static float timeScale = 1, time, realtimeSinceStartup;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount;
		public static float deltaTime { get { return timeScale / 60f; } }
		internal static void Advance() { time += deltaTime; realtimeSinceStartup += 1 / 60f; frameCount++; }
		internal static void Reset() { timeScale = 1; time = realtimeSinceStartup = 0; frameCount = 0; }
	}

	public struct Touch {
		public Vector2 position;
	}

	public enum KeyCode { None, Escape }

	public static class Input {
		public static Touch[] touches = new Touch[0];
		public static Vector3 acceleration;
		public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
	}

	public static class Screen {
		public static int width = 720, height = 1280, sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1, SystemSetting = -2;
	}

	public static class Application {
		public static int loadedLevel;
		public static void LoadLevel(int index) { Engine.sceneToLoad = index; }
		public static void Quit() { Engine.Print("Quit"); }
		public static void OpenURL(string url) { Engine.Print("Open URL: " + url); }
	}

	public static class Debug {
		public static void Log(object message) { Engine.Print("Log: " + message); }
	}

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public static class GUI {
		public static Color color = Color.white;
		/// <summary>What OnGUI drew in the last frame.</summary>
		public static List<string> drawn = new List<string>();
		public static void DrawTexture(Rect r, Texture t) { drawn.Add("Texture " + t?.name + " " + r + " " + color); }
		public static void DrawTexture(Rect r, Texture t, ScaleMode mode, bool alphaBlend, float aspect) { DrawTexture(r, t); }
		public static void Box(Rect r, string text) { drawn.Add("Box " + r + " " + color); }
	}

	public class Texture : Object {
		public int width, height;
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		internal static Texture2D FromPng(string name, byte[] png) {
			if (png == null || png.Length < 24) return null;
			return new Texture2D(png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19], png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]) { name = name };
		}
	}

	public class Sprite : Object {
		public Texture2D texture;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
			return new Sprite { texture = texture, name = texture.name };
		}
	}

	public class Font : Object { }

	public static class Resources {
		/// <summary>A prefab that the host registered, else a PNG under Resources next to the program.</summary>
		public static Object Load(string path, Type type) {
			if (Engine.prefabs.TryGetValue(path, out var prefab)) return prefab;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
			if (!File.Exists(file)) return null;
			var texture = Texture2D.FromPng(Path.GetFileName(path), File.ReadAllBytes(file));
			return type == typeof(Sprite) ? new Sprite { texture = texture, name = texture.name } : texture;
		}
		public static Object GetBuiltinResource(Type type, string path) { return new Font { name = path }; }
	}

	/// <summary>Kept in memory and written through to a file next to the program.</summary>
	public static class PlayerPrefs {
		static string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, int> values = File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; Save(); }
		public static void DeleteAll() { values.Clear(); Save(); }
		static void Save() { File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value)); }
	}

	public class AudioClip : Object { }

	public static class AudioListener {
		public static float volume = 1;
	}

	public class AudioSource : Behaviour {
		public void PlayOneShot(AudioClip clip, float volume = 1) {
			Engine.Print("Sound: " + clip?.name + " volume " + (volume * AudioListener.volume).ToString("0.##"));
		}
	}

	public class AnimationState {
		public WrapMode wrapMode;
	}

	public class Animation : Behaviour {
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationState this[string name] {
			get { return states.TryGetValue(name, out var s) ? s : states[name] = new AnimationState(); }
		}
		public bool Play(string name) {
			Engine.Print("Animation: " + name + " on " + gameObject.name + " (" + this[name].wrapMode + ")");
			return true;
		}
	}

	public class Material : Object {
		public Vector2 mainTextureOffset;
	}

	public class MeshRenderer : Component {
		public Material[] sharedMaterials = new Material[0];
		bool ownCopies;
		/// <summary>The first read gives the renderer its own copies of the shared materials.</summary>
		public Material[] materials {
			get {
				if (!ownCopies) sharedMaterials = sharedMaterials.Select(m => new Material { name = m.name + " (Instance)", mainTextureOffset = m.mainTextureOffset }).ToArray();
				ownCopies = true;
				return sharedMaterials;
			}
		}
	}

	public class Camera : Behaviour {
		public Color backgroundColor;
		public float fieldOfView = 60;
		public static Camera main {
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
		}
	}

	[Flags]
	public enum RigidbodyConstraints {
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public float mass = 1;
		public RigidbodyConstraints constraints;
		/// <summary>Unity's default force mode: the change of velocity is force times the fixed step over the mass.</summary>
		public void AddForce(Vector3 force) { velocity += force * (Time.fixedDeltaTime / mass); }
	}

	public class Collider : Component { }

	public class CharacterJoint : Component {
		public float breakForce = float.PositiveInfinity;
	}

	public class Collision {
		public GameObject gameObject;
		public Vector3 relativeVelocity;
	}

	public class CanvasRenderer : Component { }

	public enum TextAnchor { UpperLeft, MiddleCenter }

	public class WaitForSeconds {
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>Downloads for real, over HTTP or from a file URL; the download is over when the constructor returns.</summary>
	public class WWW {
		static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		Task<byte[]> download;
		string url;
		public WWW(string url) {
			this.url = url;
			download = url.StartsWith("file://") ? Task.Run(() => File.ReadAllBytes(new Uri(url).LocalPath)) : client.GetByteArrayAsync(url);
			((IAsyncResult)download).AsyncWaitHandle.WaitOne();
		}
		public bool isDone { get { return download.IsCompleted; } }
		public string error { get { return download.IsFaulted ? download.Exception.InnerException.Message : null; } }
		public byte[] bytes { get { return download.IsCompletedSuccessfully ? download.Result : null; } }
		public string text { get { return bytes == null ? null : System.Text.Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture { get { return Texture2D.FromPng(Path.GetFileName(url), bytes); } }
	}
}
