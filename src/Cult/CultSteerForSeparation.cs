using UnityEngine;
using Apex;
using Apex.Common;
using Apex.Steering;
using Apex.Steering.Components;
using Apex.Units;

namespace Cult
{
    /// <summary>
    /// Pushes the unit away from units that stand too close, as found by the SteeringScanner on the
    /// same object. Two units are too close when the gap between their radii is below
    /// arrivalDistance. Units whose attributes match enemyUnits are left out, so a unit keeps apart
    /// from its own side but can still close in on its enemies. The push grows with the overlap and
    /// reaches the full acceleration when the units stand on the same spot.
    /// </summary>
    [ApexComponent("Steering")]
    [AddComponentMenu("Apex/Unit/Navigation/Steering/Cult Steer For Separation", 1051)]
    public class CultSteerForSeparation : ArrivalBase
    {
        public AttributeMask enemyUnits;

        private SteeringScanner _scanner;

        protected void Awake()
        {
            _scanner = GetComponent<SteeringScanner>();
        }

        public override void GetDesiredSteering(SteeringInput input, SteeringOutput output)
        {
            var self = input.unit;
            if (_scanner == null || _scanner.units == null || self == null)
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

                // Two units on the same spot part sideways.
                Vector3 direction = distance > 0.0001f ? away / distance : Vector3.right;
                push += direction * ((wanted - distance) / wanted);
                crowded = true;
            }

            if (crowded)
            {
                output.desiredAcceleration = Vector3.ClampMagnitude(push, 1f) * input.maxAcceleration;
            }
        }
    }
}
