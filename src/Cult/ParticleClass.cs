/*
 * Serializable container of visual effect references, grouped partly into nested particle classes
 * and partly as loose prefab fields, filled in the inspector for other code to read. It carries no
 * behaviour of its own.
 */
using UnityEngine;

namespace Cult

{
    [System.Serializable]
    public class ParticleClass
    {
        public SkillsParticles skillsParticles;
        public ConvertingParticles convertingParticles;
        public FaithParticles faithParticles;
        public DeathParticles deathParticles;
        public OnHitParticles onHitParticles;
        public ChoosenPositionParticles choosenPositionParticles;
        /// <summary>
        /// Typed as ParticleSystem rather than GameObject, so the assigned objects must carry that
        /// component.
        /// </summary>
        public ParticleSystem allyConquerAreaEffect, enemyConquerAreaEffect;
        public GameObject BuildingRange;
        public GameObject ClickedOnMap;
        public GameObject CommitSuicide;
        public GameObject DisbeliefPunishment;
        public GameObject EarningCash;
        public GameObject FighterSuicide;
        public GameObject allyTempleMined;
        public GameObject enemyTempleMined;
        public GameObject ProphetResurrection;
        public GameObject terainConqueredBlue;
        public GameObject terainConqueredRed;
        public GameObject invisiblityParticle;
        public GameObject DustParticle;
        public GameObject targetPointer;
        public GameObject hackingParticle;
        public GameObject conquerTrailsPlayer;
        public GameObject conquerTrailsEnemy;
        public GameObject wrongAreaClicked;
        public GameObject tutorialHoloLocator;
        /// <summary>
        /// Typed as SwitchableColorVfx, so only an object with that component can be assigned.
        /// </summary>
        public SwitchableColorVfx buildingHoloLocator;
    }
}
