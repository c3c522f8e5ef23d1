/*
 * Turns each timeline clip into a playable that carries the clip's action, marker and jump
 * settings.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Cult.LevelBuilding
{
    /// <summary>
    /// A clip of TimeMachineTrack. Its settings are handed to the TimeMachineBehaviour it plays.
    /// </summary>
    public class TimeMachineClip : PlayableAsset
    {
        public TimeMachineBehaviour.TimeMachineAction action;
        public string markerLabel;
        public string markerToJumpTo;
        public float timeToJumpTo;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            // Each call makes a new behaviour instance and copies the four values onto it, so
            // later edits to the clip's fields don't reach a behaviour already created.
            var playable = ScriptPlayable<TimeMachineBehaviour>.Create(graph);
            TimeMachineBehaviour behaviour = playable.GetBehaviour();
            behaviour.action = action;
            behaviour.markerLabel = markerLabel;
            behaviour.markerToJumpTo = markerToJumpTo;
            behaviour.timeToJumpTo = timeToJumpTo;
            return playable;
        }
    }
}
