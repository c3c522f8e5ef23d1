/*
 * Describes one bindable keyboard shortcut as a chord of key codes, with an optional AZERTY set
 * used when the user setting asks for it. It saves and loads the chord through an ES3File. GetKey,
 * GetKeyDown and GetKeyUp test every non-None key of the active set and return false when the
 * primary list is empty. Changing keys through SetKeyCodes marks control settings as changed and
 * saves user settings at once.
 */
using System;
using System.Collections.Generic;
using Cult;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.XR;

#pragma warning disable 1591

namespace Cult {
    [Serializable]
    public class KeyShortcut : ISavable {
        public enum Category {
            Debug,
            Camera,
            Skills,
            Strategies,
            Units,
            Utilities,
        }

        public Category category;

        [Sirenix.OdinInspector.Required]
        public string name;

        private UserSettings _userSettings;
        public List<KeyCode> keyCodes = new List<KeyCode>();

        [Serializable]
        public class AlternateKeyCode {
            public enum Codes {
                NumPadNumbers
            }

            public Codes code;
        }


        public List<AlternateKeyCode> alternateKeyCodes = new List<AlternateKeyCode>();
        public List<KeyCode> azertyCodes = new List<KeyCode>();
        public int keysLimit = 3;
        public bool isChangeable = true;

        /// <summary>
        /// Fetched from GameFlowController.i the first time it is read and cached afterwards.
        /// </summary>
        public UserSettings UserSettings {
            get {
                if (_userSettings == null)
                    _userSettings = GameFlowController.i.userSettings;
                return _userSettings;
            }
        }

        /// <summary>
        /// The AZERTY set applies only when the layout setting is on and at least one AZERTY code
        /// exists; otherwise the primary set applies.
        /// </summary>
        public bool ShouldUseAzerty {
            get {
                return UserSettings.azertyKeyboardLayout && azertyCodes.Count > 0;
            }
        }

        /// <summary>
        /// True only while every non-None key of the active set is held; for [LeftControl, S], both
        /// must be down. The emptiness check looks at keyCodes, so an empty primary list gives
        /// false even if AZERTY codes exist.
        /// </summary>
        internal bool GetKey() {
            if (keyCodes.Count > 0) {
                var currentCodes = keyCodes;
                if (ShouldUseAzerty) {
                    currentCodes = azertyCodes;
                }

                foreach (KeyCode kc in currentCodes) {
                    if (kc == KeyCode.None) {
                        continue;
                    }

                    if (!Input.GetKey(kc))
                        return false;
                }

                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// True on the frame where all keys are held and at least one went down. Pressing Ctrl and
        /// then S fires once, on the S frame. If every code is None it returns false.
        /// </summary>
        internal bool GetKeyDown() {
            if (keyCodes.Count > 0) {
                var currentCodes = keyCodes;
                if (ShouldUseAzerty) {
                    currentCodes = azertyCodes;
                }

                bool returnValue = false;
                foreach (KeyCode kc in currentCodes) {
                    if (kc == KeyCode.None) {
                        continue;
                    }

                    if (!Input.GetKey(kc))
                        return false;
                    if (Input.GetKeyDown(kc))
                        returnValue = true;
                }

                return returnValue;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Each key must be held or released this frame, and at least one must be released. For
        /// Ctrl+S, releasing S while Ctrl stays held returns true.
        /// </summary>
        internal bool GetKeyUp() {
            if (keyCodes.Count > 0) {
                var currentCodes = keyCodes;
                if (ShouldUseAzerty) {
                    currentCodes = azertyCodes;
                }

                bool returnValue = false;
                foreach (KeyCode kc in currentCodes) {
                    if (kc == KeyCode.None)
                        continue;

                    if (!Input.GetKey(kc) && !Input.GetKeyUp(kc))
                        return false;
                    if (Input.GetKeyUp(kc))
                        returnValue = true;
                }

                return returnValue;
            } else {
                return false;
            }
        }

        /// <summary>
        /// An index at or past the primary list's count returns KeyCode.None.
        /// </summary>
        internal KeyCode GetKeyCodeAtIndex(int index) {
            if (keyCodes.Count <= index)
                return KeyCode.None;
            return ShouldUseAzerty ? azertyCodes[index] : keyCodes[index];
        }

        internal int KeyCodesCount() {
            return ShouldUseAzerty ? azertyCodes.Count : keyCodes.Count;
        }

        internal AlternateKeyCode GetAlternateKeyCodeAtIndex(int index) {
            return alternateKeyCodes[index];
        }

        internal int AlternateKeyCodesCount() {
            return alternateKeyCodes.Count;
        }

        /// <summary>
        /// Gives NumPadNumbers the label "1-9"; any unmatched code yields an empty string.
        /// </summary>
        internal string AlternateKeyCodeToString(AlternateKeyCode keyCode) {
            string keyString = string.Empty;
            switch (keyCode.code) {
                case AlternateKeyCode.Codes.NumPadNumbers: {
                    keyString = "1-9";
                    break;
                }
            }

            return keyString;
        }

        /// <summary>
        /// Counts as a change when the lengths differ or some current key is missing from the new
        /// list; [S, Ctrl] against [Ctrl, S] is no change. The passed list is stored by reference,
        /// not copied.
        /// </summary>
        public void SetKeyCodes(List<KeyCode> pressedKeycode) {
            // if is realy changed than save to settings: 
            if (pressedKeycode.Count != keyCodes.Count || !keyCodes.TrueForAll(x => pressedKeycode.Contains(x))) {
                keyCodes = pressedKeycode;
                GameFlowController.i.userSettings.SettingsChanged(ESetting.Controls);
                SaveGameManager.Instance.SaveUserSettings();
            }
        }

        // Savable
        public string SavingID {
            // Prefixes every saved key with the shortcut's name; the setter ignores assigned
            // values.
            get {
                return $"shortcut{name}";
            }
            set {
            }
        }

        public List<string> PrimitiveFields { get; }

        /// <summary>
        /// Writes the count, then one int per key code under an indexed key such as
        /// "shortcutJumpkeyCode0".
        /// </summary>
        public void Save(ES3File writer) {
            writer.Save($"{SavingID}keyCodesCount", keyCodes.Count);
            for (int i = 0; i < keyCodes.Count; i++) {
                writer.Save($"{SavingID}keyCode{i}", ((int)keyCodes[i]));
            }
        }

        /// <summary>
        /// A missing count loads as -1 and keeps the current defaults. Otherwise the list is
        /// cleared and refilled from the indexed entries, so a saved count of zero leaves no keys.
        /// </summary>
        public void Load(ES3File reader) {
            int count = reader.Load($"{SavingID}keyCodesCount", -1);
            if (count != -1) {
                keyCodes.Clear();
            }

            for (int i = 0; i < count; i++) {
                keyCodes.Add((KeyCode)(reader.Load<int>($"{SavingID}keyCode{i}")));
            }
        }
    }
}
