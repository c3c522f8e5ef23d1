/*
 * Activates when the chosen resource of the local player's cult drops below triggeringAmmount.
 * Nothing is checked until the cult object reports that its resources are set.
 */
namespace Cult
{
    public class LowResourceTrigger : Trigger
    {
        public resourcesTypes checkFor;
        public int triggeringAmmount;

        public enum resourcesTypes
        {
            MONEY = 0,
            FAITH = 1,
            POPULATIONLIMIT = 2
        }

        public override void activationCheck()
        {
            if (!CGC.i.PlayersControler.localPlayer.Cult.cultObject.resourcesSet)
                return;

            switch (checkFor)
            {
                case resourcesTypes.MONEY:
                    if (CGC.i.PlayersControler.localPlayer.Cult.cultObject.Money < triggeringAmmount) activate();
                    break;
                case resourcesTypes.FAITH:
                    if (CGC.i.PlayersControler.localPlayer.Cult.cultObject.Faith < triggeringAmmount) activate();
                    break;
                case resourcesTypes.POPULATIONLIMIT:
                    // Population counts free slots. For example, a limit of 50 with 48 believers
                    // gives 2, which fires for a triggeringAmmount of 3 but not for 2.
                    if ((CGC.i.PlayersControler.localPlayer.Cult.PersonsLimit - CGC.i.PlayersControler.localPlayer.Cult.belivers.Count) < triggeringAmmount) activate();
                    break;
            }
        }
    }
}
