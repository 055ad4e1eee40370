using UnityEngine;

/// <summary>
/// Sits on a hull model: its renderer and the colliders that ram other ships.
/// </summary>
public class ShipInfo : MonoBehaviour
{
    public MeshRenderer MeshRenderer;
    public Collider[] RamColliders = new Collider[0];
}
