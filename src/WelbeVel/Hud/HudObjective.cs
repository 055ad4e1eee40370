using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.Hud
{
    /// <summary>
    /// Places the icon of every registered objective on screen each frame, kept inside the screen
    /// edges, with an arrow toward an objective that is off screen and its distance from the camera.
    /// </summary>
    public class HudObjective : Singleton<HudObjective>
    {
        public string Unit = "m";

        protected readonly List<ObjectiveIcon> _icons = new List<ObjectiveIcon>();

        /// <summary>
        /// An icon registered twice is kept once.
        /// </summary>
        public void RegisterIcon(ObjectiveIcon icon)
        {
            if (!_icons.Contains(icon))
                _icons.Add(icon);
        }

        public void RemoveIcon(ObjectiveIcon icon)
        {
            _icons.Remove(icon);
        }

        protected virtual void LateUpdate()
        {
            Camera cam = Camera.main;
            if (cam == null)
                return;

            foreach (ObjectiveIcon icon in _icons.ToArray())
                PlaceIcon(icon, cam);
        }

        protected void PlaceIcon(ObjectiveIcon icon, Camera cam)
        {
            Vector3 viewport = cam.WorldToViewportPoint(icon.transform.position);

            // Offset from the screen centre, in viewport units; behind the camera the projection is mirrored.
            Vector2 offset = new Vector2(viewport.x - 0.5f, viewport.y - 0.5f);
            if (viewport.z < 0)
                offset = -offset;

            bool onScreen = viewport.z > 0 && Mathf.Abs(offset.x) <= 0.5f && Mathf.Abs(offset.y) <= 0.5f;
            float edge = Mathf.Max(Mathf.Abs(offset.x), Mathf.Abs(offset.y));
            if (!onScreen && edge > 0)
                offset *= 0.5f / edge;

            icon.UIIcon.transform.position = new Vector3((offset.x + 0.5f) * Screen.width + icon.ScreenOffset.x,
                (offset.y + 0.5f) * Screen.height + icon.ScreenOffset.y, 0);

            if (Mathf.Abs(offset.x) >= Mathf.Abs(offset.y))
                icon.SetTextAlignment(offset.x >= 0 ? Alignment.Right : Alignment.Left);
            else
                icon.SetTextAlignment(offset.y >= 0 ? Alignment.Top : Alignment.Bottem);

            icon.SetArrowActive(!onScreen);
            icon.SetArrowRotation(Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg);
            icon.SetUnit(Unit, Vector3.Distance(cam.transform.position, icon.transform.position));
        }
    }
}
