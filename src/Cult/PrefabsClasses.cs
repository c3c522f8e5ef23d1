/*
 * Small serializable groups of asset references (decals, materials, ability effects and
 * miscellaneous prefabs) that a manager exposes as grouped inspector sections. None of them has
 * behaviour.
 */
using UnityEngine;
namespace Cult
{
    [System.Serializable]
    public class Decals
    {
        public GameObject[] bloodDecals;
    }

    /// <summary>
    /// Most cloak materials come as a player variant and an Enemy-suffixed variant, told apart only
    /// by field name.
    /// </summary>
    [System.Serializable]
    public class Materials
    {
        public Material nanoCloak;
        public Material nanoCloakEnemy;
        public Material nanoCloakVisible;
        public Material nanoCloakVisibleEnemy;

        public Material skillSpawnHologramMaterial;

        public Material hologramTransformationProphet;
        public Material hologramTransformationProphetStaff;
        public Material hologramTransformationVIP;
    }

    [System.Serializable]
    public class AbilitiesEffects
    {
        public GameObject LightingBolt;
        public GameObject AreaHeal;
        public GameObject priestAreaBuff;
    }

    [System.Serializable]
    public class Other
    {
        public GameObject FloatingText;
        public GameObject HQExplosion;
        public GameObject SceneCleaner;
        public GameObject spawnUnitsModePersonPrefab;

        /// <summary>
        /// Two particle systems declared on one line, typed so the assigned objects must have a
        /// ParticleSystem component.
        /// </summary>
        public ParticleSystem conversionBuffEffect, conversionDebuffEffect;

        public GameObject debugSphere;
        public GameObject skirmishStory;

        public GameObject upgradePlayer;
        public GameObject advancedUpgradePlayer;
        public GameObject finishedUpgradePlayer;

        public GameObject upgradeEnemy;
        public GameObject advancedUpgradeEnemy;
        public GameObject finishedUpgradeEnemy;
    }
}
