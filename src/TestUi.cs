using UnityEngine;
using Prime31;

/// <summary>
/// A test GUI holder whose only state is the TestIAP reference set in the Inspector.
/// </summary>
public class TestUi : MonoBehaviourGUI
{
  [SerializeField]
  TestIAP m_iap;

	// Use this for initialization
	void Start ()
  {
	
	}
}
