/*
 * Shop modifier asset that adds a sail material override to the shared modifier data.
 */
using UnityEngine;

[System.Serializable, CreateAssetMenu(fileName = "SailsModifiere", menuName = "Warships/Hub/SailsModifiere", order = 1)]
public class SailsModifiere : StatsModifiere
{
    public Material OverrideSailMaterial;
}
