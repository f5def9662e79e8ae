// Stand-in for the Unity 3 engine (UnityEngine), part Input: the mouse form of a touch, keys, gyro, Screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public sealed class Gyroscope
	{
		/// <summary>
		/// Always zero in this stub, while Unity's gyroscope reports the gravity it measures.
		/// </summary>
		public Vector3 gravity => Vector3.zero;
	}

	/// <summary>One state a frame, written by the host (Host.SetPointer / SetKey).</summary>
	public static class Input
	{
		static Vector3 pendingPos; static bool pendingHeld;
		static bool held, down, up;
		static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
		static readonly Gyroscope gyroscope = new Gyroscope();

		internal static void Reset()
		{
			pendingPos = mousePosition = Vector3.zero; pendingHeld = held = down = up = false;
			pendingKeys.Clear(); keys.Clear();
		}
		internal static void SetPointer(float x, float y, bool h) { pendingPos = new Vector3(x, y, 0); pendingHeld = h; }
		internal static void SetKey(KeyCode k, bool h) { if (h) pendingKeys.Add(k); else pendingKeys.Remove(k); }

		internal static void BeginFrame()
		{
			mousePosition = pendingPos;
			down = pendingHeld && !held; up = !pendingHeld && held; held = pendingHeld;
			keys.Clear(); keys.UnionWith(pendingKeys);
		}
		internal static void EndFrame() { down = up = false; }

		public static Vector3 mousePosition { get; private set; }
		public static bool GetMouseButton(int b) => b == 0 && held;
		public static bool GetMouseButtonDown(int b) => b == 0 && down;
		public static bool GetMouseButtonUp(int b) => b == 0 && up;

		public static bool GetKey(KeyCode k) => keys.Contains(k);

		/// <summary>
		/// Always 0 in this stub, and GetTouch below always throws, while Unity reports the touches
		/// currently on the screen.
		/// </summary>
		public static int touchCount => 0;
		public static Touch GetTouch(int index) => throw new IndexOutOfRangeException("Index out of bounds.");
		public static Gyroscope gyro => gyroscope;
	}


	public static class Screen
	{
		public static int width { get; private set; } = 480;
		public static int height { get; private set; } = 800;
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
	}
}
