/*
 * Steps through languages with left and right arrow buttons, wrapping at both ends, and shows the
 * current language's translated name in a text field. The index lives in the TranslationTool,
 * taken lazily from GameFlowController, and every change sets it there and refreshes the label.
 */
using Cult;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Cult {
    public class LanguageChanger : MonoBehaviour {
        [SerializeField] private List<string> _languages;
        [SerializeField] private Text _currentLanguage;

        private TranslationTool _translationTool;

        private TranslationTool TranslationTool {
            get {
                if (_translationTool == null) {
                    _translationTool = GameFlowController.i.translationTool;
                }
                return _translationTool;
            }
        }

        private int CurrentIndex {
            get {
                return TranslationTool.CurrentLanguageId;
            }
            set {
                TranslationTool.SetLanguageIndex(value);
                UpdateText();
            }
        }

        private int MaxIndex {
            get {
                return TranslationTool.MaxLanguageIndex;
            }
        }

        public void LeftArrowClicked() {
            Decrement();
        }

        /// <summary>
        /// Wraps below zero to MaxIndex, which is treated as the last valid index; with MaxIndex 3,
        /// index 0 goes to 3.
        /// </summary>
        private void Decrement() {
            int index = CurrentIndex;
            index--;
            if (index < 0) {
                index = MaxIndex;
            }

            CurrentIndex = index;
        }


        public void RightArrowClicked() {
            Increment();
        }

        /// <summary>
        /// Wraps past MaxIndex back to zero; with MaxIndex 3, index 3 goes to 0.
        /// </summary>
        private void Increment() {
            int index = CurrentIndex;
            index++;
            if (index > MaxIndex) {
                index = 0;
            }

            CurrentIndex = index;
        }

        /// <summary>
        /// Refreshes the label each time the object is enabled, so it shows a language changed
        /// elsewhere.
        /// </summary>
        private void OnEnable() {
            UpdateText();
        }

        private void UpdateText() {
            _currentLanguage.text = TranslationTool.TranslatedLanguageName;
        }
    }
}
