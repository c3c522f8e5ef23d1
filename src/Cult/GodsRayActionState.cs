/*
 * Fires a straight damaging ray from the prophet toward the action's target point. Entry
 * initialises the ray visual with the target, starts the animation and reads the time of the shoot
 * event. Once the timer passes that time, the hit runs once. It sphere-casts persons from the
 * prophet's position toward the target, using half the descriptor's ray size as the radius and its
 * ray distance as the length.
 */
using UnityEngine;

namespace Cult
{
    public class GodsRayActionState : ActionState
    {
        private float _raySpawnTime;
        private bool _aiming = true;

        public GodsRayActionState(ActionBase action) : base(action)
        {
        }

        public GodsRayActionState()
        {
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            actingPersonObject.GodsRayBehaviour.Initialize(_action.TargetOfActionPosition);
            actingPersonObject.StartAnimation(EAnimationParameter.GodsRay);
            _raySpawnTime = actingPersonObject.EventTime("Prophet_GodsRay", "ShootGodsRay");
        }

        public override void Update()
        {
            base.Update();
            
            if (_aiming && _timer > _raySpawnTime)
            {
                _aiming = false;
                // Guarded by _aiming, so the ray hits only once per state.
                HitUnitsInRay();
            }
        }

        private void HitUnitsInRay()
        {
            float widthOfRay = (_action.descriptor as GodsRayDescriptor).raySize;
            float distanceOfRay = (_action.descriptor as GodsRayDescriptor).rayDistance;

            // This is the full offset from prophet to target, including any height difference. It
            // sets only the direction, not the length of the cast.
            Vector3 unitPositionInXZPlane = _action.TargetOfActionPosition - actingPersonObject.Position;
            Vector3 rayDirection = unitPositionInXZPlane.normalized;
            // Ray size is a full width, so the cast radius is half of it. For example, size 4
            // casts with radius 2.
            float radius = widthOfRay / 2;

            RaycastHit[] hits = Physics.SphereCastAll(actingPersonObject.Position, radius, rayDirection, distanceOfRay, (int)PersonsLayerMask);
            TryToDoDamageToHits(hits);
        }

        /// <summary>
        /// Draws the ray for five seconds plus one cross bar per whole unit of distance. For
        /// example, a distance of 10 draws bars at units 1 through 10, each as wide as the cast.
        /// </summary>
        private void DebugColliderVisualization(Vector3 directionNormalized, float rayDistance, float radius)
        {
            Debug.DrawRay(actingPersonObject.Position, directionNormalized * rayDistance, Color.red, 5.0f);

            for (int i = 1; i <= rayDistance; i++)
            {
                Vector3 centerOfSphereCast = actingPersonObject.Position + directionNormalized * i;
                Debug.DrawLine(centerOfSphereCast + actingPersonObject.transform.right * radius, centerOfSphereCast + actingPersonObject.transform.right * -radius, Color.red, 5.0f);
            }
        }
    }
}
