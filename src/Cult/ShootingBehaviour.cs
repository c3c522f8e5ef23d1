/*
 * Fires pooled projectiles from a muzzle at the shooter's current target. The preparation call
 * plays a preparation effect. ShootFirstHand then optionally tints the listed particle systems by
 * the shooter's team, plays the muzzle flash, spawns a projectile at the muzzle and stops the
 * preparation effect. Subclasses can swap the projectile and both effects through the virtual
 * properties.
 */
using UnityEngine;

namespace Cult {
    public class ShootingBehaviour : MonoBehaviour {
        public bool isColored;
        [ColorUsage(true, true)] public Color allyColor;
        [ColorUsage(true, true)] public Color enemyColor;

        public Projectile projectile;
        public ParticleSystem muzzleFlashRight;
        public ParticleSystem muzzleFlashRightPreparation;
        public ParticleSystem[] setVFXColor;
        protected const float PROJECTILE_DESPAWN_TIME = 1f;

        private float currentInterval;
        private float lastShot;
        private float lastReload;

        private Color _currentColor;

        protected virtual Projectile ProjectilePrefab => projectile;

        protected virtual ParticleSystem MuzzleFlashRight => muzzleFlashRight;

        protected virtual ParticleSystem MuzzleFlashRightPreparation => muzzleFlashRightPreparation;

        protected PersonObject _personObject;

        protected PersonObject Shooter {
            get {
                if (_personObject == null) {
                    // The parent PersonObject is looked up on demand and cached, and
                    // SendProjectile reads the cached field directly.
                    _personObject = GetComponentInParent<PersonObject>();
                }

                return _personObject;
            }
        }

        protected Color? CurrentColor {
            get {
                // Null when tinting is off; otherwise the colour last set by SetColors.
                Color? color = null;
                if (isColored) {
                    color = _currentColor;
                }

                return color;
            }
        }

        public void ShootFirstHand() {
            InternalShoot(MuzzleFlashRight, ProjectilePrefab, MuzzleFlashRightPreparation);
        }

        protected void InternalShoot(ParticleSystem muzzleFlash, Projectile prefab, ParticleSystem muzzleFlashPreparation = null) {
            if (Shooter != null && Shooter.Target != null) {
                // Colours are set before the flash plays and the projectile is created, so both
                // use the shooter's team colour.
                if (isColored) {
                    SetColors();
                }

                muzzleFlash.Play();
                SendProjectile(Shooter.Target, muzzleFlash.transform.position, prefab);

                if (muzzleFlashPreparation != null) {
                    muzzleFlashPreparation.Stop();
                }
            }
        }

        public void SendProjectile(OnMapObject target, Vector3 spawnPos, Projectile projectilePrefab) {
            if (target != null) {
                // Spawned at the muzzle position and scheduled for despawn after
                // PROJECTILE_DESPAWN_TIME.
                Projectile projectile = CGC.i.poolManager.SpawnAndDespawnAfter(projectilePrefab, spawnPos, PROJECTILE_DESPAWN_TIME);
                projectile.Initialization(Shooter, target, CurrentColor);
                AudioController.AudioSfxAscendedOneAttack(_personObject.PersonType.ToString(), _personObject.transform.position);
            }
        }

        protected void SetColors() {
            // Ally colour when the shooter's cult is on the local player's team, enemy colour
            // otherwise.
            _currentColor = Shooter.Cult.IsLocalPlayerTeam ? allyColor : enemyColor;

            foreach (var item in setVFXColor) {
                // MainModule is a struct handle, so setting startColor on this local copy still
                // changes the particle system.
                ParticleSystem.MainModule main = item.main;
                main.startColor = _currentColor;
            }
        }

        public void MuzzleFlashPreparationFirstHand() {
            MuzzleFlashPreparation(MuzzleFlashRightPreparation);
        }

        protected virtual void MuzzleFlashPreparation(ParticleSystem muzzleFlash) {
            muzzleFlash.Play();
        }
    }
}
