/*
 * Burning area that collects persons touching its trigger and, once per unit of CGC.time, damages
 * the living ones by damageOnSecond, credited to thrownBy, until durationTime ticks have passed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class Napalm : AreaEffect, IAtackable
    {
        public float damageOnSecond = 2;
        public float durationTime = 5;
        public GameObject afterExplosionDecal;

        internal OnMapObject thrownBy = null;

        private List<PersonObject> inRange;
        private float timer = 0;
        private float lastTime;

        void Start()
        {
            inRange = new List<PersonObject>();
            if (afterExplosionDecal != null)
            {
                Instantiate(afterExplosionDecal, transform.position, Quaternion.identity);
            }
        }

        void OnTriggerEnter(Collider other)
        {
            // Each person is added once; only null or dead entries are later dropped, in Update.
            if (other.GetComponent<PersonObject>() != null && !inRange.Contains(other.GetComponent<PersonObject>()))
            {
                inRange.Add(other.GetComponent<PersonObject>());
            }
        }

        void Update()
        {
            if (CGC.time - lastTime < 1)
                return; //cooldown

            timer++;
            // With durationTime 5 the fifth tick requests destruction yet still deals damage, as
            // Destroy completes at the end of the frame: five hits of 2 with the defaults.
            if (timer >= durationTime)
            {
                Destroy(gameObject);
            }

            lastTime = CGC.time;

            inRange.RemoveAll(x => x == null || x.IsDead());

            for (int i = 0; i < inRange.Count; i++)
            {
                inRange[i].doDamage(this, true);
            }
        }

        public float getDmg()
        {
            return damageOnSecond;
        }

        public OnMapObject getKiller()
        {
            return thrownBy;
        }
    }
}
