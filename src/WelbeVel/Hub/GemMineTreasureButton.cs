using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;

namespace WelbeVel.Hub
{
    /// <summary>
    /// A treasure of the gem mine: its fill shows how far it has accrued; once ready it is active,
    /// pulses once, and a click reaches OnClick.
    /// </summary>
    public class GemMineTreasureButton : MonoBehaviour
    {
        public UIButton Button;
        public Image FillImage;
        public float PulseTime = 0.4f;
        public Action OnClick;

        public bool IsActive { get; protected set; }
        public bool Pulsed { get; protected set; }

        protected virtual void Awake()
        {
            Button.onClick.AddListener(() =>
            {
                if (OnClick != null)
                    OnClick();
            });
        }

        public void SetActive(bool active)
        {
            IsActive = active;
            Button.Interactable = active;
            if (!active)
                Pulsed = false;
        }

        public void SetTime(float time)
        {
            FillImage.fillAmount = time;
        }

        public void DoPulse(float delay)
        {
            if (Pulsed)
                return;

            Pulsed = true;
            DOVirtual.Float(0, 1, PulseTime, v => transform.localScale = Vector3.one * (1 + 0.2f * Mathf.Sin(v * Mathf.PI))).SetDelay(delay).SetUpdate(true);
        }
    }
}
