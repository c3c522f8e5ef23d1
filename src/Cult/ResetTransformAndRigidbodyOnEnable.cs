/*
 * Records the object's local position and rotation once in Awake and restores them on every
 * enable. It also zeroes the Rigidbody's linear and angular velocity, so a re-enabled object
 * starts at its scene pose and at rest.
 */
using UnityEngine;

namespace Cult
{
    [RequireComponent(typeof(Rigidbody))]
    public class ResetTransformAndRigidbodyOnEnable : MonoBehaviour
    {
        Vector3 _basePosition;
        Quaternion _baseRotation;
        Rigidbody _rigidbody;

        void Awake()
        {
            _basePosition = transform.localPosition;
            _baseRotation = transform.localRotation;
            _rigidbody = GetComponent<Rigidbody>();
        }

        void OnEnable()
        {
            transform.localPosition = _basePosition;
            transform.localRotation = _baseRotation;

            _rigidbody.velocity = Vector3.zero;
            _rigidbody.angularVelocity = Vector3.zero;
        }
    }
}
