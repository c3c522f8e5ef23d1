/*
 * Keeps a shadow object flat under a leg bone and shrinks it as the bone rises: scale 0.35 at
 * minHeight and 0 at maxHeight, clamped outside that range. Midway, at 3.17, it gives 0.175.
 */
using UnityEngine;

namespace Cult
{
    public class FakeShadowsForLegs : MonoBehaviour
    {
        public Transform bone;
        //it's just distance from ground
        public float maxHeight = 4.56f;
        public float minHeight = 1.78f;

        private void Update()
        {
            Vector3 position = bone.transform.position;
            float height = position.y;
            position.y = .05f;
            transform.position = position;

            transform.localScale = Vector3.Lerp(Vector3.one * .35f, Vector3.zero, ((height - minHeight) / (maxHeight - minHeight)));
        }
    }
}
