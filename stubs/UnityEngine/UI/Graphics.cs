// Stands in for Unity's UI graphics (Graphic, MaskableGraphic, Text, Image, Shadow, Outline): nothing is
// drawn; each keeps the text, sprite, fill and colours the code sets and reads.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;

		public RectTransform rectTransform
		{
			get { return GetComponent<RectTransform>(); }
		}

		public virtual void SetNativeSize()
		{
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		private string m_text = "";

		// Null reads back as empty, as in Unity.
		public string text
		{
			get { return m_text; }
			set { m_text = value ?? ""; }
		}

		public int fontSize { get; set; } = 14;
		public bool resizeTextForBestFit { get; set; }
		public int resizeTextMaxSize { get; set; } = 40;
	}

	public class Image : MaskableGraphic
	{
		public enum FillMethod
		{
			Horizontal,
			Vertical,
			Radial90,
			Radial180,
			Radial360
		}

		[SerializeField]
		private Sprite m_sprite;
		private float m_fillAmount = 1f;

		public Sprite sprite
		{
			get { return m_sprite; }
			set { m_sprite = value; }
		}

		public FillMethod fillMethod { get; set; } = FillMethod.Radial360;

		public float fillAmount
		{
			get { return m_fillAmount; }
			set { m_fillAmount = Mathf.Clamp01(value); }
		}

		// Sizes the rect to the sprite's pixel size.
		public override void SetNativeSize()
		{
			if (sprite != null)
			{
				rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
			}
		}
	}

	public class Shadow : UIBehaviour
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
	}

	public class Outline : Shadow
	{
	}
}
