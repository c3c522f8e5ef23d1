/*
 * A skill usage tutorial that finishes once the target object is a person who belongs to the local
 * player's cult and has the expected person type.
 */
using UnityEngine;

namespace Cult
{
    public class UpgradeTutorialJob : SkillUsageTutorial
    {
        [SerializeField] private EPersonType _expectedType;

        public UpgradeTutorialJob() { }

        protected override void CheckIfTutorialDone()
        {
            // A target that is not a person never finishes the tutorial through this check.
            PersonObject personObject = tutorialOnMapObject as PersonObject;
            if (personObject != null) {
                if (personObject.Cult == CGC.i.PlayersControler.localPlayer.Cult && personObject.PersonType == _expectedType) {
                    FinishTutorial();
                }
            }
        }
    }
}
