/*
 * Spawns pooled hit effects and floor blood decals for the OnMapObject it is attached to, acting
 * only when that object is a PersonObject. Floor blood is skipped for robotic persons, and the hit
 * effect is only shown for police drones. The decal prefabs are read lazily from the prefab
 * manager on first use. Every spawn goes through the pool manager with a timed despawn.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace Cult
{
    public class BloodManager : MonoBehaviour
    {
        /// <summary>
        /// Seconds a floor decal stays before the pool manager takes it back.
        /// </summary>
        private const float BLOOD_DESPAWN_TIME = 15;

        private GameObject[] _bloodDecals;

        public float spawnHeight = 2;
        public bool hitParticle = true;
        public bool floorBlood = true;
        public float addedVal =  0;

        public Vector3 randomParticleOffset = new Vector3();
        public Vector3 floorBloodPos = new Vector3();
        public OnMapObject myObject;

        /// <summary>
        /// Reads the decal prefab array from the prefab manager on first access and caches it.
        /// </summary>
        private GameObject[] BloodDecals
        {
            get
            {
                if (_bloodDecals == null)
                {
                    _bloodDecals = GameFlowController.i.PrefabsManager.Decals.bloodDecals;
                }
                return _bloodDecals;
            }
        }

        private void Awake()
        {
        }
        public void VisualizeBodyBlood(float amount)
        {
            if (myObject is PersonObject)
            {
                PersonObject pObj = myObject as PersonObject;
                if (pObj.isRobotic == false)
                {
                }
            }
        }
        public void VisualizeBloodHit()
        {
            if (hitParticle == false)
                return;

            Vector3 inverseOffset = randomParticleOffset * Random.Range(-0.25f,0.25f);

            if (myObject is PersonObject)
            {
                PersonObject pObj = myObject as PersonObject;
                // Only police drones get a hit particle, despawned after 5 seconds.
                if (pObj.PersonType == EPersonType.PoliceDrone)
                {
                    GameObject p = GameFlowController.i.PrefabsManager.Particles.onHitParticles.droneGetHit;
                    CGC.i.poolManager.SpawnAndDespawnAfter(p, pObj.transform.position, 5f, default(Quaternion));
                }
            }
        }

        public void VisualizeBloodFloor()
        {
            if (floorBlood == false)
                return;

            if (myObject is PersonObject)
            {
                PersonObject pObj = myObject as PersonObject;
                if (pObj.isRobotic == false)
                {
                    SpawnBlood(pObj);
                }
            }
        }
        
        
        /// <summary>
        /// Random.Range with int bounds excludes the upper bound, so any decal index from 0 to
        /// Length - 1 can be picked. The decal is pitched -90 degrees about X with a random spin
        /// about Z, and placed at a fixed height of 0.3.
        /// </summary>
        private void SpawnBlood(PersonObject pObj)
        {
            GameObject bloodDecal = BloodDecals[Random.Range(0, BloodDecals.Length)];
            Quaternion rot = Quaternion.Euler(-90, 0, Random.Range(-180f, 180f));
            Vector3 pos = pObj.transform.position;
            pos.y = 0.3f;
            CGC.i.poolManager.SpawnAndDespawnAfter(bloodDecal, pos, BLOOD_DESPAWN_TIME, rot);
        }
    }
}
