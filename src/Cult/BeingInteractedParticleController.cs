/*
 * Keeps one pooled particle on a subject while any interacter is attached. StartTreating and
 * StopTreating add or remove interacters, and each real change runs UpdateParticle. UpdateParticle
 * spawns the subclass's Prefab under the parent when the first interacter arrives and despawns it
 * once none remain. ForceStop drops every interacter at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cult {
    public abstract class BeingInteractedParticleController {
        protected readonly PersonObject _subject;

        /// <summary>
        /// Holds each interacter at most once. StartTreating ignores duplicates, and StopTreating
        /// only updates when something was actually removed.
        /// </summary>
        protected List<OnMapObject> _attachedPeople = new List<OnMapObject>();
        private GameObject _particle;
        private PoolManager _poolManager;
        private Transform _parent;

        protected BeingInteractedParticleController(PersonObject subject, Transform parent) {
            _subject = subject;
            _parent = parent;
        }

        protected PoolManager PoolManager {
            get {
                if (_poolManager == null) {
                    _poolManager = CGC.i.poolManager;
                }

                return _poolManager;
            }
        }

        protected abstract GameObject Prefab { get; }

        internal void StartTreating(OnMapObject interacter) {
            if (!_attachedPeople.Contains(interacter)) {
                _attachedPeople.Add(interacter);
                UpdateParticle();
            }
        }

        internal void StopTreating(OnMapObject interacter) {
            if (_attachedPeople.Remove(interacter)) {
                UpdateParticle();
            }
        }

        protected void UpdateParticle() {
            if (_attachedPeople.Count == 0) {
                DespawnParticle();
            }
            else if (_particle == null) {
                // Prefab is read only here, when the particle is first spawned. A choice a
                // subclass makes from the attached list therefore stays fixed until the particle
                // is despawned and spawned again.
                _particle = PoolManager.Spawn(Prefab, _parent);
            }
        }

        private void DespawnParticle() {
            PoolManager.Despawn(_particle, 0f);
            _particle = null;
        }

        public void ForceStop() {
            _attachedPeople.Clear();
            UpdateParticle();
        }
    }
}
