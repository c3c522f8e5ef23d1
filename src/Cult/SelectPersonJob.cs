/*
 * On activation, asks the local player to try to select the given map object, unless the
 * disableable base marks the job disabled. The base activation runs before the disabled flag is
 * read.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using static Cult.GameMechanicsParameters;

namespace Cult
{
    public class SelectPersonJob: DisableableJob
    {
        [Required]
        public OnMapObject onMapObject;

        private GameMechanics _gameMechanics;
        private GameMechanics GameMechanics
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

        public override void activate()
        {
            base.activate();

            if (!_jobDisabled)
            {
                CGC.i.PlayersControler.localPlayer.TryToSelect(onMapObject);
            }
        }
    }
}
