/*
 * Subclass of ShipEquipment that adds no members and behaves exactly as its base.
 */
using UnityEngine;

public class ShipEquipmentWeapon : ShipEquipment
{

}
