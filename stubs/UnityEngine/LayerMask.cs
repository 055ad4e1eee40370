// Stand-in for UnityEngine (Unity engine): LayerMask, a bit mask of layers, with Unity's built-in layer names.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        int m_Mask;

        /// <summary>The built-in layers of a new Unity project, then the game's own layers (from 8); other names are unknown (-1).</summary>
        static readonly string[] s_LayerNames =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Enemy", "Ally", "Guns", "PlayerFire", "SpecialPower", "EnemyDetection", "PlayerTriggers", "Player"
        };

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < s_LayerNames.Length; i++)
                if (s_LayerNames[i] != null && s_LayerNames[i] == layerName)
                    return i;
            return -1;
        }
    }
}
