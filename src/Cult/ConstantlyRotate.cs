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
            // Edits the stored quaternion's raw z component, not an Euler angle. The result is
            // assigned as the rotation every frame.
            originalRotation.z += 5 * Time.deltaTime;
            transform.rotation = originalRotation;
        }
    }
}
