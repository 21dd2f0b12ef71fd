/*
 * Pooled particle effect: inactive means available, Play positions and activates it, and Update
 * deactivates it once its system and child systems have finished.
 */
using UnityEngine;

public class PfxObject : MonoBehaviour {
	#region Editor
	[SerializeField]
	private PfxImpactType m_type;
	#endregion // Editor
	
	private ParticleSystem m_system;

	public bool IsAvailable { get { return !gameObject.activeSelf; } }
	public PfxImpactType Type { get { return m_type; } }
	
	
	#region Unity Callbacks
	private void Awake()
	{
		m_system = GetComponent<ParticleSystem>();
		
		// Starting inactive makes IsAvailable true right after Awake.
		gameObject.SetActive(false);
	}
	
	private void Update()
	{
		// IsAlive(true) also counts child systems; Update runs only while active, so the check
		// stops once Done deactivates it.
		if(!m_system.IsAlive(true))
		{
			Done();
		}
	}
	#endregion
	
	#region Main Methods
	
	public void Play(Vector3 p_position)
	{		
		transform.position = p_position;
		
		gameObject.SetActive(true);
		
		m_system.Play(true);
	}
	
	private void Done()
	{
		gameObject.SetActive(false);
	}
	
	#endregion
}
