/*
 * Generic singleton base for MonoBehaviour managers: Create builds one instance named after T only
 * when none exists, and OnDestroy clears the static slot so Create can build a new one.
 */
using UnityEngine;

public class MonoManager<T> : MonoBehaviour, IDestructibleManager where T : MonoBehaviour
{
	/// <summary>
	/// Each closed type T gets its own static slot.
	/// </summary>
	protected static T s_instance = null;

	public static T Instance
	{
		get
		{
			return s_instance;
		}
	}

	public static void Create(Transform p_parent = null)
	{
		if (s_instance == null)
		{
			s_instance = Utilities.InstantiateManager<T>(typeof(T).Name, p_parent);
		}
	}

	protected virtual void Awake() {}

	protected virtual void OnDestroy() 
	{
		s_instance = null;
	}

	public void Destroy()
	{
		Destroy(this.gameObject);
	}
}
