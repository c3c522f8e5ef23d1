// Plain stand-in for UnityEngine.UI's Toggle and ToggleGroup (part of Unity's UI package): a click flips isOn, onValueChanged fires on every change, and a group keeps at most one toggle on (and, unless allowSwitchOff, at least one).
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's Toggle, this stub handles no submit events and has no checkmark graphic to
    /// show or hide.
    /// </summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();

        private ToggleGroup m_Group;
        private bool m_IsOn;

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null)
                {
                    m_Group.UnregisterToggle(this);
                }
                m_Group = value;
                if (m_Group != null && IsActive())
                {
                    m_Group.RegisterToggle(this);
                    if (m_IsOn)
                    {
                        m_Group.NotifyToggleOn(this);
                    }
                }
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                bool grouped = m_Group != null && m_Group.isActiveAndEnabled && IsActive();
                // The last toggle on in a group that does not allow switching off stays on.
                if (!value && grouped && !m_Group.allowSwitchOff && !m_Group.AnyOtherToggleOn(this))
                {
                    // Unity's Toggle instead keeps isOn true and still invokes
                    // onValueChanged(true); this stub returns without a callback.
                    return;
                }
                m_IsOn = value;
                if (value && grouped)
                {
                    m_Group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_Group != null)
            {
                m_Group.RegisterToggle(this);
            }
        }

        protected override void OnDisable()
        {
            if (m_Group != null)
            {
                m_Group.UnregisterToggle(this);
            }
            base.OnDisable();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;

        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        public void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
            {
                m_Toggles.Add(toggle);
            }
        }

        public void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        // Turns every other toggle of the group off; they fire their own onValueChanged.
        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in m_Toggles.ToArray())
            {
                if (other != toggle && other.isOn)
                {
                    other.isOn = false;
                }
            }
        }

        internal bool AnyOtherToggleOn(Toggle toggle)
        {
            return m_Toggles.Exists(t => t != toggle && t.isOn);
        }

        public IEnumerable<Toggle> ActiveToggles()
        {
            return m_Toggles.FindAll(t => t.isOn);
        }
    }
}
