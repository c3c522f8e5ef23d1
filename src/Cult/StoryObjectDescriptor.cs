/*
 * Node of the story graph. Descriptors link through ins, outs and refs. Activation either hands
 * off to the attached StoryObject or falls straight through to each out descriptor, so a
 * descriptor without an object acts as a pass-through.
 */
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using UnityEngine;

namespace Cult
{
    public class StoryObjectDescriptor : StoryEntity
    {
        /// <summary>
        /// if yes mission description would be overriden by this (also provide ID)
        /// </summary>
        public string missionID;
        public string missionName;
        public string ID;
        public string Name;
        public string Description;
        public string DisplayDescription;
        public float x;
        public float y;
        public StoryObject storyObject;
        internal FlowDescriptor fromFlowDescription;
        public bool isPrecise = true;
        public List<StoryObjectDescriptor> ins = new List<StoryObjectDescriptor>();
        public List<StoryObjectDescriptor> outs = new List<StoryObjectDescriptor>();
        public List<StoryObjectDescriptor> refs = new List<StoryObjectDescriptor>();
        

        public virtual void activate()
        {
            // With a story object attached, that object decides whether and when the outs run,
            // through its own activate.
            if(storyObject!=null)
            {
                storyObject.activate();
            }
            else
            {
                activateNext();
            }
        }

        public virtual void activateNext(bool skipActivated = false)
        {
            for(int i = 0; i < outs.Count; i++)
            {
                outs[i].activate();
            }
        }
        internal StoryObject findCorrespondingObject()
        {
            // Looks up the StoryObject on this same GameObject; the result is null when there is
            // none.
            return GetComponent<StoryObject>();
        }

    }
}
