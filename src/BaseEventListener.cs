using UnityEngine;

// Generic class that will be subclassed to <EventListener.cs> for each specific screen
public class BaseEventListener<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// There is one static per T, so each listener subclass has its own singleton.
    /// </summary>
    protected static T s_instance;
    public static T Instance
    {
        get { return s_instance; }
    }

    public static void Create(Transform p_parent)
    {
        // A second Create call does nothing while an instance exists.
        if(s_instance == null)
        {
            GameObject obj = new GameObject(typeof(T).Name);
			s_instance = obj.AddComponent<T>();
            obj.transform.SetParent(p_parent);
		}
    }

    // NOTES:
    // - Refrain from defining  \b start and \b update inside, use the other base functions instead

    protected virtual void Awake()
    {
        // Every screen listener forces single touch and normal time, which undoes a pause left by
        // a previous screen.
        Input.multiTouchEnabled = false;
        Time.timeScale = 1.0f;
    }

    protected virtual void OnDestroy()
    {
        // Clears the singleton so that Create can build a new one.
        s_instance = null;
    }

    // Do not define update in the subclass

    public virtual void OnOverlayChange(ICanvasInteractable p_canvas, int p_overlayCount) { }

}
