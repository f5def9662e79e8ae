// Stand-in for the Unity 3 engine (UnityEngine), part Messages: MonoBehaviour, messages by name, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, onEnabled, started;


		public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.Start(this, routine, null);
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var r = Messages.Call(this, methodName, value, value != null, false);
			return r as Coroutine;
		}
		public void StopAllCoroutines() => Scheduler.StopFor(this);

		public void Invoke(string methodName, float time) => Scheduler.AddInvoke(this, methodName, time, -1f);
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	/// <summary>
	/// Ready in Scheduler has no case for this type or for WaitForEndOfFrame, so such a coroutine
	/// resumes in the next frame's coroutine pass after Update. In Unity, WaitForEndOfFrame resumes
	/// at the end of the same frame and WaitForFixedUpdate after the next FixedUpdate.
	/// </summary>
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal bool done;
		internal object wait;
		internal float until;
		internal int lastStep;
	}

	/// <summary>Finds and calls messages by name: public or private, the most derived declaration only.</summary>
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, bool withArg)
		{
			var key = (type, name, withArg);
			if (cache.TryGetValue(key, out var m)) return m;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
			{
				MethodInfo best = null;
				foreach (var mi in t.GetMethods(Flags))
				{
					if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
					int n = mi.GetParameters().Length;
					if (n > 1) continue;
					if (best == null || (n == 1) == withArg) best = mi;
				}
				m = best;
			}
			cache[key] = m;
			return m;
		}

		internal static bool Has(MonoBehaviour mb, string name) => Find(mb.GetType(), name, false) != null;

		/// <summary>Calls the message if the behaviour has it; an IEnumerator result starts as a coroutine.</summary>
		internal static object Call(MonoBehaviour mb, string name, object arg = null, bool hasArg = false, bool quiet = true)
		{
			var m = Find(mb.GetType(), name, hasArg);
			if (m == null)
			{
				if (!quiet) Debug.LogError($"Coroutine '{name}' couldn't be started: no such method on {mb.GetType().Name}");
				return null;
			}
			return Invoke(mb, m, arg);
		}

		internal static object Invoke(MonoBehaviour mb, MethodInfo m, object arg)
		{
			var ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { Convert(arg, ps[0].ParameterType) };
			object r;
			try { r = m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
			catch (ArgumentException e) { Debug.LogException(e); return null; }
			return r is IEnumerator ie ? Scheduler.Start(mb, ie, m.Name) : r;
		}

		static object Convert(object arg, Type t)
		{
			if (arg == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t.IsInstanceOfType(arg)) return arg;
			if (t == typeof(Color) && arg is Color32 c32) return (Color)c32;
			if (t.IsEnum) return Enum.ToObject(t, System.Convert.ToInt32(arg));
			try { return System.Convert.ChangeType(arg, t, System.Globalization.CultureInfo.InvariantCulture); }
			catch { return t.IsValueType ? Activator.CreateInstance(t) : null; }
		}

		/// <summary>SendMessage: every behaviour of an active object with such a method.</summary>
		internal static void Send(GameObject g, string name, object arg, bool hasArg, SendMessageOptions options)
		{
			bool any = false;
			if (g is not null && !g.destroyed && g.active && g.state != GOState.Asset)
				foreach (var c in g.components.ToArray())
				{
					if (c.destroyed || c is not MonoBehaviour mb) continue;
					var m = Find(mb.GetType(), name, hasArg);
					if (m == null) continue;
					any = true;
					Invoke(mb, m, arg);
				}
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError($"SendMessage {name} has no receiver! ({g?.name})");
		}
	}

	/// <summary>Running coroutines and pending Invokes, advanced once a frame.</summary>
	internal static class Scheduler
	{
		internal static List<Coroutine> running = new List<Coroutine>();
		internal class Pending { public MonoBehaviour mb; public string name; public float at, repeat; }
		internal static List<Pending> invokes = new List<Pending>();

		internal static void Reset() { running.Clear(); invokes.Clear(); }

		internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			var c = new Coroutine { owner = mb, routine = routine, method = method };
			running.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			c.lastStep = World.frame;
			c.wait = null;
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more || c.done)
			{
				c.done = true;
				// a coroutine waiting on this one goes on at once, as in Unity
				foreach (var k in running.ToArray())
					if (!k.done && ReferenceEquals(k.wait, c) && !k.owner.destroyed && k.owner.m_go.active) Advance(k);
				return;
			}
			var y = c.routine.Current;
			if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
			else if (y is IEnumerator ie) y = Start(c.owner, ie, null);
			c.wait = y;
		}

		static bool Ready(Coroutine c) => c.wait switch
		{
			WaitForSeconds _ => Time.time >= c.until,
			WWW w => Done(w),
			Coroutine k => k.done,
			_ => true,
		};

		static bool Done(WWW w) { w.WaitDone(); return w.isDone; }

		internal static void Tick()
		{
			for (int i = 0; i < running.Count; i++)
			{
				var c = running[i];
				if (c.done || c.lastStep == World.frame) continue;
				var mb = c.owner;
				if (mb.destroyed || mb.m_go is null || mb.m_go.destroyed) { c.done = true; continue; }
				if (!mb.m_go.active || mb.m_go.state != GOState.Live) continue;
				if (Ready(c)) Advance(c);
			}
			running.RemoveAll(c => c.done);
		}

		internal static void Stop(MonoBehaviour mb, string method)
		{
			foreach (var c in running) if (ReferenceEquals(c.owner, mb) && c.method == method) c.done = true;
		}
		internal static void StopFor(MonoBehaviour mb)
		{
			foreach (var c in running) if (ReferenceEquals(c.owner, mb)) c.done = true;
		}
		internal static void StopFor(GameObject g)
		{
			foreach (var c in running) if (ReferenceEquals(c.owner.m_go, g)) c.done = true;
		}

		internal static void AddInvoke(MonoBehaviour mb, string name, float delay, float repeat) =>
			invokes.Add(new Pending { mb = mb, name = name, at = Time.time + delay, repeat = repeat });

		internal static void TickInvokes()
		{
			foreach (var p in invokes.ToArray())
			{
				if (p.mb.destroyed) { invokes.Remove(p); continue; }
				if (Time.time < p.at || !invokes.Contains(p)) continue;
				if (p.repeat > 0) p.at += p.repeat; else invokes.Remove(p);
				// Call is quiet by default, so an Invoke of a name the behaviour lacks does
				// nothing and logs nothing in this stub, while Unity logs an error that the method
				// couldn't be called.
				Messages.Call(p.mb, p.name);
			}
		}
	}
}
