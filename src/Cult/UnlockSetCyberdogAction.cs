/*
 * Cyberdog unlock: after the base unlock succeeds, every Martyr among the acting cult's believers
 * is told to make a new cyberdog.
 */
using System.Collections.Generic;

namespace Cult{
    public class UnlockSetCyberdogAction : UnlockSkillSpawnAction {
        public UnlockSetCyberdogAction () { }
        public UnlockSetCyberdogAction (OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType) {}
        protected override EPersonType SpawnPersonType => EPersonType.Cyberdog;

        public override bool TryToExecute ()
        {
            if (base.TryToExecute()) {

                // FindAll builds a separate list, so the loop does not walk belivers itself.
                List<PersonObject> cyberDogList = ActingOnMapObject.Cult.belivers.FindAll(believer => believer.PersonType == EPersonType.Martyr);

                foreach (var cyberDog in cyberDogList) {

                    cyberDog.MakeNewCyberDoge();
                }
                // Success returns true without deactivating the action here.
                return true;
            }
            return false;
        }
    }
}
