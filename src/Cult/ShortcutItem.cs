/*
 * One row of the controls list: a translated label plus the button that rebinds its KeyShortcut.
 * Initialize must come first, since InitializeKeyCodes passes the stored shortcut on. A row whose
 * translation is null or empty destroys itself, and Initialize returns false so the caller can
 * skip it.
 */
using UnityEngine;
using UnityEngine.UI;
using Cult;
using UnityEngine.EventSystems;

namespace Cult
{
    public class ShortcutItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private Text _labelText;
        [SerializeField] private KeyButtonCatcher _changeShortcutButton;
        [SerializeField] private Text _plusText;

        KeyShortcut _myShortcut;

        internal bool Initialize(KeyShortcut keyShortcut)
        {
            _myShortcut = keyShortcut;

            UpdateLabelTranslation();

            var initialized = true;

            // Destroy takes effect at the end of the frame, so the object still exists when false
            // is returned.
            if (_labelText.text.IsNullOrEmpty())
            {
                initialized = false;
                Debug.Log("Controls: empty label deleted", _labelText);
                Destroy(gameObject);
            }

            return initialized;
        }

        internal void InitializeKeyCodes(ControlsWindowController controlsWindowController)
        {
            _changeShortcutButton.Initialize(controlsWindowController, _myShortcut);
        }


        public void UpdateKeyCodes()
        {
            _changeShortcutButton.UpdateKey();
        }

        internal void UpdateLabelTranslation()
        {
            // The shortcut's name is used as the translation key; call this again after a language
            // change.
            _labelText.text = GameFlowController.i.translationTool.GetText(_myShortcut.name);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
        }

        public void OnPointerExit(PointerEventData eventData)
        {
        }
    }
}
