/*
 * Chooses the conversion particle for a person being converted. The ally or enemy variant depends
 * on the first interacter's team, and the mech or normal variant depends on the subject.
 */
using UnityEngine;

namespace Cult {
    public class BeingConvertedParticleController : BeingInteractedParticleController {
        private readonly ConvertingParticles _particles;

        public BeingConvertedParticleController(PersonObject subject, Transform parent) : base(subject, parent) {
            _particles = GameFlowController.i.PrefabsManager.Particles.convertingParticles;
        }

        protected override GameObject Prefab {
            get {
                GameObject prefab;

                // Read only from the spawn branch of UpdateParticle, where the list is non-empty.
                // The first interacter fixes the variant for the whole effect; for example, a
                // local-team converter on a mech subject gives mechAllyUnderConvertion.
                OnMapObject firstAttachedPeople = _attachedPeople[0];
                if (firstAttachedPeople != null && firstAttachedPeople.Cult.IsLocalPlayerTeam) {
                    prefab = _subject.IsMech ? _particles.mechAllyUnderConvertion : _particles.allyUnderConversion;
                }
                else {
                    prefab = _subject.IsMech ? _particles.mechEnemyUnderConvertion : _particles.enemyUnderConversion;
                }

                return prefab;
            }
        }
    }
}
