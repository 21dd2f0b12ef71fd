/*
 * Empty component, referenced by TestUi through a serialized field.
 */
using UnityEngine;
using Prime31;

public class TestIAP : MonoBehaviour
{
}
