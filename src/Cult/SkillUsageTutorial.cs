/*
 * Base for tutorials that highlight one skill button of the target. Activate finds the target's
 * action of the chosen type, starts that button's tutorial state and places a screen-space pointer
 * on it. FinishTutorial ends the button's tutorial state and clears the person panel flag. A
 * disabled job skips the button work but is still activated.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class SkillUsageTutorial : ScreenSpaceTutorial
    {
        private GridLayoutGroup _gridLayoutGroup;

        private ActionBase _action;

        [SerializeField] protected ActionBase.PossibleActions whichActionToShow;

        public override void activate()
        {
            if (!activated)
            {
                if (!_jobDisabled)
                {
                    CGC.i.PersonPanelControl.hackCheckIfTutorialOnSkillsIsOn = true;
                    CGC.i.userProgress.RemoveFromTutorialHighlights(whichActionToShow);
                    // The grid cell size is read here because ShowButtonTutorial uses it for the
                    // pointer offset.
                    _gridLayoutGroup = CGC.i.PersonPanelControl.abilities.GetComponent<GridLayoutGroup>();
                    ShowButtonTutorial(tutorialOnMapObject);
                }

                base.activate();
            }
        }

        private void ShowButtonTutorial(OnMapObject pObj)
        {
            foreach (ActionBase action in pObj.MyActions)
            {

                if (action.actionType == whichActionToShow)
                {
                    // Half a cell right and half a cell down from the button: a 100 by 80 cell
                    // gives (50, -40, 0).
                    Vector3 offset = new Vector3(_gridLayoutGroup.cellSize.x / 2, -_gridLayoutGroup.cellSize.y / 2);
                    _action = action;
                    action.Button.StartTutorial();
                    CreateUiPointer(GameFlowController.i.translationTool.GetText(message),
                        action.Button.transform,
                        buttonType,
                        offset);
                    break;
                }
            }
        }

        public override void FinishTutorial()
        {
            base.FinishTutorial();
            if (!_jobDisabled)
            {
                // Relies on ShowButtonTutorial having found the target's action of the chosen type
                // during activation.
                _action.Button.FinishTutorial();
            }

            CGC.i.PersonPanelControl.hackCheckIfTutorialOnSkillsIsOn = false;
        }
    }
}
