/*
 * Flow node that registers with the story controller on Awake. When activated, it runs its refs
 * and then, unless one of them waits, continues into its outs. It does nothing outside the mission
 * named by missionName.
 */
using Cult.LevelBuilding;

namespace Cult
{
    public class FlowDescriptor : StoryObjectDescriptor
    {
        private MissionDescriptor correspondingMission;

        public FlowDescriptor()
        {
        }

        private void Awake()
        {
            CGC.i.StoryControler.AddFlowDescriptor(this);
        }

        /// <summary>
        /// If missionName is wrong then return
        /// </summary>
        public override void activateNext(bool skipActivated = false)
        {
            // A flow from another mission is ignored; scene names under 3 characters are also
            // logged as unset.
            if (missionName != CGC.i.mapSettings.sceneName)
            {
                if (CGC.i.mapSettings.sceneName.Length < 3)
                {
                    UnityEngine.Debug.LogError("scene name not set!!!!!!!!!!");
                }

                return;
            }

            bool jobIsWaiting = false;

            for (int i = 0; i < refs.Count; i++)
            {
                // Each ref learns which flow started it, so it can later continue through that
                // flow's outs.
                refs[i].fromFlowDescription = this;
                refs[i].activate();
                // Jobs that end later and checkers take over continuing the flow, so this method
                // does not fire the outs itself.
                if (refs[i] is JobWithEndDescriptor ||
                    refs[i] is CheckerDescriptor)
                {
                    jobIsWaiting = true;
                }
            }

            if (!jobIsWaiting)
            {
                for (int i = 0; i < outs.Count; i++)
                {
                    outs[i].fromFlowDescription = this;
                    outs[i].activate();
                }
            }
        }
    }
}
