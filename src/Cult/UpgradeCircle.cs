/*
 * Animates a radial fill over a given duration by sweeping the material's _Angle. When the time
 * runs out, it marks the cooldown finished and destroys its own object.
 */
using Cult;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class UpgradeCircle : MonoBehaviour
    {
        public SpriteRenderer circle;
        public Material material;

        public float step = 0.2f;

        public void SetCircle(float time, Cooldown cooldown)
        {
            timeLeft = time;
            StartCoroutine(FillCoroutine(cooldown));
        }

        private void Awake()
        {
            // Renderer.material returns this object's own material instance, so each circle
            // animates independently.
            material = this.GetComponent<Renderer>().material;
        }

        private float timeLeft = 0;

        IEnumerator FillCoroutine(Cooldown cooldown)
        {
            float totalTime = timeLeft;

            // With a time of zero or less the loop is skipped and the cooldown finishes at once,
            // so totalTime is never used as a divisor.
            while (timeLeft > 0)
            {
                yield return new WaitForSeconds(step);

                timeLeft -= step;
                // Maps progress from 0 to 1 onto roughly −π to π. With a time of 1 and a step of
                // 0.2, the first pass gives progress 0.2 and an angle of about −1.885.
                material.SetFloat("_Angle", Mathf.Lerp(-3.142f, 3.142f, (totalTime - timeLeft) / totalTime));
            }

            cooldown.FinishedAction = true;
            Destroy(this.gameObject);
        }



    }


}
