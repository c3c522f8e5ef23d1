/*
 * Finds, among the given neon objects, the nearest one within a fixed radius whose glow color
 * differs from this object's; the per-frame hook does nothing.
 */
using UnityEngine;

namespace Cult
{
    public class ColorInterpolation : MonoBehaviour
    {

        // Update is called once per frame
        void Update()
        {

        }

        GameObject GetOtherColorObject(GameObject[] neon)
        {
            GameObject closestNeon = null;
           
            // Starts at a squared distance of 100, so only objects closer than 10 units count;
            // when none count, the result is null.
            float sqrDistance = 100.0F;
            Vector3 position = transform.position;
            foreach (GameObject n in neon)
            {
                Vector3 diff = n.transform.position - position;
                float curDistance = diff.sqrMagnitude;
                if (n.GetComponent<Renderer>().material.GetColor("_MKGlowTexColor") != gameObject.GetComponent<Renderer>().material.GetColor("_MKGlowTexColor") && curDistance < sqrDistance)
                {
                    sqrDistance = curDistance;
                    closestNeon = n;
                }
            }

                return closestNeon;
        }
    }
}
