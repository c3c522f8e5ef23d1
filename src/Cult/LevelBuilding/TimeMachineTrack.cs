/*
 * Builds the mixer for a time machine track and prepares its clips. Each call starts a fresh
 * markerClips table and, in play mode, hands the mixer to CutsceneController.instance, which must
 * already exist. Every clip's display name is rewritten from its action. Each Marker clip's start
 * time is recorded under its label, and the first clip wins when labels repeat.
 */
using System.Collections.Generic;
using UnityEngine.Timeline;
using UnityEngine.Playables;
using UnityEngine;

namespace Cult.LevelBuilding
{
    [TrackColor(0.7366781f, 0.3261246f, 0.8529412f)]
    [TrackClipType(typeof(TimeMachineClip))]
    public class TimeMachineTrack : TrackAsset
    {
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            var scriptPlayable = ScriptPlayable<TimeMachineMixerBehaviour>.Create(graph, inputCount);
            TimeMachineMixerBehaviour mixer = scriptPlayable.GetBehaviour();
            mixer.markerClips = new Dictionary<string, double>();
            if(Application.isPlaying){
                CutsceneController.instance.timeMachineMixerBehaviour = mixer;
            }

            foreach (var clip in GetClips())
            {
                // Every clip on the track must be a TimeMachineClip, because this cast throws
                // otherwise.
                var timeMachineClip = (TimeMachineClip)clip.asset;
                string displayName = clip.displayName;
                switch (timeMachineClip.action)
                {
                    case TimeMachineBehaviour.TimeMachineAction.Pause:
                        displayName = "||";
                        break;
                    case TimeMachineBehaviour.TimeMachineAction.Marker:
                        displayName = $"● {timeMachineClip.markerLabel}";
                        if(!mixer.markerClips.ContainsKey(timeMachineClip.markerLabel))
                        {
                            mixer.markerClips.Add(timeMachineClip.markerLabel, clip.start);
                        }
                        break;
                    case TimeMachineBehaviour.TimeMachineAction.JumpToMarker:
                        // The variation selector requests the text form of the arrow rather than
                        // an emoji.
                        displayName = $"↩\uFE0E  {timeMachineClip.markerToJumpTo}";
                        break;
                    case TimeMachineBehaviour.TimeMachineAction.JumpToTime:
                        displayName = $"↩ {timeMachineClip.timeToJumpTo}";
                        break;
                }
                clip.displayName = displayName;
            }
            return scriptPlayable;
        }
    }
}
