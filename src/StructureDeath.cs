/*
 * On death, hides the intact model and shows the destroyed one instead.
 */
using UnityEngine;

public class StructureDeath : Death
{

    public GameObject AliveState;
    public GameObject DestroyedState;

    protected override void DoDeath()
    {
        AliveState.SetActive(false);
        DestroyedState.SetActive(true);



    }
}
