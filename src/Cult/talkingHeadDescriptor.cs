/*
 * On activation it marks itself activated and sends the first ref's name plus its text, with the
 * person found by that ref's ID, to the talking head manager; outs are not activated here.
 */
using UnityEngine;

namespace Cult
{
    public class TalkingHeadDescriptor : StoryObjectDescriptor
    {
        public string textToSay;
        public float delay;
        public bool activated;
        public override void activate()
        {
            Debug.Log(textToSay);
            activated= true;
            CGC.i.talkingHeadManager.say(refs[0].Name + " " +  textToSay, ID, CGC.i.PersonManager.getPersonWithStoryID(refs[0].ID),delay,this);
        }
    }

}
