/*
 * Damages every PersonObject standing inside this object's trigger once per damageInterval.
 * Trigger enter and exit events keep the list of those persons current. As an IAtackable it
 * reports damageStrength as its damage and has no killer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class AreaDamage : MonoBehaviour, IAtackable
    {
        //-----Editor Fields-----

        /// <summary>
        /// How often damage is doneS
        /// </summary>
        public float damageInterval = 1f;
        /// <summary>
        /// How much dmg is done
        /// </summary>
        public float damageStrength = 10;

        //-----UnHide Fields-----
        private List<PersonObject> personsInArea;
        /// <summary>
        /// Starting at 0, the first hit lands once CGC.time reaches damageInterval.
        /// </summary>
        private float lastTimeDamage = 0;


        private void Awake()
        {
            personsInArea = new List<PersonObject>();
        }

        private void Update()
        {
            // With an interval of 1, a time of 0.4 returns early, while a time of 1.0 gives 1.0 -
            // 0 = 1, which is not below 1, so damage is dealt.
            if ((CGC.time - lastTimeDamage) < damageInterval)
                return;

            lastTimeDamage = CGC.time;

            // Purging before the loop drops destroyed, dead or null entries, such as a layer-16
            // collider without a PersonObject.
            personsInArea.RemoveAll(x => x == null || x.IsDead());
            foreach (var person in personsInArea)
            {
                person.doDamage(this, true);
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            // Only objects on layer 16 are tracked, and the Contains check keeps each person
            // listed once.
            if (other.gameObject.layer == 16 && !personsInArea.Contains(other.gameObject.GetComponent<PersonObject>()))
            {
                personsInArea.Add(other.gameObject.GetComponent<PersonObject>());
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.gameObject.layer == 16 && personsInArea.Contains(other.gameObject.GetComponent<PersonObject>()))
            {
                personsInArea.Remove(other.gameObject.GetComponent<PersonObject>());
            }
        }

        public float getDmg()
        {
            return damageStrength;
        }

        public OnMapObject getKiller()
        {
            // Returning null means the damage is credited to no unit.
            return null;
        }
    }
}
