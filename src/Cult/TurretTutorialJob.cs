/*
 * Skill tutorial that ends once the local player's cult has one or more units of the turret person
 * type.
 */
namespace Cult
{
    public class TurretTutorialJob : SkillUsageTutorial
    {
        protected override void CheckIfTutorialDone()
        {
            if (!this.tutorialCompleted)
            {
                bool isTurretBuild =
                    CGC.i.PlayersControler.localPlayer.Cult.GetCountOfUnitsOfType(EPersonType.Turret) >
                    0;
                if (isTurretBuild)
                {
                    FinishTutorial();
                }
            }
        }
    }
}
