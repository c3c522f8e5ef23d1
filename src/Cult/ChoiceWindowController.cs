/*
 * Holds the references for a two-choice popup and registers itself on the UI controller in Awake,
 * where other code can reach it. Each button property finds the Button above its choice text on
 * first use and caches it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class ChoiceWindowController : MonoBehaviour
    {
        public Text title;
        public Text description;
        public Text firstChoiceText;
        public Text secondChoiceText;
        public Image picture;
        private Button _firstChoiceButton;
        private Button _secondChoiceButton;

        private void Awake()
        {
            // Requires CGC.i and its uiController to exist when this object awakes.
            CGC.i.uiController.choiceWindowController = this;
        }

        public Button FirstChoiceButton
        {
            get
            {
                if (_firstChoiceButton == null)
                {
                    _firstChoiceButton = firstChoiceText.GetComponentInParent<Button>();
                }
                return _firstChoiceButton;
            }
        }

        public Button SecondChoiceButton
        {
            get 
            { 
                if(_secondChoiceButton == null)
                {
                    _secondChoiceButton = secondChoiceText.GetComponentInParent<Button>();
                }
                return _secondChoiceButton; 
            }
        }
    }
}
