/*
 * Shows a tutorial splash window after the tutorial delay from the game parameters, unless the job
 * is disabled, in which case it is marked closed at once. activate records the start time and arms
 * Update. Update opens the window a single time once the delay has passed. ShowWindow also adjusts
 * camera rotation from the two flags.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using static Cult.GameMechanicsParameters;

namespace Cult
{
    public class ShowTutorialSplashWindowJob : DisableableJob
    {
        /// <summary>
        /// Set here only when the job is disabled.
        /// </summary>
        public bool closed;
        public string message;
        public bool showControllsButton;
        public bool enableCameraRotation;
        public bool disableCameraRotation;

        private float _jobStartedTime;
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
                _jobStartedTime = CGC.time;
                _jobStarted = true;
            }
            else
            {
                closed = true;
            }
        }

        private void Update()
        {
            // Example: started at time 12 with a delay of 3, the window appears on the first frame
            // where CGC.time reaches 15. Clearing the started flag stops it from appearing again.
            if (_jobStarted && CGC.time - _jobStartedTime >= GameFlowController.i.GameMechanicsParameters.timePeriods.tutorialShowDelay)
            {
                _jobStarted = false;
                ShowWindow();
            }
        }

        private void ShowWindow()
        {
            CGC.i.uiController.ShowSplashWindow(this);

            if(enableCameraRotation)
            {
                CGC.i.mouseCamera.allowCameraRotation = true;
            }

            // If both flags are set, the disable is applied last and wins.
            if(disableCameraRotation)
            {
                CGC.i.mouseCamera.allowCameraRotation = false;
            }
        }
    }
}
