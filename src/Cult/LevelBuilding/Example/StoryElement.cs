/*
 * Starts a cutscene by activating the playable director's game object, both at startup and when
 * any collider enters the trigger. The button-bound PlayAtMarker can instead set the director's
 * time to the value stored under the marker label in the shared static mixer behaviour, then play
 * from there.
 */
using Cult.LevelBuilding;
using MyBox.Utility;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Cult.LevelBuilding.Example
{
    public class StoryElement : MonoBehaviour
    {
        public static TimeMachineMixerBehaviour timeMachineMixerBehaviour;
        [SerializeField] private PlayableDirector _director = default;
        [Button("PlayAtMarker", "JumpToMarker")]
        [SerializeField] private string _markerLabel = default;

        private void Start() => StartCutscene();

        private void OnTriggerEnter(Collider other) => StartCutscene();

        private void StartCutscene() => _director.gameObject.SetActive(true);

        private void PlayAtMarker()
        {
            _director.time = timeMachineMixerBehaviour.markerClips[_markerLabel];
            _director.Play();
        }
    }
}
