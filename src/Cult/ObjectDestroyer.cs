/*
 * Runs the lifetime of a pooled effect. On its first Update it places the objectAfterDestorying
 * copy with a random yaw. After timeToDestroy it can fade the particle's start alpha. It then
 * spawns particleOfDestorying through the pool and hands itself back with Despawn. OnEnable resets
 * the state for each reuse.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;
namespace Cult{
    public class ObjectDestroyer : MonoBehaviour
    {
        public float timeToDestroy = 5;
        public bool disappearAfterTime;
        public GameObject particleOfDestorying;
        public GameObject objectAfterDestorying;
        public float timeOfDisappearing = 1;
        internal float startingTime;
        private bool decalSpawned;
        private float passedTimeOfDisappearing;
        ParticleSystem myParticle;
        Color myParticleStartColor;
        GameObject decal;

        void Awake()
        {
            // startingTime is set in Awake and again each time the object is enabled.
            startingTime = CGC.time;
            myParticle = GetComponent<ParticleSystem>();
            if (myParticle != null)
                myParticleStartColor = myParticle.startColor;
        }

        void OnEnable()
        {
            startingTime = CGC.time;
            // Cleared on enable, so every reuse from the pool places a new copy of
            // objectAfterDestorying.
            decalSpawned = false;
            passedTimeOfDisappearing = 0f;
            // A reused object starts again with the alpha its particle had before fading.
            if (myParticle != null)
                myParticle.startColor = myParticleStartColor;
        }




        void Update()
        {
            if (!decalSpawned && objectAfterDestorying!= null)
            {
                decalSpawned = true;
                decal = Instantiate(objectAfterDestorying,transform.position, Quaternion.identity);
                Vector3 rotation = decal.transform.rotation.eulerAngles;
                // The integer Random.Range gives a yaw from 0 to 358 degrees; x and z keep the
                // prefab's values.
                rotation = new Vector3(rotation .x , UnityEngine.Random .Range(0 , 359) , rotation .z);
                decal.transform.rotation = Quaternion.Euler(rotation.x , rotation.y , rotation.z);
            }

            if (CGC.time - startingTime >= timeToDestroy)
            {
                // The fade time comes from summed Time.deltaTime, while the delay before it uses
                // CGC.time.
                if(disappearAfterTime &&  passedTimeOfDisappearing < timeOfDisappearing)
                {
                    passedTimeOfDisappearing += Time.deltaTime;
                    if (myParticle != null)
                    {
                        // Alpha falls in a straight line: with timeOfDisappearing 1, after 0.25
                        // seconds in total the alpha is (1 - 0.25) / 1 = 0.75.
                        myParticle.startColor = new Color(myParticle.startColor.r , myParticle.startColor.g , myParticle.startColor.b ,
                            (timeOfDisappearing - passedTimeOfDisappearing) / timeOfDisappearing );
                    }
                    // Despawn waits until the fade is done; with disappearAfterTime off it happens
                    // on the first frame past timeToDestroy.
                    return;
                }
                if(particleOfDestorying != null)
                    CGC.i.poolManager.Spawn(particleOfDestorying,transform.position,Quaternion.identity);
                CGC.i.poolManager.Despawn(gameObject , 0f);
            }
        }
    }
}
