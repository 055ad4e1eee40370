/*
 * On death, spawns a destroyed-building object through EventManager at this object's position and
 * rotation, then calls Complete. The prefab is the Database ship named by DestroyedBuildingPrefab,
 * or "Building_Destroyed" when that name is empty.
 */
using UnityEngine;

public class GroundDeath : Death
{
    public string DestroyedBuildingPrefab;

    protected override void DoDeath()
    {
        var ID = DestroyedBuildingPrefab;

        if (string.IsNullOrEmpty(ID))
            ID = "Building_Destroyed";

        var destroyedBuilding = EventManager.RequestEnemy(WelbeVel.Singleton<Database>.Instance.GetShip(ID).Prefab);
        destroyedBuilding.transform.position = transform.position;
        destroyedBuilding.transform.rotation = transform.rotation;		

        Complete();
    }
}
