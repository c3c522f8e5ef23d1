/*
 * Supplies the being-healed particle from the auto-heal skill prefabs, so the shared base
 * controller shows it while at least one healer is attached.
 */
using UnityEngine;

namespace Cult {
    public class BeingHealedBeingParticleController : BeingInteractedParticleController {
        private AutoHealParticle _healParticles;

        public BeingHealedBeingParticleController(PersonObject subject, Transform parent) : base(subject, parent) {
            _healParticles = GameFlowController.i.PrefabsManager.Particles.skillsParticles.autohealparticle;
        }

        protected override GameObject Prefab => _healParticles.beingHealParticle;
    }
}
