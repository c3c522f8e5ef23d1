/*
 * Deals one delayed hit: StartEffecting records the start time, and objects entering the trigger
 * are collected. From 0.5 s after the start, the first Update damages each collected object whose
 * cult differs from the caster's and then despawns the effect. It uses this object as the
 * IAtackable, with _power as damage and the caster as killer. It overrides the base
 * StartEffecting, so no scaling or lifetime timer runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class AreaSmashHitEffect:AreaEffect, IAtackable
    {
        private bool _started;
        private float _timeOfAwake;

        public override void StartEffecting()
        {
            _timeOfAwake = CGC.time;

            _started = true;
        }

        private void OnTriggerEnter(Collider other)
        {
            var pObj = other.GetComponent<OnMapObject>();
            if (pObj != null)
            {
                // Appended directly, without the base class duplicate check.
                _objectsToAffect.Add(pObj);
            }
        }

        private void Update()
        {
            if (_started)
            {
                if (CGC.time - _timeOfAwake >= 0.5f)
                {
                    foreach (OnMapObject objectToAffect in _objectsToAffect)
                    {
                        // With no caster, nothing is damaged before the effect despawns.
                        if (objectToAffect != null && _caster != null && _caster.Cult != objectToAffect.Cult)
                        {
                            objectToAffect.doDamage(this, true);
                        }
                    }
                    Die();
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            var pObj = other.GetComponent<PersonObject>();
            // Only persons are removed on exit; other objects stay in the list.
            if (pObj != null && _objectsToAffect.Contains(other.GetComponent<OnMapObject>()))
            {
                _objectsToAffect.Remove(other.GetComponent<OnMapObject>());
            }
        }

        float IAtackable.getDmg()
        {
            return _power;
        }

        OnMapObject IAtackable.getKiller()
        {
            return _caster;
        }
    }
}
