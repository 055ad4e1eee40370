/*
 * Shop modifier asset that adds two gun references to the shared modifier data.
 */
using UnityEngine;

[System.Serializable, CreateAssetMenu(fileName = "GunModifiere", menuName = "Warships/Hub/GunModifiere", order = 1)]
public class GunModifiere : StatsModifiere
{
    [Header("Guns Modifiere")]
    public Gun GunMesh;
    public Gun BelowDeckGunMesh;
}
