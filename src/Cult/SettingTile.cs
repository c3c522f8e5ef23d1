/*
 * A settings-menu tile for one ESetting. SetValue passes the chosen index to the base selector and
 * then broadcasts the change through UserSettings.SettingsChanged. Initialize and OnEnable
 * subscribe UpdateTexts to UserSettings.OnSettingsChanged at most once, and only while the tile is
 * initialized and active; OnDestroy unsubscribes. ShouldUpdateText decides which broadcasts
 * refresh this tile: language, All, the links between the graphics preset and its sub-settings,
 * and the link between resolution and fullscreen. Errors while setting a value are logged, and a
 * display error also hides the tile.
 */
using System;
using UnityEngine;

namespace Cult
{
    public class SettingTile : OptionSelector<ESetting>
    {
        private bool _registeredOnSettingsChanged;

        #region Properties

        private UserSettings _userSettings;
        /// <summary>
        /// Fetched from GameFlowController.i on first access and cached, so later reads reuse the
        /// same reference.
        /// </summary>
        private UserSettings UserSettings
        {
            get
            {
                if (_userSettings == null)
                {
                    _userSettings = GameFlowController.i.userSettings;
                }

                return _userSettings;
            }
        }

        #endregion

        #region checking if should update text
        private bool IsGraphicsQualityAndShouldUpdate(ESetting setting)
        {
            // A GraphicsQuality tile refreshes when any graphics sub-setting, or All, is
            // broadcast.
            return _optionType == ESetting.GraphicsQuality && IsGraphicsSetting(setting);
        }

        private bool IsGraphicsSetting(ESetting setting)
        {
            switch (setting)
            {
                case ESetting.GraphicsQuality:
                case ESetting.TextureQuality:
                case ESetting.LightingQuality:
                case ESetting.ShadowsQuality:
                case ESetting.VerticalSync:
                case ESetting.AntiAliasing:
                case ESetting.All:

                    return true;
                default:
                    return false;
            }
        }

        internal override void UpdateText()
        {
            base.UpdateText();
            // Fullscreen and resolution tiles set _lateSettingUpdate to ELateUpdate.Wait after
            // every refresh.
            if (_optionType == ESetting.Fullscreen || _optionType == ESetting.DisplayResolution)
            {
                _lateSettingUpdate = ELateUpdate.Wait;
            }
        }

        private bool IsGraphicalSettingAndGraphicsChanged(ESetting setting)
        {
            // This is the reverse link: a tile for a graphics sub-setting refreshes when the
            // GraphicsQuality preset changes.
            return IsGraphicsSetting(_optionType) && setting == ESetting.GraphicsQuality;
        }

        private bool IsScreenSettingAndShouldUpdate(ESetting setting)
        {
            // Resolution and fullscreen tiles refresh each other. For example, a Fullscreen
            // broadcast refreshes the DisplayResolution tile.
            return IsScreenSetting(setting) && IsScreenSetting(_optionType);
        }

        private static bool IsScreenSetting(ESetting setting)
        {
            return setting == ESetting.DisplayResolution
                || setting == ESetting.Fullscreen;
        }
        #endregion

        protected override bool ShouldUpdateText(ESetting setting)
        {
            return IsGraphicsQualityAndShouldUpdate(setting)
                || IsGraphicalSettingAndGraphicsChanged(setting)
                || setting == ESetting.Language
                || setting == ESetting.All
                || IsScreenSettingAndShouldUpdate(setting);
        }

        protected override void SetValue(int value)
        {
            try
            {
                base.SetValue(value);
                UserSettings.SettingsChanged(_optionType);
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("Setting error: {0}: {1}", _optionType, e));
            }
        }

        protected override void UpdateCurrentChoiceText()
        {
            try
            {
                base.UpdateCurrentChoiceText();
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("Error in setting: {0}: {1}", _optionType, e));
                // A tile whose current choice cannot be shown is deactivated, not left with stale
                // text.
                base.gameObject.SetActive(false);
            }
        }

        #region Registering updates
        public override void SetTranslationKey()
        {
            _settingNameText.SetTranslationKey(_optionType);
        }

        public override void Initialize(SettingData settingData)
        {
            base.Initialize(settingData);
            RegisterOnSettingChanged();
        }

        private void RegisterOnSettingChanged()
        {
            // The flag stops a second subscription when OnEnable runs after Initialize. A tile
            // that was inactive or uninitialized at the first call subscribes on a later OnEnable.
            if (_isInitialized && gameObject.activeSelf && !_registeredOnSettingsChanged)
            {
                UserSettings.OnSettingsChanged += UpdateTexts;
                _registeredOnSettingsChanged = true;
            }
        }

        protected void OnEnable()
        {
            RegisterOnSettingChanged();
        }

        protected void OnDestroy()
        {
            if (_registeredOnSettingsChanged)
            {
                UserSettings.OnSettingsChanged -= UpdateTexts;
                _registeredOnSettingsChanged = false;
            }
        }
        #endregion
    }
}
