// Stand-in for the iTween tweening plug-in: a small working replacement written from its callers in src/.
// Each tween is an iTween component added to the tweened object; it advances in Update with game time
// (Time.deltaTime), eases linearly, and on finishing sets the exact end value, sends "oncomplete" and removes itself.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeInOutCirc, easeInBack, easeOutBack, easeInOutBack, easeOutBounce }
	public enum LoopType { none, loop, pingPong }

	enum Kind { Move, MoveFrom, MoveBy, Scale, ScaleFrom, ScaleBy, Rotate, RotateBy, Fade, Value, PunchScale, PunchPosition, Shake }

	Kind kind;
	Dictionary<string, object> args;
	float time = 1, delay, elapsed;
	LoopType loop;
	bool local, started, stopped, reverse;
	Vector3 from, to;          // position / scale / euler angles / shake-punch amount (x = alpha for Fade)
	Vector3 offset, lastSet;   // punch / shake: the offset last applied and the value it gave
	int shakes;
	Vector3[] path;            // MoveTo along a path: the points passed through, from the start position
	object vFrom, vTo;         // ValueTo ends: float, int, Color or Vector3

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable(StringComparer.OrdinalIgnoreCase);
		// An unpaired last argument is dropped silently. iTween's own Hash reports an error and
		// returns null for an odd count.
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveFrom); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
	public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleFrom); }
	public static void ScaleFrom(GameObject target, Vector3 scale, float time) { ScaleFrom(target, Hash("scale", scale, "time", time)); }
	public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleBy); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }
	public static void RotateBy(GameObject target, Vector3 amount, float time) { Launch(target, Hash("amount", amount, "time", time), Kind.RotateBy); }
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Fade); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, Kind.PunchScale); }
	public static void PunchScale(GameObject target, Vector3 amount, float time) { PunchScale(target, Hash("amount", amount, "time", time)); }
	public static void PunchPosition(GameObject target, Hashtable args) { Launch(target, args, Kind.PunchPosition); }
	public static void PunchPosition(GameObject target, Vector3 amount, float time) { PunchPosition(target, Hash("amount", amount, "time", time)); }
	public static void ShakePosition(GameObject target, Vector3 amount, float time) { Launch(target, Hash("amount", amount, "time", time), Kind.Shake); }

	/// <summary>Stops every tween on the object where it stands (no callbacks).</summary>
	public static void Stop(GameObject target)
	{
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>()) t.Kill();
	}

	static void Launch(GameObject target, Hashtable hash, Kind kind)
	{
		if (target == null) return;
		var t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry e in hash) t.args[e.Key.ToString()] = e.Value;
		if (t.Has("time")) t.time = Mathf.Max(0, t.Float("time"));
		if (t.Has("delay")) t.delay = t.Float("delay");
		if (t.Has("looptype")) t.loop = t.args["looptype"] is LoopType l ? l : (LoopType)Enum.Parse(typeof(LoopType), t.args["looptype"].ToString(), true);
		t.local = t.Has("islocal") && Convert.ToBoolean(t.args["islocal"]);
		if (t.delay <= 0) t.Begin();
	}

	bool Has(string key) { return args.ContainsKey(key) && args[key] != null; }
	float Float(string key) { return Convert.ToSingle(args[key]); }

	Vector3 Vec(string key)
	{
		object v = args[key];
		if (v is Transform tr) return kind == Kind.Scale || kind == Kind.ScaleFrom ? tr.localScale : kind == Kind.Rotate ? tr.rotation.eulerAngles : tr.position;
		return (Vector3)v;
	}

	// The end as the keys give it: key (a Vector3 or Transform), else x/y/z over the given vector.
	Vector3 Target(string key, Vector3 start) { return Has(key) ? Vec(key) : XYZ(start); }

	Vector3 XYZ(Vector3 v)
	{
		if (Has("x")) v.x = Float("x");
		if (Has("y")) v.y = Float("y");
		if (Has("z")) v.z = Float("z");
		return v;
	}

	Vector3 Position { get { return local ? transform.localPosition : transform.position; } set { if (local) transform.localPosition = value; else transform.position = value; } }
	Vector3 Euler { get { return (local ? transform.localRotation : transform.rotation).eulerAngles; } set { if (local) transform.localRotation = Quaternion.Euler(value); else transform.rotation = Quaternion.Euler(value); } }

	exSprite Sprite { get { return GetComponent<exSprite>(); } }

	static bool SameProperty(Kind a, Kind b)
	{
		int Group(Kind k) { return k <= Kind.MoveBy ? 0 : k <= Kind.ScaleBy ? 1 : k <= Kind.RotateBy ? 2 : k == Kind.Fade ? 3 : -1 - (int)k; }
		return Group(a) == Group(b);
	}

	void Begin()
	{
		started = true;
		// A starting tween replaces running ones on this object that drive the same property (ValueTo never conflicts).
		if (kind != Kind.Value)
			foreach (iTween o in GetComponents<iTween>())
				if (o != this && o.started && !o.stopped && SameProperty(o.kind, kind)) o.Kill();
		switch (kind)
		{
			case Kind.Move:
			case Kind.MoveFrom:
				from = Position;
				if (Has("path"))
				{
					var pts = new List<Vector3>();
					pts.Add(from);
					foreach (object p in (IEnumerable)args["path"]) pts.Add(p is Transform pt ? pt.position : (Vector3)p);
					path = pts.ToArray();
					to = path[path.Length - 1];
				}
				else to = Target("position", from);
				if (kind == Kind.MoveFrom)
				{
					Vector3 s = from; from = to; to = s;
					if (path != null) Array.Reverse(path);
					Position = from;
				}
				if (Has("speed")) time = Float("speed") > 0 ? PathLength() / Float("speed") : 0;
				break;
			case Kind.MoveBy:
				from = Position;
				to = from + Target("amount", Vector3.zero);
				if (Has("speed")) time = Float("speed") > 0 ? PathLength() / Float("speed") : 0;
				break;
			case Kind.Scale:
			case Kind.ScaleFrom:
				from = transform.localScale;
				to = Target("scale", from);
				if (kind == Kind.ScaleFrom) { Vector3 s = from; from = to; to = s; transform.localScale = from; }
				break;
			case Kind.ScaleBy:
				from = transform.localScale;
				to = Vector3.Scale(from, Target("amount", Vector3.one));
				break;
			case Kind.Rotate:
				from = Euler;
				to = Target("rotation", from);
				for (int i = 0; i < 3; i++) to[i] = from[i] + Mathf.Repeat(to[i] - from[i] + 180f, 360f) - 180f;  // the short way round
				break;
			case Kind.RotateBy:
				from = Euler;
				to = from + Target("amount", Vector3.zero) * 360f;
				break;
			case Kind.Fade:
				// Alpha is read from and written to the exSprite's color only. iTween's FadeTo
				// works on the renderer's material color and on GUI textures, GUI text and lights,
				// so an object without an exSprite stays unchanged here.
				exSprite sp = Sprite;
				from = new Vector3(sp != null ? sp.color.a : 1, 0, 0);
				to = new Vector3(Has("alpha") ? Float("alpha") : Has("amount") ? Float("amount") : 0, 0, 0);
				break;
			case Kind.Value:
				vFrom = Has("from") ? args["from"] : 0f;
				vTo = Has("to") ? args["to"] : 0f;
				break;
			case Kind.PunchScale:
			case Kind.PunchPosition:
			case Kind.Shake:
				from = lastSet = kind == Kind.PunchScale ? transform.localScale : transform.position;
				to = Target("amount", Vector3.zero);
				break;
		}
		Send("onstart", null);
		if (time <= 0) Step(0);
	}

	float PathLength()
	{
		if (path == null) return Vector3.Distance(from, to);
		float len = 0;
		for (int i = 1; i < path.Length; i++) len += Vector3.Distance(path[i - 1], path[i]);
		return len;
	}

	void Update()
	{
		if (args == null) { Kill(); return; }   // a copy made by Instantiate carries no tween
		if (stopped) return;
		if (!started)
		{
			delay -= Time.deltaTime;
			if (delay > 0) return;
			Begin();
			return;
		}
		Step(Time.deltaTime);
	}

	void Step(float dt)
	{
		if (stopped) return;
		elapsed += dt;
		bool end = elapsed >= time;
		float p = end ? 1 : elapsed / time;
		object value = Apply(reverse ? 1 - p : p);
		Send("onupdate", value);
		if (!end || stopped) return;
		if (loop == LoopType.none)
		{
			Kill();
			Send("oncomplete", null);
			return;
		}
		elapsed = 0;
		if (loop == LoopType.pingPong) reverse = !reverse;
	}

	// Sets the tweened property at fraction p (0 start, 1 end) and returns ValueTo's value.
	object Apply(float p)
	{
		switch (kind)
		{
			case Kind.Move:
			case Kind.MoveFrom:
			case Kind.MoveBy:
				Position = p >= 1 ? to : p <= 0 ? from : AlongPath(p);
				break;
			case Kind.Scale:
			case Kind.ScaleFrom:
			case Kind.ScaleBy:
				transform.localScale = p >= 1 ? to : Vector3.Lerp(from, to, p);
				break;
			case Kind.Rotate:
			case Kind.RotateBy:
				Euler = p >= 1 ? to : from + (to - from) * p;
				break;
			case Kind.Fade:
				exSprite sp = Sprite;
				if (sp != null) { Color c = sp.color; c.a = from.x + (to.x - from.x) * p; sp.color = c; }
				break;
			case Kind.PunchScale:
			case Kind.PunchPosition:
			case Kind.Shake:
				// An offset decaying to nothing over the base it began at; the base follows what others move meanwhile.
				Vector3 cur = kind == Kind.PunchScale ? transform.localScale : transform.position;
				if (!cur.Equals(lastSet)) from = cur - offset;
				// Shake flips the sign of the whole decaying amount on every step, which makes its
				// path fixed. iTween's shake picks random offsets within the amount.
				float k = p >= 1 || p <= 0 ? 0 : kind == Kind.Shake ? (1 - p) * (++shakes % 2 == 0 ? 1 : -1) : (float)Math.Sin(p * Math.PI * 6) * (1 - p);
				offset = to * k;
				lastSet = k == 0 ? from : from + offset;
				if (kind == Kind.PunchScale) transform.localScale = lastSet; else transform.position = lastSet;
				break;
			case Kind.Value:
				return Lerp(vFrom, vTo, p);
		}
		return null;
	}

	Vector3 AlongPath(float p)
	{
		if (path == null) return Vector3.Lerp(from, to, p);
		float d = PathLength() * p;
		for (int i = 1; i < path.Length; i++)
		{
			float seg = Vector3.Distance(path[i - 1], path[i]);
			if (d <= seg && seg > 0) return Vector3.Lerp(path[i - 1], path[i], d / seg);
			d -= seg;
		}
		return to;
	}

	static object Lerp(object a, object b, float p)
	{
		if (a is Color ca && b is Color cb) return p >= 1 ? cb : Color.Lerp(ca, cb, p);
		if (a is Vector3 va && b is Vector3 vb) return p >= 1 ? vb : Vector3.Lerp(va, vb, p);
		float fa = Convert.ToSingle(a), fb = Convert.ToSingle(b), f = p >= 1 ? fb : fa + (fb - fa) * p;
		if (a is int && b is int) return (int)Math.Round(f);
		return f;
	}

	// Sends the callback named by key (onstart, onupdate, oncomplete) to its *target with its *params
	// (onupdate of ValueTo: the current value); a target without such a method is passed over, as iTween does.
	void Send(string key, object value)
	{
		if (!Has(key)) return;
		GameObject receiver = gameObject;
		if (Has(key + "target"))
		{
			object t = args[key + "target"];
			receiver = t is Component c ? (c != null ? c.gameObject : null) : t as GameObject;
		}
		if (receiver == null) return;
		object param = kind == Kind.Value && key == "onupdate" ? value : Has(key + "params") ? args[key + "params"] : null;
		if (param == null) receiver.SendMessage(args[key].ToString(), SendMessageOptions.DontRequireReceiver);
		else receiver.SendMessage(args[key].ToString(), param, SendMessageOptions.DontRequireReceiver);
	}

	void Kill()
	{
		if (stopped) return;
		stopped = true;
		Destroy(this);
	}
}
