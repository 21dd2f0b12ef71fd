/*
 * Singleton base for plain classes: Instance is null until Create builds a T, and Destroy drops
 * the reference so the next Create builds a fresh one.
 */
using UnityEngine;

public class NonMonoManager<T> : IDestructibleManager where T : class, new()
{
	protected static T s_instance = null;

	public static T Instance
	{
		get
		{
			return s_instance;
		}
	}

	public static void Create()
	{
		if(s_instance == null)
		{
			s_instance = new T();
		}
	}
	
	public virtual void Destroy()
	{
		s_instance = null;
	}	
}
