/*
 * A job that runs the base activation and then asks the story controller to unpause the game for a
 * cutscene.
 */
using UnityEngine;

namespace Cult
{
    public class UnPauseTimeJob : Job
    {
        public UnPauseTimeJob() { }

        public override void activate()
        {
            base.activate();
            CGC.i.StoryControler.UnPauseGameForCutscene();
        }

        private void Start()
        {

        }

        private void Update()
        {
        }
    }
}
