/*
 * Shows and edits the key combination of one KeyShortcut on a controls-menu button. Initialize
 * must run before anything else, because it stores the shortcut and ControlsWindowController,
 * fetches the Button, and shows the current and alternate keys. A left click hands this catcher to
 * the window controller to listen for keys, and a right click clears the shortcut. Captured keys
 * are trimmed to the shortcut's limit, stored, and displayed with modifier keys first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cult;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class KeyButtonCatcher : MonoBehaviour
{
    public bool CanBeChanged
    {
        get => _canBeChanged;
        // DeactivateListening restores the button's interactable state from this value, so it
        // outlasts the temporary disabling done while listening.
        set
        {
            _canBeChanged = value;
            _button.interactable = value;
        }
    }

    int KeysLimit => _myShortcut.keysLimit;

    Button _button;
    [SerializeField] Text _shortcutText;
    [SerializeField] GameObject _keyChangingIndicator;
    [FormerlySerializedAs("alternateShortcutText")] [SerializeField] Text _alternateShortcutText;
    [SerializeField] Color _normalFontColor;
    [SerializeField] Color _editingFontColor;

    KeyShortcut _myShortcut;
    ControlsWindowController _controlsWindowController;
    bool _canBeChanged = true;

    /// <summary>
    /// Modifier keys are sorted to the front of the displayed combination by StickyKeysComparsion.
    /// </summary>
    readonly List<KeyCode> _stickyKeys = new List<KeyCode>
    {
        KeyCode.AltGr,
        KeyCode.LeftAlt,
        KeyCode.RightAlt,
        KeyCode.LeftControl,
        KeyCode.RightControl,
        KeyCode.LeftShift,
        KeyCode.RightShift
    };

    public void ActivateListening()
    {
        _keyChangingIndicator.SetActive(true);
        // The button is disabled while listening, so ButtonClicked ignores further clicks until
        // DeactivateListening runs.
        _button.interactable = false;
        _controlsWindowController.StartListeningOnKeyButtonCatcher(this);
        _shortcutText.material.SetColor("_Color", _editingFontColor);
    }

    public void DeactivateListening()
    {
        _keyChangingIndicator.SetActive(false);
        _button.interactable = _canBeChanged;
        _shortcutText.material.SetColor("_Color", _normalFontColor);
    }

    public void ClearShortcut()
    {
        SetNewKeycode(new List<KeyCode>());
    }

    public void ButtonClicked(BaseEventData eventData)
    {
        if (_button.interactable)
        {
            // Only pointer events are handled, and any non-left mouse button clears the shortcut.
            if (eventData is PointerEventData pd)
            {
                if (pd.button == PointerEventData.InputButton.Left)
                    ActivateListening();
                else
                    ClearShortcut();
            }
        }
    }

    public void SetText(string text)
    {
        _shortcutText.text = text;
    }

    void TrimKeyCodeListToLimit(List<KeyCode> pressedKeycode)
    {
        // This trims the caller's list in place. For example, with a limit of 2, [LeftControl, A,
        // B] becomes [LeftControl, A] through RemoveRange(2, 1).
        if (pressedKeycode.Count > KeysLimit)
            pressedKeycode.RemoveRange(KeysLimit, pressedKeycode.Count - KeysLimit);
    }
    
    public void SetNewKeycode(List<KeyCode> pressedKeycode)
    {
        TrimKeyCodeListToLimit(pressedKeycode);
        _myShortcut.SetKeyCodes(pressedKeycode);
        ShowKeyCodeString(pressedKeycode);
    }
    
    public void ShowTempKeycode(List<KeyCode> lastPressedKeyCodes)
    {
        TrimKeyCodeListToLimit(lastPressedKeyCodes);
        ShowKeyCodeString(lastPressedKeyCodes);

        // The trailing " +" signals room for more keys. With a limit of 2 and one key pressed, the
        // text is that key's label followed by " +".
        if (lastPressedKeyCodes.Count < KeysLimit)
        {
            _shortcutText.text = $"{_shortcutText.text} +";
        }
    }
    
    /// <summary>
    /// Sticky keys sort before non-sticky ones, and any other pair compares equal. List.Sort is
    /// unstable, so the order among equal keys is not guaranteed.
    /// </summary>
    int StickyKeysComparsion(KeyCode keyCode1, KeyCode keyCode2)
    {
        var isSticky1 = _stickyKeys.Contains(keyCode1);
        var isSticky2 = _stickyKeys.Contains(keyCode2);

        if (isSticky1 == isSticky2)
            return 0;
        if (isSticky1)
            return -1;
        return 1;
    }

    void ShowKeyCodeString(List<KeyCode> pressedKeycode)
    {
        // Both steps modify the passed list in place, so the caller's list loses its None entries
        // and ends up reordered.
        pressedKeycode.RemoveAll(x => x == KeyCode.None);
        pressedKeycode.Sort(StickyKeysComparsion);

        if (pressedKeycode.Any())
        {
            // Each label is looked up under "Controls|" plus the KeyCode name, for example
            // "Controls|LeftShift".
            var keyLabels = pressedKeycode.Select(keyCode => GameFlowController.i.translationTool.GetText($"Controls|{keyCode.ToString()}"));

            SetText(string.Join(" + ", keyLabels));
        }
        else
        {
            SetText(string.Empty);
        }
    }

    public void Initialize(ControlsWindowController controlsWindowController, KeyShortcut myShortcut)
    {
        _myShortcut = myShortcut;
        int alternateCodes = _myShortcut.AlternateKeyCodesCount();
        _controlsWindowController = controlsWindowController;
        _button = GetComponent<Button>();
        if (!GameFlowController.i.GameMechanicsParameters.ControlsShouldBeEditable || !_myShortcut.isChangeable)
            _button.interactable = false;

        // Only the first alternate key code is displayed.
        if (alternateCodes > 0)
        {
            var altKey = _myShortcut.GetAlternateKeyCodeAtIndex(0);
            string altCodeString = _myShortcut.AlternateKeyCodeToString(altKey);
            SetAlternateText(altCodeString);
        }

        // The shortcut's own keyCodes list is passed, so the trim and the later None removal and
        // sort act on that list itself.
        SetNewKeycode(_myShortcut.keyCodes);
    }

    public void UpdateKey()
    {
        SetNewKeycode(_myShortcut.keyCodes);
    }
    
    void SetAlternateText(string stringCode)
    {
        _alternateShortcutText.text = $"+ {stringCode}";
    }
}
