/*
 * Drives the mission map's time scale from a UI Slider. A count of open menus sets the slider to 0
 * when the first menu opens and back to 1 when the last one closes. OnTimeChanged turns the slider
 * value into MapPaused transitions and an EventManager.ChangeTimeScale call, while
 * EventManager.OnTimeScaleChanged writes values back into the slider.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MissionMap
{
    public class TimeSlider : MonoBehaviour
    {
        private Slider slider;
        private bool paused;
        private float pausedTimeValue;

        /// <summary>
        /// Number of menus currently open. Opening A then B gives 2; closing A leaves 1 with time
        /// still stopped; closing B reaches 0 and restores 1.
        /// </summary>
        private int count = 0;

        #region Unity Functions
        private void OnEnable()
        {
            MissionMapEvents.OnOpenMenu += OnOpenMenu;
            MissionMapEvents.OnCloseMenu += OnCloseMenu;

            EventManager.OnTimeScaleChanged += SetSliderValue;
        }

        private void OnDisable()
        {
            MissionMapEvents.OnOpenMenu -= OnOpenMenu;
            MissionMapEvents.OnCloseMenu -= OnCloseMenu;

            EventManager.OnTimeScaleChanged -= SetSliderValue;
        }

        private void Awake()
        {
            slider = GetComponent<Slider>();
        }

        /// <summary>
        /// Sets only the slider value and does not call OnTimeChanged itself.
        /// </summary>
        public void SetSliderValue(float value)
        {
            slider.value = value;
        }

        #endregion Unity Functions

        #region Auxiliary Functions
        private void OnOpenMenu()
        {
            count++;
            if (count == 1)
            {
                slider.value = 0;
                OnTimeChanged();
            }
        }

        private void OnCloseMenu()
        {
            count--;

            if (count == 0)
            {
                slider.value = 1;
                OnTimeChanged();
            }
            //Check if something went wrong sometime
            if (count < 0)
            {
                Debug.Log(DebugTools.PANIC_ERROR("Something went wrong with the pause menu counter, check each menu is properly firing a single event when opening/closing."));
            }
        }


        #endregion Auxiliary Functions

        #region API Functions



        public void OnTimeChanged()
        {
            // paused makes MapPaused fire only on a change, so two zero values in a row raise
            // MapPaused(true) once. Any non-zero value counts as unpaused.
            if (slider.value == 0)
            {
                if (!paused)
                {
                    MissionMapEvents.MapPaused(true);
                    paused = true;
                }
            }
            else if (paused)
            {
                MissionMapEvents.MapPaused(false);
                paused = false;
            }
            // The time scale is set to the slider value on every call, including 0 while paused.
            EventManager.ChangeTimeScale(slider.value, false);
        }
        #endregion API Functions

    }
}
