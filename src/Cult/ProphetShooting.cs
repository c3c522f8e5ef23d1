/*
 * Drives the prophet's ranged attack effects from animation events. ShootTargeted points every
 * lightning bolt from its own object to the target hit point closest to the shooter. It then plays
 * the muzzle flash, spawns a pooled hit particle on the target, shows damage and plays a sound,
 * and turns on the bolt parent. One coroutine hides the bolt parent after lightningBoltTime, and
 * another hides it whenever the target is gone. Shoot only flashes and spawns the hit particle,
 * and the particle's height depends on whether the target is a drone.
 */
using Cult;
using DigitalRuby.LightningBolt;
using System.Collections;
using UnityEngine;

namespace Cult
{
    public class ProphetShooting : MonoBehaviour
    {
        public GameObject lightningBoltParent;
        public LightningBoltScript[] lightningBolts;
        /// <summary>
        /// Height of the hit particle above the target. SetProperLightningOffset rewrites it before
        /// each use, so any value set in the Inspector is replaced.
        /// </summary>
        public Vector3 lightningOffset = new Vector3(0, 3.5f, 0);
        public float lightningBoltTime = 1f;
        public ParticleSystem muzzleFlash;
        public ParticleSystem handLighting;

        private const float PROPHET_LIGHTNING_HIT_DESPAWN_TIME = 1.5f;
        private ModelInfoHitPoint _targetModelPoint;
        private Coroutine _deactivationCoroutine;
        private Coroutine _targetCheckerCor;

        public void ShootTargeted()
        {
            PersonObject pObj = GetComponentInParent<PersonObject>();
            OnMapObject target = pObj.Target;
            if (pObj == null || target == null || target.Equals(null) || target.IsDead())
            {
                return;
            }
            // Restarting the timer on each shot stops the first shot's timer from hiding a quick
            // second shot early.
            if (_deactivationCoroutine != null)
                StopCoroutine(_deactivationCoroutine);
            _deactivationCoroutine = StartCoroutine(DeactivateAfter());
            if(_targetCheckerCor != null)
            {
                // The checker loops forever, so each new shot stops the old one to keep only one
                // running.
                StopCoroutine(_targetCheckerCor);
            }
            _targetCheckerCor = StartCoroutine(TargetChecker(pObj));
            muzzleFlash.Play();
            SetProperLightningOffset();
            ModelInfoHitPoint hitPoint = target.GetClosestHitPoint(pObj.CenterOfObject);
            for (int i = 0; i < lightningBolts.Length; ++i)
            {
                lightningBolts[i].StartObject = lightningBolts[i].gameObject;
                // Clearing EndObject makes the bolt end at the fixed EndPosition taken now instead
                // of following an object.
                lightningBolts[i].EndObject = null;
                lightningBolts[i].EndPosition = hitPoint.Position;
                
                // Empties the line so no points from the previous shot stay on screen.
                lightningBolts[i].GetComponent<LineRenderer>().positionCount = 0;
            }
            if(pObj.Target)
            {
                SpawnLightningHitParticle(pObj.Target);
                pObj.Target.DamageVisualisation(pObj);
                AudioController.AudioSfxProphetLightning(pObj.Target.transform.position);
            }
            lightningBoltParent.SetActive(true);
        }

        private void SpawnLightningHitParticle(OnMapObject target)
        {
            GameObject particlePrefab = GameFlowController.i.PrefabsManager.Particles.onHitParticles.prophetLightningHit;
            SetProperLightningOffset();
            // Parented to the target so the particle follows it, and returned to the pool after
            // 1.5 seconds.
            CGC.i.poolManager.SpawnAndDespawnAfter(particlePrefab, lightningOffset, PROPHET_LIGHTNING_HIT_DESPAWN_TIME, Quaternion.identity, target.transform);
        }

        private IEnumerator DeactivateAfter()
        {
            yield return new WaitForSeconds(lightningBoltTime);
            lightningBoltParent.SetActive(false);
            _deactivationCoroutine = null;
        }

        private IEnumerator TargetChecker(PersonObject pObj)
        {
            while(true)
            {
                // Polls at a very short interval. Once the target is null the bolts are hidden,
                // and the loop keeps running afterwards.
                yield return new WaitForSeconds(0.01f);

                if (pObj.Target == null)
                {
                    lightningBoltParent.SetActive(false);
                } 
            }
        }

        /// <summary>
        /// Used on prophet and eljon.
        /// </summary>
        public void Shoot()
        {
            PersonObject pObj = GetComponentInParent<PersonObject>();

            if (pObj == null || pObj.Target == null)
            {
                return;
            }

            muzzleFlash.Play();
            
            if (pObj.Target != null)
            {
                if (pObj.PersonType == EPersonType.Prophet || pObj.PersonType == EPersonType.Eljon)
                {
                    SpawnLightningHitParticle(pObj.Target);
                }
            }
        }
        private void SetProperLightningOffset()
        {
            PersonObject pObj = GetComponentInParent<PersonObject>();
            // Police and scanning drones get an offset of 10 instead of 3.5.
            if(pObj.Target is PersonObject && ((pObj.Target as PersonObject).PersonType == EPersonType.PoliceDrone || (pObj.Target as PersonObject).PersonType == EPersonType.ScanningDrone))
            {
                lightningOffset = new Vector3(0, 10, 0);
            }
            else
            {
                lightningOffset = new Vector3(0, 3.5f, 0);
            }
        }
        public void HandLighting()
        {
            handLighting.Play();
        }
    }
}
