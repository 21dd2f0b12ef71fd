// Stands in for Unity's image assets (Texture, Texture2D, Sprite): a texture keeps its pixels in memory;
// a blank one (missing art) is 100 x 100 clear pixels, and a blank sprite shows all of it at 100 pixels
// per unit (1 x 1 world units, pivot in the middle).
namespace UnityEngine
{
	public class Texture : Object
	{
		protected int m_width;
		protected int m_height;

		public int width { get { return m_width; } }
		public int height { get { return m_height; } }
	}

	public class Texture2D : Texture
	{
		private Color[] m_pixels;

		internal Texture2D() : this(100, 100)
		{
		}

		public Texture2D(int p_width, int p_height)
		{
			m_width = p_width;
			m_height = p_height;
		}

		private Color[] Pixels
		{
			get { return m_pixels ?? (m_pixels = new Color[m_width * m_height]); }
		}

		public Color[] GetPixels()
		{
			return (Color[])Pixels.Clone();
		}

		public void SetPixels(Color[] p_colors)
		{
			SetPixels(0, 0, m_width, m_height, p_colors);
		}

		// Writes a block of p_blockWidth x p_blockHeight pixels, rows from the bottom, at (p_x, p_y).
		public void SetPixels(int p_x, int p_y, int p_blockWidth, int p_blockHeight, Color[] p_colors)
		{
			for (int y = 0; y < p_blockHeight; y++)
			{
				for (int x = 0; x < p_blockWidth; x++)
				{
					Pixels[(p_y + y) * m_width + p_x + x] = p_colors[y * p_blockWidth + x];
				}
			}
		}

		// Uploads to the GPU in Unity; the pixels here are already where they are read from.
		public void Apply()
		{
		}
	}

	public class Sprite : Object
	{
		private Texture2D m_texture;
		private Rect m_rect;
		private Vector2 m_pivot;
		private float m_pixelsPerUnit;

		internal Sprite() : this(new Texture2D(), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100f)
		{
		}

		private Sprite(Texture2D p_texture, Rect p_rect, Vector2 p_pivot, float p_pixelsPerUnit)
		{
			m_texture = p_texture;
			m_rect = p_rect;
			m_pivot = p_pivot;
			m_pixelsPerUnit = p_pixelsPerUnit;
		}

		// p_pivot is relative to the rect: (0, 0) bottom left, (1, 1) top right.
		public static Sprite Create(Texture2D p_texture, Rect p_rect, Vector2 p_pivot, float p_pixelsPerUnit = 100f)
		{
			return new Sprite(p_texture, p_rect, p_pivot, p_pixelsPerUnit);
		}

		public Texture2D texture { get { return m_texture; } }
		public Rect rect { get { return m_rect; } }

		// Local box in world units around the pivot.
		public Bounds bounds
		{
			get
			{
				Vector3 size = new Vector3(m_rect.width / m_pixelsPerUnit, m_rect.height / m_pixelsPerUnit, 0f);
				return new Bounds(new Vector3((0.5f - m_pivot.x) * size.x, (0.5f - m_pivot.y) * size.y, 0f), size);
			}
		}
	}
}
