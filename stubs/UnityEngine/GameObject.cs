// Stand-in for the Unity 3 engine (UnityEngine), part GameObject: GameObject, Component, Behaviour, Transform, lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	internal enum GOState { Building, Loading, Asset, Live }

	public sealed class GameObject : Object
	{
		internal GOState state;
		internal bool m_active = true;
		internal readonly List<Component> components = new List<Component>();
		Transform m_transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			state = World.NewState();
			World.objects.Add(this);
			if (state == GOState.Loading) World.pendingScene.Add(this);
			m_transform = (Transform)AddComponentRaw(typeof(Transform));
			foreach (var t in components) AddComponent(t);
		}

		/// <summary>
		/// Any string is taken as a tag in this stub, unlike Unity, which throws when the tag is
		/// not defined in the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is kept as a layer in this stub, whereas Unity accepts only layers 0 to 31 and
		/// logs an error for any other value.
		/// </summary>
		public int layer { get; set; }
		public GameObject gameObject => this;
		public Transform transform => m_transform;
		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Animation animation => GetComponent<Animation>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Camera camera => GetComponent<Camera>();

		/// <summary>Unity 3: the object's own flag; a parent's flag does not stop an active child.</summary>
		public bool active
		{
			get => m_active;
			set
			{
				if (m_active == value) return;
				m_active = value;
				if (state != GOState.Live || destroyed) return;
				if (!value) Scheduler.StopFor(this);
				Lifecycle.RefreshGO(this);
			}
		}
		public void SetActiveRecursively(bool state)
		{
			// Every flag first, then the messages: what an OnEnable turns off stays off.
			var all = new List<GameObject>();
			World.Collect(this, all);
			var changed = all.FindAll(g => g.m_active != state);
			foreach (var g in changed) g.m_active = state;
			foreach (var g in changed)
			{
				if (g.state != GOState.Live || g.destroyed) continue;
				if (!g.m_active) Scheduler.StopFor(g);
				Lifecycle.RefreshGO(g);
			}
		}

		internal Component AddComponentRaw(Type t)
		{
			var c = (Component)Activator.CreateInstance(t, true);
			c.m_go = this;
			components.Add(c);
			if (c is MonoBehaviour mb) World.behaviours.Add(mb);
			else World.engineComponents.Add(c);
			return c;
		}

		public Component AddComponent(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && GetComponent(r.m_Type0) is null) AddComponent(r.m_Type0);
			if (t == typeof(Transform)) return transform;
			var c = AddComponentRaw(t);
			if (state == GOState.Live && c is MonoBehaviour mb) Lifecycle.Refresh(mb);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type t)
		{
			if (t == null) return null;
			foreach (var c in components) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component[] GetComponents(Type t) => components.FindAll(c => !c.destroyed && t.IsInstanceOfType(c)).ToArray();
		public T[] GetComponents<T>() where T : Component => Array.ConvertAll(GetComponents(typeof(T)), c => (T)c);

		/// <summary>Depth first, self included; only active objects unless includeInactive.</summary>
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false)
		{
			var all = new List<GameObject>(); World.Collect(this, all);
			var r = new List<Component>();
			foreach (var g in all) if (includeInactive || g.active) r.AddRange(g.GetComponents(t));
			return r.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component =>
			Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)c);
		public Component GetComponentInChildren(Type t) { var a = GetComponentsInChildren(t); return a.Length > 0 ? a[0] : null; }
		public T GetComponentInChildren<T>() where T : Component => (T)GetComponentInChildren(typeof(T));

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
			Messages.Send(this, methodName, value, value != null, options);
		public void SendMessage(string methodName, SendMessageOptions options) => Messages.Send(this, methodName, null, false, options);

		/// <summary>First live scene object with that name (or path "a/b"), active only.</summary>
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			string[] parts = name.TrimStart('/').Split('/');
			foreach (var g in World.objects.ToArray())
			{
				if (!World.InScene(g) || !g.active || g.name != parts[0]) continue;
				if (parts.Length == 1) return g;
				if (name.StartsWith("/") && g.transform.parent is not null) continue;
				var t = g.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
				if (t is not null && t.gameObject.active) return t.gameObject;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_go;
		public GameObject gameObject => m_go;
		public Transform transform => m_go?.transform;
		public override string name { get => m_go?.name; set { if (m_go is not null) m_go.name = value; } }
		public string tag { get => m_go.tag; set => m_go.tag = value; }
		/// <summary>Unity 3: the game object's active flag.</summary>
		public bool active { get => m_go.active; set => m_go.active = value; }
		public Renderer renderer => m_go.renderer;
		public Collider collider => m_go.collider;
		public Rigidbody rigidbody => m_go.rigidbody;
		public Animation animation => m_go.animation;
		public AudioSource audio => m_go.audio;
		public Camera camera => m_go.camera;

		public Component GetComponent(Type t) => m_go.GetComponent(t);
		public T GetComponent<T>() where T : Component => m_go.GetComponent<T>();
		public Component[] GetComponents(Type t) => m_go.GetComponents(t);
		public T[] GetComponents<T>() where T : Component => m_go.GetComponents<T>();
		public Component GetComponentInChildren(Type t) => m_go.GetComponentInChildren(t);
		public T GetComponentInChildren<T>() where T : Component => m_go.GetComponentInChildren<T>();
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) => m_go.GetComponentsInChildren(t, includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component => m_go.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
			m_go.SendMessage(methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => m_go.SendMessage(methodName, options);
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		public bool enabled
		{
			get => m_enabled;
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour mb && m_go is not null && m_go.state == GOState.Live && !destroyed) Lifecycle.Refresh(mb);
			}
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 lpos, lscale = Vector3.one;
		Quaternion lrot = Quaternion.identity;

		internal void SetLocal(Vector3 p, Quaternion r, Vector3 s) { lpos = p; lrot = r; lscale = s; }

		public Vector3 localPosition { get => lpos; set => lpos = value; }
		public Quaternion localRotation { get => lrot; set => lrot = value; }
		public Vector3 localScale { get => lscale; set => lscale = value; }
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

		public Vector3 position
		{
			get => m_parent is null ? lpos : m_parent.TransformPoint(lpos);
			set => lpos = m_parent is null ? value : m_parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => m_parent is null ? lrot : m_parent.rotation * lrot;
			set => lrot = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value;
		}
		public Vector3 lossyScale => m_parent is null ? lscale : Vector3.Scale(m_parent.lossyScale, lscale);

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(Div(q.x, s.x), Div(q.y, s.y), Div(q.z, s.z));
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;
		public Vector3 TransformDirection(Vector3 d) => rotation * d;

		/// <summary>Re-parenting keeps the world position, rotation and (roughly) scale.</summary>
		public Transform parent
		{
			get => m_parent;
			set
			{
				if (ReferenceEquals(value, m_parent)) return;
				Vector3 p = position, s = lossyScale; Quaternion r = rotation;
				m_parent?.children.Remove(this);
				m_parent = value;
				value?.children.Add(this);
				position = p; rotation = r;
				Vector3 ps = value is null ? Vector3.one : value.lossyScale;
				lscale = new Vector3(ps.x == 0 ? s.x : s.x / ps.x, ps.y == 0 ? s.y : s.y / ps.y, ps.z == 0 ? s.z : s.z / ps.z);
			}
		}
		public int childCount => children.Count;
		public int GetChildCount() => children.Count;
		public Transform GetChild(int i) => children[i];
		public bool IsChildOf(Transform p)
		{
			for (var t = this; t is not null; t = t.m_parent) if (ReferenceEquals(t, p)) return true;
			return false;
		}

		/// <summary>Path "a/b" below this transform (inactive children included, as Unity).</summary>
		public Transform Find(string path)
		{
			Transform cur = this;
			foreach (var part in path.Split('/'))
			{
				Transform next = null;
				foreach (var c in cur.children) if (!c.destroyed && c.name == part) { next = c; break; }
				if (next is null) return null;
				cur = next;
			}
			return cur;
		}
		public Transform FindChild(string name) => Find(name);
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public void Translate(Vector3 v) => position += TransformDirection(v);
	}

	/// <summary>Awake/OnEnable/OnDisable/OnDestroy bookkeeping of one behaviour.</summary>
	internal static class Lifecycle
	{
		internal static bool Live(MonoBehaviour mb) =>
			!mb.destroyed && mb.m_go is not null && mb.m_go.state == GOState.Live && mb.m_go.active && mb.m_enabled && mb.awoken;

		internal static void Refresh(MonoBehaviour mb)
		{
			var g = mb.m_go;
			if (mb.destroyed || g is null || g.destroyed || g.state != GOState.Live) return;
			if (g.active && !mb.awoken)
			{
				mb.awoken = true;
				Messages.Call(mb, "Awake");
			}
			bool want = Live(mb);
			if (want && !mb.onEnabled) { mb.onEnabled = true; Messages.Call(mb, "OnEnable"); }
			else if (!want && mb.onEnabled) { mb.onEnabled = false; Messages.Call(mb, "OnDisable"); }
		}

		internal static void RefreshGO(GameObject g)
		{
			foreach (var c in g.components.ToArray())
				if (c is MonoBehaviour mb) Refresh(mb);
		}

		internal static void Dying(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			if (mb.onEnabled) { mb.onEnabled = false; Messages.Call(mb, "OnDisable"); }
			if (mb.awoken) Messages.Call(mb, "OnDestroy");
		}
	}
}
