/*
 * Sets up the settings window at Start. Each SettingTile below it, inactive ones included,
 * receives the SettingData that UserSettings lists for its OptionType and then refreshes its text.
 * The save and restore buttons call into the save manager and a confirmation popup.
 */
using Cult;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class SettingsWindowController : MonoBehaviour
    {
        private void Start()
        {
            var settingsActions = GameFlowController.i.userSettings.GetTileActions();
            var settingsTiles = base.GetComponentsInChildren<SettingTile>(true);
            foreach (var settingsTile in settingsTiles)
            {
                try
                {
                    if (settingsTile.showingOption == EShowingOptions.IsAlwaysShowing)
                    {
                        // Always-shown tiles are activated before Initialize, because the tile
                        // only subscribes to setting changes while its object is active.
                        settingsTile.gameObject.SetActive(true);
                    }
                    SettingData data = settingsActions[settingsTile.OptionType];
                    settingsTile.Initialize(data);
                    settingsTile.UpdateText();
                } catch (System.Exception e)
                {
                    // A tile whose setup throws is hidden and the exception is logged, so the
                    // remaining tiles still get set up.
                    settingsTile.gameObject.SetActive(false);
                    Debug.LogException(e);
                }
            }
        }

        public void SaveSettings()
        {
            SaveGameManager.Instance.SaveUserSettings();
        }

        public void RestoreDefaultSettings()
        {
            string shortDescriptionKey = "ConfirmationPopup|RestoreDefault|Name1";
            string mediumDescriptionKey = "ConfirmationPopup|RestoreDefault|Desc1";
            System.Action actionOnConfirm = GameFlowController.i.userSettings.SetDefaultSettings;
            // SetDefaultSettings is passed as the popup's confirm action, not called here.
            CGC.i.persistentUI.ShowPopupWithTranslationKeys(shortDescriptionKey, mediumDescriptionKey, actionOnConfirm);
        }
    }
}
