using UnityEngine;

/// <summary>
/// Sits on a ship prefab and links it to its data assets.
/// </summary>
public class ShipObject : MonoBehaviour
{
    public ShipDataObject ShipData;
    public ShipDataObject EnemyData;
}
