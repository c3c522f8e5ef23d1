/*
 * Walks an attack wave path while the identity stays hidden and chooses targets automatically only
 * once the identity is revealed. With a target held, it walks to that target. Otherwise, a
 * Target-type step's object is walked to and taken as the target within attacking approach
 * distance. Without such an object, the person walks the path step by step and advances once
 * within reached distance of the reference point.
 */
using UnityEngine;

namespace Cult
{
    public class StealthAttackOnPathStrategy : AttackOnPathStrategy
    {
        public StealthAttackOnPathStrategy(Person p, Vector3 referencePoint): base(p, referencePoint)
        {
            // Only this constructor keeps the person's ordered interaction; the parameterless one
            // leaves it unset.
            myOrderedInteraction = _person.OrderInteraction;
        }
        public StealthAttackOnPathStrategy(Person p = null) : base(p, Vector3.zero)
        {
        }
        internal override bool IsAutoTargeting => !_person.pObj.HasHiddenIdentity;
        public override void FindNextPosition()
        {
            if (_person.pObj.Target != null)
            {
                if (!_personObject.IsInteracting)
                {
                    LazyTryToSetDestination(_personObject.Target.Position);
                }
            }
            else
            {
                // A path step of type Target sets that step's object as the target to walk to.
                if (_myTarget == null && wavePath[_pathStep].type == EMovementPoint.Target)
                {
                    _myTarget = wavePath[_pathStep].target;
                }
                if (_myTarget != null)
                {
                    Vector3 targetPosition = _myTarget.transform.position;
                    LazyTryToSetDestination(targetPosition);
                    ReferencePoint = targetPosition;
                    // Both sides are squared, which avoids a square root per check.
                    if ((_person.pObj.transform.position - ReferencePoint).sqrMagnitude <= _person.pObj.SqrAttackingApproachDistance(_myTarget))
                    {
                        _person.pObj.Target = _myTarget;
                    }
                }
                else
                {
                    if ((_person.pObj.transform.position - ReferencePoint).sqrMagnitude > Distances.SqrReachedDestinationDistance)
                    {
                        LazyTryToSetDestination(ReferencePoint);
                    }
                    else if(_pathStep < wavePath.Count)
                    {
                        _pathStep++;
                        // After the last step, _pathStep equals wavePath.Count and the reference
                        // point stays at the final position.
                        if (_pathStep < wavePath.Count)
                        {
                            ReferencePoint = wavePath[_pathStep].target.Position;
                        }
                    }
                }
            }
        }
    }
}
