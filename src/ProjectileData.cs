/*
 * Asset for one ammunition type: its shell and hit-effect prefabs, shop price, icon and the shop
 * level it needs.
 */
using UnityEngine;

[System.Serializable, CreateAssetMenu(fileName = "ProjectileDataObject", menuName = "Warships/ProjectileData", order = 1)]
public class ProjectileData : ScriptableObject
{
  
    public string Name;
    [TextArea]
    public string Description;

    [Header("Projectile data")]
    public ProjectileType Type;
    public bool IsUnlimitedAmmo;
    public GameObject Shell;
    public GameObject HitEffect;
    /// <summary>
    /// The inspector limits Price to the 0-1 range.
    /// </summary>
    [Range(0, 1)][Header("Hub")]
    public float Price;
    public Sprite AmmoIcon;
    public int ShopLvlRequired;

    [HideInInspector]
    public string Path = string.Empty;
    [HideInInspector]
    public string HitEffectPath = string.Empty;
}
