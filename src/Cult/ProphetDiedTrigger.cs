/*
 * Calls activateNext() when the local prophet is dead and no resurrection quest is active. This
 * happens only where both the global game mechanics and the current map allow the prophet to
 * resurrect. Game mechanics, map settings and the prophet are read from the global controllers
 * through lazily cached properties. Each is fetched on first use and kept afterwards.
 */
using System.Linq;
using UnityEngine;

namespace Cult
{
    public class ProphetDiedTrigger : Trigger
    {
        private PersonObject _prophet;
        private GameMechanicsParameters.GameMechanics _gameMechanics;
        private MapSettings _mapSettings;

        private GameMechanicsParameters.GameMechanics GameMechanics 
        {
            get 
            {
                if(_gameMechanics == null)
                {
                    _gameMechanics = GameFlowController.i.GameMechanicsParameters.gameMechanics;
                }
                return _gameMechanics;
            }
        }
        private MapSettings MapSettings 
        {
            get 
            {
                if(_mapSettings == null)
                {
                    _mapSettings = CGC.i.mapSettings;
                }
                return _mapSettings;
            }
        }
        private PersonObject Prophet 
        {
            get 
            {
                // The lookup repeats while the field is null, so a prophet that does not exist yet
                // is picked up on a later check. Because Unity objects compare equal to null after
                // destruction, a destroyed prophet is also fetched again.
                if(_prophet == null)
                {
                    _prophet = CGC.i.PlayersControler.localPlayer.prophet;
                }
                return _prophet;
            }
        }

        public override void activationCheck()
        {
            if(GameMechanics.prophetCanResurrect)
            {
                if(MapSettings.prophetCanResurrect)
                {
                    if(Prophet != null)
                    {
                        if(Prophet.IsDead())
                        {
                            // Any active ResurrectProphetQuest suppresses the trigger, so it stays
                            // quiet while a resurrection is already under way.
                            bool isResurrectingProphet = CGC.i.StoryControler.activeQuests.Any((quest) => quest is ResurrectProphetQuest);

                            if(!isResurrectingProphet)
                            {
                                activateNext();
                            }
                        }
                    }
                }
            }
        }
    }
}
