/*
 * Shows a fire. It turns on the projector, the smoke and fire particle objects and the area damage
 * object, hides and shows the listed objects, and then completes the job. Every reference and list
 * is optional: a null or empty list is skipped, but entries inside a list are used without null
 * checks.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Cult
{
    public class FireStartedJob : Job
    {
        public Projector projector;
        public List<ParticleSystem> smokeParticles;
        public List<ParticleSystem> fireParticles;
        public List<GameObject> objectsToDisappear;
        public List<GameObject> objectsToAppear;
        public AreaDamage areaDamage;

        /// <summary>
        /// The base Job flag is answered with a constant true, with no per-instance setting.
        /// </summary>
        protected override bool ShouldActivateWhenLoading
        {
            get
            {
                return true;
            }
        }

        public override void activate()
        {
            if (projector != null)
            {
                projector.gameObject.SetActive(true);
            }
            if (smokeParticles != null)
            {
                if (smokeParticles.Count > 0)
                {
                    foreach (var smokeParticle in smokeParticles)
                    {
                        smokeParticle.gameObject.SetActive(true);
                    }
                }
            }
            if (fireParticles != null)
            {
                if (fireParticles.Count > 0)
                {
                    foreach (var fireParticle in fireParticles)
                    {
                        fireParticle.gameObject.SetActive(true);
                    }
                }
            }
            // Hiding runs before showing, so an object placed in both objectsToDisappear and
            // objectsToAppear ends up active.
            if (objectsToDisappear != null)
            {
                if (objectsToDisappear.Count > 0)
                {
                    foreach (var gameobject in objectsToDisappear)
                    {
                        gameobject.SetActive(false);
                    }
                }
            }
            if (objectsToAppear != null)
            {
                if (objectsToAppear.Count > 0)
                {
                    foreach (var gameobject in objectsToAppear)
                    {
                        gameobject.SetActive(true);
                    }
                }
            }
            if (areaDamage != null)
            {
                areaDamage.gameObject.SetActive(true);
            }
            // base.activate runs last, after all the scene changes have been made.
            base.activate();
        }
    }
}
