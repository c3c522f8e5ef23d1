using UnityEngine;
using Apex;
using Apex.Common;
using Apex.Steering;
using Apex.Steering.Components;
using Apex.Units;
using Cult.StateMachine;

namespace Cult
{
    /// <summary>
    /// Pushes the unit away from units that stand too close, as found by the SteeringScanner on the
    /// same object. Two units are too close when the gap between their radii is below
    /// arrivalDistance. Units whose attributes match enemyUnits are left out, so a unit keeps apart
    /// from its own side but can still close in on its enemies. A unit in the middle of a blow (its fight's
    /// preparation or active state) keeps its place: a push would make it a moving unit, whose walk takes the
    /// blow's animation, and with it the hit event that shows the blow.
    /// </summary>
    [ApexComponent("Steering")]
    [AddComponentMenu("Apex/Unit/Navigation/Steering/Cult Steer For Separation", 1051)]
    public class CultSteerForSeparation : ArrivalBase
    {
        public AttributeMask enemyUnits;

        private SteeringScanner _scanner;
        private PersonStateMachine _stateMachine;

        protected void Awake()
        {
            _scanner = GetComponent<SteeringScanner>();
            _stateMachine = GetComponent<PersonStateMachine>();
        }

        public override void GetDesiredSteering(SteeringInput input, SteeringOutput output)
        {
            var self = input.unit;
            if (_scanner == null || _scanner.units == null || self == null
                || _stateMachine.CurrentState is FightPreparationState || _stateMachine.CurrentState is FightActiveState)
            {
                return;
            }

            Vector3 position = transform.position;
            Vector3 push = Vector3.zero;
            bool crowded = false;
            foreach (var other in _scanner.units)
            {
                if (other == null || other == self || !other.isAlive)
                {
                    continue;
                }

                if (((int)other.attributes & (int)enemyUnits) != 0)
                {
                    continue;
                }

                Vector3 away = (position - other.position).OnlyXZ();
                float distance = away.magnitude;
                float wanted = self.radius + other.radius + arrivalDistance;
                if (distance >= wanted)
                {
                    continue;
                }

                // Two units on the same spot part sideways, each to its own side.
                Vector3 direction;
                if (distance < 0.0001f)
                {
                    direction = gameObject.GetInstanceID() < other.gameObject.GetInstanceID() ? Vector3.right : Vector3.left;
                }
                else
                {
                    direction = away / distance;
                }

                push += direction * ((wanted - distance) / wanted);
                crowded = true;
            }

            if (crowded)
            {
                // Walks away at a speed that shrinks with the overlap: full speed when two units
                // stand on the same spot, slowing to a halt as the gap opens.
                Vector3 desiredVelocity = Vector3.ClampMagnitude(push, 1f) * input.desiredSpeed;
                output.desiredAcceleration = AccelerationTowards(desiredVelocity, input);
                output.hasOutput = true;
            }
        }
    }
}
