// Stand-in for the Unity engine's services and small components: Time, Input, Debug, Application, Screen, SystemInfo, Resources, assets, audio, animation, camera, 2D physics, the Android bridge and the scene manager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public enum KeyCode { Escape = 27 }

	public static class Input {
		public static bool GetKeyDown(KeyCode key) => Engine.keysNow.Contains(key);
		/// <summary>
		/// This is the same as GetKeyDown: true only in the frame the key was sent. Unity's GetKey
		/// stays true for as long as the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) => Engine.keysNow.Contains(key);
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine(message);
		public static void LogException(Exception e) => Console.Error.WriteLine(e);
	}

	public static class Application {
		public static bool isEditor => false;
		public static bool isWebPlayer => false;
		public static int targetFrameRate { get; set; } = -1;

		public static string persistentDataPath {
			get {
				string dir = Environment.GetEnvironmentVariable("GAPLE_DATA");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "data");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static void LoadLevel(string name) => Engine.pendingScene = name;
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
		public static void Quit() {
			Debug.Log("Application.Quit");
			Engine.QuitRequested = true;
		}
	}

	public static class Security {
		public static bool PrefetchSocketPolicy(string ip, int atPort, int timeout) => true;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class Screen {
		public static int width => 1280;
		public static int height => 720;
		public static bool fullScreen { get; set; } = true;
		public static int sleepTimeout { get; set; }
	}

	public static class SystemInfo {
		public static string deviceUniqueIdentifier => "stand-in-device";
	}

	public static class Resources {
		// Text assets come from the Resources folder beside the program; sounds and pictures are blank.
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		public static Object Load(string path, Type type) {
			if (type == typeof(TextAsset)) {
				string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
				string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault() : null;
				return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			}
			Object blank = (Object)Activator.CreateInstance(type, true);
			blank.name = Path.GetFileName(path);
			return blank;
		}
	}

	public class TextAsset : Object {
		readonly byte[] data;
		public TextAsset() : this(new byte[0]) { }
		internal TextAsset(byte[] data) { this.data = data; }
		public string text => System.Text.Encoding.UTF8.GetString(data);
	}

	public class Texture2D : Object {
		public int width { get; set; }
		public int height { get; set; }

		public Texture2D() { }
		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}

		// Reads the size from a PNG or JPEG header; the pixels themselves are not kept.
		public bool LoadImage(byte[] data) {
			if (data == null) return false;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G') {
				width = Big(data, 16, 4);
				height = Big(data, 20, 4);
				return true;
			}
			if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8) {
				for (int i = 2; i + 9 < data.Length;) {
					if (data[i] != 0xFF) return false;
					byte m = data[i + 1];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) {
						height = Big(data, i + 5, 2);
						width = Big(data, i + 7, 2);
						return true;
					}
					i += 2 + Big(data, i + 2, 2);
				}
			}
			return false;
		}

		static int Big(byte[] d, int at, int n) {
			int v = 0;
			for (int i = 0; i < n; i++) v = v << 8 | d[at + i];
			return v;
		}
	}

	public class Sprite : Object {
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture?.name };
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop, even for a clip that is not looped. Unity clears it
		/// when the clip ends.
		/// </summary>
		public void Play() => isPlaying = clip != null;
		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip c) { }
	}

	public class Animator : Behaviour {
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) => bools[name] = value;
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
	}

	public class Camera : Behaviour {
		static Camera fallback;
		public float aspect => (float)Screen.width / Screen.height;
		/// <summary>
		/// With no object tagged MainCamera this gives a shared blank camera. Unity gives null.
		/// </summary>
		public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>() ?? (fallback ??= new Camera());
	}

	public class Collider2D : Behaviour {
		// Touching: the world-space boxes of the two objects' rectangles overlap (rotation ignored).
		public bool IsTouching(Collider2D other) {
			if (other == null) return false;
			Vector3 a = transform.position, b = other.transform.position;
			Vector2 sa = Size(this), sb = Size(other);
			return Math.Abs(a.x - b.x) * 2 <= sa.x + sb.x && Math.Abs(a.y - b.y) * 2 <= sa.y + sb.y;
		}

		static Vector2 Size(Collider2D c) {
			Vector2 s = ((RectTransform)c.transform).sizeDelta;
			Vector3 l = c.transform.lossyScale;
			return new Vector2(Math.Abs(s.x * l.x), Math.Abs(s.y * l.y));
		}
	}

	public class BoxCollider2D : Collider2D { }

	public class PolygonCollider2D : Collider2D { }

	// The Android bridge: calls return default values; a Java class with a stand-in of its native side
	// (stubs/ValuePotion) has its calls passed on to it.
	public class AndroidJavaObject : IDisposable {
		static readonly Dictionary<string, Action<string, object[]>> natives = new() { [ValuePotion.VPUnityBinder.Class] = ValuePotion.VPUnityBinder.Call };
		readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		public void Call(string methodName, params object[] args) { if (natives.TryGetValue(className ?? "", out var native)) native(methodName, args); }
		public T Call<T>(string methodName, params object[] args) => Blank<T>();
		public void CallStatic(string methodName, params object[] args) { }
		public T GetStatic<T>(string fieldName) => Blank<T>();
		T Blank<T>() => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className) : default;
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.SceneManagement {
	// Only named, by Main.cs's using aliases.
	public struct Scene { }
	public static class SceneManager { }
}
