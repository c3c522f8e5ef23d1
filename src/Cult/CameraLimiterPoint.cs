/*
 * Empty marker component that tags the camera limiter point objects.
 */
using UnityEngine;

namespace Cult
{
    public class CameraLimiterPoint : MonoBehaviour
    {
    }
}
