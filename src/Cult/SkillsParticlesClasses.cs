/*
 * Declares serializable groups of visual effect references for skills, conversion, faith transfer,
 * deaths and hits, which other classes nest to build an inspector tree. Many groups keep separate
 * player and enemy, or human and robot, variants as sibling fields. Some fields are typed as
 * components rather than GameObject, which restricts what can be assigned to them.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Cult
{
    /// <summary>
    /// Bundles the per-skill groups; prophetAuraParticle is the only bare GameObject, while the
    /// rest are nested groups.
    /// </summary>
    [System.Serializable]
    public class SkillsParticles
    {
        public SmashHitParticles smashHitParticles;
        public AreaSmashHitParticles areaSmashHitParticles;
        public BerserkParticles berserkParticles;
        public HeadShotParticle headShotParticle;
        public AutoHealParticle autohealparticle;
        public GodsRayParticles godsRayParticles;
        public GameObject prophetAuraParticle;
        public SkillSpawnParticles skillSpawnParticles;
        public BoilingBloodParticles boilingBloodParticles;
        public SermonParticles sermonParticles;
    }

    /// <summary>
    /// Each ally field has an enemy counterpart, with separate Prophet variants for the converter
    /// start and hand effects and separate mech variants for the under-conversion and converted
    /// states.
    /// </summary>
    [System.Serializable]
    public class ConvertingParticles
    {
        public GameObject allyConverterStart, allyConverterStartProphet;
        /// <summary>
        /// Typed as PlayParticleOnEnable, so the assigned object must carry that component.
        /// </summary>
        public PlayParticleOnEnable allyConverted;
        public GameObject allyUnderConversion;

        public GameObject enemyConverterStart, enemyConverterStartProphet;
        public PlayParticleOnEnable enemyConverted;
        public GameObject enemyUnderConversion;

        public GameObject mechAllyUnderConvertion;
        public GameObject mechAllyConverted;

        public GameObject mechEnemyUnderConvertion;
        public GameObject mechEnemyConverted;

        public GameObject allyConverterHand, allyConverterHandProphet;
        public GameObject enemyConverterHand, enemyConverterHandProphet;
    }

    [System.Serializable]
    public class GodsRayParticles
    {
        public GameObject godsRayPreparation;
        public GameObject godsRay;
    }

    [System.Serializable]
    public class FaithParticles
    {
        public GameObject allyFaithRelease, enemyFaithRelease;
        public GameObject mechAllyFaithRelease, mechEnemyFaithRelease;
        public GameObject allyTempleFaithRelease, enemyTempleFaithRelease;

        public GameObject allyFaithIntake, enemyFaithIntake;
        public GameObject mechAllyFaithIntake, mechEnemyFaithIntake;

        /// <summary>
        /// Typed as RFX1_ParticleGravityPoint, so only objects with that component can be assigned;
        /// one field serves the player side and one is Enemy-suffixed.
        /// </summary>
        public RFX1_ParticleGravityPoint faithTrails, faithTrailsEnemy;
    }

    [System.Serializable]
    public class DeathParticles
    {
        public GameObject prophetDeathParticle;
        public GameObject battleDroneDeathParticle;
        public GameObject hackerDroneDeathParticle;

        /// <summary>
        /// Six death effects declared on one line, each a separate serialized field.
        /// </summary>
        public GameObject playerCultUnitDeath, enemyCultUnitDeath, neutralCultUnitDeath, unitDeathByProphetLighning, humanMeatExplosion, turretExplosion;
    }

    [System.Serializable]
    public class HeadShotParticle
    {
        public GameObject HeadShotOnTarget, HeadShotOnTargetRobotic;
    }

    [System.Serializable]
    public class SmashHitParticles
    {
        public GameObject SmashHitUnderProphet;
        public GameObject DroneSmashHitExplosion;
        public GameObject handCharging;
    }

    [System.Serializable]
    public class AreaSmashHitParticles
    {
        public GameObject AreaSmashHit_Start, AreaSmashHit_Impact;
    }

    [System.Serializable]
    public class BerserkParticles
    {
        public GameObject berserkPlayer, berserkEnemy;
    }

    [System.Serializable]
    public class ChoosenPositionParticles
    {
        public GameObject ConvertChoosenPositionParticle, FightChoosenPositionParticle;
    }

    /// <summary>
    /// Most hit effects come as a base prefab plus a Robot-suffixed variant; the last line pairs
    /// two unrelated effects instead.
    /// </summary>
    [System.Serializable]
    public class OnHitParticles
    {
        public GameObject genericHitHuman, genericHitRobot;
        public GameObject prophetStaffHit, prophetLightningHit;
        public GameObject falinLateHit, falinLateHitRobot;
        public GameObject fighterPunch, fighterPunchRobot;
        public GameObject penitentHit, penitentHitRobot;
        public GameObject defenderHit, defenderHitRobot;
        public GameObject policeGuardHit, policeGuardHitRobot;
        public GameObject purifierHit, purifierHitRobot;
        public GameObject ascendentOneHit, ascendentOneHitRobot;
        public GameObject hereticHit, hereticHitRobot;
        public GameObject droneGetHit, shieldOfGodHit;
    }

    [System.Serializable]
    public class AutoHealParticle
    {
        public GameObject healerParticle, beingHealParticle, burst, fullyHealed;
    }

    [System.Serializable]
    public class SkillSpawnParticles
    {
        /// <summary>
        /// Typed as SkillSpawn, so only objects with that component can be assigned.
        /// </summary>
        public SkillSpawn hackerTurretAppearVfx, hackerDroneAppearVfx, cyberDogAppearVfx;
        /// <summary>
        /// FormerlySerializedAs makes Unity load values stored under hackerTurretAppearEnd into
        /// this field, so existing assets keep their reference; removing it would leave such assets
        /// with this field empty.
        /// </summary>
        [FormerlySerializedAs("hackerTurretAppearEnd")] public GameObject skillSpawnEndingEffect;
    }

    [System.Serializable]
    public class BoilingBloodParticles
    {
        public GameObject boilingBloodOnTarget, boilingBloodOnProphet, boilingBloodOnClick, boilingBloodInProphetHand;
    }
}
