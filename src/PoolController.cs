/*
 * Generic base that tracks every living instance in a static list per type argument, loads pooled
 * objects from Resources under a shared named parent, and destroys that parent once the last
 * instance is gone.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolController<T> : MonoBehaviour
{
	/// <summary>
	/// Being static in a generic class, each closed PoolController&lt;T&gt; keeps its own list.
	/// </summary>
	protected static List<GameObject> m_list;
	
	protected static Comp Spawn<Comp>(string p_path, string p_parentName) where Comp : Component
	{
		GameObject go = Instantiate(Resources.Load(p_path)) as GameObject;
		
		GameObject parent = GameObject.Find(p_parentName);
		if(parent == null)
		{
			parent = new GameObject();
			parent.name = p_parentName;
		}
		
		Transform tr = go.transform;
		tr.parent = parent.transform;
		// Spawned objects start inactive under the parent, which is created when no object with
		// that name exists.
		tr.gameObject.SetActive(false);
		
		return go.GetComponent<Comp>();
	}
	
	/// <summary>
	/// 모든 리스트를 지운다
	/// </summary>
	public static void UnspawnAll()
	{
		if(m_list != null)
		{
			foreach(GameObject go in m_list)
			{
				// Destroy is deferred to frame end, so each OnDestroy removes its entry only after
				// this loop is done.
				Destroy(go);
			}
		}
	}

	#region Unity Callbacks
	protected virtual void Awake()
	{
		if(m_list == null)
		{
			m_list = new List<GameObject>();
		}
		
		m_list.Add(gameObject);
	}
	
	protected virtual void OnDestroy()
	{
		m_list.Remove(gameObject);
		
		if(m_list.Count == 0)
		{
			m_list = null;
			
			// Relies on the object still having a parent, as Spawn gives it.
			Destroy(transform.parent.gameObject);
		}
	}
	#endregion
}
