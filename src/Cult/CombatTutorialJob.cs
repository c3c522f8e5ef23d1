/*
 * Points at the map target and ends the tutorial once that target is missing or dead.
 */
using UnityEngine;

namespace Cult
{
    public class CombatTutorialJob : TutorialJob
    {
        public override void activate()
        {
            if (!tutorialCompleted && tutorialOnMapObject != null)
            {
                // Pointers are spawned before base activation, and only while the tutorial is
                // unfinished and has a target; otherwise activate does nothing at all.
                SpawnAndInitializePointers(tutorialOnMapObject.transform, tutorialOnMapObject.transform);
                base.activate();
            }
        }

        protected override void CheckIfTutorialDone()
        {
            if (tutorialOnMapObject == null || tutorialOnMapObject.IsDead())
            {
                FinishTutorial();
            }
        }
    }
}
