/*
 * A static instance, set by whichever Awake runs last, that exposes starting the cutscene timeline
 * at a named marker; it does nothing until TimeMachineTrack hands it a mixer.
 */
using UnityEngine;

namespace Cult.LevelBuilding
{
    public class CutsceneController : MonoBehaviour
    {
        public static CutsceneController instance;

        public TimeMachineMixerBehaviour timeMachineMixerBehaviour;
        internal bool duringCutscene;

        private void Awake()
        {
            instance = this;
        }

        public void PlayAtMarker(string markerLabel){
            if(timeMachineMixerBehaviour != null)
                timeMachineMixerBehaviour.PlayAtMarker(markerLabel);
        }
    }
}
