// Plain stand-in for Werewolf.StatusIndicators' Point splat (a ground indicator): its scale is kept; nothing is projected.
using UnityEngine;

namespace Werewolf.StatusIndicators.Components
{
    public class Point : MonoBehaviour
    {
        [SerializeField]
        protected float scale = 1f;

        public virtual float Scale
        {
            get { return scale; }
            set
            {
                scale = value;
                OnValueChanged();
            }
        }

        // Where the mouse points on the ground; the base has no ground to hit.
        public virtual Vector3 Get3DMousePosition()
        {
            return Vector3.zero;
        }

        // Called after a setting changes, to refresh the indicator.
        public virtual void OnValueChanged()
        {
        }
    }
}
