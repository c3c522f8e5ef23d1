/*
 * Drives one tab of a header bar in which exactly one tab is enlarged and the rest are downscaled.
 * Clicking a downscaled tab promotes it: its panel becomes the only active one through
 * HeaderWindowControler, the sibling tabs shrink, the tab moves to the front, and the parent's
 * position is recomputed after the frame ends. An enlarged tab runs its configured click events.
 * Labels are re-translated when the language setting changes, and headerWindowControler must be
 * assigned before a tab is promoted.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Cult
{
    [RequireComponent(typeof(Button))]
    public class HeaderButton : MonoBehaviour
    {
        internal HeaderWindowControler headerWindowControler;
        
        /// <summary>
        /// Invoked only while this tab is enlarged.
        /// </summary>
        [SerializeField] private List<UnityEngine.Events.UnityEvent> _onClickEvents;
        [SerializeField] private GameObject _panelToActivate;
        /// <summary>
        /// Re-applied on every OnEnable; ChangeState overwrites it.
        /// </summary>
        [SerializeField] private EState _defaultState;
        
        private EState _currentState;
        private Button _button;
        private Text _label;
        private ButtonColorChanger _buttonColorChanger;
        private Image _backgroundImage;
        private string _originalLabelText;
        private List<UnityEngine.Events.UnityAction> _onClickActions = new List<UnityEngine.Events.UnityAction>();
        private RectTransform _parentRectTransform;

        private const int FONT_LARGE_SIZE = 60;
        private const int FONT_SMALL_SIZE = 30; 
        /// <summary>
        /// Added to half the parent's width when the header bar is positioned.
        /// </summary>
        private const int HEADER_OFFSET = 100;

        internal enum EState
        {
            Enlarged,
            Downscaled
        }
        
        /// <summary>
        /// GetComponentInChildren also searches this object, so an Image or Text on the button
        /// itself is found first. The original label text is kept as the translation key, and the
        /// settings subscription is removed in OnDestroy.
        /// </summary>
        void Awake()
        {
            _button = GetComponent<Button>();
            _label = GetComponentInChildren<Text>();
            _backgroundImage = GetComponentInChildren<Image>();
            _originalLabelText = _label.text;
            _buttonColorChanger = _button.GetComponent<ButtonColorChanger>();
            _parentRectTransform = transform.parent.GetComponent<RectTransform>();
            AddButtonListeners();
            GameFlowController.i.userSettings.OnSettingsChanged += UpdateTranslations;
        }

        private void OnDestroy() {
            GameFlowController.i.userSettings.OnSettingsChanged -= UpdateTranslations;
        }

        /// <summary>
        /// A change of None or Language re-applies the current state, which re-translates and
        /// re-cases the label.
        /// </summary>
        void UpdateTranslations(ESetting changedSetting)
        {
            if (changedSetting == ESetting.None || changedSetting == ESetting.Language)
            {
                ResizeLabel(_currentState);
            }
        }

        void OnEnable()
        {
            SetDefaultState();
        }

        void AddButtonListeners()
        {
            // Both listeners run on every click, and each checks the current state. A downscaled
            // click promotes the tab, and the enlarged handler, added after it, then runs the tab's
            // click events in the same press; an enlarged tab is non-interactable.
            _button.onClick.AddListener(OnClickDownscaled);
            _button.onClick.AddListener(OnClickEnlarged);
        }

        private UnityAction GetPersistentOnClickMethod(int index)
        {
            string methodName = _button.onClick.GetPersistentMethodName(index);
            var argumentTypes = new[]{typeof(GameObject)};
            var target = _button.onClick.GetPersistentTarget(index);

            MethodInfo methodInfo = UnityEventBase.GetValidMethodInfo(target, methodName, argumentTypes);
            ParameterInfo[] paramsInfo = methodInfo.GetParameters();
            
            UnityAction methodCall = () => methodInfo.Invoke(target, paramsInfo);
            return methodCall;
        }

        /// <summary>
        /// A downscaled default only restyles the label, while an enlarged default also makes this
        /// the main tab.
        /// </summary>
        void SetDefaultState()
        {
            ResizeLabel(_defaultState);
            if (_defaultState == EState.Enlarged)
            {
                SetThisAsMainButton();
            }
        }

        /// <summary>
        /// Moving the tab to first sibling puts the main tab at the front of the row. The parent's
        /// position is set only after the end of the frame, using the parent size at that moment.
        /// </summary>
        private void SetThisAsMainButton()
        {
            ActivateOnlyMyPanel();
            transform.SetAsFirstSibling();
            CGC.i.persistentUI.StartCoroutine(UpdateParentRectTransformAfterFrame());
        }

        IEnumerator UpdateParentRectTransformAfterFrame()
        {
            yield return new WaitForEndOfFrame();

            // With a parent width of 800 the x position becomes 400 + 100 = 500.
            float widthOffset = _parentRectTransform.sizeDelta.x / 2;
            _parentRectTransform.anchoredPosition = new Vector2(widthOffset + HEADER_OFFSET, _parentRectTransform.anchoredPosition.y);
        }

        void OnClickDownscaled()
        {
            if (_currentState == EState.Downscaled)
            {
                SetThisAsMainButton();                
                ResizeLabels();
            }
        }

        void OnClickEnlarged()
        {
            if (_currentState == EState.Enlarged)
            {
                foreach (var _onClickEvent in _onClickEvents)
                {
                    _onClickEvent.Invoke();
                }
            }
        }

        /// <summary>
        /// The other panels are turned off before this tab's panel is turned on.
        /// </summary>
        void ActivateOnlyMyPanel()
        {
            headerWindowControler.DeactivateAllPanels(_panelToActivate);
            ResizeLabels();
            _panelToActivate.SetActive(true);
        }

        /// <summary>
        /// Every sibling that has a HeaderButton is downscaled, siblings without one are left
        /// alone, and this tab is enlarged last.
        /// </summary>
        void ResizeLabels()
        {
            foreach (Transform siblingTransform in transform.parent)
            {
                HeaderButton siblingHeaderButton = siblingTransform.GetComponent<HeaderButton>();
                if (siblingTransform != transform && siblingHeaderButton != null)
                {
                    siblingHeaderButton.ResizeLabel(EState.Downscaled);
                }
            }

            ResizeLabel(EState.Enlarged);
        }

        /// <summary>
        /// The state changes only when a label exists. Downscaled means a "&gt; " prefix, small
        /// font, an interactable button and a free colour state. Enlarged means large font, a
        /// non-interactable button and the colour locked to its hover look.
        /// </summary>
        void ResizeLabel(EState newState)
        {
            if (_label != null)
            {
                _currentState = newState;
                switch (_currentState)
                {
                    case EState.Downscaled:
                        _label.fontSize = FONT_SMALL_SIZE;
                        _label.text = "> " + GameFlowController.i.translationTool.GetText(_originalLabelText).ToUpper();
                        _button.interactable = true;
                        _buttonColorChanger.UnlockState();
                        break;
                    case EState.Enlarged:
                        _label.fontSize = FONT_LARGE_SIZE;
                        _label.text = GameFlowController.i.translationTool.GetText(_originalLabelText).ToUpper();
                        _button.interactable = false;
                        _buttonColorChanger.LockState(ButtonColorChanger.EHoverType.Enter);
                        break;
                }
            }
        }

        internal bool IsMain()
        {
            return _currentState == EState.Enlarged;
        }

        /// <summary>
        /// Becomes the new default, so it is also applied again on the next OnEnable.
        /// </summary>
        internal void ChangeState(EState state)
        {
            _defaultState = state;
            SetDefaultState();
        }
    }
}
