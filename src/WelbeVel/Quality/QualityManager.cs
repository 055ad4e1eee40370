/*
 * Keeps anti-aliasing and texture quality settings, applies them to Unity's QualitySettings and
 * stores them as XML in PlayerPrefs. Both static properties load the data on first access. The
 * setters store the new value and apply it at once. Save writes only once data exists, and Load
 * falls back to defaults when nothing can be read.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.Audio;
using WelbeVel.Serialize;

namespace WelbeVel.Quality
{
    public class QualityManager : Singleton<QualityManager>
    {
        [System.Serializable]
        public class QualityData
        {
            public int AntiAliasing;
            public int TextureQuality;
        }

        public static int AntiAliasing
        {
            set
            {
                Instance.LoadIfNotLoaded();
                Instance.qualityData.AntiAliasing = value;

                // Level 1 maps to 2 samples and any other value maps to its square, so 2 gives 4.
                int aaLevel = value == 1 ? 2 : (value * value);
                QualitySettings.antiAliasing = aaLevel;
            }

            get
            {
                Instance.LoadIfNotLoaded();
                return Instance.qualityData.AntiAliasing;
            }
        }

        public static int TextureQuality
        {
            set
            {
                Instance.LoadIfNotLoaded();
                Instance.qualityData.TextureQuality = value;

                // masterTextureLimit drops that many mip levels, so 0 is full resolution and
                // higher values give lower quality.
                QualitySettings.masterTextureLimit = value;
            }

            get
            {
                Instance.LoadIfNotLoaded();
                return Instance.qualityData.TextureQuality;
            }
        }

        #region private area
        protected QualityData qualityData;
        #endregion

        protected override void Ini()
        {
        }

        private void Start()
        {
            Load();
        }

        public static void Save()
        {
            if (Instance.qualityData != null)
            {
                PlayerPrefs.SetString("QualityData", SerializeToString.XmlSerializeToString(Instance.qualityData));
                PlayerPrefs.Save();
            }
        }

        public static void Load()
        {
            // The key reads as an empty string when unset; if deserializing returns null, a new
            // QualityData is used with both values at 0.
            Instance.qualityData = SerializeToString.XmlDeserializeFromString<QualityData>(PlayerPrefs.GetString("QualityData", string.Empty))
                                ?? new QualityData();

            // Both the texture limit and the anti-aliasing level are applied when loading.
            QualitySettings.masterTextureLimit = Instance.qualityData.TextureQuality;
            // qualityData is assigned before this setter runs, so its LoadIfNotLoaded call finds
            // data and does not call Load again.
            AntiAliasing = Instance.qualityData.AntiAliasing;
        }

        protected void LoadIfNotLoaded()
        {
            if (qualityData == null)
            {
                Load();
            }
        }
    }
}
