using UnityEngine;

/// <summary>
/// Sits on a hull model: its renderer, the colliders that ram other ships, and the treasure the
/// garage asks for before it offers the ship.
/// </summary>
public class ShipInfo : MonoBehaviour
{
    public MeshRenderer MeshRenderer;
    public Collider[] RamColliders = new Collider[0];
    public bool TreasureRequirement;
    public TreasureID TreasureID;
}
