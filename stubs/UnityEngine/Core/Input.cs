// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode: mouse, touch and key state set by the host or a test.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None = 0, Escape = 27 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
	}

	public static class Input
	{
		private static Vector3 s_mousePosition;
		private static bool s_held, s_prevHeld, s_down, s_up;
		private static Touch[] s_touches = new Touch[0];
		private static HashSet<KeyCode> s_pendingKeys = new HashSet<KeyCode>(), s_keysDown = new HashSet<KeyCode>();

		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 mousePosition { get { return s_mousePosition; } }
		public static bool GetMouseButton(int p_button) { return p_button == 0 && s_held; }
		public static bool GetMouseButtonDown(int p_button) { return p_button == 0 && s_down; }
		public static bool GetMouseButtonUp(int p_button) { return p_button == 0 && s_up; }
		public static bool GetKeyDown(KeyCode p_key) { return s_keysDown.Contains(p_key); }
		public static float GetAxis(string p_axisName) { return 0f; }
		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
		public static Touch GetTouch(int p_index) { return s_touches[p_index]; }

		// ---- test and host setters ----
		// The button's down/up edges are seen during the next frame.
		public static void SetMouse(Vector3 p_position, bool p_buttonHeld) { s_mousePosition = p_position; s_held = p_buttonHeld; }
		// The touches hold from the next frame on; after each frame Began/Moved become Stationary and Ended/Canceled ones go.
		public static void SetTouches(params Touch[] p_touches) { s_touches = p_touches ?? new Touch[0]; }
		// GetKeyDown is true during the next frame only.
		public static void SetKeyDown(KeyCode p_key) { s_pendingKeys.Add(p_key); }

		internal static void BeginFrame()
		{
			s_down = s_held && !s_prevHeld;
			s_up = !s_held && s_prevHeld;
			s_prevHeld = s_held;
			s_keysDown = s_pendingKeys;
			s_pendingKeys = new HashSet<KeyCode>();
		}

		internal static void EndFrame()
		{
			s_down = s_up = false;
			s_keysDown.Clear();
			List<Touch> left = new List<Touch>();
			foreach (Touch t in s_touches)
			{
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
				Touch s = t;
				s.phase = TouchPhase.Stationary;
				s.deltaPosition = Vector2.zero;
				left.Add(s);
			}
			s_touches = left.ToArray();
		}

		internal static void Reset()
		{
			s_mousePosition = Vector3.zero;
			s_held = s_prevHeld = s_down = s_up = false;
			s_touches = new Touch[0];
			s_pendingKeys.Clear();
			s_keysDown.Clear();
			multiTouchEnabled = true;
		}
	}
}
