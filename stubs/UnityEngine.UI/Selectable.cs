// Plain stand-in for UnityEngine.UI's ColorBlock, Selectable and Button (part of Unity's UI package): pointer and selection events really drive the selection state (Normal/Highlighted/Pressed/Selected/Disabled) and the click really invokes onClick while the button is active and interactable.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unity's ColorBlock also has a colorMultiplier that scales each tint; this stub has none, so
    /// tints are applied as stored.
    /// </summary>
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color selectedColor { get; set; }
        public Color disabledColor { get; set; }
        public float fadeDuration { get; set; }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        protected enum SelectionState
        {
            Normal,
            Highlighted,
            Pressed,
            Selected,
            Disabled
        }

        private bool m_Interactable = true;
        private Graphic m_TargetGraphic;
        private bool m_PointerInside;
        private bool m_PointerDown;
        private bool m_HasSelection;
        private ColorBlock m_Colors = new ColorBlock
        {
            normalColor = new Color(1f, 1f, 1f, 1f),
            highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
            selectedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
            disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
            fadeDuration = 0.1f
        };

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable != value)
                {
                    m_Interactable = value;
                    OnSetProperty();
                }
            }
        }

        public ColorBlock colors
        {
            get { return m_Colors; }
            set
            {
                m_Colors = value;
                OnSetProperty();
            }
        }

        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
            set
            {
                m_TargetGraphic = value;
                OnSetProperty();
            }
        }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable())
                {
                    return SelectionState.Disabled;
                }
                if (m_PointerDown)
                {
                    return SelectionState.Pressed;
                }
                if (m_HasSelection)
                {
                    return SelectionState.Selected;
                }
                return m_PointerInside ? SelectionState.Highlighted : SelectionState.Normal;
            }
        }

        /// <summary>
        /// Unity also returns false here when a parent CanvasGroup disallows interaction; this stub
        /// checks only the interactable flag.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }

        protected override void Awake()
        {
            base.Awake();
            if (m_TargetGraphic == null)
            {
                m_TargetGraphic = GetComponent<Graphic>();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_PointerDown = false;
            m_HasSelection = EventSystem.selectedObject == gameObject;
            DoStateTransition(currentSelectionState, true);
        }

        /// <summary>
        /// Unity also resets the target graphic's tint to white when a Selectable is disabled; this
        /// stub leaves the last tint in place.
        /// </summary>
        protected override void OnDisable()
        {
            m_PointerInside = false;
            m_PointerDown = false;
            m_HasSelection = false;
            base.OnDisable();
        }

        private void OnSetProperty()
        {
            if (isActiveAndEnabled)
            {
                DoStateTransition(currentSelectionState, false);
            }
        }

        private void EvaluateAndTransition()
        {
            if (IsActive() && IsInteractable())
            {
                DoStateTransition(currentSelectionState, false);
            }
        }

        // Tints the target graphic with the colour of the state.
        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            if (m_TargetGraphic == null)
            {
                return;
            }
            Color tint;
            switch (state)
            {
                case SelectionState.Highlighted:
                    tint = m_Colors.highlightedColor;
                    break;
                case SelectionState.Pressed:
                    tint = m_Colors.pressedColor;
                    break;
                case SelectionState.Selected:
                    tint = m_Colors.selectedColor;
                    break;
                case SelectionState.Disabled:
                    tint = m_Colors.disabledColor;
                    break;
                default:
                    tint = m_Colors.normalColor;
                    break;
            }
            // Only colour tinting is done here, whereas Unity also supports sprite-swap and
            // animation transitions. This stub's CrossFadeColor applies the tint at once, so
            // fadeDuration has no visible effect.
            m_TargetGraphic.CrossFadeColor(tint, instant ? 0f : m_Colors.fadeDuration, true, true);
        }

        public virtual void Select()
        {
            EventSystem.Select(gameObject, null);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (IsInteractable())
            {
                EventSystem.Select(gameObject, eventData);
            }
            m_PointerDown = true;
            EvaluateAndTransition();
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            m_PointerDown = false;
            EvaluateAndTransition();
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            m_PointerInside = true;
            EvaluateAndTransition();
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            m_PointerInside = false;
            EvaluateAndTransition();
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            m_HasSelection = true;
            EvaluateAndTransition();
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            m_HasSelection = false;
            EvaluateAndTransition();
        }
    }

    /// <summary>
    /// Unlike Unity's Button, this stub handles no submit events, so only a left click invokes
    /// onClick.
    /// </summary>
    public class Button : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        private void Press()
        {
            if (IsActive() && IsInteractable())
            {
                m_OnClick.Invoke();
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                Press();
            }
        }
    }
}
