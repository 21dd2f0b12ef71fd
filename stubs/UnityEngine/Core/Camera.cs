// Stand-in for UnityEngine.Camera: an orthographic camera mapping screen/viewport points to the world by its position and size.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[SerializeField] private float m_orthographicSize = 5f;
		[SerializeField] private bool m_orthographic = true;

		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Component c in Player.s_components)
				{
					Camera cam = c as Camera;
					if (cam != null && !cam.m_destroyed && cam.enabled && cam.gameObject.IsLive && cam.CompareTag("MainCamera")) return cam;
				}
				return null;
			}
		}

		public bool orthographic { get { return m_orthographic; } set { m_orthographic = value; } }
		public float orthographicSize { get { return m_orthographicSize; } set { m_orthographicSize = value; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public float pixelWidth { get { return Screen.width; } }
		public float pixelHeight { get { return Screen.height; } }

		// Viewport (0..1, z = distance in front of the camera) <-> world.
		public Vector3 ViewportToWorldPoint(Vector3 p_viewport)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p_viewport.x * 2f - 1f) * m_orthographicSize * aspect, c.y + (p_viewport.y * 2f - 1f) * m_orthographicSize, c.z + p_viewport.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 p_world)
		{
			Vector3 c = transform.position;
			return new Vector3(((p_world.x - c.x) / (m_orthographicSize * aspect) + 1f) * 0.5f, ((p_world.y - c.y) / m_orthographicSize + 1f) * 0.5f, p_world.z - c.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p_screen)
		{
			return ViewportToWorldPoint(new Vector3(p_screen.x / pixelWidth, p_screen.y / pixelHeight, p_screen.z));
		}
		public Vector3 WorldToScreenPoint(Vector3 p_world)
		{
			Vector3 v = WorldToViewportPoint(p_world);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}
	}
}
