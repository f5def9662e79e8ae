// Stand-in for the Unity 3 engine (UnityEngine), part Misc: Time, Debug, PlayerPrefs, Resources, Application, WWW and small statics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
		internal static void Reset() { time = deltaTime = 0f; timeScale = 1f; frameCount = 0; }
	}

	public static class Debug
	{
		static void Out(string s) => Host.Log?.Invoke(s);
		public static void Log(object message) => Out(message?.ToString() ?? "Null");
		public static void Log(object message, Object context) => Log(message);
		public static void LogError(object message) => Out("[error] " + (message?.ToString() ?? "Null"));
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception e) => Out("[error] " + e);
		/// <summary>
		/// Draws nothing in this stub, while Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 a, Vector3 b, Color c = default, float duration = 0f) { }
	}

	/// <summary>In memory, or kept in the file the host names (written on every change).</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs = new Dictionary<string, object>();
		static string file;

		internal static void Reset() { prefs = new Dictionary<string, object>(); file = null; }
		internal static string File
		{
			get => file;
			set
			{
				file = value; prefs = new Dictionary<string, object>();
				if (file == null || !System.IO.File.Exists(file) || new System.IO.FileInfo(file).Length == 0) return;
				var d = JsonSerializer.Deserialize<Dictionary<string, string[]>>(System.IO.File.ReadAllText(file));
				foreach (var kv in d)
					prefs[kv.Key] = kv.Value[0] == "i" ? int.Parse(kv.Value[1]) : kv.Value[0] == "f" ? float.Parse(kv.Value[1], System.Globalization.CultureInfo.InvariantCulture) : (object)kv.Value[1];
			}
		}

		static void Write()
		{
			if (file == null) return;
			var d = new Dictionary<string, string[]>();
			foreach (var kv in prefs)
				d[kv.Key] = kv.Value switch
				{
					int i => new[] { "i", i.ToString() },
					float f => new[] { "f", f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) },
					_ => new[] { "s", (string)kv.Value },
				};
			System.IO.File.WriteAllText(file, JsonSerializer.Serialize(d));
		}
		/// <summary>
		/// Every Set writes the whole file through Write at once in this stub, while Unity keeps
		/// changes in memory until Save or quit.
		/// </summary>
		static void Set(string key, object v) { prefs[key] = v; Write(); }

		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void DeleteKey(string key) { if (prefs.Remove(key)) Write(); }
		public static void DeleteAll() { prefs.Clear(); Write(); }
		public static void Save() => Write();
	}

	/// <summary>Assets the host registered under a path (case-insensitive).</summary>
	public static class Resources
	{
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		public static Object Load(string path) => path != null && assets.TryGetValue(path, out var a) && a ? a : null;
		public static Object Load(string path, Type systemTypeInstance) { var a = Load(path); return a is not null && systemTypeInstance.IsInstanceOfType(a) ? a : null; }
		/// <summary>
		/// Does nothing in this stub, while Unity frees assets that nothing references any more.
		/// </summary>
		public static void UnloadUnusedAssets() { }
		public static void UnloadAsset(Object assetToUnload) { }
	}

	public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23 }

	public static class Application
	{
		/// <summary>
		/// Only stored in this stub. Host.Step never reads it and advances time by its own dt,
		/// while Unity uses the value to limit the frame rate.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>Ends the Player's run (Host.QuitRequested).</summary>
		public static void Quit() { Host.QuitRequested = true; }
	}

	public static class SystemInfo
	{
		public static string deviceModel => "StandIn Device";
	}
	public static class QualitySettings
	{
		public static int antiAliasing { get; set; }
	}
	public static class Handheld
	{
		/// <summary>
		/// Does nothing in this stub, while Unity vibrates the handheld device.
		/// </summary>
		public static void Vibrate() { }
	}
	public static class Gizmos
	{
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	/// <summary>A real HTTP GET. Header keys upper-case, as Unity gives them; "STATUS" holds the status line.</summary>
	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task task;
		byte[] data = new byte[0];
		public string url { get; }
		public string error { get; private set; }
		public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();

		public WWW(string url)
		{
			this.url = url;
			task = Task.Run(() => Fetch(url));
		}

		async Task Fetch(string u)
		{
			try
			{
				using var resp = await client.GetAsync(u).ConfigureAwait(false);
				var h = new Dictionary<string, string>();
				h["STATUS"] = $"HTTP/{resp.Version} {(int)resp.StatusCode} {resp.ReasonPhrase}";
				foreach (var kv in resp.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
				foreach (var kv in resp.Content.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
				var body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				lock (responseHeaders) { foreach (var kv in h) responseHeaders[kv.Key] = kv.Value; data = body; }
				if ((int)resp.StatusCode >= 400) error = $"{(int)resp.StatusCode} {resp.ReasonPhrase}";
			}
			catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
		}

		/// <summary>Blocks (at most the timeout) until the request ended; the host's frames call it so runs do not depend on timing.</summary>
		internal void WaitDone() { try { task.Wait(TimeSpan.FromSeconds(11)); } catch { } }

		public bool isDone => task.IsCompleted;
		public byte[] bytes => isDone ? data : new byte[0];
		public string text => isDone ? Encoding.UTF8.GetString(data) : "";
	}
}
