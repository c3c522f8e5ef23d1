/*
 * Ends the tutorial once its map target has been brought into the local player's cult, with
 * pointers placed on that target after base activation.
 */
using UnityEngine;

namespace Cult
{
    public class ConvertTutorialJob : TutorialJob
    {
        protected override void CheckIfTutorialDone()
        {
            if (tutorialOnMapObject != null && tutorialOnMapObject.Cult == CGC.i.PlayersControler.localPlayer.Cult)
            {
                FinishTutorial();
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
    }
}
