/*
 * Abstract base asset for ship definitions. It holds UI data, the anchor pose, a curve for sail
 * damage and the layout of the gun slots.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ShipDataObject : ScriptableObject
{
    [Header("UI")]
    public string UIFriendlyName;
    public Sprite UIFlag;
    [System.Obsolete("Not used anymore, this can be used for skins")]
    public ShipClass ShipClass;
    public float yOffset;

    [Header("Anchor Position")]
    public AnchorSlot Anchor;

    [Header("Sails")]
    public AnimationCurve SailsDamageCurve;

    [Space]
    [Header("Guns")]
    public List<GunSlot> GunSlots = new List<GunSlot>();

    [System.Serializable]
    public class GunSlot
    {
        public SlotType SlotType;
        public bool Controllable;
        /// <summary>
        /// Locations, YRotation and RotationLimit are separate lists, and nothing here keeps their
        /// lengths equal.
        /// </summary>
        public List<Vector3> Locations = new List<Vector3>();
        public List<float> YRotation = new List<float>();
        public List<Vector2> RotationLimit = new List<Vector2>();

        public string[] UpgradeGunNames;
    }

    [System.Serializable]
    public class AnchorSlot
    {
        public Vector3 Position;
        public Quaternion Rotation;
    }
}
