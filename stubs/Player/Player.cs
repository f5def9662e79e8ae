// The start (stand-in for the Unity player): builds the first scene, runs frames of 1/30 s and turns
// commands into input. The tests drive the same class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public class Player
{
	public const float Frame = 1f / 30f;
	public string PrefsFile;
	public int Seed;
	public string DateUrl = "http://127.0.0.1:9/";
	public bool DebugPanel;
	public bool Capture;
	public bool Quitted;
	/// <summary>Runs after the engine's reset, before the scene loads (the tests set saved data here).</summary>
	public Action Prepare;

	public void Start()
	{
		Host.Reset();
		if (PrefsFile != null) Host.PrefsFile = PrefsFile;
		Host.Seed(Seed);
		if (Prepare != null) Prepare();
		if (Capture) Scene.BuildCapture(this); else Scene.Build(this);
		Host.Step(Frame);
	}

	public string Run(string line)
	{
		string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return "";
		switch (w[0])
		{
			case "tap": Tap(w[1]); break;
			case "drag": Drag(w[1], w[2]); break;
			case "press": Press(F(w[1]), F(w[2])); break;
			case "move": Move(F(w[1]), F(w[2])); break;
			case "release": Release(); break;
			case "wait": Wait(F(w[1])); break;
			case "back": Back(); break;
			case "pause": Pause(); break;
			case "resume": Resume(); break;
			case "quit": Quit(); break;
			case "screen": return Screen();
			default: return "unknown command " + w[0] + "\n";
		}
		return "";
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>The front-most active object of that name with an enabled collider.</summary>
	public static GameObject Find(string name)
	{
		GameObject best = null;
		foreach (GameObject go in Host.SceneObjects)
			if (go.name == name && go.active && go.collider != null && go.collider.enabled
				&& (best == null || go.transform.position.z < best.transform.position.z))
				best = go;
		if (best == null) throw new ArgumentException("nothing to tap named " + name);
		return best;
	}

	public static Vector3 ScreenOf(GameObject go)
	{
		Vector3 center = go.transform.position;
		BoxCollider box = go.collider as BoxCollider;
		SphereCollider sphere = go.collider as SphereCollider;
		Vector3 c = box != null ? box.center : sphere != null ? sphere.center : Vector3.zero;
		Vector3 s = go.transform.lossyScale;
		center += new Vector3(c.x * s.x, c.y * s.y, 0);
		return Camera.main.WorldToScreenPoint(center);
	}

	public void Tap(string name)
	{
		Vector3 p = ScreenOf(Find(name));
		Press(p.x, p.y);
		Release();
	}

	public void Drag(string from, string to)
	{
		Vector3 a = ScreenOf(Find(from));
		Vector3 b = ScreenOf(Find(to));
		Press(a.x, a.y);
		for (int i = 1; i <= 10; i++)
			Move(a.x + (b.x - a.x) * i / 10, a.y + (b.y - a.y) * i / 10);
		Release();
	}

	float mX, mY;
	public void Press(float x, float y) { mX = x; mY = y; Host.SetPointer(x, y, true); Host.Step(Frame); }
	public void Move(float x, float y) { mX = x; mY = y; Host.SetPointer(x, y, true); Host.Step(Frame); }
	public void Release() { Host.SetPointer(mX, mY, false); Host.Step(Frame); }
	public void Wait(float seconds) { Host.Wait(seconds); }

	public void Back()
	{
		Host.SetKey(KeyCode.Escape, true);
		Host.Step(Frame);
		Host.SetKey(KeyCode.Escape, false);
		Host.Step(Frame);
	}

	public void Pause() { Host.Broadcast("OnApplicationPause", true); Host.Step(Frame); }
	public void Resume() { Host.Broadcast("OnApplicationPause", false); Host.Step(Frame); }
	public void Quit() { Host.Broadcast("OnApplicationQuit"); Quitted = true; }

	/// <summary>What would be seen: each active object showing text; each tappable object with a screen point where a
	/// press reaches it (or its centre and "covered") and its active parts that the scene tags "Screen"; each other
	/// active object tagged "Screen" with its screen point, its sprite's frame (from 1) when its clip has several and
	/// its x-scale as a fill when that is not 1.</summary>
	public string Screen()
	{
		var sb = new StringBuilder();
		foreach (GameObject go in Host.SceneObjects)
		{
			if (!go.active) continue;
			exSpriteFont font = go.GetComponent<exSpriteFont>();
			if (font != null && font.enabled && !string.IsNullOrEmpty(font.text))
				sb.Append(go.name).Append(": ").Append(font.text.Replace("\n", " / ")).Append('\n');
			if (Tappable(go))
			{
				sb.Append('[').Append(go.name).Append("] ").Append(PressPoint(go));
				foreach (Transform part in go.GetComponentsInChildren<Transform>())
					if (part.gameObject != go && part.tag == "Screen") sb.Append(' ').Append(part.name);
				sb.Append('\n');
			}
			else if (go.tag == "Screen" && !UnderTappable(go))
			{
				sb.Append('(').Append(go.name).Append(") ").Append(XY(Camera.main.WorldToScreenPoint(go.transform.position)));
				exSprite sprite = go.GetComponent<exSprite>();
				exSpriteAnimation anim = go.GetComponent<exSpriteAnimation>();
				if (sprite != null && anim != null && anim.defaultAnimation != null && anim.defaultAnimation.frameInfos.Count > 1)
					sb.Append(" #").Append(sprite.index + 1);
				if (go.transform.localScale.x != 1) sb.Append(' ').Append(Math.Round(go.transform.localScale.x * 100)).Append('%');
				sb.Append('\n');
			}
		}
		return sb.ToString();
	}

	static bool Tappable(GameObject go) { return go.collider != null && go.collider.enabled; }

	static bool UnderTappable(GameObject go)
	{
		for (Transform t = go.transform.parent; t != null; t = t.parent)
			if (t.gameObject.active && Tappable(t.gameObject)) return true;
		return false;
	}

	static string XY(Vector3 p) { return string.Format(CultureInfo.InvariantCulture, "{0:0},{1:0}", p.x, p.y); }

	/// <summary>The collider's centre when a press there reaches it, else the first such point of a 16 x 16 grid
	/// over it, row by row from the top, each row from its middle out.</summary>
	static string PressPoint(GameObject go)
	{
		Vector3 c = ScreenOf(go);
		if (Reaches(go, c.x, c.y)) return XY(c);
		Vector3 s = go.transform.lossyScale;
		BoxCollider box = go.collider as BoxCollider;
		SphereCollider sphere = go.collider as SphereCollider;
		float r = sphere != null ? sphere.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)) : 0;
		float w = box != null ? Math.Abs(box.size.x * s.x) : 2 * r, h = box != null ? Math.Abs(box.size.y * s.y) : 2 * r;
		for (int j = 0; j < 16; j++)
			for (int k = 0; k < 16; k++)
			{
				int i = k % 2 == 0 ? 8 + k / 2 : 7 - k / 2;
				float x = c.x - w / 2 + w * (i + 0.5f) / 16, y = c.y + h / 2 - h * (j + 0.5f) / 16;
				if (Reaches(go, x, y)) return XY(new Vector3(x, y, 0));
			}
		return XY(c) + " covered";
	}

	static bool Reaches(GameObject go, float x, float y)
	{
		RaycastHit hit;
		return Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(x, y, 0)), out hit) && hit.collider == go.collider;
	}

	/// <summary>The text of the first active label of that name, or null.</summary>
	public static string Text(string name)
	{
		foreach (GameObject go in Host.SceneObjects)
			if (go.name == name && go.active && go.GetComponent<exSpriteFont>() != null)
				return go.GetComponent<exSpriteFont>().text;
		return null;
	}
}
