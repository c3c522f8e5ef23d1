/*
 * Full-screen blit effect whose material value "_DeadPeople" rises after each Hit and decays every
 * frame. OnRenderImage draws the screen through that material.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Cult
{
    public class BloodImageEffect : ImageEffectBase
    {
        private float _deadPos = 0.0f;
        private float toAdd = 0;
        public Texture2D bloodTexture;



        // Update is called once per frame
        void Update()
        {
            // Each frame a tenth of the pending amount moves in and 0.1 drains away. After one
            // Hit, toAdd is 6, so the value gains 0.6 − 0.1 = 0.5 and toAdd drops to 5.4.
            _deadPos = _deadPos - 0.1f + toAdd / 10;
            toAdd -= toAdd / 10;


            _deadPos = Mathf.Clamp(_deadPos, 0, 6);
            if (toAdd < 0)
            {
                toAdd = 0;
            }

            material.SetFloat("_DeadPeople", _deadPos);
        }

        public void Hit()
        {
            toAdd += 6;
        }

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            Graphics.Blit(source, destination, material);
        }

    }
}
