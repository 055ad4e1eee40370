using UnityEngine;

/// <summary>
/// The battle map's touch area.
/// </summary>
public class TouchPanel : MonoBehaviour
{
}
