// Plain stand-in for Unity's Cinemachine package: virtual-camera components that keep what is set; no camera is driven.
using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachineComponentBase : MonoBehaviour
    {
    }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain = 1f;
        public float m_FrequencyGain = 1f;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform LookAt { get; set; }

        // The camera's pipeline components sit on it or on a child object.
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            return GetComponentInChildren<T>();
        }
    }
}
