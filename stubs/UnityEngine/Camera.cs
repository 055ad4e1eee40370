// Stand-in for UnityEngine (Unity engine): Camera, its projection settings and point conversions.
// World, viewport and screen points are converted with plain projection maths.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;

        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineLoop.LiveSceneObjects())
                {
                    if (!go.activeInHierarchy || !go.CompareTag("MainCamera"))
                        continue;
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled)
                        return cam;
                }
                return null;
            }
        }

        /// <summary>Enabled cameras on active objects.</summary>
        public static Camera[] allCameras
        {
            get
            {
                var list = new List<Camera>();
                foreach (GameObject go in EngineLoop.LiveSceneObjects())
                {
                    if (!go.activeInHierarchy) continue;
                    foreach (Camera cam in go.GetComponents<Camera>())
                        if (cam.enabled) list.Add(cam);
                }
                return list.ToArray();
            }
        }

        float HalfHeightAt(float distance)
        {
            return orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        /// <summary>The ray from the camera through a screen point (pixels).</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float x = (pos.x / Screen.width - 0.5f) * 2f, y = (pos.y / Screen.height - 0.5f) * 2f;
            float halfH = HalfHeightAt(1f);
            Vector3 offset = new Vector3(x * halfH * aspect, y * halfH, orthographic ? 0f : 1f);
            return orthographic
                ? new Ray(transform.position + transform.rotation * offset, transform.forward)
                : new Ray(transform.position, transform.rotation * offset);
        }

        /// <summary>Viewport (0..1 across the view, z = distance along the view) of a world point.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = HalfHeightAt(p.z);
            float halfW = halfH * aspect;
            if (halfH == 0f) return new Vector3(0.5f, 0.5f, p.z);
            return new Vector3(0.5f + p.x / halfW * 0.5f, 0.5f + p.y / halfH * 0.5f, p.z);
        }
    }
}
