/*
 * Groups, for one serializable inspector field, references to skill and targeting indicator
 * components, a projector, an AI squad and a nested set of person-related prefabs. It holds only
 * references and has no logic, so whatever reads these fields decides when and how they are
 * instantiated or used.
 */
using Cult.AI;
using UnityEngine;

namespace Cult
{
    [System.Serializable]
    public class ObjectsToCreateIfNeeded
    {
        public PersonObjectPrefabs personObjectPrefabs;
        public SkillIndicatorsManager indicatorsManager;
        public SkillRangeIndicator skillRangeIndicator;
        public SkillAreaIndicator skillAreaIndicator;
        public SkillConeIndicator skillConeIndicator;
        public SkillRayIndicator skillRayIndicator;
        public SkillInvisibleRangeIndicator skillInvisibleRangeIndicator;
        public AttackPositionIndicator attackPositionIndicator;
        public ConvertPositionIndicator convertPositionIndicator;
        public MercyIndicator mercyIndicator;
        public BlessedShotIndicator blessedShotIndicator;
        public BoilingBloodIndicator boilingBloodIndicator;
        public ConversionRangeIndicator conversionRangeIndicator;
        public BuffIndicator buffIndicator;
        public BlastRadiusIndicator blastRadiusIndicator;
        public RocketLaunchRangeIndicator rocketLaunchRangeIndicator;
        public ConvertersProjector convertersProjector;
        public AiSquad aiSquad;

        /// <summary>
        /// Prefabs used around individual persons: selection and hover effects for each side,
        /// cutscene rings, a quest pointer and the blood manager reference.
        /// </summary>
        [System.Serializable]
        public class PersonObjectPrefabs
        {
            /// <summary>
            /// Three prefabs declared on one line; each is still its own serialized field.
            /// </summary>
            public GameObject cutscenesSelectionRing, cutscenesSelectionRingEnd, exclamationMark;
            public GameObject selectedParticle;
            public GameObject selectedParticleAOAndWarMachine;
            public GameObject onMouseOverParticlePlayer;
            public GameObject onMouseOverParticleNeutral;
            public GameObject onMouseOverParticleEnemy;
            public GameObject worldQuestPointer;

            public BloodManager bloodManager;
        }
    }
}
