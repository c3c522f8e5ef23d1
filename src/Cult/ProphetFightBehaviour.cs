/*
 * Prophet melee behaviour whose hits use the staff particle for both normal and robotic targets.
 * Each staff flash also sets a random fight animation number in all of the prophet's animators.
 */
using UnityEngine;

namespace Cult {
    public class ProphetFightBehaviour : FightBehaviour {
        public int min = 1;
        public int max = 5;

        protected override GameObject OnHitParticleNormal => OnHitParticles.prophetStaffHit;

        protected override GameObject OnHitParticleRobotic => OnHitParticles.prophetStaffHit;

        public ParticleSystem staffFlash;
        private PersonObject _prophet;

        private PersonObject Prophet {
            get {
                if (_prophet == null) {
                    _prophet = GetComponentInParent<PersonObject>();
                }

                return _prophet;
            }
        }

        public void StaffFlashAndScreenShake() {
            staffFlash.Play();
            Randomize();
        }

        private void Randomize() {
            // Unity's integer Random.Range excludes max, so the defaults of 1 and 5 give values
            // from 1 to 4.
            int randomNumber = Random.Range(min, max);
            if (Prophet != null) {
                Prophet.SetIntInAllAnimators(EAnimationParameter.Fight_Number, randomNumber);
            }
        }
    }
}
