// Stand-in for the Unity 3 engine (UnityEngine), part Object: Object (null-on-destroy, Instantiate, Destroy, Find) and the world state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type t) { m_Type0 = t; }
	}
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.All)] public sealed class HideInInspector : Attribute { }

	public class Object
	{
		static int nextId;
		internal readonly int id = ++nextId;
		internal bool destroyed;
		string m_name = "";

		public virtual string name { get => m_name; set => m_name = value ?? ""; }
		public int GetInstanceID() => id;
		public override string ToString() => $"{name} ({GetType().FullName})";
		public override bool Equals(object o) => o is Object b ? this == b : o == null && destroyed;
		public override int GetHashCode() => id;

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null, bn = b is null;
			if (an && bn) return true;
			if (bn) return a.destroyed;
			if (an) return b.destroyed;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o is not null && !o.destroyed;

		public static Object Instantiate(Object original) => Cloner.Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, position, rotation);

		/// <summary>Takes effect at the end of the frame (or t seconds of game time later).</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj is null || obj.destroyed) return;
			World.destroyQueue.Add((obj, Time.time + t));
		}

		public static Object[] FindSceneObjectsOfType(Type type) => World.FindOfType(type).ToArray();
	}

	/// <summary>A data asset (ex2D's atlases and clips derive from it).</summary>
	public class ScriptableObject : Object
	{
		/// <summary>
		/// The new instance is only constructed here and gets no Awake or OnEnable call; Unity's
		/// CreateInstance calls them. A type that is not a ScriptableObject fails this cast with an
		/// exception.
		/// </summary>
		public static ScriptableObject CreateInstance(Type t) => (ScriptableObject)Activator.CreateInstance(t, true);
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
	}

	/// <summary>Everything the engine keeps: objects in creation order, behaviours, destroy queue, load mode.</summary>
	internal static class World
	{
		internal enum Mode { Run, Scene, Assets }
		internal static Mode mode = Mode.Run;
		internal static int building;   // > 0 while Instantiate builds a clone (no lifecycle calls)
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Component> engineComponents = new List<Component>();
		internal static List<GameObject> pendingScene = new List<GameObject>();
		internal static List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		internal static int frame;

		internal static void Reset()
		{
			mode = Mode.Run; building = 0; frame = 0;
			foreach (var g in objects) g.destroyed = true;
			foreach (var b in behaviours) b.destroyed = true;
			objects.Clear(); behaviours.Clear(); engineComponents.Clear(); pendingScene.Clear(); destroyQueue.Clear();
		}

		internal static GOState NewState()
		{
			if (building > 0) return GOState.Building;
			return mode == Mode.Assets ? GOState.Asset : mode == Mode.Scene ? GOState.Loading : GOState.Live;
		}

		internal static bool InScene(GameObject g) => g is not null && !g.destroyed && g.state == GOState.Live;

		internal static List<Object> FindOfType(Type type)
		{
			var r = new List<Object>();
			foreach (var g in objects.ToArray())
			{
				if (!InScene(g) || !g.active) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) r.Add(g);
				foreach (var c in g.components) if (type.IsInstanceOfType(c) && !c.destroyed) r.Add(c);
			}
			return r;
		}

		/// <summary>End of the frame: the due destructions.</summary>
		internal static void ProcessDestroy()
		{
			for (int pass = 0; pass < 8 && destroyQueue.Count > 0; pass++)
			{
				var due = destroyQueue.FindAll(d => d.at <= Time.time);
				if (due.Count == 0) break;
				destroyQueue.RemoveAll(d => d.at <= Time.time);
				foreach (var d in due) DestroyNow(d.obj);
			}
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			engineComponents.RemoveAll(c => c.destroyed);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			if (obj is GameObject go)
			{
				var all = new List<GameObject>();
				Collect(go, all);
				foreach (var g in all)
					foreach (var c in g.components.ToArray())
						if (c is MonoBehaviour mb) Lifecycle.Dying(mb);
				var p = go.transform.parent;
				if (p is not null) p.children.Remove(go.transform);
				go.transform.m_parent = null;
				foreach (var g in all)
				{
					g.destroyed = true;
					foreach (var c in g.components) c.destroyed = true;
					Scheduler.StopFor(g);
				}
			}
			else if (obj is Component c)
			{
				// Destroying a Transform removes its whole GameObject here. Unity refuses to
				// destroy a Transform, logs an error and leaves the object in place.
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c is MonoBehaviour mb) Lifecycle.Dying(mb);
				c.destroyed = true;
				c.gameObject?.components.Remove(c);
				if (c is MonoBehaviour m2) Scheduler.StopFor(m2);
			}
			else obj.destroyed = true;
		}

		internal static void Collect(GameObject g, List<GameObject> into)
		{
			into.Add(g);
			foreach (var t in g.transform.children) Collect(t.gameObject, into);
		}
	}

	/// <summary>Instantiate: clones a hierarchy, copying serialized fields and remapping references inside it.</summary>
	internal static class Cloner
	{
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (original is null || original.destroyed) throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject root = original is GameObject g ? g : original is Component c ? c.gameObject : null;
			if (root is null) return CloneAsset(original);

			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var made = new List<GameObject>();
			GameObject copy;
			World.building++;
			try
			{
				copy = CloneGO(root, null, map, made);
				copy.name = root.name + "(Clone)";
				copy.transform.SetLocal(pos ?? root.transform.position, rot ?? root.transform.rotation, root.transform.localScale);
				foreach (var kv in map)
					if (kv.Key is Component src && src is not Transform)
						CopyFields(src, kv.Value, map, 0);
			}
			finally { World.building--; }

			var state = World.NewState();
			foreach (var m in made) m.state = state;
			if (state == GOState.Loading) World.pendingScene.AddRange(made);
			if (state == GOState.Live)
				foreach (var m in made) Lifecycle.RefreshGO(m);
			return map[original];
		}

		static GameObject CloneGO(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			g.m_active = src.m_active;
			made.Add(g);
			map[src] = g;
			map[src.transform] = g.transform;
			if (parent is not null) { g.transform.m_parent = parent; parent.children.Add(g.transform); }
			g.transform.SetLocal(src.transform.localPosition, src.transform.localRotation, src.transform.localScale);
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var n = g.AddComponentRaw(c.GetType());
				if (n is Behaviour nb) nb.m_enabled = ((Behaviour)c).m_enabled;
				map[c] = n;
			}
			foreach (var ch in src.transform.children) CloneGO(ch.gameObject, g.transform, map, made);
			return g;
		}

		static Object CloneAsset(Object original)
		{
			var n = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, n, new Dictionary<Object, Object>(), 0);
			n.name = original.name + "(Clone)";
			return n;
		}

		internal static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			return SerializableType(f.FieldType);
		}

		static bool SerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			// Every struct counts as serialized here, so Instantiate copies the fields of any
			// custom struct. Unity 3 serializes only its own built-in structs, such as Vector3,
			// Color and LayerMask, so a Unity clone would not carry a custom struct's values.
			if (t.IsValueType) return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(IEnumerable).IsAssignableFrom(t);
		}

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			switch (v)
			{
				// A null field stays null in the copy. Unity's serializer gives a null field of a
				// serializable class type a new default instance instead; Object references stay
				// null in both.
				case null: return null;
				case Object o: return map.TryGetValue(o, out var m) ? m : o;
				case string _: return v;
				case Array a:
					var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
					return na;
				case IList l when v.GetType().IsGenericType:
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (var e in l) nl.Add(CopyValue(e, map, depth));
					return nl;
			}
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || t.IsValueType || depth > 7) return v;
			object n;
			try { n = Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
			CopyFields(v, n, map, depth + 1);
			return n;
		}
	}
}
