/*
 * The condition is true when the game flow controller reports the pirate version.
 */
namespace Cult
{
    public class IsPirateVersionChecker : CheckerObject
    {
        public IsPirateVersionChecker()
        {
        }

        protected override bool CheckCondition()
        {
            return GameFlowController.i.pirateVersionController.IsPirateVersion();
        }
    }
}
