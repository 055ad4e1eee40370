using System;
using UnityEngine;

namespace WelbeVel.Garage
{
    /// <summary>
    /// Shop camera preset of a ship (camera position, rotation and field of view), copied between
    /// ships as XML.
    /// </summary>
    [Serializable]
    public class CameraSetting
    {
        public Vector3 Position;
        public Vector3 Rotation;
        public float FieldOfView = 60f;
    }
}
