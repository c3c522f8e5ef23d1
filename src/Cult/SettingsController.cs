/*
 * Builds the table of menu settings, one SettingData per ESetting, each bound through closures to
 * a member of the shared UserSettings object. Sliders convert between a whole-number scale of 0 to
 * 100 and the stored float range, toggles map bools to 0 and 1, and option lists store indices
 * directly. Changing any single graphics option marks the overall graphics quality as Custom,
 * while choosing the overall quality goes through the quality settings controller. Limits for
 * scroll speed, brightness and contrast come from game mechanics parameters reached through the
 * game flow singleton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
	public class SettingsController
	{
		public SettingsController(UserSettings userSettings)
		{
			UserSettings = userSettings;
		}

		private UserSettings UserSettings { get; }
		
		//Needs scriptable object setup - GameMechanicsParameters.SettingsParameters
		private GameMechanicsParameters.SettingsParameters _settingsParameters;
		/// <summary>
		/// The parameters are fetched from the singleton on first use and then cached.
		/// </summary>
		private GameMechanicsParameters.SettingsParameters SettingsParameters 
			=> this._settingsParameters ?? (this._settingsParameters = GameFlowController.i.GameMechanicsParameters.settings);

		/// <summary>
		/// Each call builds fresh SettingData objects, so per-object state such as the resolution
		/// setting's cached fullscreen list starts over. Every key appears once, as a dictionary
		/// initializer requires.
		/// </summary>
		public Dictionary<ESetting, SettingData> GetTileActions()
		{
			return new Dictionary<ESetting, SettingData>()
			{
				{ESetting.AzertyKeyboardLayout, CreateAzertyKeyboardLayoutData()},
				{ESetting.AutoSaveInterval, CreateAutoSaveIntervalData()},
				{ESetting.CameraEdgeScroll, CreateCameraEdgeScrollData()},
				{ESetting.MouseEdgeScrollingSpeed, CreateMouseEdgeScrollingSpeedData()},
				{ESetting.DefaultUnitBarsDisplay, CreateDefaultUnitBarDisplayData()},

				{ESetting.MasterVolume, CreateMasterVolumeData()},
				{ESetting.MusicVolume, CreateMusicVolumeData()},
				{ESetting.GameplaySfxVolume, CreateGameplaySfxVolumeData()},
				{ESetting.VoiceVolume, CreateVoiceVolumeData()},
				{ESetting.DialogVolume, CreateVoiceDialogueVolumeData()},
				
				{ESetting.InterfaceSounds, CreateInterfaceSoundsData()},

				{ESetting.DisplayResolution, new ScreenResolutionSettingData(UserSettings)},
				{ESetting.Fullscreen, new FullscreenSettingData()},
				{ESetting.SelectMonitor, new DisplaySettingData()},
				
				{ESetting.GraphicsQuality, CreateGraphicsQualityData()},
				{ESetting.TextureQuality, CreateTextureQualityData()},
				{ESetting.LightingQuality, CreateLightingQualityData()},
				{ESetting.ShadowsQuality, CreateShadowsQualityData()},
				{ESetting.VerticalSync, CreateVerticalSyncData()},
				{ESetting.AntiAliasing, CreateAntiAliasingData()},
				{ESetting.Brightness, CreateBrightnessData()},
				{ESetting.Contrast, CreateContrastData()},
				{ESetting.AmbientOcclusion, CreateAmbientOcclusionData()},
				{ESetting.Bloom, CreateBloomData()}
			};
		}

		private SettingData CreateAutoSaveIntervalData()
		{
			Func<int> getter = () => this.UserSettings.AutoSaveIntervalOption;
			Action<int> setter = value =>
			{
				// Value 4 is the top of the range but is never stored. If the stored option is 0
				// it becomes 3, otherwise 0, so the options cycle through 0 to 3. For example, 3 +
				// 1 = 4 stores 0, and 0 - 1 wrapped to 4 stores 3.
				if(value == 4)
					value = this.UserSettings.AutoSaveIntervalOption == 0 
						? 3 
						: 0;
				
				this.UserSettings.AutoSaveIntervalOption = value;
			};
			return new SettingData(0, 4, getter, setter, ESettingOptionType.AutoSaveInterval);
		}

		private SettingData CreateAzertyKeyboardLayoutData()
		{
			// Any nonzero value turns the option on.
			Func<int> getter = () => this.UserSettings.azertyKeyboardLayout ? 1 : 0;
			Action<int> setter = value => this.UserSettings.azertyKeyboardLayout = (value == 0 ? false : true);
			return new ToggleSettingData(getter, setter);
		}
		
		private SettingData CreateCameraEdgeScrollData()
		{
			Func<int> getter = () => this.UserSettings.cameraEdgeScroll ? 1 : 0;
			Action<int> setter = value => this.UserSettings.cameraEdgeScroll = (value == 0 ? false : true);
			return new ToggleSettingData(getter, setter);
		}
		
		//*** Mouse Edge Scroll Speed
		private SettingData CreateMouseEdgeScrollingSpeedData()
		{
			Func<int> getter = GetMouseEdgeScrollingSpeed;
			Action<int> setter = SetMouseEdgeScrollingSpeed;
			return new SliderSettingData(getter, setter);
		}

		private int GetMouseEdgeScrollingSpeed()
		{
			float scrollingSpeed = this.UserSettings.mouseEdgeScrollingSpeed;
			var min = SettingsParameters.minMouseEdgeScrollingSpeed;
			var max = SettingsParameters.maxMouseEdgeScrollingSpeed;
			// The float speed is turned into a whole percentage of its configured range. The
			// parameters are read again on each call.
			int result = RemapTo0_100(scrollingSpeed, min, max);
			return result;
		}

		private static int RemapTo0_100(float currentSpeed, float minSpeed, float maxSpeed)
		{
			// Example: with a minimum of 10, a maximum of 30 and a current value of 20, the result
			// is 10 * 100 / 20 = 50. Values outside the range clamp to 0 or 100.
			int result =
				Mathf.RoundToInt((currentSpeed - minSpeed) * 100f / (maxSpeed - minSpeed));
			return Mathf.Clamp(result, 0, 100);
		}
		
		private void SetMouseEdgeScrollingSpeed(int value)
		{
			var minSpeed = SettingsParameters.minMouseEdgeScrollingSpeed;
			var maxSpeed = SettingsParameters.maxMouseEdgeScrollingSpeed;
			this.UserSettings.mouseEdgeScrollingSpeed = RemapFrom0_100(value, minSpeed, maxSpeed);
		}
			
		private static float RemapFrom0_100(int value, float minSpeed, float maxSpeed)
		{
			// This is the inverse, without clamping: 50 with a range of 10 to 30 gives 10 + 20 *
			// 0.5 = 20.
			return minSpeed + (maxSpeed - minSpeed) * (float)value / 100f;
		}
		
		private SettingData CreateDefaultUnitBarDisplayData()
		{
			Func<int> getter = () => (int)UserSettings.defaultBarsMode;
			Action<int> setter = value => UserSettings.defaultBarsMode = (EBarsMode)value;
			return new SettingData(0, 2, getter, setter, ESettingOptionType.Bars);
		}
		//*** Volume Settings
		private SettingData CreateMasterVolumeData()
		{
			// Volumes are stored from 0 to 1 and shown from 0 to 100, so 0.75 shows as 75 and 75
			// stores 0.75.
			Func<int> getter = () => RemapFrom0_1To0_100(UserSettings.masterVolume);
			Action<int> setter = value => UserSettings.masterVolume = RemapFrom0_100To0_1(value);
			return new SliderSettingData(getter, setter);
		}

		private static int RemapFrom0_1To0_100(float value)
		{
			return RemapTo0_100(value, 0, 1);
		}
		
		private static float RemapFrom0_100To0_1(int value)
		{
			return RemapFrom0_100(value, 0, 1);
		}
		
		private SettingData CreateMusicVolumeData()
		{
			Func<int> getter = () => RemapFrom0_1To0_100(UserSettings.musicVolume);
			Action<int> setter = value => UserSettings.musicVolume = RemapFrom0_100To0_1(value);
			return new SliderSettingData(getter, setter);
		}
		
		private SettingData CreateGameplaySfxVolumeData()
		{
			Func<int> getter = () => RemapFrom0_1To0_100(UserSettings.gameplaySfxVolume);
			Action<int> setter = value => UserSettings.gameplaySfxVolume = RemapFrom0_100To0_1(value);
			return new SliderSettingData(getter, setter);
		}
		
		private SettingData CreateVoiceVolumeData()
		{
			Func<int> getter = () => RemapFrom0_1To0_100(UserSettings.voiceVolume);
			Action<int> setter = value => UserSettings.voiceVolume = RemapFrom0_100To0_1(value);
			return new SliderSettingData(getter, setter);
		}

		private SettingData CreateVoiceDialogueVolumeData()
		{
			// The member is used under its name as it stands.
			Func<int> getter = () => RemapFrom0_1To0_100(UserSettings.voiceDialogueVolumeTEST);
			Action<int> setter = value => UserSettings.voiceDialogueVolumeTEST = RemapFrom0_100To0_1(value);
			return new SliderSettingData(getter, setter);
		}
		
		private SettingData CreateInterfaceSoundsData()
		{
			Func<int> getter = () => RemapFrom0_1To0_100(UserSettings.interfaceVolume);
			Action<int> setter = value => UserSettings.interfaceVolume = RemapFrom0_100To0_1(value);
			return new SliderSettingData(getter, setter);
		}
		
		//*** Quality Settings
		private SettingData CreateGraphicsQualityData()
		{
			Func<int> getter = () => UserSettings.GraphicsQuality;
			Action<int> setter = value =>
			{
				// Custom is the top of the range but is never passed on. Reaching it while the
				// quality is 0 selects Ultra; reaching it from any other quality selects 0.
				if (value == (int)EGraphicsQuality.Custom)
					value = UserSettings.GraphicsQuality == 0
						? (int)EGraphicsQuality.Ultra
						: 0;
				
				UserSettings.qualitySettingsController.SetGraphicsQuality(value);
			};
			return new SettingData(0, (int)EGraphicsQuality.Custom, getter, setter, ESettingOptionType.Quality);
		}

		private SettingData CreateTextureQualityData()
		{
			Func<int> getter = () => UserSettings.textureQuality;
			Action<int> setter = value =>
			{
				// The field is written directly, and then the overall quality is marked Custom;
				// the same pattern holds for each option below.
				UserSettings.textureQuality = value;
				UserSettings.GraphicsQuality = (int) EGraphicsQuality.Custom;
			};
			// Texture and lighting start at 1, so 0 is never offered; shadows start at 0.
			return new SettingData(1, (int)EGraphicsQuality.Ultra, getter, setter, ESettingOptionType.Quality);
		}
		
		private SettingData CreateLightingQualityData()
		{
			Func<int> getter = () => UserSettings.lightningQuality;
			Action<int> setter = value =>
			{
				UserSettings.lightningQuality = value;
				UserSettings.GraphicsQuality = (int) EGraphicsQuality.Custom;
			};
			return new SettingData(1, (int)EGraphicsQuality.Ultra, getter, setter, ESettingOptionType.Quality);
		}
		
		private SettingData CreateShadowsQualityData()
		{
			Func<int> getter = () => UserSettings.shadowsQuality;
			Action<int> setter = value =>
			{
				UserSettings.shadowsQuality = value;
				UserSettings.GraphicsQuality = (int) EGraphicsQuality.Custom;
			};
			return new SettingData(0, (int)EGraphicsQuality.Ultra, getter, setter, ESettingOptionType.Shadows);
		}
		
		private SettingData CreateVerticalSyncData()
		{
			Func<int> getter = () => UserSettings.verticalSync;
			Action<int> setter = value =>
			{
				UserSettings.verticalSync = value;
				UserSettings.GraphicsQuality = (int) EGraphicsQuality.Custom;
			};
			return new SettingData(0, 2, getter, setter, ESettingOptionType.VerticalSync);
		}
		
		private SettingData CreateAntiAliasingData()
		{
			Func<int> getter = () => UserSettings.antiAliasing;
			Action<int> setter = value =>
			{
				UserSettings.antiAliasing = value;
				UserSettings.GraphicsQuality = (int) EGraphicsQuality.Custom;
			};
			return new SettingData(0, 5, getter, setter, ESettingOptionType.AntiAliasing);
		}
		
		//*** Brightness and Contrast
		private SettingData CreateBrightnessData()
		{
			// The limits are read once, when the setting is built, and captured; scroll speed
			// instead re-reads them on every get and set.
			var min = SettingsParameters.minBrightness;
			var max = SettingsParameters.maxBrightness;
			Func<int> getter = () => RemapTo0_100(UserSettings.brightness, min, max);
			Action<int> setter = value => UserSettings.brightness = RemapFrom0_100(value, min, max);
			return new SliderSettingData(getter, setter);
		}

		private SettingData CreateContrastData()
		{
			var min = SettingsParameters.minContrast;
			var max = SettingsParameters.maxContrast;
			Func<int> getter = () => RemapTo0_100(UserSettings.contrast, min, max);
			Action<int> setter = value => UserSettings.contrast = RemapFrom0_100(value, min, max);
			return new SliderSettingData(getter, setter);
		}
		
		private SettingData CreateAmbientOcclusionData()
		{
			Func<int> getter =() => UserSettings.ambientOcclusion ? 1 : 0;
			Action<int> setter = value => UserSettings.ambientOcclusion = (value == 0 ? false : true);
			return new ToggleSettingData(getter, setter);
		}
		
		private SettingData CreateBloomData()
		{
			Func<int> getter = () => UserSettings.bloom ? 1 : 0;
			Action<int> setter = value => UserSettings.bloom = (value == 0 ? false : true);
			return new ToggleSettingData(getter, setter);
		}
	}
}
