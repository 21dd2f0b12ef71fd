// Stands in for Unity's renderers (Renderer, SpriteRenderer, LineRenderer, TrailRenderer): nothing is drawn;
// each keeps the state the code sets and reads, and bounds follow the transform.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";

		// World-space box: the local box scaled by the transform chain and moved to the position (rotation ignored).
		public Bounds bounds
		{
			get
			{
				Bounds local = localBounds;
				Vector3 scale = transform.lossyScale;
				Vector3 size = Vector3.Scale(local.size, scale);
				return new Bounds(transform.position + Vector3.Scale(local.center, scale),
					new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
			}
		}

		protected virtual Bounds localBounds
		{
			get { return new Bounds(Vector3.zero, Vector3.zero); }
		}
	}

	public class SpriteRenderer : Renderer
	{
		[SerializeField]
		private Sprite m_sprite;

		public Sprite sprite
		{
			get { return m_sprite; }
			set { m_sprite = value; }
		}

		protected override Bounds localBounds
		{
			get { return sprite != null ? sprite.bounds : base.localBounds; }
		}
	}

	public class LineRenderer : Renderer
	{
		private Vector3[] m_positions = new Vector3[0];

		public int positionCount
		{
			get { return m_positions.Length; }
			set { System.Array.Resize(ref m_positions, value); }
		}

		public void SetVertexCount(int p_count)
		{
			positionCount = p_count;
		}

		public void SetPosition(int p_index, Vector3 p_position)
		{
			if (p_index < 0 || p_index >= m_positions.Length)
			{
				Debug.LogError("LineRenderer.SetPosition index out of bounds!");
				return;
			}
			m_positions[p_index] = p_position;
		}
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public float startWidth { get; set; } = 1f;
	}
}
