/*
 * Trigger volume that damages persons entering it and acts as the attack source, so each victim
 * reads damage and killer through IAtackable. SetValues must run before contacts are handled.
 */
using UnityEngine;

namespace Cult
{
    public class GodsRayCollisionObject : MonoBehaviour, IAtackable
    {
        private const int PERSONS_LAYER = 16;

        private float _damage;
        private PersonObject _killer;

        public float getDmg()
        {
            return _damage;
        }

        public OnMapObject getKiller()
        {
            return _killer;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.layer == PERSONS_LAYER)
            {
                PersonObject po = other.gameObject.GetComponent<PersonObject>();
                // The killer itself is skipped; any other object on the persons layer takes the
                // damage, shown as coming from the killer.
                if (po != _killer)
                {
                    po.doDamage(this, true);
                    po.DamageVisualisation(_killer);
                }
            }
        }

        internal void SetValues(float damage, PersonObject killer)
        {
            _damage = damage;
            _killer = killer;
        }
    }
}
