// Stand-in for UnityEngine.Object: identity, Unity's null semantics for destroyed objects, Destroy, Instantiate (deep clone), Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private static int s_nextId = 1;
		[NonSerialized] private int m_instanceId = s_nextId++;
		[NonSerialized] internal string m_name = "";
		[NonSerialized] internal bool m_destroyed;

		public string name
		{
			get { Component c = this as Component; return c != null && c.m_gameObject != null ? c.m_gameObject.m_name : m_name; }
			set { Component c = this as Component; if (c != null && c.m_gameObject != null) c.m_gameObject.m_name = value ?? ""; else m_name = value ?? ""; }
		}

		public int GetInstanceID() { return m_instanceId; }
		public override int GetHashCode() { return m_instanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		private static bool IsNull(Object p_o) { return ReferenceEquals(p_o, null) || p_o.m_destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object p_o) { return !IsNull(p_o); }
		public override bool Equals(object p_other)
		{
			if (p_other == null) return m_destroyed;
			return p_other is Object && this == (Object)p_other;
		}

		// ---- Destroy ----
		public static void Destroy(Object p_obj)
		{
			if (IsNull(p_obj)) return;
			if (p_obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			Player.s_pendingDestroy.Add(p_obj);
		}

		// Destroyed at the end of the first frame when p_delay seconds (scaled time) have gone by.
		public static void Destroy(Object p_obj, float p_delay)
		{
			if (p_delay <= 0f) Destroy(p_obj);
			else if (!IsNull(p_obj)) Player.s_delayedDestroy.Add(new KeyValuePair<Object, float>(p_obj, Time.time + p_delay));
		}

		public static void DestroyImmediate(Object p_obj)
		{
			if (IsNull(p_obj)) return;
			p_obj.DestroyNow();
		}

		internal virtual void DestroyNow() { m_destroyed = true; }

		public static void DontDestroyOnLoad(Object p_obj)
		{
			GameObject go = p_obj as GameObject ?? (p_obj is Component ? ((Component)p_obj).gameObject : null);
			// Unity accepts only root objects or their components here and logs a warning for
			// others; this stub marks the root of the given object's hierarchy instead.
			if (go != null) go.transform.root.gameObject.m_dontDestroy = true;
		}

		// ---- Find ----
		public static Object FindObjectOfType(Type p_type)
		{
			foreach (Component c in Player.s_components.ToArray())
				if (!c.m_destroyed && p_type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy && !c.gameObject.IsAsset) return c;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return FindObjectOfType(typeof(T)) as T; }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Component c in Player.s_components.ToArray())
				if (!c.m_destroyed && c is T && c.gameObject.activeInHierarchy && !c.gameObject.IsAsset) list.Add(c as T);
			return list.ToArray();
		}

		// ---- Instantiate ----
		public static Object Instantiate(Object p_original) { return Clone(p_original, null, null, null); }
		public static Object Instantiate(Object p_original, Vector3 p_position, Quaternion p_rotation) { return Clone(p_original, null, p_position, p_rotation); }
		public static Object Instantiate(Object p_original, Transform p_parent) { return Clone(p_original, p_parent, null, null); }
		public static T Instantiate<T>(T p_original) where T : Object { return (T)Clone(p_original, null, null, null); }
		public static T Instantiate<T>(T p_original, Transform p_parent) where T : Object { return (T)Clone(p_original, p_parent, null, null); }

		private static Object Clone(Object p_original, Transform p_parent, Vector3? p_position, Quaternion? p_rotation)
		{
			if (IsNull(p_original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = p_original as GameObject ?? (p_original is Component ? ((Component)p_original).gameObject : null);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			if (srcRoot == null)
			{
				Object asset = (Object)Activator.CreateInstance(p_original.GetType(), true);
				map[p_original] = asset;
				CopyFields(p_original, asset, map, 0);
				asset.m_name = p_original.m_name + "(Clone)";
				return asset;
			}
			GameObject root = CloneStructure(srcRoot, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
			root.name = srcRoot.name + "(Clone)";
			if (p_parent != null) root.transform.SetParent(p_parent, false);
			if (p_position.HasValue) root.transform.position = p_position.Value;
			if (p_rotation.HasValue) root.transform.rotation = p_rotation.Value;
			root.RefreshTree();
			return map[p_original];
		}

		private static GameObject CloneStructure(GameObject p_src, Dictionary<Object, Object> p_map)
		{
			GameObject go = new GameObject(p_src.name);
			go.m_activeSelf = p_src.m_activeSelf;
			go.m_tag = p_src.m_tag;
			go.layer = p_src.layer;
			go.m_placeholder = p_src.m_placeholder;
			go.m_hidden = p_src.m_hidden;
			p_map[p_src] = go;
			p_map[p_src.transform] = go.transform;
			foreach (Component c in p_src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_gameObject = go;
				go.m_components.Add(copy);
				Player.s_components.Add(copy);
				p_map[c] = copy;
			}
			foreach (Transform child in p_src.transform.m_children.ToArray())
			{
				GameObject childCopy = CloneStructure(child.gameObject, p_map);
				childCopy.transform.m_parent = go.transform;
				go.transform.m_children.Add(childCopy.transform);
			}
			return go;
		}

		// Copies what Unity serializes: public or [SerializeField] fields (and every field of the engine's own
		// stand-in types), not [NonSerialized]; references into the source hierarchy are re-pointed to their copies.
		private static readonly object Keep = new object();
		internal static void CopyFields(object p_src, object p_dst, Dictionary<Object, Object> p_map, int p_depth)
		{
			for (Type t = p_src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true) && t.Assembly != typeof(Object).Assembly) continue;
					object v = CopyValue(f.GetValue(p_src), p_map, p_depth);
					if (v != Keep) f.SetValue(p_dst, v);
				}
			}
		}

		private static object CopyValue(object p_value, Dictionary<Object, Object> p_map, int p_depth)
		{
			if (p_value == null || p_value is string || p_value.GetType().IsValueType) return p_value;
			Object o = p_value as Object;
			if (o != null) { Object copy; return p_map.TryGetValue(o, out copy) ? copy : o; }
			if (p_value is Delegate || p_depth > 7) return Keep;
			Type type = p_value.GetType();
			if (type.IsArray)
			{
				Array src = (Array)p_value;
				Array dst = Array.CreateInstance(type.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) { object e = CopyValue(src.GetValue(i), p_map, p_depth + 1); if (e != Keep) dst.SetValue(e, i); }
				return dst;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList dst = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)p_value) { object e = CopyValue(item, p_map, p_depth + 1); if (e != Keep) dst.Add(e); }
				return dst;
			}
			if (!type.IsDefined(typeof(SerializableAttribute), false) || (type.Namespace ?? "").StartsWith("System")) return Keep;
			object obj = Activator.CreateInstance(type, true);
			CopyFields(p_value, obj, p_map, p_depth + 1);
			return obj;
		}
	}
}
