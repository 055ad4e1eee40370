/*
 * Marks a world object on the HUD. It creates a UI icon from a prefab on demand, registers itself
 * with HudObjective while enabled, and shows a rounded distance label along with an optional
 * rotated arrow. SetTextAlignment picks which of four labels SetUnit writes to, and HideIcon
 * decides whether the icon or the label hides as the object gets close.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.Hud
{
    public class ObjectiveIcon : MonoBehaviour
    {
        public Image UIIconPrefab;
        protected Image _UIIcon;
        /// <summary>
        /// Created lazily on first read, so any read instantiates the icon if it does not exist yet;
        /// OnDestroy reads the field instead.
        /// </summary>
        public Image UIIcon
        {
            get
            {
                if (_UIIcon == null)
                {
                    _UIIcon = Instantiate(UIIconPrefab, transform);
                }
                return _UIIcon;
            }
        }

        public Vector2 ScreenOffset;

        public Text TextLeft;
        public Text TextRight;
        public Text TextTop;
        public Text TextBottem;

        public Image Arrow;

        public float AngleOffset;

        public HideType HideIcon;
        /// <summary>
        /// Compared with a strict greater-than: at distance 20 the chosen element hides, and at
        /// 20.1 it shows.
        /// </summary>
        public float HideIconDistance = 20;

        public enum HideType
        {
            None,
            HideIcon,
            HideUnitText,
        }

        /// <summary>
        /// Chosen by SetTextAlignment and written by SetUnit; it stays null until an alignment
        /// other than None is set.
        /// </summary>
        protected Text _currentText;

        public void SetTextAlignment(Alignment textAlignment)
        {
            // The label on the side opposite the alignment is shown, so Right shows TextLeft,
            // while None hides all four and keeps the previous _currentText.
            if (TextLeft != null)
                TextLeft.gameObject.SetActive(textAlignment == Alignment.Right);
            if (TextRight != null)
                TextRight.gameObject.SetActive(textAlignment == Alignment.Left);
            if (TextTop != null)
                TextTop.gameObject.SetActive(textAlignment == Alignment.Bottem);
            if (TextBottem != null)
                TextBottem.gameObject.SetActive(textAlignment == Alignment.Top);

            switch (textAlignment)
            {
                case Alignment.Right:
                    _currentText = TextLeft;
                    break;
                case Alignment.Left:
                    _currentText = TextRight;
                    break;
                case Alignment.Bottem:
                    _currentText = TextTop;
                    break;
                case Alignment.Top:
                    _currentText = TextBottem;
                    break;
            }
        }

        public void SetArrowRotation(float angle)
        {
            if (Arrow != null)
            {
                // The arrow turns about the screen axis by angle plus AngleOffset, so 90 with an
                // offset of -90 gives 0.
                Arrow.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle + AngleOffset));
            }
        }

        public void SetArrowActive(bool value)
        {
            if (Arrow != null)
            {
                Arrow.gameObject.SetActive(value);
            }
        }

        public void SetUnit(string unitType, float distance)
        {
            if (_currentText != null)
            {
                // The distance is rounded to a whole number, so 12.6 with "m" reads "13 m".
                _currentText.text = Mathf.Round(distance).ToString() + " " + unitType;
            }
            switch (HideIcon)
            {
                case HideType.HideIcon:
                    UIIcon.gameObject.SetActive(distance > HideIconDistance);
                    break;
                case HideType.HideUnitText:
                    if (_currentText != null)
                    {
                        _currentText.gameObject.SetActive(distance > HideIconDistance);
                    }
                    break;
            }
        }

        protected virtual void Start()
        {
            // Starts with every label hidden. Start also registers, because OnEnable skips
            // registering when HudObjective has no instance yet.
            SetTextAlignment(Alignment.None);

            HudObjective.Instance.RegisterIcon(this);
        }

        protected virtual void OnEnable()
        {
            // Reading UIIcon creates the icon on the first enable and shows it again on later
            // ones.
            if (UIIcon != null)
            {
                UIIcon.gameObject.SetActive(true);
            }

            if (HudObjective.Instance != null)
            {
                HudObjective.Instance.RegisterIcon(this);
            }
        }

        protected virtual void OnDisable()
        {
            if (HudObjective.Instance != null)
            {
                // Removed on disable and registered again by OnEnable.
                HudObjective.Instance.RemoveIcon(this);
            }
        }


        protected virtual void OnDestroy()
        {
            if (HudObjective.Instance != null)
            {
                HudObjective.Instance.RemoveIcon(this);
            }

            if (_UIIcon != null)
            {
                Destroy(_UIIcon.gameObject);
            }
        }

        protected virtual void OnDrawGizmos()
        {
            // Editor-only marker drawn at the object's position that scales with view distance.
            Gizmos.DrawIcon(transform.position, "Icon_Objective.png", true);
        }
    }
}
