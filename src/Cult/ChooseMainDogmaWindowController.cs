/*
 * Runs the main dogma selection window. SetInfo stores the job, locks the confirm button and has
 * each of the three Choice entries fill its item from the dogma descriptor and hook its button to
 * Choose. Choose selects that entry, which unlocks confirm, and shows one full description. Accept
 * then closes the window, resumes the UI, unlocks the chosen dogma for the local player and
 * advances the job.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class ChooseMainDogmaWindowController : MonoBehaviour
    {
        public Choice lightBringers;
        public Choice legion;
        public Choice divineAI;
        public Button confirmButton;
        public List<Text> descriptionFull;
        private Choice _currentChoice;
        private ChooseMainDogmaJob _myJob;
        public List<Choice> _choices;
        private ButtonColorChanger confirmButtonColorChanger;

        void Awake()
        {
            confirmButtonColorChanger = confirmButton.GetComponent<ButtonColorChanger>();
        }

        public void SetInfo(ChooseMainDogmaJob job)
        {
            _myJob = job;
            // Confirm stays disabled and visually blocked until SetCurrentChoice runs, so Accept
            // cannot be clicked before _currentChoice is set.
            confirmButton.interactable = false;
            confirmButtonColorChanger.LockState(ButtonColorChanger.EHoverType.Blocked);
            SetChoices();
        }

        public void Accept()
        {
            CGC.i.uiController.chooseMainDogmaController.gameObject.SetActive(false);
            CGC.i.uiController.Resume();
            CGC.i.PlayersControler.localPlayer.DogmaManager.UnlockDogma(_currentChoice.dogmaType, true, false, false);
            _myJob.activateNext();
            _myJob.dogmaChosen = true;
        }

        public void SetCurrentChoice(Choice choice)
        {
            _currentChoice = choice;
            confirmButton.interactable = true;
            confirmButtonColorChanger.UnlockState();

            foreach (var descriptionText in descriptionFull)
            {
                descriptionText.gameObject.SetActive(false);
            }

        }

        private void SetChoices()
        {
            lightBringers.Set();
            legion.Set();
            divineAI.Set();
        }
    }

    [System.Serializable]
    public class Choice
    {
        public Dogma.PossibleDogmas dogmaType;
        public MainDogmaChoiceItem myItem;
        private ChooseMainDogmaWindowController _choiceController;

        public void Set()
        {
            // Taken from the UI controller rather than passed in; it is set before the listener is
            // added, so clicks that reach Choose find it set.
            _choiceController = CGC.i.uiController.chooseMainDogmaController;
            var dogmaDescriptor = GameFlowController.i.PrefabsManager.dogmaDescriptors.FindByType(dogmaType);
            myItem.icon.sprite = dogmaDescriptor.icon;
            myItem.name.text = dogmaDescriptor.DisplayedName;
            myItem.description.text = dogmaDescriptor.GetMechanicDescription;
            myItem.button.onClick.AddListener(Choose);
        }

        public void Choose()
        {
            _choiceController.SetCurrentChoice(this);

            foreach (var descriptionText in _choiceController.descriptionFull)
            {
                descriptionText.gameObject.SetActive(false);
            }

            int i;

            // Maps the dogma to a slot in descriptionFull: hands to 0, lightBringers to 1,
            // serpents to 2 and any other to 3. For example, serpents shows descriptionFull[2]
            // after all the descriptions are hidden.
            switch(dogmaType)
            {
                case Dogma.PossibleDogmas.hands:
                    i = 0;
                    break;
                case Dogma.PossibleDogmas.lightBringers:
                    i = 1;
                    break;
                case Dogma.PossibleDogmas.serpents:
                    i = 2;
                    break;
                default:
                    i = 3;
                    break;
            }

            _choiceController.descriptionFull[i].gameObject.SetActive(true);
        }
   
    }
}
