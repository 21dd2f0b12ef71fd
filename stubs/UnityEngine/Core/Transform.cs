// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy, local/world position, rotation and scale, child lookup.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform m_parent;
		[NonSerialized] internal List<Transform> m_children = new List<Transform>();
		[SerializeField] private Vector3 m_localPosition = Vector3.zero;
		[SerializeField] private Quaternion m_localRotation = Quaternion.identity;
		[SerializeField] private Vector3 m_localScale = Vector3.one;

		protected Transform() { }

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }

		public Vector3 TransformPoint(Vector3 p_point)
		{
			Vector3 p = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p_point);
			return m_parent == null ? p : m_parent.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint(Vector3 p_point)
		{
			Vector3 p = m_parent == null ? p_point : m_parent.InverseTransformPoint(p_point);
			p = Quaternion.Inverse(m_localRotation) * (p - m_localPosition);
			return new Vector3(Div(p.x, m_localScale.x), Div(p.y, m_localScale.y), Div(p.z, m_localScale.z));
		}
		private static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public void Rotate(float p_x, float p_y, float p_z) { m_localRotation = m_localRotation * Quaternion.Euler(p_x, p_y, p_z); }

		// ---- hierarchy ----
		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public void SetParent(Transform p_parent) { SetParent(p_parent, true); }
		public void SetParent(Transform p_parent, bool p_worldPositionStays)
		{
			gameObject.m_hidden = false;
			if (p_parent == m_parent) return;
			for (Transform t = p_parent; t != null; t = t.m_parent) if (t == this) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = p_parent;
			if (p_parent != null) p_parent.m_children.Add(this);
			if (p_worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p_parent == null ? Vector3.one : p_parent.lossyScale;
				m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			gameObject.RefreshTree();
		}

		// Blank objects made for a placeholder's fields hang under their owner but are not counted as its children.
		private List<Transform> Visible
		{
			get { return m_children.Exists(c => c.gameObject.m_hidden) ? m_children.FindAll(c => !c.gameObject.m_hidden) : m_children; }
		}
		public int childCount { get { return Visible.Count; } }
		// On a placeholder, children asked for by index and missing are added blank.
		public Transform GetChild(int p_index)
		{
			while (gameObject.IsPlaceholder && p_index >= childCount)
				Placeholder.NewBlank("Child" + childCount, gameObject.m_placeholder).transform.SetParent(this, false);
			// Out of range on an ordinary object throws the list's ArgumentOutOfRangeException,
			// where Unity throws its own "child out of bounds" error.
			return Visible[p_index];
		}
		/// <summary>
		/// A root object always reports 0 here, unlike Unity, which gives its place among the
		/// scene's root objects.
		/// </summary>
		public int GetSiblingIndex() { return m_parent == null ? 0 : m_parent.Visible.IndexOf(this); }
		public void SetSiblingIndex(int p_index)
		{
			// A root object is left where it is, unlike Unity, which reorders the scene's root
			// objects.
			if (m_parent == null) return;
			List<Transform> visible = m_parent.Visible;
			visible.Remove(this);
			m_parent.m_children.Remove(this);
			int at = p_index >= 0 && p_index < visible.Count ? m_parent.m_children.IndexOf(visible[p_index]) : p_index < 0 ? 0 : m_parent.m_children.Count;
			m_parent.m_children.Insert(at, this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < childCount; i++) yield return Visible[i];
		}

		// Path lookup ("a/b"); on a placeholder a missing path is made of blank children.
		public Transform Find(string p_name)
		{
			Transform t = FindExisting(p_name);
			if (t != null || !gameObject.IsPlaceholder) return t;
			t = this;
			foreach (string part in p_name.Split('/'))
			{
				Transform next = t.FindExisting(part);
				if (next == null)
				{
					GameObject child = Placeholder.NewBlank(part, t.gameObject.m_placeholder);
					child.transform.SetParent(t, false);
					next = child.transform;
				}
				t = next;
			}
			return t;
		}
		public Transform FindChild(string p_name) { return Find(p_name); }

		internal Transform FindExisting(string p_path)
		{
			Transform t = this;
			foreach (string part in p_path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform found = null;
				foreach (Transform c in t.m_children) if (!c.m_destroyed && c.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
	}

	// Every GameObject carries a RectTransform, so UI code finds one wherever it asks.
	public sealed class RectTransform : Transform
	{
		[SerializeField] private Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
		[SerializeField] private Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
		[SerializeField] private Vector2 m_pivot = new Vector2(0.5f, 0.5f);
		[SerializeField] private Vector2 m_sizeDelta = new Vector2(100f, 100f);

		public Vector2 anchorMin { get { return m_anchorMin; } set { Vector2 a = anchoredPosition; m_anchorMin = value; anchoredPosition = a; } }
		public Vector2 anchorMax { get { return m_anchorMax; } set { Vector2 a = anchoredPosition; m_anchorMax = value; anchoredPosition = a; } }
		public Vector2 pivot { get { return m_pivot; } set { m_pivot = value; } }
		public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; } }

		private Rect ParentRect { get { RectTransform p = m_parent as RectTransform; return p == null ? new Rect(0f, 0f, 0f, 0f) : p.rect; } }

		public Rect rect
		{
			get
			{
				Rect pr = ParentRect;
				Vector2 size = m_sizeDelta + new Vector2(pr.width * (m_anchorMax.x - m_anchorMin.x), pr.height * (m_anchorMax.y - m_anchorMin.y));
				return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
			}
		}

		// The pivot's position relative to the anchor reference point in the parent's rect.
		private Vector2 AnchorReference
		{
			get
			{
				Rect pr = ParentRect;
				Vector2 a = new Vector2(m_anchorMin.x + (m_anchorMax.x - m_anchorMin.x) * m_pivot.x, m_anchorMin.y + (m_anchorMax.y - m_anchorMin.y) * m_pivot.y);
				return new Vector2(pr.x + pr.width * a.x, pr.y + pr.height * a.y);
			}
		}
		public Vector2 anchoredPosition
		{
			get { return (Vector2)localPosition - AnchorReference; }
			set { Vector2 p = AnchorReference + value; localPosition = new Vector3(p.x, p.y, localPosition.z); }
		}
	}
}
