/*
 * Keeps references to the persistent menu windows and controllers. It registers itself as
 * CGC.i.persistentUI in Awake, where it also runs the dogma window's early initialization. Its
 * methods open the credits window, wire up the credits button and show popups, with or without
 * translated text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
public class PersistentUIController : MonoBehaviour {

    [SerializeField]
    internal DogmaTree dogmaTree;
    [SerializeField]
    internal HeaderWindowControler skirmishWindow;
    [SerializeField]
    internal HeaderWindowControler settingsWindow;
    [SerializeField]
    internal HeaderWindowControler controlsWindow;
    [SerializeField]
    internal HeaderWindowControler loadWindow;
    [SerializeField]
    internal HeaderWindowControler levelSelectionWindow;
    [SerializeField]
    internal HeaderWindowControler glossaryWindow;
    [SerializeField]
    internal GlossaryWindowController _glossaryController;
    [SerializeField]
    internal CreditsWindowController _creditsWindowController;
    [SerializeField]
    internal DogmaWindowController _dogmaWindowController;
    [SerializeField]
    internal SkirmishWindowController skirmishWindowController;
    [SerializeField]
    private Popup _popup;

    void Awake()
    {
        CGC.i.persistentUI = this;
        _dogmaWindowController.EarlyInitialize();
    }

    internal void InitializeGlossary()
    {
        _glossaryController.Initialize();
    }

    internal void ShowCreditsWindow()
    {
        _creditsWindowController.gameObject.SetActive(true);
    }

    /// <summary>
    /// Uses the first Button under the credits window and the first Text under that button. If
    /// there is no button, nothing happens. Each call adds one more listener, so repeated calls
    /// make one click run every callback that was registered.
    /// </summary>
    internal void SetupCreditsWindowButton(string textToSet, Action onClickEvent)
    {
        var buttonForCallGame = _creditsWindowController.GetComponentInChildren<UnityEngine.UI.Button>();
        if (buttonForCallGame != null)
        {
            var buttonForCallGameText = buttonForCallGame.GetComponentInChildren<UnityEngine.UI.Text>();

            buttonForCallGameText.text = textToSet;
            buttonForCallGame.onClick.AddListener(() =>
            {
                // The null check runs at click time, so a null callback only makes the click do
                // nothing.
                if(onClickEvent != null)
                    onClickEvent();
            });

        }
    }

    internal void ShowPopup(Popup.PopupData popupData)
    {
        _popup.ShowPopup(popupData);
    }

    /// <summary>
    /// Both keys are looked up through the translation tool before the popup data is built.
    /// </summary>
    internal void ShowPopupWithTranslationKeys(string titleKey, string contentKey, Action onAccept)
    {
        var translatedTitle = GameFlowController.i.translationTool.GetText(titleKey);
        var translatedContent = GameFlowController.i.translationTool.GetText(contentKey);

        Popup.PopupData popupData = new Popup.PopupData(translatedTitle, translatedContent, onAccept);

        _popup.ShowPopup(popupData);
    }
}
}
