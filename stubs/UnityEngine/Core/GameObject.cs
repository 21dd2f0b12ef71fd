// Stand-in for UnityEngine.GameObject, Component and Behaviour: component lists, activation (Awake/OnEnable/OnDisable), lookups, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> m_components = new List<Component>();
		[NonSerialized] internal Transform m_transform;
		[NonSerialized] internal bool m_activeSelf = true;
		[NonSerialized] internal string m_tag = "Untagged";
		[NonSerialized] internal bool m_asset;          // a prefab asset from Resources: kept out of the scene
		[NonSerialized] internal bool m_dontDestroy;
		[NonSerialized] internal int m_placeholder = -1; // -1: real object; else placeholder nesting depth
		[NonSerialized] internal bool m_hidden;         // a blank made for a placeholder's field: not counted as a child

		public GameObject() : this("New Game Object") { }
		public GameObject(string p_name)
		{
			name = p_name;
			// A new object gets a RectTransform here, while Unity gives a plain Transform to a
			// GameObject made with this constructor.
			m_transform = new RectTransform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			Player.s_components.Add(m_transform);
		}
		public GameObject(string p_name, params Type[] p_components) : this(p_name)
		{
			foreach (Type t in p_components) AddComponent(t);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is stored here, while Unity's layer setter accepts only 0 to 31 and reports an
		/// error for other values.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is kept as the tag here, while Unity throws when the tag is not defined in
		/// its tag list.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value; } }
		public bool CompareTag(string p_tag) { return m_tag == p_tag; }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get { return m_activeSelf && !m_destroyed && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); }
		}
		internal bool IsAsset { get { return m_transform.root.gameObject.m_asset; } }
		internal bool IsLive { get { return activeInHierarchy && !IsAsset; } }
		internal bool IsPlaceholder { get { return m_placeholder >= 0; } }

		public void SetActive(bool p_value)
		{
			if (m_activeSelf == p_value) return;
			m_activeSelf = p_value;
			RefreshTree();
		}

		// Brings every component of this hierarchy in line with its state (Awake, OnEnable, OnDisable).
		internal void RefreshTree()
		{
			foreach (Component c in m_components.ToArray()) c.Refresh();
			foreach (Transform child in m_transform.m_children.ToArray()) child.gameObject.RefreshTree();
		}

		// ---- components ----
		public T AddComponent<T>() where T : Component { return AddComponent(typeof(T)) as T; }
		public Component AddComponent(string p_className)
		{
			Type t = Player.FindType(p_className);
			if (t == null) { Debug.LogError("AddComponent asking for invalid type '" + p_className + "'"); return null; }
			return AddComponent(t);
		}
		public Component AddComponent(Type p_type)
		{
			if (m_destroyed) return null;
			if (p_type == null || p_type.IsAbstract || !typeof(Component).IsAssignableFrom(p_type)) { Debug.LogError("AddComponent asking for invalid type"); return null; }
			if (typeof(Transform).IsAssignableFrom(p_type)) return p_type.IsInstanceOfType(m_transform) ? m_transform : null;
			foreach (RequireComponent req in p_type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type r in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (r != null && FindComponent(r) == null) AddComponent(r);
			if (IsPlaceholder) Placeholder.AddParts(this, p_type, false);
			Component c;
			try { c = (Component)Activator.CreateInstance(p_type, true); }
			catch (System.Reflection.TargetInvocationException e) { Player.ReportException(e.InnerException); return null; }
			c.m_gameObject = this;
			m_components.Add(c);
			Player.s_components.Add(c);
			if (IsPlaceholder) Placeholder.Fill(c, m_placeholder);
			c.Refresh();
			if (IsPlaceholder) Placeholder.AddParts(this, p_type, true);
			return c;
		}

		internal Component FindComponent(Type p_type)
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && p_type.IsInstanceOfType(c)) return c;
			return null;
		}

		// On a placeholder a concrete component asked for and missing is added blank, unless the object holds another kind
		// of the same game base class (a prefab is one kind of it, as a stadium object is scenery, ground or wall).
		internal Component GetOrAddBlank(Type p_type)
		{
			Component c = FindComponent(p_type);
			Type kind = p_type.BaseType;
			if (c == null && IsPlaceholder && Placeholder.CanAdd(p_type) && (kind.Assembly == typeof(GameObject).Assembly || FindComponent(kind) == null)) c = AddComponent(p_type);
			return c;
		}

		/// <summary>
		/// Unity's GetComponent only looks components up and gives null when none matches. Here
		/// GetOrAddBlank can add a blank component to a placeholder, so a lookup may create a
		/// component and run its Awake and OnEnable.
		/// </summary>
		public T GetComponent<T>() { return (T)(object)GetOrAddBlank(typeof(T)); }
		public Component GetComponent(Type p_type) { return GetOrAddBlank(p_type); }
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			GetComponents(list);
			return list.ToArray();
		}
		public void GetComponents<T>(List<T> p_results)
		{
			p_results.Clear();
			foreach (Component c in m_components) if (!c.m_destroyed && c is T) p_results.Add((T)(object)c);
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool p_includeInactive)
		{
			Component c = FindInChildren(typeof(T), p_includeInactive);
			// Unity would give null here. This stub instead adds the missing component to the
			// placeholder itself, not to a child, so it can appear during a lookup.
			if (c == null && IsPlaceholder && Placeholder.CanAdd(typeof(T))) c = AddComponent(typeof(T));
			return (T)(object)c;
		}
		private Component FindInChildren(Type p_type, bool p_includeInactive)
		{
			if (!p_includeInactive && !activeInHierarchy) return null;
			Component c = FindComponent(p_type);
			if (c != null) return c;
			foreach (Transform child in m_transform.m_children)
				if ((c = child.gameObject.FindInChildren(p_type, p_includeInactive)) != null) return c;
			return null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool p_includeInactive)
		{
			List<T> list = new List<T>();
			GetComponentsInChildren(p_includeInactive, list);
			return list.ToArray();
		}
		public void GetComponentsInChildren<T>(List<T> p_results) { GetComponentsInChildren(false, p_results); }
		public void GetComponentsInChildren<T>(bool p_includeInactive, List<T> p_results)
		{
			p_results.Clear();
			Collect(p_includeInactive, p_results);
			// A placeholder prefab holds as many blank children with T as Player.PlaceholderSizes
			// gives under "<prefab name>/<T's name>", as its real prefab would have.
			int iCount;
			// Unity's GetComponentsInChildren never creates objects. This one builds new child
			// objects when the result is empty on a placeholder.
			if (p_results.Count == 0 && IsPlaceholder && Placeholder.CanAdd(typeof(T))
				&& Player.PlaceholderSizes.TryGetValue(name.Replace("(Clone)", "") + "/" + typeof(T).Name, out iCount))
			{
				for (int i = 0; i < iCount; i++)
				{
					GameObject child = new GameObject(typeof(T).Name + i);
					child.m_placeholder = m_placeholder + 1;
					child.transform.SetParent(transform, false);
					p_results.Add((T)(object)child.AddComponent(typeof(T)));
				}
			}
		}
		private void Collect<T>(bool p_includeInactive, List<T> p_results)
		{
			if (!p_includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_components) if (!c.m_destroyed && c is T) p_results.Add((T)(object)c);
			foreach (Transform child in m_transform.m_children) child.gameObject.Collect(p_includeInactive, p_results);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				Component c = t.gameObject.FindComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}

		// ---- messages ----
		public void SendMessage(string p_methodName) { SendMessage(p_methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string p_methodName, object p_value) { SendMessage(p_methodName, p_value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string p_methodName, object p_value, SendMessageOptions p_options)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour && !c.m_destroyed && Player.CallMessage(c, p_methodName, p_value, true)) received = true;
			if (!received && p_options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + p_methodName + " has no receiver!");
		}

		// ---- find ----
		public static GameObject Find(string p_name)
		{
			if (p_name.Contains("/"))
			{
				string[] parts = p_name.TrimStart('/').Split(new char[] { '/' }, 2);
				foreach (GameObject go in Player.LiveObjects())
					if (go.transform.m_parent == null && go.name == parts[0])
					{
						Transform t = go.transform.FindExisting(parts[1]);
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			foreach (GameObject go in Player.LiveObjects()) if (go.name == p_name) return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string p_tag)
		{
			foreach (GameObject go in Player.LiveObjects()) if (go.m_tag == p_tag) return go;
			return null;
		}

		internal override void DestroyNow()
		{
			if (m_destroyed) return;
			DisableTree();
			DestroyTree();
			if (m_transform.m_parent != null) m_transform.m_parent.m_children.Remove(m_transform);
			m_transform.m_parent = null;
		}
		private void DisableTree()
		{
			foreach (Component c in m_components.ToArray()) c.Disable();
			foreach (Transform child in m_transform.m_children.ToArray()) child.gameObject.DisableTree();
		}
		private void DestroyTree()
		{
			foreach (Component c in m_components.ToArray()) if (!(c is Transform)) c.DestroyNow();
			foreach (Transform child in m_transform.m_children.ToArray()) child.gameObject.DestroyTree();
			m_transform.m_destroyed = true;
			Player.s_components.Remove(m_transform);
			m_destroyed = true;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_gameObject;
		[NonSerialized] internal bool m_awoken, m_on, m_started;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.m_transform; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		public bool CompareTag(string p_tag) { return m_gameObject.CompareTag(p_tag); }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type p_type) { return m_gameObject.GetComponent(p_type); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public void GetComponents<T>(List<T> p_results) { m_gameObject.GetComponents(p_results); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool p_includeInactive) { return m_gameObject.GetComponentInChildren<T>(p_includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool p_includeInactive) { return m_gameObject.GetComponentsInChildren<T>(p_includeInactive); }
		public void GetComponentsInChildren<T>(List<T> p_results) { m_gameObject.GetComponentsInChildren(false, p_results); }
		public void GetComponentsInChildren<T>(bool p_includeInactive, List<T> p_results) { m_gameObject.GetComponentsInChildren(p_includeInactive, p_results); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
		public void SendMessage(string p_methodName) { m_gameObject.SendMessage(p_methodName); }
		public void SendMessage(string p_methodName, object p_value) { m_gameObject.SendMessage(p_methodName, p_value); }

		// Unity 4 shortcuts.
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }

		internal virtual bool EnabledSelf { get { return true; } }

		// Awake once the object is first live, then OnEnable/OnDisable as the live-and-enabled state changes.
		internal void Refresh()
		{
			if (m_destroyed) return;
			bool live = m_gameObject.IsLive;
			if (live && !m_awoken)
			{
				m_awoken = true;
				Player.CallMessage(this, "Awake", null, false);
				if (m_destroyed || m_gameObject.IsLive != live) return;
			}
			if (!live && this is MonoBehaviour) ((MonoBehaviour)this).StopAllCoroutines();
			bool on = live && EnabledSelf;
			if (on == m_on) return;
			m_on = on;
			Player.CallMessage(this, on ? "OnEnable" : "OnDisable", null, false);
		}

		internal void Disable()
		{
			if (this is MonoBehaviour) ((MonoBehaviour)this).StopAllCoroutines();
			if (!m_on) return;
			m_on = false;
			Player.CallMessage(this, "OnDisable", null, false);
		}

		internal override void DestroyNow()
		{
			if (m_destroyed) return;
			Disable();
			if (m_awoken) Player.CallMessage(this, "OnDestroy", null, false);
			if (this is MonoBehaviour) Player.CancelInvokes((MonoBehaviour)this, null);
			m_destroyed = true;
			m_gameObject.m_components.Remove(this);
			Player.s_components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] private bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set { if (m_Enabled == value) return; m_Enabled = value; Refresh(); }
		}
		public bool isActiveAndEnabled { get { return m_Enabled && m_gameObject.activeInHierarchy; } }
		internal override bool EnabledSelf { get { return m_Enabled; } }
	}
}
