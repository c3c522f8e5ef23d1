using UnityEngine;

namespace Cult
{
    public class ConstantlyRotate : MonoBehaviour
    {
        private Quaternion originalRotation;
        // Use this for initialization
        void Awake()
        {
            originalRotation = transform.rotation;
        }

        // Update is called once per frame
        void Update()
        {
            // Applies a small rotation about the z axis to the stored quaternion. The result is
            // assigned as the rotation every frame.
            originalRotation *= Quaternion.AngleAxis(5 * Time.deltaTime, Vector3.forward);
            transform.rotation = originalRotation;
        }
    }
}
