/*
 * Spawns an allied ship much like an Enemy, but registers it as an ally and puts its whole model
 * on the Ally layer.
 */
using UnityEngine;
using UnityEngine.AI;
using WelbeVel;
using WelbeVel.Utility;
using BehaviorDesigner.Runtime;

public class AllyShip : Enemy
{
    protected override void Start()
    {
        EventManager.RegisterAlly(this.transform);
        SpawnShip(ShipType.ToString());
    }

    protected override void SetShipLayer(GameObject go)
    {
        UtilityFunctions.SetLayerRecursively(go, LayerMask.NameToLayer("Ally"), -1);
    }

   
}
