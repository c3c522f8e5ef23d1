/*
 * Holds the two corner transforms that bound the minimap's world area.
 */
using UnityEngine;

namespace Cult
{
    public class MinimapLimiter : MonoBehaviour
    {
        public Transform minimapDownLeftCorner;
        public Transform minimapUpRightCorner;
    }
}
