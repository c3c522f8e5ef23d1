/*
 * Builds the controls settings window and runs key rebinding. Awake creates one ShortcutItem per
 * user shortcut under the matching category container, refreshes labels when settings change, and
 * passes this controller to each item. While a KeyButtonCatcher is listening, Update checks every
 * KeyCode each frame, shows the held keys as a preview and, once all keys are released, commits
 * them and turns escape handling back on. OnEnable reloads the key codes and shows the debug
 * categories only when cheats are enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    #pragma warning disable649
    public class ControlsWindowController: MonoBehaviour
    {
        [SerializeField]
        private List<ControlsCategory> _categories;
        [SerializeField]
        private List<ControlsCategory> _debugCategories;
        [SerializeField]
        private Text _hintText;

        private List<ShortcutItem> _shortcutItems = new List<ShortcutItem>();

        private bool someKeyDown;

        private KeyButtonCatcher _currentKeyButtonCatcher;

        private List<KeyCode> lastPressedKeyCodes = new List<KeyCode>();

        /// <summary>
        /// Holds the time a previewed key was last released, or 0 when no release is pending.
        /// </summary>
        private float _keyGotenUpTime;
        private const float KEY_UP_DELAY_TIME = 0.5f;

        private void Awake()
        {
            UserSettings settings = GameFlowController.i.userSettings;
            CreateShortcutItems();
            // This subscription is removed in OnDestroy.
            settings.OnSettingsChanged += UpdateLabelsTranslations;
            InitializeItemsKeyCodes();
            
            if (!GameFlowController.i.GameMechanicsParameters.ControlsShouldBeEditable)
            {
                _hintText.gameObject.SetActive(false);
            }
        }

        public void RestoreDefault()
        {
            string popupName = "ConfirmationPopup|RestoreDefault|Name1";
            string popupDescription = "ConfirmationPopup|RestoreDefault|Desc1";
            
            // Defaults are restored only if the user confirms the popup, which calls
            // RestoreControlsToDefault.
            CGC.i.persistentUI.ShowPopupWithTranslationKeys(popupName, popupDescription, RestoreControlsToDefault);
        }

        void RestoreControlsToDefault()
        {
            GameFlowController.i.userSettings.RestoreDefaultControlls();

            // Updates the rows so they show the restored default keys.
            UpdateItemsKeyCodes();
        }

        private void CreateShortcutItems()
        {
            UserSettings.Shortcuts shortcuts = GameFlowController.i.userSettings.shortcuts;
            int count = shortcuts.Count();
            ShortcutItem shortcutItemPrefab = GameFlowController.i.PrefabsManager.UI.shortcutItem;
            for (int i = 0; i < count; i++)
            {
                KeyShortcut shortcut = shortcuts.GetShortcutAtIndex(i);
                ControlsCategory category = FindCategory(shortcut.category);
                // A shortcut with no matching container gets no row. A row whose Initialize
                // returns false is still created but is not tracked, so later updates skip it.
                if(category != null)
                {
                    ShortcutItem newShortcutItem = Instantiate(shortcutItemPrefab, category.contentParent);
                    bool init = newShortcutItem.Initialize(shortcut);
                    if (init)
                    {
                        _shortcutItems.Add(newShortcutItem);
                    }
                }
            }
        }

        ControlsCategory FindCategory(KeyShortcut.Category categoryType)
        {
            // Regular categories are searched before debug ones, and the first match wins.
            foreach (var category in _categories)
            {
                if (category.category == categoryType)
                {
                    return category;
                }
            }
            foreach (var category in _debugCategories)
            {
                if (category.category == categoryType)
                {
                    return category;
                }
            }

            return null;
        }

        void UpdateLabelsTranslations(ESetting setting)
        {
            // Only Reset and Language changes relabel the rows.
            if (setting == ESetting.Reset || setting == ESetting.Language)
            {
                foreach (var item in _shortcutItems)
                {
                    item.UpdateLabelTranslation();
                }
            }
        }

        private void OnEnable()
        {
            UpdateItemsKeyCodes();

            // The visibility of the debug categories is checked again each time the window is
            // enabled.
            if (GameFlowController.i.GameMechanicsParameters.enableCheats)
            {
                foreach (ControlsCategory categories in _debugCategories)
                {
                    categories.gameObject.SetActive(true);
                }
            }
            else
            {
                foreach (ControlsCategory categories in _debugCategories)
                {
                    categories.gameObject.SetActive(false);
                }
            }
        }

        private void InitializeItemsKeyCodes()
        {
            foreach (var item in _shortcutItems)
            {
                item.InitializeKeyCodes(this);
            }
        }

        private void UpdateItemsKeyCodes()
        {
            foreach (var item in _shortcutItems)
            {
                item.UpdateKeyCodes();
            }
        }

        public void StartListeningOnKeyButtonCatcher(KeyButtonCatcher newKeyButtonCatcher)
        {
            // Only one catcher listens at a time, so the previous one is stopped first.
            if(_currentKeyButtonCatcher != null)
            {
                _currentKeyButtonCatcher.DeactivateListening();
            }
            _currentKeyButtonCatcher = newKeyButtonCatcher;

            // Escape handling by the menu stack stays off while listening and is turned back on in
            // Update when the binding is committed.
            CGC.i.escapeMenuStack.EscapeIsEnabled = false;
        }

        private List<KeyCode> GetPressedKeyCodes()
        {
            List<KeyCode> keyCodes = new List<KeyCode>();
            // Mouse buttons are included, because KeyCode has entries for them.
            foreach (KeyCode keyCode in Enum.GetValues(typeof(KeyCode)))
            {
                if (Input.GetKey(keyCode))
                {
                    keyCodes.Add(keyCode);
                }
            }
            return keyCodes;
        }

        private void RefreshShowingKey()
        {
            lastPressedKeyCodes = GetPressedKeyCodes();
            _currentKeyButtonCatcher.ShowTempKeycode(lastPressedKeyCodes);
        }

        private void Update()
        {
            if(_currentKeyButtonCatcher == null) return;

            if (Input.anyKeyDown)
            {
                someKeyDown = true;
                RefreshShowingKey();
            }

            // Example: Ctrl+S is held and the preview holds both keys. S is released at t=10,
            // which stamps 10, and no refresh happens until t>10.5. If Ctrl is also released
            // before then, Ctrl+S is committed. If Ctrl is still held, the preview shrinks to
            // Ctrl. While the stamp is 0, this check passes every frame once game time is over 0.5
            // s, so the preview follows the held keys.
            if (lastPressedKeyCodes.Any(Input.GetKeyUp))
            {
                _keyGotenUpTime = Time.time;
            }
            if (Time.time - _keyGotenUpTime > KEY_UP_DELAY_TIME)
            {
                RefreshShowingKey();
                _keyGotenUpTime = 0;
            }

            // Commits only when no key is held and at least one key was pressed during this
            // listen, then resets all listening state.
            if (!Input.anyKey && someKeyDown)
            {
                _currentKeyButtonCatcher.SetNewKeycode(lastPressedKeyCodes);

                _currentKeyButtonCatcher.DeactivateListening();
                _currentKeyButtonCatcher = null;
                someKeyDown = false;
                CGC.i.escapeMenuStack.EscapeIsEnabled = true;
                _keyGotenUpTime = 0;
            }
        }

        private void OnDestroy()
        {
            GameFlowController.i.userSettings.OnSettingsChanged -= UpdateLabelsTranslations;
        }
    }
}
