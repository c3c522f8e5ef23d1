/*
 * Shows a two-button dialog, fills its texts from a PopupData and routes each button and the
 * escape key to one of two callbacks. ShowPopup places the first and second choices left or right
 * according to a game mechanics flag, wires the button listeners and registers escape handling.
 * Either Invoke method then runs its callback, and ClearPopupWindow undoes that wiring and hides
 * the object. The escape stack and mechanics settings are fetched from global objects on first use
 * and cached.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Cult
{
    internal class Popup : MonoBehaviour
    {
        [SerializeField]
        private Text _titleText;

        [SerializeField]
        private Text _contentText;

        [SerializeField]
        private Text _leftButtonLabel;

        [SerializeField]
        private Text _rightButtonLabel;

        [SerializeField]
        private Button _leftButton;

        [SerializeField]
        private Button _rightButton;

        /// <summary>
        /// Set on each ShowPopup and read at click time; either may be null, in which case that
        /// button only closes the popup.
        /// </summary>
        private Action _firstCallback;
        private Action _secondCallback;

        private EscapeMenuStack _escapeMenuStack;

        private GameMechanicsParameters.GameMechanics _gameMechanics;

        /// <summary>
        /// Fetched on first access and cached in the field, so CGC.i must be available when the
        /// popup is first shown or closed.
        /// </summary>
        private EscapeMenuStack EscapeMenuStack
        {
            get
            {
                if (_escapeMenuStack == null)
                {
                    _escapeMenuStack = CGC.i.escapeMenuStack;
                }

                return _escapeMenuStack;
            }
        }
        
        private GameMechanicsParameters.GameMechanics GameMechanics
        {
            get
            {
                if (_gameMechanics == null)
                {
                    _gameMechanics = GameFlowController.i.GameMechanicsParameters.gameMechanics;
                }

                return _gameMechanics;
            }
        }

        private bool YesButtonOnTheRight
        {
            get
            {
                return GameMechanics.yesButtonOnTheRight;
            }
        }

        public void ShowPopup(PopupData popupData)
        {
            gameObject.SetActive(true);
            _titleText.text = popupData.title;
            _contentText.text = popupData.content;
            _firstCallback = popupData.firstEvent;
            _secondCallback = popupData.secondEvent;

            // When true the first choice goes left and the second right; otherwise they swap. With
            // the default labels the first is the translated No and the second Yes, so true puts
            // Yes on the right.
            if (YesButtonOnTheRight)
            {
                _leftButtonLabel.text = popupData.firstLabel;
                _leftButton.onClick.AddListener(InvokeFirstCallback);
                _rightButtonLabel.text = popupData.secondLabel;
                _rightButton.onClick.AddListener(InvokeSecondCallback);
            }
            else
            {
                _leftButtonLabel.text = popupData.secondLabel;
                _leftButton.onClick.AddListener(InvokeSecondCallback);
                _rightButtonLabel.text = popupData.firstLabel;
                _rightButton.onClick.AddListener(InvokeFirstCallback);
            }

            // Escape always maps to the first callback, whichever side its button is on.
            EscapeMenuStack.RegisterEscapeWindow(InvokeFirstCallback);
        }

        /// <summary>
        /// Runs the callback before clearing, so the popup is still active with its listeners
        /// attached while the callback executes.
        /// </summary>
        public void InvokeFirstCallback()
        {
            if (_firstCallback != null)
                _firstCallback();

            ClearPopupWindow();
        }

        private void ClearPopupWindow()
        {
            // Removing all listeners keeps the next ShowPopup from stacking its AddListener calls
            // on top of these.
            _leftButton.onClick.RemoveAllListeners();
            _rightButton.onClick.RemoveAllListeners();
            // Passes a delegate to the same instance method as the one registered; delegates built
            // from the same method and target compare equal in .NET.
            EscapeMenuStack.UnRegisterEscapeWindow(InvokeFirstCallback);
            gameObject.SetActive(false);
        }


        public void InvokeSecondCallback()
        {
            if (_secondCallback != null)
                _secondCallback();
            
            ClearPopupWindow();
        }

        internal class PopupData
        {
            public string title;
            public string content;
            public string firstLabel;
            public Action firstEvent;
            public string secondLabel;
            public Action secondEvent;

            /// <summary>
            /// The single action becomes the second callback, paired with the default Yes label;
            /// the first callback stays null, so No just closes.
            /// </summary>
            internal PopupData(string title, string content, Action secondEvent) :
                this(title, content, DefaultFirstLabel, null, DefaultSecondLabel, secondEvent)
            {
            }

            internal PopupData(
                string title,
                string content,
                Action firstEvent,
                Action secondEvent
            ) : this(title, content, DefaultFirstLabel, firstEvent, DefaultSecondLabel, secondEvent)
            {
            }

            internal PopupData(
                string title,
                string content,
                string firstLabel,
                Action firstEvent,
                string secondLabel,
                Action secondEvent
            )
            {
                this.title = title;
                this.content = content;
                this.firstLabel = firstLabel;
                this.firstEvent = firstEvent;
                this.secondLabel = secondLabel;
                this.secondEvent = secondEvent;
            }

            /// <summary>
            /// Re-read from the translation tool each time a PopupData is built with default
            /// labels.
            /// </summary>
            private static string DefaultFirstLabel
            {
                get { return Translate("Button|No"); }
            }

            private static string Translate(string key)
            {
                return GameFlowController.i.translationTool.GetText(key);
            }

            private static string DefaultSecondLabel
            {
                get { return Translate("Button|Yes"); }
            }
        }
    }
}
