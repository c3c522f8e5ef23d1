/*
 * Adds an aimed sniper shot on top of the normal shooting behaviour. Initialize stores the target,
 * switches the preparation effect to the sniper one and spawns a marker on the target. The
 * preparation call then also draws an aiming line from the sniper muzzle to the target's hit point
 * closest to the shooter, and UpdateLine keeps that line current. Shoot fires the sniper
 * projectile with a damage source and clears the line and marker, while HideMarkers clears them
 * without firing.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Cult {
    public class HeadshotBehaviour : ShootingBehaviour {
        [FormerlySerializedAs("sniperShotProjectile")] [SerializeField] private HeadshotProjectile _sniperShotProjectile;
        [FormerlySerializedAs("sniperShotMuzleFlash")] [SerializeField] private ParticleSystem _sniperShotMuzleFlash;
        [FormerlySerializedAs("sniperShotMuzleFlashPreparation")] [SerializeField] private ParticleSystem _sniperShotMuzleFlashPreparation;
        [SerializeField] private LineRenderer _sniperShotLineRenderer;
        [SerializeField] private GameObject _sniperShotTargetMarker;

        /// <summary>
        /// _shooting swaps the preparation effect and gates the line, and _showLine lets UpdateLine
        /// refresh the line only while it is shown.
        /// </summary>
        private bool _shooting;
        private bool _showLine;

        private OnMapObject _target;
        private GameObject _spawnedMarker;

        protected override ParticleSystem MuzzleFlashRightPreparation => _shooting ? _sniperShotMuzleFlashPreparation : muzzleFlashRightPreparation;


        internal void Initialize(OnMapObject target) {
            _target = target;
            _shooting = true;
            // The marker is parented to the target, so it follows the target until DespawnMarker
            // returns it to the pool.
            _spawnedMarker = CGC.i.poolManager.Spawn(_sniperShotTargetMarker, _target.transform);
        }

        protected override void MuzzleFlashPreparation(ParticleSystem muzzleFlash) {
            base.MuzzleFlashPreparation(muzzleFlash);

            if (_shooting && _target != null) {
                ShowLine();
            }
        }

        private void ShowLine() {
            _showLine = true;
            // Two points: the muzzle position and the target's closest hit point.
            _sniperShotLineRenderer.positionCount = 2;
            SetLinePositions();
        }

        private void SetLinePositions() {
            _sniperShotLineRenderer.SetPositions(new[] { _sniperShotMuzleFlash.transform.position, _target.GetClosestHitPoint(Shooter.CenterOfObject).Position });
        }

        internal void UpdateLine() {
            // The endpoints are recomputed on each call because both the muzzle and the target can
            // move while aiming.
            if (_showLine && _target != null) {
                SetLinePositions();
            }
        }

        internal void Shoot(OnMapObject target, IAtackable damageSource) {
            // Set before InternalShoot so the sniper preparation effect is the one in use. It is
            // cleared afterwards either way, including when InternalShoot does nothing because the
            // shooter or target is missing.
            _shooting = true;
            InternalShoot(target, damageSource, _sniperShotMuzleFlash, _sniperShotProjectile, _sniperShotMuzleFlashPreparation);
            _shooting = false;
            HideLine();
            DespawnMarker();
        }

        private void HideLine() {
            _showLine = false;
            _sniperShotLineRenderer.positionCount = 0;
        }

        private void DespawnMarker() {
            if (_spawnedMarker != null) {
                CGC.i.poolManager.Despawn(_spawnedMarker, 0);
                _spawnedMarker = null;
            }
        }

        protected void InternalShoot(OnMapObject target, IAtackable damageSource, ParticleSystem muzzleFlash, Projectile prefab, ParticleSystem muzzleFlashPreparation = null) {
            if (Shooter != null && target != null) {
                if (isColored) {
                    SetColors();
                }

                muzzleFlash.Play();
                SendProjectile(target, damageSource, muzzleFlash.transform.position, prefab);

                if (muzzleFlashPreparation != null) {
                    muzzleFlashPreparation.Stop();
                }

                _shooting = false;
            }
        }

        public void SendProjectile(OnMapObject target, IAtackable damageSource, Vector3 spawnPos, Projectile projectilePrefab) {
            if (target != null) {
                Projectile projectile = CGC.i.poolManager.SpawnAndDespawnAfter(projectilePrefab, spawnPos, PROJECTILE_DESPAWN_TIME);

                if (projectile != null) {
                    // The stored target is replaced by the one actually shot, so a later line
                    // refresh uses it.
                    _target = target;
                    projectile.Initialization(Shooter, target, CurrentColor, damageSource);
                    AudioController.AudioSfxAscendedOneAttack(Shooter.PersonType.ToString(), Shooter.transform.position);
                }
            }
        }

        internal void HideMarkers() {
            // An aim ended before the shot also returns the preparation effect to the normal one.
            _shooting = false;
            HideLine();
            DespawnMarker();
        }
    }
}
