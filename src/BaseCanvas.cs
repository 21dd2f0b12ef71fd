/*
 * A per-type singleton base for canvases. Because the static instance field belongs to each closed
 * generic type, every T gets its own instance, created once by Create and cleared when destroyed.
 */
using UnityEngine;

[RequireComponent(typeof(CyveraCanvasSetup))]
public abstract class BaseCanvas<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T s_instance = null;
    public static T Instance { get { return s_instance; } }

    protected Canvas m_canvas = null;
    protected CanvasGroup m_canvasGroup = null;

    /// <summary>
    /// Does nothing if an instance of T already exists. Otherwise it instantiates a canvas named
    /// after the type under the given parent.
    /// </summary>
    public static void Create(Transform p_parent)
    {
        if (s_instance == null)
            s_instance = Utilities.InstantiateCanvas<T>(typeof(T).Name, p_parent);
    }

    protected virtual void Awake()
    {
        m_canvas = GetComponent<Canvas>();
        m_canvasGroup = GetComponent<CanvasGroup>();
        // Stops a parent CanvasGroup's alpha and interactable settings from affecting this canvas.
        if (m_canvasGroup != null)
            m_canvasGroup.ignoreParentGroups = true;
    }

    protected virtual void OnDestroy()
    {
        // Clears the singleton so a later Create can build a new instance.
        s_instance = null;
    }
}
