// Stand-in for the Unity 3 engine (UnityEngine), part Host: the host-side API (the Player and the tests) that loads scenes, registers assets, runs frames and feeds input.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Where Debug.Log / LogError / [audio] lines go.</summary>
		public static Action<string> Log = Console.WriteLine;
		public static bool QuitRequested { get; internal set; }

		/// <summary>A fresh world: no objects or assets, time 0, timeScale 1, input cleared, PlayerPrefs in memory and empty, Screen 480x800, Random seeded 0.</summary>
		public static void Reset()
		{
			World.Reset(); Scheduler.Reset(); Physics.Reset(); Resources.assets.Clear();
			Time.Reset(); Input.Reset(); PlayerPrefs.Reset(); Random.Seed(0);
			Screen.SetResolution(480, 800, true);
			RenderTexture.active = null; AudioListener.volume = 1f; AudioListener.pause = false;
			QuitRequested = false;
		}

		/// <summary>When set, PlayerPrefs are loaded from that file now and every change is written there.</summary>
		public static string PrefsFile { get => PlayerPrefs.File; set => PlayerPrefs.File = value; }
		public static void Seed(int seed) => Random.Seed(seed);

		/// <summary>Objects made until EndScene are scene objects; they get Awake/OnEnable at EndScene, in creation order.</summary>
		public static void BeginScene() { World.mode = World.Mode.Scene; }
		public static void EndScene()
		{
			World.mode = World.Mode.Run;
			var pending = new HashSet<GameObject>(World.pendingScene);
			World.pendingScene.Clear();
			foreach (var g in pending) if (g.state == GOState.Loading) g.state = GOState.Live;
			foreach (var mb in World.behaviours.ToArray())
				if (pending.Contains(mb.m_go)) Lifecycle.Refresh(mb);
		}

		/// <summary>Objects made until EndAssets are assets: never awakened, updated or found.</summary>
		public static void BeginAssets() { World.mode = World.Mode.Assets; }
		public static void EndAssets() { World.mode = World.Mode.Run; }
		public static void RegisterAsset(string path, Object asset) { Resources.assets[path] = asset; }

		/// <summary>One frame: Start (first time), FixedUpdate, Update, coroutines, Invokes, animations, trigger contacts, LateUpdate, destruction.</summary>
		public static void Step(float dt = 1f / 30f)
		{
			World.frame++; Time.frameCount++;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.BeginFrame();

			for (int pass = 0; pass < 16; pass++)
			{
				var toStart = World.behaviours.FindAll(mb => !mb.started && Lifecycle.Live(mb));
				if (toStart.Count == 0) break;
				foreach (var mb in toStart)
					if (!mb.started && Lifecycle.Live(mb)) { mb.started = true; Messages.Call(mb, "Start"); }
			}
			var live = World.behaviours.FindAll(mb => mb.started && Lifecycle.Live(mb));
			Run(live, "FixedUpdate");
			Run(live, "Update");
			Scheduler.Tick();
			Scheduler.TickInvokes();
			foreach (var c in World.engineComponents.ToArray())
				if (c is Animation a && a.enabled && !a.destroyed && World.InScene(a.gameObject) && a.gameObject.active) a.Tick();
			Physics.TickTriggers();
			Run(live, "LateUpdate");
			World.ProcessDestroy();
			Input.EndFrame();
		}

		static void Run(List<MonoBehaviour> list, string message)
		{
			foreach (var mb in list)
				if (Lifecycle.Live(mb) && Messages.Has(mb, message)) Messages.Call(mb, message);
		}

		/// <summary>Frames of 1/30 s until that much game time passed (with timeScale 0: that many real frames), or until Application.Quit.</summary>
		public static void Wait(float seconds)
		{
			float end = Time.time + seconds, real = 0f;
			while (Time.time < end - 1e-4f && !QuitRequested)
			{
				if (Time.timeScale == 0f && real >= seconds - 1e-4f) break;
				Step();
				real += 1f / 30f;
				if (real > seconds * 1000f + 10f) break;
			}
		}

		/// <summary>Touch state from the next Step on: press edge when held turns true, release edge when it turns false.</summary>
		public static void SetPointer(float x, float y, bool held) => Input.SetPointer(x, y, held);
		public static void SetKey(KeyCode key, bool held) => Input.SetKey(key, held);

		/// <summary>A message to every behaviour of every active scene object (e.g. OnApplicationPause(true), OnApplicationQuit).</summary>
		public static void Broadcast(string message, object arg = null)
		{
			foreach (var g in World.objects.ToArray())
				if (World.InScene(g) && g.active) Messages.Send(g, message, arg, arg != null, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>Live (not destroyed) scene objects, in creation order.</summary>
		public static IEnumerable<GameObject> SceneObjects => World.objects.FindAll(World.InScene);
	}
}
