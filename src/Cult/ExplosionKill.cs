/*
 * Deals area damage to living persons around the object's position and reports itself as the
 * damage source. Explode stores the damage and queries person-layer colliders in explosionRadius.
 * It then hits each distinct person once, skipping the dead and the caster. Persons can read the
 * amount and the responsible caster back through getDmg and getKiller.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Cult
{
    public class ExplosionKill : MonoBehaviour, IAtackable
    {
        //for damage of object
        public float explosionRadius;
        public float damage = 25f;

        /// <summary>
        /// Must be set before Explode, which reads its visibility without a null check.
        /// </summary>
        internal OnMapObject caster;

        public void Explode(int damage)
        {
            this.damage = damage;

            // The hearing-damage sound plays only when the caster is visible.
            if (caster.IsVisible)
            {
                AudioController.AudioSfxHearingDamage(this.transform.position);
            }

            //find all potential targets within the explosion area
            Vector3 pos = this.transform.position;
            LayerMask mask = GameFlowController.i.GameMechanicsParameters.layers.persons;
            Collider[] cols = Physics.OverlapSphere(pos, explosionRadius, mask);
            List<PersonObject> flagged = new List<PersonObject>();

            // Is null when the caster is not a person, in which case no target is excluded as the
            // caster.
            PersonObject po_caster = this.caster as PersonObject;

            //for every potential target, try to hit them, if they are in the sphere
            foreach (Collider col in cols)
            {
                PersonObject c = col.GetComponent<PersonObject>();

                if (c)
                {
                    if (!c.IsDead() && c != po_caster)
                    {
                        // One person can own several colliders inside the sphere, and this list
                        // keeps them from being damaged more than once.
                        if (!flagged.Contains(c))
                        {
                            flagged.Add(c);
                            //calls person's method to lower health, play visualization etc
                            c.doDamage(this, true);
                            c.DamageVisualisation(po_caster);
                        }
                    }
                }
            }
        }

        public float getDmg()
        {
            return damage;
        }
        public OnMapObject getKiller()
        {
            return caster;
        }

        void OnDrawGizmosSelected()
        {
            Gizmos.DrawWireSphere(this.transform.position, explosionRadius);
        }

    }
}
