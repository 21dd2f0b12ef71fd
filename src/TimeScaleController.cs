using UnityEngine;

/// <summary>
/// Component of the Prefabs/GameScreen/TimeScaleController prefab; PinchCamera only holds a
/// reference to it.
/// </summary>
public class TimeScaleController : MonoBehaviour
{
}
