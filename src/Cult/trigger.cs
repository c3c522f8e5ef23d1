/*
 * Polled story object that calls activationCheck at most once per checkingInterval seconds of game
 * time, starting only after the level is initialized and stopping once it activates. Subclasses
 * call activate when their condition holds.
 */
using UnityEngine;

namespace Cult
{
    public class Trigger:StoryObject
    {
        public float checkingInterval=.5f;
        internal  bool activated;
        float lastTimeChecked;
        bool wasTriggered;

        public override void activate()
        {
            // The flag makes activation one-shot; repeated calls do nothing.
            if (!activated)
            {
                activated = true;
                base.activate();
            }
        }

        public virtual void activationCheck()
        {
            
        }

        protected virtual void Update()
        {
            
            if(activated || !CGC.i.NetworkSceneLauncher.LevelInitialized)
            {
                return;
            }

            if(CGC.time-lastTimeChecked>checkingInterval)
            {
                lastTimeChecked = CGC.time;
                activationCheck();
            }
        }
    }
}
