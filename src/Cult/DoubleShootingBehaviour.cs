/*
 * Adds a second, left hand to the shooting behaviour, with its own projectile, muzzle flash and
 * preparation flash. DoubleShot fires the first hand and then the second within the same call.
 */
using UnityEngine;

namespace Cult
{
    public class DoubleShootingBehaviour : ShootingBehaviour
    {
        public Projectile projectileSecond;

        public ParticleSystem muzzleFlashLeft;
        public ParticleSystem muzzleFlashLeftPreparation;

        public void MuzzleFlashPreparationSecondHand()
        {
            MuzzleFlashPreparation(muzzleFlashLeftPreparation);
        }

        public void ShootSecondHand()
        {
            InternalShoot(muzzleFlashLeft, projectileSecond, muzzleFlashLeftPreparation);
        }

        public void DoubleShot()
        {
            ShootFirstHand();
            ShootSecondHand();
        }
    }
}
