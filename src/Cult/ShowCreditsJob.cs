/*
 * Opens the credits window with a translated exit button and switches the music. Clicking the
 * button stops the gameplay music and returns to the main menu without a popup.
 */
using UnityEngine;

namespace Cult
{
    public class ShowCreditsJob : Job
    {
        [SerializeField]
        private string buttonTranslationCode = "Button|ExittoMainMenu";

        public override void activate()
        {
            base.activate();

            CGC.i.persistentUI.ShowCreditsWindow();
            string buttonText = GameFlowController.i.translationTool.GetText(buttonTranslationCode);
            CGC.i.persistentUI.SetupCreditsWindowButton(buttonText, OnButtonClick);
            
            AudioController.ChangeMusic2(11);
        }

        private void OnButtonClick()
        {
            AudioController.StopGameplayMusic2();
            CGC.i.uiController.GoToMainMenuWithoutPopup();
        }
    }
}
