/*
 * After marking itself activated, tells the cutscene controller to play from the labelled marker.
 * An empty label is skipped.
 */
using Cult.LevelBuilding;
using UnityEngine;

namespace Cult.LevelBuilding
{
    public class JumpToMarkerJob : Job
    {
        [SerializeField]
        private string _markerLabel;

        public JumpToMarkerJob()
        {
        }

        public override void activate()
        {
            base.activate();
            if (_markerLabel != string.Empty)
            {
                CutsceneController.instance.PlayAtMarker(_markerLabel);
            }
        }
    }
}
