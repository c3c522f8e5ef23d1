/*
 * Applies the user's graphics settings to the main camera's post-processing. Awake registers the
 * camera on CGC and caches the effects it controls: antialiasing from the older
 * PostProcessingBehaviour profile, and bloom, ambient occlusion and color grading from the
 * PostProcessVolume profile. Start applies every setting once and subscribes to OnSettingsChanged,
 * which from then on reapplies only the setting that changed. OnDestroy unsubscribes so the
 * settings object stops calling a destroyed camera.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using RectTransform = UnityEngine.RectTransform;
using Random = UnityEngine.Random;

namespace Cult
{
    public class MainCamera : MonoBehaviour
    {
        #region Variables

        PostProcessVolume _postProcessVolume;
        PostProcessProfile _postProcessProfile;
        Bloom _bloom;
        AmbientOcclusion _ambientOcclusion;
        ColorGrading _colorGrading;
        UserSettings _userSettings;
        UnityEngine.PostProcessing.PostProcessingBehaviour _postProcessingBehaviour;
        UnityEngine.PostProcessing.AntialiasingModel _antialiasing;

        #endregion


        #region Properties

        /// <summary>
        /// Cached from GameFlowController.i on the first read.
        /// </summary>
        UserSettings UserSettings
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

        #region Unity Methods

        void Awake()
        {
            CGC.i.mainCamera = GetComponent<Camera>();
            UpdatePostProcessProfile();
        }

        /// <summary>
        /// Must run before any Update method below, because each of them writes through these
        /// cached effect references.
        /// </summary>
        void UpdatePostProcessProfile()
        {
            _postProcessingBehaviour = GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>();
            _antialiasing = _postProcessingBehaviour.profile.antialiasing;
            _postProcessVolume = GetComponent<PostProcessVolume>();
            _postProcessProfile = _postProcessVolume.profile;
            _postProcessProfile.TryGetSettings(out _bloom);
            _postProcessProfile.TryGetSettings(out _ambientOcclusion);
            _postProcessProfile.TryGetSettings(out _colorGrading);
        }

        void Start()
        {
            GameFlowController.i.userSettings.OnSettingsChanged += OnSettingsChanged;
            UpdateAll();
        }

        void OnDestroy()
        {
            GameFlowController.i.userSettings.OnSettingsChanged -= OnSettingsChanged;
        }

        void OnSettingsChanged(ESetting setting)
        {
            // GraphicsQuality shares the antialiasing path. Setting kinds not listed here leave
            // the camera unchanged.
            switch (setting)
            {
                case ESetting.All:
                    UpdateAll();
                    break;
                case ESetting.AntiAliasing:
                case ESetting.GraphicsQuality:
                    UpdateAntiAliasing();
                    break;
                case ESetting.Brightness:
                    UpdateBrightness();
                    break;
                case ESetting.Contrast:
                    UpdateContrast();
                    break;
                case ESetting.AmbientOcclusion:
                    UpdateAmbientOcclusion();
                    break;
                case ESetting.Bloom:
                    UpdateBloom();
                    break;
            }
        }

        void UpdateAll()
        {
            UpdateAntiAliasing();
            UpdateBrightness();
            UpdateContrast();
            UpdateAmbientOcclusion();
            UpdateBloom();
        }

        void UpdateAntiAliasing()
        {
            var antiAliasing = UserSettings.antiAliasing;
            // A value of 0 turns antialiasing off. Any other value n selects FXAA preset index n -
            // 1, so a setting of 3 selects preset index 2.
            if (antiAliasing == 0)
            {
                _antialiasing.enabled = false;
            }
            else
            {
                _antialiasing.enabled = true;
                // The settings are read into a local, edited and assigned back, so the model picks
                // up the new preset.
                var settings = _antialiasing.settings;
                settings.fxaaSettings.preset = (UnityEngine.PostProcessing.AntialiasingModel.FxaaPreset)(antiAliasing - 1);
                _antialiasing.settings = settings;
            }
        }
        
        void UpdateBrightness()
        {
            // Override sets the value and also marks the parameter as overridden, so it replaces
            // the profile's own value.
            _colorGrading.postExposure.Override(UserSettings.brightness);
        }

        void UpdateContrast()
        {
            _colorGrading.contrast.Override(UserSettings.contrast);
        }

        void UpdateAmbientOcclusion()
        {
            _ambientOcclusion.enabled.Override(UserSettings.ambientOcclusion);
        }

        void UpdateBloom()
        {
            _bloom.enabled.Override(UserSettings.bloom);
        }

        #endregion
    }
}
