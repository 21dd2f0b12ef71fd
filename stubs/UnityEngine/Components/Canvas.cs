// Stands in for Unity's Canvas, CanvasGroup and RenderMode (nothing is drawn: each keeps the settings the
// code sets and reads) and for the immediate-mode GUI calls of debug screens (no buttons are ever pressed).
namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay,
		ScreenSpaceCamera,
		WorldSpace
	}

	public class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public bool pixelPerfect { get; set; }
		public int sortingOrder { get; set; }
	}

	// Fades and gates input for its object and children; Selectable.IsInteractable reads interactable.
	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}

	public static class GUI
	{
		// A click: the mouse released inside the rect, in GUI coordinates (y down from the top of the screen).
		public static bool Button(Rect p_position, string p_text)
		{
			return Input.GetMouseButtonUp(0) && p_position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}

		public static void Label(Rect p_position, string p_text)
		{
		}
	}
}
