/*
 * Actions and a scorer built around PersonContext.moveTarget, a nullable position that they share.
 * SetMovementTargetToTaget copies the Target's position into it, HasMovementTarget scores whether
 * it is set, and ForceMovementToMoveTarget sends the unit there. ForceMovementToMoveToPosition
 * ignores moveTarget and moves the unit to the best-scored map point of interest.
 */
using UnityEngine;
using Apex.AI;
using Apex.Serialization;
using Apex.Steering;

namespace Cult.AI
{
    public sealed class ForceMovementToMoveTarget : Apex.AI.ActionBase
    {
        public override void Execute(IAIContext context)
        {
            PersonContext personContext = (PersonContext)context;

            Vector3? moveTarget = personContext.moveTarget;
            // Nothing moves until some action has stored a target, such as
            // SetMovementTargetToTaget.
            if (moveTarget == null)
                return;
            if (personContext.unit != null)
                personContext.unit.MoveTo((Vector3)moveTarget, !personContext.personObject.IsMoving);
        }
    }

    public sealed class ForceMovementToMoveToPosition : ActionWithOptions<Transform>
    {
        public override void Execute(IAIContext context)
        {
            PersonContext personContext = (PersonContext)context;

            var pointsOfInterest = CGC.i.mapSettings.aiPointsOfInterest;
            // GetBest rates the points of interest with this action's attached option scorers and
            // returns the chosen Transform.
            var position = GetBest(context, pointsOfInterest);

            if (personContext.unit != null)
                personContext.unit.MoveTo(position.position, false);
        }
    }

    public sealed class HasMovementTarget : ContextualScorerBase
    {
        [ApexSerialization(defaultValue = false)]
        [FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
        public bool not = false;

        public override float Score(IAIContext context)
        {
            PersonContext personContext = (PersonContext)context;
            if (personContext.moveTarget != null)
            {
                return not ? 0f : score;
            }
            return not ? score : 0f;
        }
    }

    public sealed class SetMovementTargetToTaget : Apex.AI.ActionBase
    {
        public override void Execute(IAIContext context)
        {
            PersonContext personContext = (PersonContext)context;
            if (personContext.personObject.Target == null)
                return;
            // Vector3 is a struct, so this stores a snapshot. Later movement of the target is not
            // followed until this action runs again.
            personContext.moveTarget = personContext.personObject.Target.transform.position;
        }
    }
}
