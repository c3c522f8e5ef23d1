/*
 * Stops the ambient and gameplay music, then hands both video encodings and the audio clip to the
 * splash screen displayer and initializes it to play the outro.
 */
using UnityEngine;
using UnityEngine.Video;

namespace Cult
{
    public class PlayOutroJob : Job
    {
        public VideoClip clipVp8;
        public VideoClip clipH264;
        public AudioClip audioClip;

        public override void activate()
        {
            base.activate();

            AudioController.StopAmbient();
            AudioController.StopGameplayMusic2();
            GameFlowController.i.splashScreenDisplayer.SetVideoClip(clipVp8, clipH264, audioClip, false, 3);
            GameFlowController.i.splashScreenDisplayer.Initialize(true);
        }
    }
}
