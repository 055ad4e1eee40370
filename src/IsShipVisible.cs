using UnityEngine;

/// <summary>
/// Marks the renderer of a ship hull whose visibility counts for targeting.
/// </summary>
public class IsShipVisible : MonoBehaviour
{
}
