/*
 * Points at the target and ends the tutorial once every believer in the local player's cult that
 * can fight is selected. With onScreen set, only fighters visible on screen must be selected; with
 * it cleared, all of them must be.
 */
using System.Collections.Generic;

namespace Cult
{
    public class SelectArmedUnitsTutorialJob : TutorialJob
    {
        public bool onScreen = true;

        public override void activate()
        {
            if (!tutorialCompleted && tutorialOnMapObject != null)
            {
                SpawnAndInitializePointers(tutorialOnMapObject.transform, tutorialOnMapObject.transform);
                base.activate();
            }
        }

        protected override void CheckIfTutorialDone()
        {
            List<PersonObject> believers = CGC.i.PlayersControler.localPlayer.Cult.belivers;
            // Starts true, so a cult with no fighters, or with none visible while onScreen is set,
            // finishes at once.
            bool result = true;

            foreach (PersonObject believer in believers)
            {
                if (believer != null)
                {
                    if (believer.CanFight && !believer.isSelected)
                    {
                        if (!onScreen || believer.IsVisibleOnScreen())
                        {
                            result = false;
                        }
                    }
                }
            }

            if (result)
            {
                FinishTutorial();
            }
        }
    }
}
