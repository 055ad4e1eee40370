// Stand-in for UnityEngine (Unity engine): QualitySettings and Gizmos.
// The quality settings hold the values the game sets; gizmos are editor drawing, so nothing is drawn.
namespace UnityEngine
{
    public static class QualitySettings
    {
        /// <summary>0 = full-resolution textures; each step halves them.</summary>
        public static int masterTextureLimit { get; set; }

        /// <summary>Multisample count: 0 (off), 2, 4 or 8.</summary>
        public static int antiAliasing { get; set; }
    }

    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) { }

        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }
}
