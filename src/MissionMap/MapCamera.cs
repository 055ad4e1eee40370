using UnityEngine;

namespace MissionMap
{
    /// <summary>
    /// The map camera: raises the map's camera zoom from its orthographic size, 0 at NearestSize
    /// (fully zoomed in) to 1 at FarthestSize, at start and whenever the size changes.
    /// </summary>
    public class MapCamera : MonoBehaviour
    {
        public float NearestSize;
        public float FarthestSize;

        private Camera cam;
        private float size;

        private void Start()
        {
            cam = GetComponent<Camera>();
            Zoom();
        }

        private void LateUpdate()
        {
            if (cam.orthographicSize != size) Zoom();
        }

        private void Zoom()
        {
            size = cam.orthographicSize;
            MissionMapEvents.CameraZoom(Mathf.Clamp01((size - NearestSize) / (FarthestSize - NearestSize)));
        }
    }
}
