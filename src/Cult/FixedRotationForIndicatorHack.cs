/*
 * Resets world rotation to identity every frame, so the indicator stays unrotated whatever its
 * parent does.
 */
using UnityEngine;

namespace Cult
{
    public class FixedRotationForIndicatorHack : MonoBehaviour
    {
        void Update()
        {
            transform.rotation = Quaternion.identity;
        }
    }
}
