/*
 * Base for clickable panels whose text comes from the abstract Description and is shown through a
 * letter-by-letter writer. While enabled, the panel listens for settings changes and swaps in
 * fresh text on a Language change or ESetting.None. A flag makes sure the handler is removed only
 * once across OnDisable and OnDestroy. SetCallbacks wires click, enter and exit actions, and
 * HideMe sets the animator's Hide bool.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Cult
{
    public abstract class DescriptionPanel : MonoBehaviour
    {
        public Image questTypeIcon;
        public Animator animator;

        [SerializeField]
        private float _letterDelay = 0.05f;
        [SerializeField]
        private TextWritingEffectsScript _textWriter;

        private Button _myButton;
        private bool _registeredOnSettingChanged;

        protected abstract string Description { get; }

        /// <summary>
        /// Fetches the Button on this object on first use.
        /// </summary>
        protected Button MyButton
        {
            get
            {
                if (_myButton == null)
                {
                    _myButton = GetComponent<Button>();
                }

                return _myButton;
            }
        }

        private void OnEnable()
        {
            RegisterOnEvent();
        }

        private void RegisterOnEvent()
        {
            GameFlowController.i.userSettings.OnSettingsChanged += UpdateTranslations;
            _registeredOnSettingChanged = true;
        }

        private void UpdateTranslations(ESetting changedSetting)
        {
            if (changedSetting == ESetting.None || changedSetting == ESetting.Language)
            {
                SetWriterText();
            }
        }

        protected void SetWriterText()
        {
            // Re-reads Description on every call, which is how a language change reaches the
            // writer.
            _textWriter.SwapText(Description);
        }

        public void WriteText()
        {
            _textWriter.WriteTextWithLetterDelay(_letterDelay);
        }

        public void UnWriteText()
        {
            _textWriter.UnWriteTextWithLetterDelay(_letterDelay);
        }

        public void HideMe()
        {
            animator.SetBool("Hide", true);
        }

        public void SetEnabled()
        {
            MyButton.interactable = true;
        }

        public void SetDisabled()
        {
            MyButton.interactable = false;
        }

        /// <summary>
        /// Each call adds another onClick listener and another EventTrigger component, so calling
        /// it twice fires every callback twice.
        /// </summary>
        internal void SetCallbacks(System.Action OnMouseClickTrigger, System.Action OnMouseEnterTrigger, System.Action OnMouseExitTrigger)
        {
            SetOnClickEvent(OnMouseClickTrigger);
            SetEventTriggers(OnMouseEnterTrigger, OnMouseExitTrigger);
        }

        private void SetOnClickEvent(System.Action OnMouseClickTrigger)
        {
            MyButton.onClick.AddListener(() =>
            {
                OnMouseClickTrigger?.Invoke();
            });
        }

        /// <summary>
        /// Both entries ignore the event data and invoke the given actions only when they are not
        /// null.
        /// </summary>
        protected void SetEventTriggers(System.Action OnMouseEnterTrigger, System.Action OnMouseExitTrigger)
        {
            var eventTrigger = gameObject.AddComponent<EventTrigger>();
            var pointerEnter = new EventTrigger.Entry();
            pointerEnter.eventID = EventTriggerType.PointerEnter;
            pointerEnter.callback.AddListener((eventData) =>
            {
                OnMouseEnterTrigger?.Invoke();
            });
            eventTrigger.triggers.Add(pointerEnter);

            var pointerExit = new EventTrigger.Entry();
            pointerExit.eventID = EventTriggerType.PointerExit;
            pointerExit.callback.AddListener((eventData) =>
            {
                OnMouseExitTrigger?.Invoke();
            });
            eventTrigger.triggers.Add(pointerExit);
        }

        private void OnDisable()
        {
            UnregisterOnEvent();
        }

        private void UnregisterOnEvent()
        {
            // Skips the unsubscribe when it has already been done, as when OnDestroy follows
            // OnDisable.
            if (_registeredOnSettingChanged)
            {
                GameFlowController.i.userSettings.OnSettingsChanged -= UpdateTranslations;
                _registeredOnSettingChanged = false;
            }
        }

        private void OnDestroy()
        {
            UnregisterOnEvent();
        }
    }
}
