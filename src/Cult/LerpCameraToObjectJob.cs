/*
 * Once activated, asks the person manager to go to the target's person position without choosing
 * it, unless the disableable base marks the job disabled. The base activation runs before the
 * disabled flag is read.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using static Cult.GameMechanicsParameters;

namespace Cult
{
    public class LerpCameraToObjectJob : DisableableJob
    {
        [Required]
        public GameObject target;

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
                CGC.i.PersonManager.GotoPersonPositionButDontChoose(target);
            }
        }
    }
}
