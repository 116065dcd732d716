// Stand-in for UnityEngine's static services: Time, Debug, Random, Resources, PlayerPrefs, JsonUtility,
// Application, QualitySettings, Input, KeyCode and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		public static void InitState(int seed) => rng = new System.Random(seed);
		public static float value => (float)rng.NextDouble();
		/// <summary>
		/// Unlike Unity, whose float Range can return max itself, this stub never returns max,
		/// because NextDouble stays below 1.
		/// </summary>
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
	}

	public class Sprite : Object { }
	public class Mesh : Object { }
	public class AudioClip : Object
	{
		public float length { get; set; }
	}
	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text) { this.text = text; }
		public override string ToString() => text;
	}

	public static class Resources
	{
		internal static readonly Dictionary<(Type, string), Object> cache = new Dictionary<(Type, string), Object>();

		/// <summary>TextAsset: Resources/&lt;path&gt;.txt beside the program (null if missing); other assets: a blank placeholder.</summary>
		public static T Load<T>(string path) where T : Object
		{
			if (cache.TryGetValue((typeof(T), path), out var hit) && hit) return (T)hit;
			Object asset;
			// Unity returns null for any asset that is not found, but this stub returns null only
			// for a missing TextAsset file. It builds a placeholder for every other type, and a
			// GameObject becomes a prefab with a MeshFilter holding an empty Mesh named by the
			// path.
			if (typeof(T) == typeof(TextAsset))
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
				if (!File.Exists(file)) return null;
				asset = new TextAsset(File.ReadAllText(file));
			}
			else if (typeof(T) == typeof(GameObject))
			{
				var go = new GameObject(path);
				go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = path };
				asset = Engine.MakePrefab(go);
			}
			else asset = (Object)Activator.CreateInstance(typeof(T), true);
			asset.name = path.Split('/').Last();
			cache[(typeof(T), path)] = asset;
			return (T)asset;
		}
	}

	public static class PlayerPrefs
	{
		static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
		static Dictionary<string, object> prefs;

		/// <summary>The one file the prefs are kept in (JSON: {"string":{..},"float":{..}}); setting it drops what was loaded.</summary>
		public static string FilePath { get => path; set { path = value; prefs = null; } }
		internal static void Reload() => prefs = null;

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (!File.Exists(path)) return prefs;
				var file = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, JsonElement>>>(File.ReadAllText(path));
				foreach (var (kind, entries) in file)
					foreach (var (k, v) in entries)
						prefs[k] = kind == "float" ? v.GetSingle() : v.GetString();
				return prefs;
			}
		}
		static T Get<T>(string key, T def) => Prefs.TryGetValue(key, out var v) && v is T t ? t : def;

		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void DeleteKey(string key) => Prefs.Remove(key);
		public static void SetString(string key, string value) => Prefs[key] = value ?? "";
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static void SetFloat(string key, float value) => Prefs[key] = value;
		public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
		/// <summary>
		/// Only this call writes the prefs file in this stub, while Unity also writes PlayerPrefs
		/// to disk when the application quits.
		/// </summary>
		public static void Save()
		{
			var file = new Dictionary<string, Dictionary<string, object>> { ["string"] = new(), ["float"] = new() };
			foreach (var (k, v) in Prefs) file[v is float ? "float" : "string"][k] = v;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllText(path, JsonSerializer.Serialize(file));
		}
	}

	public static class JsonUtility
	{
		public static string ToJson(object obj) => obj == null ? "" : ToNode(obj).ToJsonString();
		public static T FromJson<T>(string json) => (T)FromNode(JsonNode.Parse(json), typeof(T), null);

		static IEnumerable<FieldInfo> Fields(Type t) => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Supported(f.FieldType));

		static bool Supported(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Supported(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Supported(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType && t.Namespace == "UnityEngine"
				|| t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t);
		}

		static JsonNode ToNode(object v)
		{
			switch (v)
			{
				case null: return null;
				case string s: return JsonValue.Create(s);
				case bool b: return JsonValue.Create(b);
				case Enum e: return JsonValue.Create(Convert.ToInt64(e));
				case float f: return float.IsFinite(f) ? JsonValue.Create(f) : JsonValue.Create(f.ToString(System.Globalization.CultureInfo.InvariantCulture));
				case double d: return double.IsFinite(d) ? JsonValue.Create(d) : JsonValue.Create(d.ToString(System.Globalization.CultureInfo.InvariantCulture));
				case IList list:
					var a = new JsonArray();
					foreach (var x in list) a.Add(ToNode(x));
					return a;
			}
			if (v.GetType().IsPrimitive) return JsonValue.Create(Convert.ToDecimal(v));
			var o = new JsonObject();
			foreach (var f in Fields(v.GetType()))
			{
				object x = f.GetValue(v);
				if (x == null) x = f.FieldType == typeof(string) ? "" : f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType, true);
				o[f.Name] = ToNode(x);
			}
			return o;
		}

		static object FromNode(JsonNode n, Type t, object existing)
		{
			if (n == null) return t.IsValueType ? Activator.CreateInstance(t) : t == typeof(string) ? null : existing;
			if (t == typeof(string)) return n.GetValue<string>();
			if (t.IsEnum) return Enum.ToObject(t, n.GetValue<long>());
			if (t.IsPrimitive)
			{
				var j = n.AsValue();
				if (t == typeof(bool)) return j.GetValue<bool>();
				if (j.GetValueKind() == JsonValueKind.String) return Convert.ChangeType(double.Parse(j.GetValue<string>(), System.Globalization.CultureInfo.InvariantCulture), t);
				return Convert.ChangeType(j.GetValue<decimal>(), t, System.Globalization.CultureInfo.InvariantCulture);
			}
			if (t.IsArray)
			{
				var src = n.AsArray();
				var a = Array.CreateInstance(t.GetElementType(), src.Count);
				for (int i = 0; i < src.Count; i++) a.SetValue(FromNode(src[i], t.GetElementType(), null), i);
				return a;
			}
			if (typeof(IList).IsAssignableFrom(t))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (var x in n.AsArray()) l.Add(FromNode(x, t.GetGenericArguments()[0], null));
				return l;
			}
			object obj = existing ?? Activator.CreateInstance(t, true);
			if (n is JsonObject o)
				foreach (var f in Fields(t))
					if (o.TryGetPropertyValue(f.Name, out var fv)) f.SetValue(obj, FromNode(fv, f.FieldType, f.GetValue(obj)));
			return obj;
		}
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// This stub only prints the URL, where Unity opens it.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
	}

	public static class QualitySettings
	{
		public static float shadowDistance { get; set; } = 150;
		public static int vSyncCount { get; set; } = 1;
	}

	/// <summary>
	/// This stub has just five key codes, with the same numbers Unity uses, while Unity's KeyCode
	/// enum has many more.
	/// </summary>
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

	/// <summary>Input set by the host: a press or release shows in GetXDown/GetXUp during the next frame only.</summary>
	public static class Input
	{
		class Key { public bool down; public int downFrame = -1, upFrame = -1; }
		static readonly Dictionary<object, Key> keys = new Dictionary<object, Key>();
		public static Vector3 mousePosition { get; set; }

		static Key Of(object k) => keys.TryGetValue(k, out var s) ? s : keys[k] = new Key();
		static void Set(object k, bool down)
		{
			var s = Of(k);
			if (s.down == down) return;
			s.down = down;
			if (down) s.downFrame = Time.frameCount + 1; else s.upFrame = Time.frameCount + 1;
		}
		internal static void Reset() { keys.Clear(); mousePosition = Vector3.zero; }

		public static void SetMouseButton(int button, bool down) => Set(button, down);
		public static void SetKey(KeyCode key, bool down) => Set(key, down);
		public static bool GetMouseButtonDown(int button) => Of(button).downFrame == Time.frameCount;
		public static bool GetMouseButtonUp(int button) => Of(button).upFrame == Time.frameCount;
		public static bool GetKeyDown(KeyCode key) => Of(key).downFrame == Time.frameCount;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}
}
