// Stand-in for the art and prefabs the project lacks: blank placeholder objects whose missing parts are made blank on demand.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholder
	{
		private const int FillDepth = 3;   // objects nested deeper than this keep their fields empty (stops cycles)

		internal static GameObject NewBlank(string p_name, int p_depth)
		{
			GameObject go = new GameObject(p_name);
			go.m_placeholder = p_depth;
			return go;
		}

		internal static bool CanAdd(Type p_type)
		{
			return p_type != null && !p_type.IsAbstract && !p_type.IsInterface && !p_type.ContainsGenericParameters
				&& typeof(Component).IsAssignableFrom(p_type) && !typeof(Transform).IsAssignableFrom(p_type);
		}

		private static bool IsObjectType(Type p_type) { return typeof(Object).IsAssignableFrom(p_type); }

		// As Unity's deserialization of a blank prefab would: null serialized fields (public or [SerializeField]) of engine-object
		// types get blanks, of [Serializable] classes new filled instances; arrays and lists are never null and get
		// Player.PlaceholderSizes elements (default 0), blank where the element type allows.
		// The size key is "ConcreteType.field", else "DeclaringType.field" (generic arity left out).
		internal static void Fill(Component p_c, int p_depth)
		{
			FillObject(p_c, p_c.gameObject, p_depth);
			// Player.PlaceholderValues "objectName/Type.field" -> value: a plain value the real prefab sets on that object's component.
			string own = p_c.gameObject.name.Replace("(Clone)", "") + "/" + p_c.GetType().Name + ".";
			foreach (var kv in Player.PlaceholderValues)
				if (kv.Key.StartsWith(own)) p_c.GetType().GetField(kv.Key.Substring(own.Length), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(p_c, kv.Value);
			// Player.PlaceholderLayout "Type.field" -> "otherField/name" puts a field's blank under the object of another
			// field (or, with no field before the '/', under the owner) as an ordinary child with that name: a template
			// the real prefab holds in its container. A list's elements all go there, keeping their names when the name is empty.
			for (Type t = p_c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					string place;
					if (!Player.PlaceholderLayout.TryGetValue(t.Name.Split('`')[0] + "." + f.Name, out place)) continue;
					string[] parts = place.Split('/');
					Component parent = parts[0].Length == 0 ? p_c : AsComponent(t.GetField(parts[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(p_c));
					object v = f.GetValue(p_c);
					foreach (object o in v is IList ? (IList)v : new[] { v })
					{
						Component target = AsComponent(o);
						if (target == null || parent == null) continue;
						// Names between the first and the last '/' are blank objects in between.
						target.transform.SetParent(parts.Length > 2 ? parent.transform.Find(string.Join("/", parts, 1, parts.Length - 2)) : parent.transform, false);
						if (parts[parts.Length - 1].Length > 0) target.gameObject.name = parts[parts.Length - 1];
					}
				}
			// Player.PlaceholderSetup "Type" -> what the real prefab sets up around that component beyond blanks and values.
			Action<Component> setup;
			if (Player.PlaceholderSetup.TryGetValue(p_c.GetType().Name, out setup)) setup(p_c);
		}

		// Player.PlaceholderParts "Type" -> "Part,child/Part": components the real prefab carries along with that one, on the
		// same object (added before it, so they wake first) or on a named child (added after it, so they wake after it, and
		// only once it is active: a prefab's children do not wake while the root deactivates itself in Awake).
		internal static void AddParts(GameObject p_go, Type p_type, bool p_children)
		{
			string parts;
			if (!Player.PlaceholderParts.TryGetValue(p_type.Name, out parts)) return;
			foreach (string part in parts.Split(','))
			{
				int slash = part.LastIndexOf('/');
				if (slash >= 0 != p_children) continue;
				GameObject go = slash < 0 ? p_go : p_go.transform.Find(part.Substring(0, slash)).gameObject;
				Type t = Player.FindType(part.Substring(slash + 1));
				if (go.FindComponent(t) == null) go.AddComponent(t);
			}
		}

		private static Component AsComponent(object p_o) { return p_o is GameObject ? ((GameObject)p_o).transform : p_o as Component; }

		private static void FillObject(object p_target, GameObject p_owner, int p_depth)
		{
			string concrete = p_target.GetType().Name.Split('`')[0] + ".";
			for (Type t = p_target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))) continue;
					Type ft = f.FieldType;
					object v = f.GetValue(p_target);
					bool isList = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>);
					Type et = ft.IsArray ? ft.GetElementType() : isList ? ft.GetGenericArguments()[0] : null;
					if (et == null)
					{
						if (v == null || (v is Object && (Object)v == null))
						{
							string link;
							object blank = Player.PlaceholderLinks.TryGetValue(concrete + f.Name, out link) ? Linked(ft, link, p_owner) : null;
							if (blank == null) blank = Blank(ft, f.Name, p_owner, p_depth);
							if (blank != null) f.SetValue(p_target, blank);
						}
						continue;
					}
					int size;
					bool sized = Player.PlaceholderSizes.TryGetValue(concrete + f.Name, out size) || Player.PlaceholderSizes.TryGetValue(t.Name.Split('`')[0] + "." + f.Name, out size);
					object empty = et.IsValueType ? Activator.CreateInstance(et) : null;
					IList list = v as IList;
					if (ft.IsArray && (list == null || (sized && list.Count != size)))
					{
						Array a = Array.CreateInstance(et, sized ? size : 0);
						if (list != null) Array.Copy((Array)list, a, Math.Min(list.Count, a.Length));
						f.SetValue(p_target, list = a);
					}
					else if (isList)
					{
						if (list == null) f.SetValue(p_target, list = (IList)Activator.CreateInstance(ft));
						while (sized && list.Count > size) list.RemoveAt(list.Count - 1);
						while (sized && list.Count < size) list.Add(empty);
					}
					for (int i = 0; i < list.Count; i++)
						if (list[i] == null || (list[i] is Object && (Object)list[i] == null)) list[i] = Blank(et, f.Name + i, p_owner, p_depth);
				}
			}
		}

		// Player.PlaceholderLinks points a field at the object, among the owner and its parents, that carries the named
		// component, as the real prefab's reference does.
		private static object Linked(Type p_type, string p_component, GameObject p_owner)
		{
			for (Transform t = p_owner.transform; t != null; t = t.parent)
				foreach (Component c in t.gameObject.m_components)
					if (c.GetType().Name == p_component)
						return p_type == typeof(GameObject) ? (object)c.gameObject : typeof(Transform).IsAssignableFrom(p_type) ? c.transform : p_type.IsInstanceOfType(c) ? c : null;
			return null;
		}

		private static object Blank(Type p_type, string p_name, GameObject p_owner, int p_depth)
		{
			if (p_depth > FillDepth || p_type.IsValueType || p_type == typeof(string)) return null;
			if (IsObjectType(p_type)) return MakeBlank(p_type, p_name, p_owner, p_depth);
			if (!p_type.IsClass || p_type.IsAbstract || !p_type.IsDefined(typeof(SerializableAttribute), false) || (p_type.Namespace ?? "").StartsWith("System")) return null;
			object o;
			try { o = Activator.CreateInstance(p_type, true); } catch (Exception) { return null; }
			FillObject(o, p_owner, p_depth + 1);
			return o;
		}

		private static Object MakeBlank(Type p_type, string p_name, GameObject p_owner, int p_depth)
		{
			if (p_type == typeof(GameObject) || typeof(Component).IsAssignableFrom(p_type))
			{
				if (p_type != typeof(GameObject) && !typeof(Transform).IsAssignableFrom(p_type) && !CanAdd(p_type)) return null;
				GameObject child = NewBlank(p_name, p_depth + 1);
				child.transform.SetParent(p_owner.transform, false);
				child.m_hidden = true;
				if (p_type == typeof(GameObject)) return child;
				return typeof(Transform).IsAssignableFrom(p_type) ? child.transform : child.AddComponent(p_type);
			}
			return Asset(p_type, p_name);
		}

		// A blank asset (Sprite, AudioClip, Texture2D, Material, ...); an abstract type gives its first concrete subclass.
		internal static Object Asset(Type p_type, string p_name)
		{
			Type t = p_type;
			if (t.IsAbstract)
			{
				t = null;
				foreach (Type c in p_type.Assembly.GetTypes())
					if (!c.IsAbstract && p_type.IsAssignableFrom(c) && !typeof(Component).IsAssignableFrom(c)) { t = c; break; }
				if (t == null) return null;
			}
			try
			{
				Object o = (Object)Activator.CreateInstance(t, true);
				o.name = p_name;
				return o;
			}
			catch (Exception) { return null; }
		}
	}
}
