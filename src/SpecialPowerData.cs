/*
 * Asset for one special power: its type, shell and hit-effect prefabs, shop price, icon and the
 * shop level it needs. Its fields follow the same layout as ProjectileData.
 */
using UnityEngine;

[System.Serializable, CreateAssetMenu(fileName = "SpecialPowerDataObject", menuName = "Warships/SpecialPower", order = 1)]
public class SpecialPowerData : ScriptableObject
{

    public string Name;
    [TextArea]
    public string Description;

    [Header("Special Power data")]
    public SpecialType Type;
    public GameObject Shell;
    public GameObject HitEffect;
    /// <summary>
    /// The inspector limits Price to the 0-1 range.
    /// </summary>
    [Range(0, 1)]
    [Header("Hub")]
    public float Price;
    public Sprite AmmoIcon;
    public int ShopLvlRequired;

    [HideInInspector]
    public string Path = string.Empty;
    [HideInInspector]
    public string HitEffectPath = string.Empty;
}
