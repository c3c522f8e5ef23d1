/*
 * Carries out the time machine actions during play mode. The director that drives the graph is
 * captured when the playable is created, and TimeMachineTrack fills markerClips with each marker's
 * start time. Every frame, each input clip with nonzero weight that has not yet fired runs its
 * action. Pause stops the director and marks the clip as fired. The two jump actions move the
 * director, resume playback and clear every clip's fired flag, so pauses can trigger again on the
 * next pass. Marker clips do nothing here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

namespace Cult.LevelBuilding
{
    public class TimeMachineMixerBehaviour : PlayableBehaviour
    {
        public Dictionary<string, double> markerClips;
        
        private PlayableDirector _director;
        
        public override void OnPlayableCreate(Playable playable)
        {
            _director = (playable.GetGraph().GetResolver() as PlayableDirector);
        }
        
        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            // Edit-mode scrubbing never pauses or jumps the director.
            if (!Application.isPlaying) return;

            int inputCount = playable.GetInputCount ();

            for (int i = 0; i < inputCount; i++)
            {
                float inputWeight = playable.GetInputWeight(i);
                ScriptPlayable<TimeMachineBehaviour> inputPlayable = (ScriptPlayable<TimeMachineBehaviour>)playable.GetInput(i);
                TimeMachineBehaviour input = inputPlayable.GetBehaviour ();

                if(inputWeight > 0 && !input.clipExecuted)
                {
                    switch(input.action)
                    {
                        case TimeMachineBehaviour.TimeMachineAction.Pause:
                            _director.Pause();
                            input.clipExecuted = true;
                            break;
                        case TimeMachineBehaviour.TimeMachineAction.JumpToTime:
                            JumpTo(input.timeToJumpTo);
                            for (int j = 0; j < inputCount; j++)
                            {
                                ScriptPlayable<TimeMachineBehaviour> inputPlayable1 = (ScriptPlayable<TimeMachineBehaviour>)playable.GetInput(j);
                                TimeMachineBehaviour input1 = inputPlayable1.GetBehaviour ();
                                input1.clipExecuted = false;
                            }
                            break;
                        case TimeMachineBehaviour.TimeMachineAction.JumpToMarker:
                            // An unknown label makes the dictionary indexer throw
                            // KeyNotFoundException. For example, a clip naming a marker that
                            // starts at 12.5 sets the director to 12.5 seconds.
                            JumpTo(markerClips[input.markerToJumpTo]);
                            for (int j = 0; j < inputCount; j++)
                            {
                                ScriptPlayable<TimeMachineBehaviour> inputPlayable1 = (ScriptPlayable<TimeMachineBehaviour>)playable.GetInput(j);
                                TimeMachineBehaviour input1 = inputPlayable1.GetBehaviour ();
                                input1.clipExecuted = false;
                            }
                            break;
                    }
                }
            }
        }
        
        private void JumpTo(double time)
        {
            _director.time = time;
            _director.Play();
        }

        /// <summary>
        /// Uses the same lookup as a JumpToMarker clip, but leaves the fired flags untouched.
        /// </summary>
        public void PlayAtMarker(string markerLabel)
        {
            _director.time = markerClips[markerLabel];
            _director.Play();
        }
    }
}
