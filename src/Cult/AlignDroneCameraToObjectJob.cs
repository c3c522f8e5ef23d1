using Cult.LevelBuilding;
using UnityEngine;

namespace Cult
{
    /// <summary>
    /// Moves drone camera to align with given gameObject
    /// </summary>
    public class AlignDroneCameraToObjectJob : Job
    {
        /// <summary>
        /// reference to cameras object
        /// </summary>
        [Sirenix.OdinInspector.Required]
        public GameObject droneCamera;
        [Sirenix.OdinInspector.Required]
        public GameObject alignTo;

        public override void activate()
        {
            base.activate();
            // Only moves the camera position; rotation is left unchanged.
            if (droneCamera != null && alignTo != null)
            {
                droneCamera.transform.position = alignTo.transform.position;
      
            }
        }
    }
}
