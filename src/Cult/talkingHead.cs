/*
 * Story object that logs its descriptor's text, schedules activateNext after the descriptor's
 * delay through Invoke, then runs the base activation, which calls activateNext at once unless
 * canBeSkipped is set.
 */
using UnityEngine;

namespace Cult
{
    public class TalkingHead : StoryObject
    {
        public override void activate()
        {
            TalkingHeadDescriptor descriptor = (TalkingHeadDescriptor)descriptorOfThisObject;
            Debug.Log(descriptor.textToSay);
            Invoke("activateNext", descriptor.delay);
            base.activate();
        }
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }

}
