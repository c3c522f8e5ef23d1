/*
 * Walks a person to a point and then triggers a pending action. The constructor snaps the target
 * to the centre of a navmesh cell, and entering the state issues a forced move order. Each Update
 * checks arrival by squared distance. On arrival the effect ends first, which switches to the
 * interaction's idle state, and only then is the action asked to execute. Until the person
 * arrives, the move order is reissued whenever the person is not walking, at most once per second.
 */
using UnityEngine;

namespace Cult
{
    public class ApproachToExecuteActionState : global::Cult.StateMachine.EffectState
    {
        private const float FORCING_ORDER_TIME_INTERVAL = 1f;
        
        private Vector3 _approachTarget;
        private ActionBase _actionToExecute;
        private GameMechanicsParameters.Distances _distances;
        private float _lastTimeForcedOrder;

        /// <summary>
        /// Looks up the distances block from the game mechanics parameters on first use and caches
        /// it.
        /// </summary>
        private GameMechanicsParameters.Distances Distances
        {
            get
            {
                if(_distances == null)
                {
                    _distances = GameFlowController.i.GameMechanicsParameters.distances;
                }

                return _distances;
            }
        }

        /// <summary>
        /// A squared threshold, so the arrival check needs no square root. Subclasses override it
        /// to widen the arrival radius.
        /// </summary>
        protected virtual float SqrReachedDestinationDistance => Distances.SqrReachedDestinationDistance;
        
        public ApproachToExecuteActionState(Vector3 approachTarget, ActionBase actionToExecute)
        {
            // The arrival check later compares against this snapped point, so arrival is measured
            // against the same cell centre the move order targets.
            _approachTarget = MovementCommander.CalibrateToNavmeshCellCenter(approachTarget);
            _actionToExecute = actionToExecute;
        }
        
        public override void OnStateEnter()
        {
            base.OnStateEnter();
            actingPersonObject.OrderMoveToDestinationForce(_approachTarget);
        }

        public override void Update()
        {
            if (ReachedPosition())
            {
                // The effect ends before the action executes, so any state change the action makes
                // comes after the switch to idle instead of being replaced by it.
                EndEffect();
                _actionToExecute.TryToExecute();
            }
            else if (!actingPersonObject.IsWalking && CGC.time - _lastTimeForcedOrder >= FORCING_ORDER_TIME_INTERVAL)
            {
                // Random errors with movement commander not doing _order = NONE. 
                // So, i force movement again at a set interval while the person isn't walking.
                _lastTimeForcedOrder = CGC.time;
                // This re-order is the only place that updates _lastTimeForcedOrder. Because it
                // starts at zero, the first re-order is possible once CGC.time reaches one second.
                actingPersonObject.OrderMoveToDestinationForce(_approachTarget);
            }
        }
   
        protected virtual bool ReachedPosition()
        {
            // For example, with a threshold of 4 a person 1.5 units away gives 2.25 and counts as
            // arrived.
            return (actingPersonObject.Position - _approachTarget).sqrMagnitude < SqrReachedDestinationDistance;
        }
    }
}
