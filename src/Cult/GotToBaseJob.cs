/*
 * Converts a list of units to the local player's cult, one per frame from the last entry to the
 * first, and parks model citizens near their team HQ with a WaitNearBuildingStrategy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class GotToBaseJob : Job
    {
        public List<OnMapObject> joiningUnits;
        private int _index;
        private Cult _localPlayerCult;

        public override void activate()
        {
            base.activate();
            _localPlayerCult = CGC.i.PlayersControler.localPlayer.Cult;
            // With three units, Update handles indices 2, 1 and 0 on three frames and stops on the
            // fourth; with an empty list it stops on the first Update.
            _index = joiningUnits.Count - 1;
            _jobStarted = true;
        }

        private void Update()
        {
            if (_jobStarted)
            {
                if (_index < 0)
                {
                    _jobStarted = false;
                    return;
                }

                OnMapObject unit = joiningUnits[_index];
                if (unit != null)
                {                    
                    unit.ForceInstantConvert(_localPlayerCult, true, false);
                    PersonObject citizen = unit as PersonObject;
                    if (citizen != null && citizen.PersonType == EPersonType.ModelCitizen)
                    {
                        // The HQ is read through citizen.Cult after the conversion call.
                        HQ hq = citizen.Cult.player.Team.Hq;
                        citizen.person.ActiveStrategy = new WaitNearBuildingStrategy(citizen.person, hq);
                    }
                }
                _index--;
            }            
        }
    }
}
