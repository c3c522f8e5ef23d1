/*
 * Turns a setting's option index into display text. Each listed ESettingOptionType maps to an
 * array of translation keys indexed by the option value. The key is resolved through the
 * TranslationTool taken from GameFlowController on first use. Resolution values are formatted by
 * ScreenResolutionSettingData, and Value types are shown as the number itself.
 */
using System.Collections.Generic;

namespace Cult
{
    internal class SettingsTranslations
    {
        /// <summary>
        /// A key's position in its array is the option value it labels: for a toggle, 0 shows the
        /// Off key and 1 the On key.
        /// </summary>
        readonly string[] _toggleOptions = { "Settings|Off", "Settings|On" };
        readonly string[] _barsOptions = { "Settings|Off", "Settings|Contextual", "Settings|On" };
        readonly string[] _fullscreenOptions = { "Settings|Fullscreen", "Settings|Borderless", "Settings|Windowed" };
        readonly string[] _qualityOptions = { "Settings|VeryLow", "Settings|Low", "Settings|Medium", "Settings|High", "Settings|Ultra", "Settings|Custom" };
        readonly string[] _shadowsOptions = { "Settings|Off", "Settings|Low", "Settings|Medium", "Settings|High", "Settings|Ultra" };
        readonly string[] _verticalSyncOptions = { "Settings|Off", "Settings|Every", "Settings|EverySecond" };
        readonly string[] _antiAliasing = { "Settings|Off", "Settings|VeryLow", "Settings|Low", "Settings|Medium", "Settings|High", "Settings|Ultra" };
        readonly string[] _difficulty = { "Label|Difficulty1|Name", "Label|Difficulty2|Name", "Label|Difficulty3|Name", "Label|Difficulty4|Name" };
        readonly string[] _map = { "Skirmish|Mission5", "Skirmish|Mission3", "Skirmish|Mission8" };
        readonly string[] _sides = { "Skirmish|StartingPoint1", "Skirmish|StartingPoint2" };
        readonly string[] _aiScenario = { "Skirmish|Random", "Skirmish|Conquer", "Skirmish|Defensive", "Skirmish|Harass", "Skirmish|Aggressive" };
        readonly string[] _creed = { "Cult|lightBringers|Name", "Cult|hands|Name", "Cult|serpents|Name" };
        readonly string[] _autoSaveInterval = { "Settings|Off", "Settings|AutosaveFrequency1", "Settings|AutosaveFrequency2", "Settings|AutosaveFrequency3" };

        private Dictionary<ESettingOptionType, string[]> _translationKeys;

        public SettingsTranslations()
        {
            // Built per instance from the arrays above. Resolution and Value have no entry because
            // GetTranslation handles them before the lookup.
            _translationKeys = new Dictionary<ESettingOptionType, string[]>()
            {
                {ESettingOptionType.Toggle, _toggleOptions },
                {ESettingOptionType.Bars, _barsOptions },
                {ESettingOptionType.Fullscreen, _fullscreenOptions },
                {ESettingOptionType.Quality, _qualityOptions },
                {ESettingOptionType.Shadows, _shadowsOptions },
                {ESettingOptionType.VerticalSync, _verticalSyncOptions },
                {ESettingOptionType.AntiAliasing, _antiAliasing },
                {ESettingOptionType.Difficulty, _difficulty },
                {ESettingOptionType.Map, _map },
                {ESettingOptionType.AiScenario, _aiScenario },
                {ESettingOptionType.Creed, _creed},
                {ESettingOptionType.AutoSaveInterval, _autoSaveInterval},
        		{ESettingOptionType.Sides, _sides},
            };
        }

        private TranslationTool _translationsTool;

        private TranslationTool TranslationsTool
        {
            get
            {
                if (_translationsTool == null)
                {
                    // Cached on first use so later lookups skip GameFlowController.
                    _translationsTool = GameFlowController.i.translationTool;
                }

                return _translationsTool;
            }
        }
        internal string GetTranslation(ESettingOptionType optionType, int value)
        {
            string stringToReturn;
            if (optionType == ESettingOptionType.Resolution)
            {
                stringToReturn = ScreenResolutionSettingData.GetResolutionStringAtIndex(value);
            }
            else if (optionType == ESettingOptionType.Value)
            {
                stringToReturn = value.ToString();
            }
            else
            {
                // An option type without an entry throws KeyNotFoundException. A value outside its
                // array throws IndexOutOfRangeException, for example 2 for Toggle or 3 for Sides.
                string key = _translationKeys[optionType][value];
                stringToReturn = TranslationsTool.GetText(key);
            }

            return stringToReturn;
        }
    }
}
