using UnityEngine;

namespace WELRITEC.Client.Quality
{
    /// <summary>
    /// Loaded by QUALITY_SETTINGS_RESOURCES_PATH, so the asset name must match it.
    /// </summary>
    [CreateAssetMenu(fileName = "BattleQualitySettings.asset", menuName = "BattleQualitySettings")]

    public class BattleQualitySettings : ScriptableObject
    {
        public const string QUALITY_SETTINGS_RESOURCES_PATH = "BattleQualitySettings";

        [System.Serializable]
        public struct Settings
        {
            public bool FogOfWar;
            public bool VertexShadows;
            public bool ChangeHpEffects;
            public bool MapFx;
            public bool HighFPS;
        }

        [Header("Low Quality")]
        public Settings LowQualitySettingsEnabledFeatures;

        [Header("Medium Quality")]
        public Settings MediumQualitySettingsEnabledFeatures;

        [Header("High Quality")]
        public Settings HighQualitySettingsEnabledFeatures;

        /// <summary>
        /// Get quality setting structure
        /// </summary>
        /// <param name="quality">Quality.</param>
        /// <returns>Enabled features for the given quality; high quality features for unknown levels.</returns>

        public Settings GetSettingsByQuality(LevelOfQuality quality)
        {
            switch (quality)
            {
                case LevelOfQuality.Low:
                    return LowQualitySettingsEnabledFeatures;
                case LevelOfQuality.Medium:
                    return MediumQualitySettingsEnabledFeatures;
                case LevelOfQuality.High:
                    return HighQualitySettingsEnabledFeatures;
                // Unknown levels fall back to the high quality features.
                default:
                    return HighQualitySettingsEnabledFeatures;
            }
        }
    }
}
