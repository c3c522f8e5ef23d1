/*
 * Base for melee fighters that shows a hit effect on the fighter's current target. Subclasses name
 * a normal and a robotic particle, and VisualizeHit passes both, with the fighter's centre, to the
 * target's VisualizeOnHitParticle.
 */
using UnityEngine;

namespace Cult {
    public abstract class FightBehaviour : MonoBehaviour {
        private OnMapObject _fighter;
        private OnHitParticles _onHitParticles;

        protected OnHitParticles OnHitParticles {
            get {
                if (_onHitParticles == null) {
                    _onHitParticles = GameFlowController.i.PrefabsManager.Particles.onHitParticles;
                }

                return _onHitParticles;
            }
        }

        protected OnMapObject Fighter {
            get {
                // The parent lookup is cached, and it runs again on each access while no
                // OnMapObject has been found.
                if (_fighter == null) {
                    _fighter = GetComponentInParent<OnMapObject>();
                }

                return _fighter;
            }
        }

        protected abstract GameObject OnHitParticleNormal { get; }

        protected abstract GameObject OnHitParticleRobotic { get; }

        public void VisualizeHit() {
            if (Fighter != null) {
                OnMapObject target = Fighter.Target;
                if (target != null) {
                    target.VisualizeOnHitParticle(Fighter.CenterOfObject, OnHitParticleNormal, OnHitParticleRobotic);
                }
            }
        }
    }
}
