/*
 * Ends the tutorial as soon as its map target is missing or reports itself dead.
 */
using UnityEngine;

namespace Cult
{
    public class AttackTutorialJob : TutorialJob
    {
        protected override void CheckIfTutorialDone()
        {
            if (tutorialOnMapObject == null || tutorialOnMapObject.IsDead())
            {
                FinishTutorial();
            }
        }
    }
}
