/*
 * Makes a world-space UI object trail a target transform at a fixed offset, optionally yawing to
 * face the mouse camera. Nothing happens until Initialize supplies the target. Once the target is
 * gone, the UI object destroys itself.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Cult
{
    public class UIWorldSpaceObjectFollow : MonoBehaviour
    {
        /// <summary>
        /// FormerlySerializedAs keeps values saved under the old public field names.
        /// </summary>
        [FormerlySerializedAs("offset")] [SerializeField] private Vector3 _offset;
        [FormerlySerializedAs("rotateTowardsCamera")] [SerializeField] private bool _rotateTowardsCamera;

        private Transform _worldObjectToFollow;
        private bool _initialized;
        private Transform _mainCameraTransform;
        private bool _shouldUpdatePosition = true;

        internal void Initialize(Transform overridedObjectToFollow)
        {
            _worldObjectToFollow = overridedObjectToFollow;
            _mainCameraTransform = CGC.i.mouseCamera.transform;
            _initialized = true;
        }

        private void Update()
        {
            if (_initialized)
            {
                // Destroy takes effect at frame end, so the following steps still run this frame.
                // FollowWorldObject checks for null again for that reason.
                DestroyIfObjectToFollowIsNull();
                FollowWorldObject();
                RotateTowardsCamera();
            }
        }

        private void DestroyIfObjectToFollowIsNull()
        {
            if (_worldObjectToFollow == null)
            {
                Destroy(gameObject);
            }
        }

        private void FollowWorldObject()
        {
            if (_shouldUpdatePosition && _worldObjectToFollow != null)
            {
                transform.position = _worldObjectToFollow.position + _offset;
            }
        }

        private void RotateTowardsCamera()
        {
            if (_rotateTowardsCamera)
            {
                transform.LookAt(_mainCameraTransform);
                // Keeps only the yaw from LookAt, so the object stays upright instead of tilting
                // toward the camera.
                transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
            }
        }
    }
}
