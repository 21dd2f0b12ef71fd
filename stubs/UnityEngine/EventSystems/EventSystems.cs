// Stands in for Unity's UnityEngine.EventSystems: the UI base behaviour, the pointer event data and the
// handler interfaces. Nothing raycasts here; the host or a test calls a handler with a PointerEventData,
// as a tap or drag would.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}

	// The scene's input dispatcher in Unity; here only the object that pointer event data belongs to.
	public class EventSystem : UIBehaviour
	{
	}

	public class PointerEventData
	{
		public PointerEventData(EventSystem p_eventSystem)
		{
		}

		// Screen position in pixels.
		public Vector2 position { get; set; }
	}

	public interface IEventSystemHandler
	{
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData p_eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData p_eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData p_eventData);
	}

	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData p_eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData p_eventData);
	}

	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData p_eventData);
	}
}
