/*
 * Keeps a UI Text showing the translation of a code and translates it again when the language
 * setting changes. The code starts as the Text's own content, and the textCode field or a
 * SetTranslationKey overload can replace it. Each change fetches the text again from the
 * translation tool. OnEnable subscribes to settings changes once, OnDisable or OnDestroy
 * unsubscribes, and a flag guards against double registration.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace Cult
{
	public class TextFieldTranslater : MonoBehaviour
	{
		public string textCode;
		string _translationCode;
		Text _text;
		UserSettings _userSettings;
		TranslationTool _translationsTool;
		bool _registeredOnSettingsChanged;
		/// <summary>
		/// These properties fetch and cache on first use, so GameFlowController.i must exist by
		/// then. Text is null on objects without a Text component.
		/// </summary>
		TranslationTool TranslationsTool
		{
			get
			{
				if(_translationsTool == null)
				{
					_translationsTool = GameFlowController.i.translationTool;
				}
				return _translationsTool;
			}
		}
		UserSettings UserSettings
		{
			get
			{
				if(_userSettings == null)
				{
					_userSettings = GameFlowController.i.userSettings;
				}
				return _userSettings;
			}
		}
		Text Text
		{
			get
			{
				if(_text == null)
				{
					_text = GetComponent<Text>();
				}
				return _text;
			}
		}

        /// <summary>
        /// Translation codes for skirmish option rows. A setting missing here makes
        /// SetTranslationKey throw KeyNotFoundException.
        /// </summary>
        static readonly Dictionary<ESkirmishSetting, string> _skirmishOptionsNames = new Dictionary<ESkirmishSetting, string>()
        {
            {ESkirmishSetting.PlayerControl1, "Controlled by AI" },
            {ESkirmishSetting.PlayerControl2, "Controlled by AI"},
            {ESkirmishSetting.Creed1, "Menu|CreedChoice"},
            {ESkirmishSetting.Creed2, "Creed"},
            {ESkirmishSetting.Difficulty1, "Difficulty"},
            {ESkirmishSetting.Difficulty2,"Label|Difficulty2" },
            {ESkirmishSetting.AiScenario1, "Scenario"},
            {ESkirmishSetting.AiScenario2, "Skirmish|Strategy"},
            {ESkirmishSetting.ScenarioChange1, "Scenario change"},
            {ESkirmishSetting.ScenarioChange2, "Scenario change"},
            {ESkirmishSetting.Map,"Skirmish|Map"},
            {ESkirmishSetting.FOW,"FOW"},
            {ESkirmishSetting.SwitchSides,"Skirmish|StartingPoint"},
        };

        /// <summary>
        /// Translation codes for settings rows. All and AzertyKeyboardLayout have no entry and
        /// SetTranslationKey filters them out, but any other missing setting throws.
        /// </summary>
        static readonly Dictionary<ESetting, string> _settingNames = new Dictionary<ESetting, string>()
        {
            {ESetting.CameraEdgeScroll,"Settings|CameraEdgeScroll" },
            {ESetting.MouseEdgeScrollingSpeed,"Settings|Mouseedgescrollingspeed"},
            {ESetting.DefaultUnitBarsDisplay,"Settings|DefaultUnitBarsDisplay"},
            {ESetting.MasterVolume, "Settings|MasterVolume"},
            {ESetting.MusicVolume, "Settings|MusicVolume"},
            {ESetting.GameplaySfxVolume, "Settings|GameplaySFXVolume"},
            {ESetting.VoiceVolume, "Settings|VoiceVolume"},
            {ESetting.DialogVolume, "Settings|DialogVolume"},
            {ESetting.InterfaceSounds, "Settings|InterfaceSounds"},
            {ESetting.DisplayResolution,"Settings|DisplayResoultion" },
            {ESetting.Fullscreen,"Settings|Fullscreen" },
            {ESetting.SelectMonitor,"Settings|SelectMonitor" },
            {ESetting.GraphicsQuality,"Settings|GraphicsQuality" },
            {ESetting.TextureQuality,"Settings|TextureQuality" },
            {ESetting.LightingQuality,"Settings|LightingQuality" },
            {ESetting.ShadowsQuality,"Settings|ShadowsQuality" },
            {ESetting.VerticalSync,"Settings|VerticalSync" },
            {ESetting.AntiAliasing,"Settings|AntiAliasing" },
            {ESetting.Brightness,"Settings|Brightness" },
            {ESetting.Contrast,"Settings|Contrast" },
            {ESetting.AmbientOcclusion,"Settings|AmbientOcclusion" },
            {ESetting.Bloom,"Settings|Bloom" },
            {ESetting.Language,"Settings|Language" },
            {ESetting.AutoSaveInterval,"Settings|Autosave" }
        };

		void Awake()
		{
			// The Text's initial content is the fallback code. A non-blank textCode replaces it
			// and triggers the first translation.
			if(Text != null)
			{
				_translationCode = Text.text;
                SetTranslationKey(textCode);
			}
		}

		void OnEnable()
		{  
			// Without a Text nothing is subscribed, and the flag prevents a second subscription if
			// OnEnable runs again before an unsubscribe.
			if(Text != null && !_registeredOnSettingsChanged)
			{
                UpdateText();
                UserSettings.OnSettingsChanged += OnSettingsChanged;
                _registeredOnSettingsChanged = true;
            }
		}

		void OnDisable()
		{
			UnregisterOnSettingsChanged();
		}

		/// <summary>
		/// Shared by OnDisable and OnDestroy, and the flag makes the second call do nothing.
		/// </summary>
		void UnregisterOnSettingsChanged()
		{
			if(_registeredOnSettingsChanged)
			{
				UserSettings.OnSettingsChanged -= OnSettingsChanged;
				_registeredOnSettingsChanged = false;
			}
		}

		void OnDestroy()
		{
			UnregisterOnSettingsChanged();
		}

		void OnSettingsChanged(ESetting setting)
		{
			// Other settings leave the text untouched, while ESetting.All is treated as a language
			// change too.
			if(setting == ESetting.Language || setting == ESetting.All)
			{
				UpdateText();
			}
		}

		void UpdateText()
		{
			Text.text = TranslationsTool.GetText(_translationCode);
		}
		
		internal void SetTranslationKey(ESetting settingType)
        {
            if(settingType != ESetting.All && settingType != ESetting.AzertyKeyboardLayout)
            {
                _translationCode = _settingNames[settingType];
                UpdateText();
            }            		
        }

        internal void SetTranslationKey(ESkirmishSetting settingType)
        {
                _translationCode = _skirmishOptionsNames[settingType];
                UpdateText();
        }

        internal void SetTranslationKey(string newCode)
        {
            // Null, empty or whitespace codes are ignored, keeping the current code and text.
            if(!string.IsNullOrWhiteSpace(newCode))
            {
                _translationCode = newCode;
                UpdateText();
            }            
        }
	}
}
