/*
 * Adds only ExecuteInEditMode to ShipEquipment and declares no members.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShipEquipmentArmor : ShipEquipment
{
}
