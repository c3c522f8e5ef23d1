/*
 * Ends the tutorial when the target person is selected and every believer of the same person type
 * that is visible to the main camera is selected too. Believers outside the view are ignored, so
 * selecting only the on-screen group is enough.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class DoubleClickSelectionTutorialJob : TutorialJob
    {
        protected override void CheckIfTutorialDone()
        {
            // A target that is not a PersonObject never finishes this tutorial.
            PersonObject person = tutorialOnMapObject as PersonObject;

            if (person != null)
            {
                if (person.isSelected)
                {
                    if (CheckIfAllOfThatTypeAreSelected(person.PersonType))
                    {
                        FinishTutorial();
                    }
                }
            }
        }

        public override void activate()
        {
            base.activate();
            if (tutorialOnMapObject != null)
            {
                SpawnAndInitializePointers(tutorialOnMapObject.transform, tutorialOnMapObject.transform);
            }
        }

        private bool CheckIfAllOfThatTypeAreSelected(EPersonType type)
        {
            List<PersonObject> believers =
                CGC.i.PlayersControler.localPlayer.Cult.belivers.FindAll(x => x.PersonType == type);

            // Starts true, so the check passes when there are no believers of that type.
            bool result = true;

            if (believers.Count > 0)
            {
                foreach (PersonObject believer in believers)
                {
                    if (!believer.isSelected && IsOnScreen(believer))
                    {
                        result = false;
                    }
                }
            }

            return result;
        }

        private bool IsOnScreen(PersonObject believer)
        {
            Vector3 position = CGC.i.mainCamera.WorldToViewportPoint(believer.transform.position);
            // Viewport coordinates run from 0 to 1 across the view: a point at (0.5, 0.2) counts
            // as on screen and one at (1.1, 0.5) does not. Points exactly at 0 or 1 are excluded.
            return position.x > 0f && position.x < 1f && position.y > 0f && position.y < 1f;
        }
    }
}
