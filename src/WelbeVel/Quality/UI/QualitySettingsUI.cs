/*
 * Binds two sliders to QualityManager. Enabling copies the saved values in, each change is applied
 * at once with a click sound, and disabling unhooks the listeners and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Audio;

namespace WelbeVel.Quality.UI
{
    public class QualitySettingsUI : MonoBehaviour
    {
        public Slider AntiAliasingSilder;
        public Slider TextureQuality;

        public AudioClip ButtonSound;
        


        protected virtual void OnEnable()
        {
            if (AntiAliasingSilder != null)
            {
                // The value is set before the listener is added, so filling in the slider does not
                // fire the change handler or its sound.
                AntiAliasingSilder.value = QualityManager.AntiAliasing;
                AntiAliasingSilder.onValueChanged.AddListener(OnAntiAliasingSilderChanged);
            }

            if (TextureQuality != null)
            {
                // This slider runs opposite to the texture limit: with a maxValue of 3, a limit of
                // 0 shows as 3 and a limit of 3 shows as 0.
                TextureQuality.value = Mathf.Abs(Mathf.RoundToInt(QualityManager.TextureQuality) - Mathf.RoundToInt(TextureQuality.maxValue));
                TextureQuality.onValueChanged.AddListener(OnTextureQualityChanged);
            }
        }

        protected virtual void OnDisable()
        {
            if (AntiAliasingSilder != null)
            {
                AntiAliasingSilder.onValueChanged.RemoveListener(OnAntiAliasingSilderChanged);
            }

            if (TextureQuality != null)
            {
                TextureQuality.onValueChanged.RemoveListener(OnTextureQualityChanged);
            }

            QualityManager.Save();
        }

        protected void OnAntiAliasingSilderChanged(float value)
        {
            QualityManager.AntiAliasing = Mathf.RoundToInt(value);
            Singleton<AudioManager>.Instance.PlayOneShot(ButtonSound, 1.0F, SoundType.UI, 1.0F);
        }

        protected void OnTextureQualityChanged(float value)
        {
            // Reverses the same mapping, so moving the slider to its maximum sets the limit to 0,
            // which is full resolution.
            QualityManager.TextureQuality = Mathf.Abs(Mathf.RoundToInt(value) - Mathf.RoundToInt(TextureQuality.maxValue));
            Singleton<AudioManager>.Instance.PlayOneShot(ButtonSound, 1.0F, SoundType.UI, 1.0F);
        }
    }
}
