/*
 * Holds the camera parent object, assigned in the Inspector.
 */
using UnityEngine;

namespace Cult
{
    public class PointersParent : MonoBehaviour
    {
        [SerializeField] internal GameObject cameraParent;
    }
}
