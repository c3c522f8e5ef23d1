/*
 * Per-clip timeline data: the action, the marker label or jump destination, and clipExecuted,
 * which the mixer sets when a Pause fires and clears after every jump.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Cult.LevelBuilding
{
    [System.Serializable]
    public class TimeMachineBehaviour : PlayableBehaviour
    {
        public enum TimeMachineAction
        {
            Marker, JumpToTime, JumpToMarker, Pause
        }
        public TimeMachineAction action = TimeMachineAction.Marker;
        public string markerToJumpTo;
        public string markerLabel;
        public float timeToJumpTo;
        
        [HideInInspector]
        public bool clipExecuted;
    }
}
