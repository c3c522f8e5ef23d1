/*
 * Skill indicator with its own static activation counter that follows the mouse on the ground.
 */
using UnityEngine;

namespace Cult
{
    public class BlastRadiusIndicator : SingleInstanceIndicator
    {
        private static int _count;

        protected override int Count
        {
            get { return _count; }
            set { _count = value; }
        }

        internal override void SetPositionAndRotation()
        {
            // Placed at the 3D mouse point with identity rotation, so the area stays aligned with
            // the world.
            this.transform.position = Get3DMousePosition();
            this.transform.rotation = Quaternion.identity;
        }
    }
}
