/*
 * Builds one preset per Unity quality level by switching through the levels once in the
 * constructor and reading their values. After that, each user setting (textures, lights, shadows,
 * vsync) is applied by using it as an index into that table. The constructor fills the table
 * before it subscribes to OnSettingsChanged and applies the settings, because every update reads
 * the table. A GraphicsQuality of 5 is handled as custom: lastGraphicsQuality is the base level
 * and the individual settings are applied on top.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    internal class QualitySettingsController
    {
        private class ShadowData
        {
            public ShadowQuality shadows;
            public ShadowResolution resolution;
            public float distance;

            public ShadowData(ShadowQuality shadows, ShadowResolution resolution, float distance)
            {
                this.shadows = shadows;
                this.resolution = resolution;
                this.distance = distance;
            }
        }
        private class QualityPreset
        {
            public int textureQuality;
            public int lightnings;
            public ShadowData shadows;
            public int vSyncIndex;
            public int antiAliasing;

            public QualityPreset(int textureQuality, int lightnings, ShadowData shadows, int vSyncIndex, int antiAliasing)
            {
                this.textureQuality = textureQuality;
                this.lightnings = lightnings;
                this.shadows = shadows;
                this.vSyncIndex = vSyncIndex;
                this.antiAliasing = antiAliasing;
            }
        }
        /// <summary>
        /// Indexed by quality level, so it needs at least as many entries as QualitySettings.names,
        /// or the fill loop throws. Level 3 maps to 3 and level 4 to 5.
        /// </summary>
        private int[] _antiAliasingPreset = {0, 0, 0, 3, 5};
        private QualityPreset[] _qualityPresets;

        public QualitySettingsController(UserSettings userSettings)
        {
            UserSettings = userSettings;
            FillQualityLevelValues();
            userSettings.OnSettingsChanged += UpdateQualitySettings;
            UpdateAllQualitySettings();
        }

        private UserSettings UserSettings { get; }

        private void FillQualityLevelValues()
        {
            // Reading the levels changes live settings, so the level in use (lastGraphicsQuality
            // when custom) is restored after the loop.
            int oldLevel = UserSettings.GraphicsQuality == 5 ? UserSettings.lastGraphicsQuality : UserSettings.GraphicsQuality;
            int n = QualitySettings.names.Length;
            _qualityPresets = new QualityPreset[n];
            for (int i = 0; i < n; i++)
            {
                // False skips the expensive changes, since the level is entered only to read its
                // values.
                QualitySettings.SetQualityLevel(i, false);
                int texture = QualitySettings.masterTextureLimit;
                int lightnings = QualitySettings.pixelLightCount;
                // Level 0 keeps its own shadows and distance. Every other level is stored as all
                // shadows at distance 300, with the level's own resolution.
                ShadowQuality shadows = i == 0 ? QualitySettings.shadows : ShadowQuality.All;
                ShadowResolution resolution = QualitySettings.shadowResolution;
                float distance = i == 0 ? QualitySettings.shadowDistance : 300;
                var shadowData = new ShadowData(shadows, resolution, distance);
                // Any nonzero vSyncCount is stored as 1.
                int vSyncIndex = QualitySettings.vSyncCount == 0 ? 0 : 1;
                int antiAliasing = _antiAliasingPreset[i];
                _qualityPresets[i] = new QualityPreset(texture, lightnings, shadowData, vSyncIndex, antiAliasing);
            }
            QualitySettings.SetQualityLevel(oldLevel, false);
        }
        
        private void UpdateQualitySettings(ESetting setting)
        {
            switch (setting)
            {
                case ESetting.All:
                    LoadSettings();
                    break;
                case ESetting.GraphicsQuality:
                    UpdateAllQualitySettings();
                    break;
                case ESetting.TextureQuality:
                    UpdateTextureQuality();
                    break;
                case ESetting.LightingQuality:
                    UpdateLightningQuality();
                    break;
                case ESetting.ShadowsQuality:
                    UpdateShadowsQuality();
                    break;
                case ESetting.VerticalSync:
                    UpdateVerticalSync();
                    break;
            }
        }

        private void LoadSettings()
        {
            // Only the custom case applies the individual settings after switching level. A preset
            // level relies on Unity's level values.
            bool isCustom = UserSettings.GraphicsQuality == 5;
            int level = isCustom ? UserSettings.lastGraphicsQuality : UserSettings.GraphicsQuality;
            QualitySettings.SetQualityLevel(level);

            if (isCustom)
            {
                UpdateAllQualitySettings();
            }
        }

        /// <summary>
        /// value must be a valid index into _qualityPresets. Texture and light indices are at least
        /// 1, so a value of 0 uses preset 1 for both. Shadows are turned off after the level
        /// switch, which would otherwise apply the level's shadows.
        /// </summary>
        internal void SetGraphicsQuality(int value)
        {
            QualityPreset preset = _qualityPresets[value];
            UserSettings.GraphicsQuality = value;
            UserSettings.textureQuality = Mathf.Max(1, value);
            UserSettings.lightningQuality = Mathf.Max(1, value);
            UserSettings.shadowsQuality = 0;
            UserSettings.verticalSync = preset.vSyncIndex;
            UserSettings.antiAliasing = preset.antiAliasing;
            QualitySettings.SetQualityLevel(value);
            DisableShadows();
        }
        
        /// <summary>
        /// Sets the shadow values that FillQualityLevelValues stores for levels above 0, with High
        /// resolution.
        /// </summary>
        private static void EnableShadowsHack()
        {
            QualitySettings.shadows = ShadowQuality.All;
            QualitySettings.shadowResolution = ShadowResolution.High;
            QualitySettings.shadowDistance = 300;
        }
        private static void DisableShadows()
        {
            QualitySettings.shadows = ShadowQuality.Disable;
            QualitySettings.shadowResolution = ShadowResolution.Low;
            QualitySettings.shadowDistance = 0;
        }

        private void UpdateAllQualitySettings()
        {
            UpdateTextureQuality();
            UpdateLightningQuality();
            UpdateShadowsQuality();
            UpdateVerticalSync();
        }

        private void UpdateTextureQuality()
        {
            // The setting is a level index, and that level's masterTextureLimit is applied.
            QualitySettings.masterTextureLimit = _qualityPresets[UserSettings.textureQuality].textureQuality;
        }

        private void UpdateLightningQuality()
        {
            QualitySettings.pixelLightCount = _qualityPresets[UserSettings.lightningQuality].lightnings;
        }

        private void UpdateShadowsQuality()
        {
            // Shadows are applied from the preset only when the shortcut manager exists and its
            // shadows button is on. Otherwise they are turned off, whatever shadowsQuality holds.
            if (CGC.i.KeyShortcutsManager != null && CGC.i.KeyShortcutsManager.actualShadowsButtonState)
            {
                int index = UserSettings.shadowsQuality;
                ShadowData shadow = _qualityPresets[index].shadows;
                QualitySettings.shadows = shadow.shadows;
                QualitySettings.shadowResolution = shadow.resolution;
                QualitySettings.shadowDistance = shadow.distance;

            }
            else
            {
                DisableShadows();
            }
        }

        private void UpdateVerticalSync()
        {
            // The setting is used directly as vSyncCount, and presets only give 0 or 1.
            QualitySettings.vSyncCount = UserSettings.verticalSync;
        }
    }
}
