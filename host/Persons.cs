// The person prefab that LevelControl spawns for citizens and prophets: the unit, its steering and path
// components, its state machine and AI, its minimap pointer, as the prefab would carry them.
using Apex.AI.Components;
using Apex.PathFinding;
using Apex.Steering;
using Apex.Steering.Components;
using Apex.Units;
using Cult;
using System.Linq;
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static class Persons
    {
        public static void Build(GameObject go)
        {
            go.layer = LayerMask.NameToLayer("Persons");
            Add<PhotonView>(go);
            Add<Rigidbody>(go).isKinematic = true;
            Add<UnitComponent>(go);
            Add<HumanoidSpeedComponent>(go);
            Add<PathOptionsComponent>(go);
            // Asked before the path: it stops the unit once its target is within reach of its interaction.
            Add<CultSteerForTarget>(go);
            Add<SteerForPathComponent>(go);
            Add<SteerForVectorFieldComponent>(go);
            Add<SteerForFormationComponent>(go);
            Add<CultSteerForSeparation>(go);
            Add<CultSteerForUnitAvoidanceComponent>(go);
            Add<CultSteerableUnit>(go);
            Add<UtilityAIComponent>(go).aiNames.AddRange(new[] { "Unit Skills", "Unit Observation" });
            Add<CultSteeringScanner>(go);
            Add<TargetChooser>(go);
            Add<SpatialAwareness>(go);
            // The neutral modifier's prefab, which the controller starts on every person but a prophet.
            IsNeutral neutral = Add<IsNeutral>(EngineLoop.NewAsset("IsNeutral"));
            neutral.modifierType = ModifierDescriptor.EModifierType.Neutral;
            Set(Add<ModifierController>(go), "_isNeutralMod", neutral);
            Add<Cult.StateMachine.PersonStateMachine>(go);
            Add<MovementCommander>(go);
            Add<MapPointer>(go);
            PersonObject person = Add<PersonObject>(go);
            person.membershipParticle = Go("MembershipParticle", go);
            Mesh(person.membershipParticle);
            person.personModel = Go("Model", go);
            person.model = person.personModel;
        }

        private static GameObject s_Model;

        // The unit model the descriptors list (one for every type), whose body also tells when it is on screen.
        public static GameObject Model()
        {
            if (s_Model == null)
            {
                GameObject body;
                s_Model = NewModel("PersonModel", out body);
                Add<CheckIfVisible>(body);
            }
            return s_Model;
        }

        // A unit model: a body with its renderer, animator and collider, and the model's info and corpse handling. The
        // animator's controller holds the fight states that the unit's attacks set on, whose looping clips' hit event
        // shows the body's HpVisualisation the damage done to the unit's target (a target left with no health dies).
        public static GameObject NewModel(string name, out GameObject body)
        {
            GameObject model = EngineLoop.NewAsset(name);
            body = Go("Body", model);
            Add<SkinnedMeshRenderer>(body).sharedMaterial = new Material(Shader.Find("Standard"));
            RuntimeAnimatorController controller = new RuntimeAnimatorController { name = name };
            EAnimationParameter[] fights = { EAnimationParameter.Fight, EAnimationParameter.FightProphet, EAnimationParameter.StickFight, EAnimationParameter.Shoot };
            controller.parameters = fights.Select(f => new AnimatorControllerParameter { name = f.ToString(), type = AnimatorControllerParameterType.Bool }).ToArray();
            controller.animationClips = fights.Select(f => new AnimationClip { name = f.ToString(), length = 2f, isLooping = true, events = new[] { new AnimationEvent { functionName = "Visualize", time = 1f } } }).ToArray();
            foreach (EAnimationParameter fight in fights)
            {
                controller.parameterStates[fight.ToString()] = fight.ToString();
            }
            Add<Animator>(body).runtimeAnimatorController = controller;
            Add<HpVisualisation>(body);
            CapsuleCollider capsule = Add<CapsuleCollider>(body);
            capsule.radius = 0.5f;
            capsule.height = 2f;
            CorpseManager corpse = Add<CorpseManager>(model);
            Set(corpse, "_bodyMesh", body);
            // The body's corpse look for the local player's, an enemy's and a neutral dead (blank materials).
            foreach (string look in new[] { "_playerCorpseMaterial", "_enemyCorpseMaterial", "_neutralCorpseMaterial" })
            {
                Set(corpse, look, new Material(Shader.Find("Standard")));
            }
            Set(Add<ModelInfo>(model), "corpseManager", corpse);
            return model;
        }
    }
}
