/*
 * Presents a two-option choice in the shared choice window and unlocks, for the local player, the
 * dogma list tied to the picked option. Start registers the instance with the game controller.
 * Activate shows the window, fills it through SetInfo, wires the two buttons and blocks pausing.
 * Either button unlocks its list, hides the window and resumes; Deinitialize then clears the
 * button listeners and allows pausing again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Cult
{
    public class ResurrectChoiceWindow : MonoBehaviour
    {
        public string title;
        public string message;
        public string firstChoice;
        public string secondChoice;
        public Sprite picture;
        public List<Dogma.PossibleDogmas> firstChoiceUnlocks;
        public List<Dogma.PossibleDogmas> secondChoiceUnlocks;

        private MainUIControler _mainUiController;
        
        private MainUIControler UIController
        {
            get
            {
                if (_mainUiController == null)
                {
                    _mainUiController = CGC.i.uiController;
                }

                return _mainUiController;
            }
        }
        
        void Start ()
        {
            CGC.i.resurrectChoiceWindow = this;
        }

        public void Activate()
        {
            UIController.ShowChoiceWindow(UIController.choiceWindowController.gameObject);
            
            SetInfo();
            
            // Pausing stays blocked until a choice is made and Deinitialize sets CanPause back.
            UIController.CanPause = false;
        }

        public void UnlockFirstChoice()
        {
            UnlockDogmasFromList(firstChoiceUnlocks);
            Deinitialize();
        }
        
        public void UnlockSecondChoice()
        {
            UnlockDogmasFromList(secondChoiceUnlocks);
            Deinitialize();
        }
        
        private void UnlockDogmasFromList(List<Dogma.PossibleDogmas> choiceUnlocks)
        {
            DogmaManager dogmaManager = CGC.i.PlayersControler.localPlayer.DogmaManager;
            foreach (var unlock in choiceUnlocks)
            {
                // Each dogma is unlocked and its achievements granted; an empty list unlocks
                // nothing but still closes the window and resumes.
                dogmaManager.UnlockDogma(unlock, true, false, false);
                dogmaManager.GrantDogmaAchievements(unlock);
            }
            
            UIController.choiceWindowController.gameObject.SetActive(false);
            UIController.Resume();
        }


        public void SetInfo()
        {
            ChoiceWindowController choiceWindow = UIController.choiceWindowController;
            TranslationTool translationTool = GameFlowController.i.translationTool;
            
            choiceWindow.firstChoiceText.text = translationTool.GetText(firstChoice).ToUpper();
            choiceWindow.secondChoiceText.text = translationTool.GetText(secondChoice).ToUpper();
            
            choiceWindow.description.text = translationTool.GetText(message);
            
            if(choiceWindow.picture != null)
            {
                choiceWindow.picture.sprite = picture;
            }
            // The title is replaced only when the window has a title label and the key is not
            // blank; otherwise the label keeps its previous text.
            if (choiceWindow.title != null && !string.IsNullOrWhiteSpace(title))
            {
                choiceWindow.title.text = translationTool.GetText(title).ToUpper();
            }
            
            // Deinitialize removes these listeners after a choice, so each activation wires one
            // listener per button.
            choiceWindow.FirstChoiceButton.onClick.AddListener(() => UnlockFirstChoice());
            choiceWindow.SecondChoiceButton.onClick.AddListener(() => UnlockSecondChoice());
        }

        private void Deinitialize()
        {
            ChoiceWindowController choiceWindow = UIController.choiceWindowController;
        
            // RemoveAllListeners drops every runtime listener on the buttons, not only the two
            // added in SetInfo.
            choiceWindow.FirstChoiceButton.onClick.RemoveAllListeners();
            choiceWindow.SecondChoiceButton.onClick.RemoveAllListeners();
            
            CGC.i.uiController.CanPause = true;
        }
    }
}
