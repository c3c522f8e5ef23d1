/*
 * Runs one action performed by a person as a timed effect state, and serves as the damage source
 * for whatever that action hits. On entry it stops the person's movement, resets their interaction
 * and strategy, and turns them toward the action's target. Each frame it advances the timer and
 * keeps the forced rotation. On exit it gives control back to movement. Subclasses pass gathered
 * colliders, raycast hits or objects to TryToDoDamageToHits, and the state passes itself to
 * doDamage as the attacker. Save and Load keep the action as an index into the person's MyActions
 * list.
 */
using Cult.StateMachine;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace Cult
{
    public class ActionState:EffectState, IAtackable
    {
        /// <summary>
        /// The action this state runs; supplies duration, damage power, target position and the
        /// damage filter, and is reassigned by Load.
        /// </summary>
        protected ActionBase _action;
        protected bool _forceOnActionTarget = true;
        /// <summary>
        /// When false, no forced rotation is applied on enter or update, and none is stopped on
        /// exit; _forceOnActionTarget only decides whether the action's target position wins over
        /// the person's own target.
        /// </summary>
        protected bool _autoSupremeForceRotation = true;
        protected float _actionMultiplier = 1.0f;
        /// <summary>
        /// Rotation captured on entry; Update falls back to it when there is nothing to look at.
        /// </summary>
        protected Vector3 _startRotation;
        /// <summary>
        /// Nullable so the mask is read from GameFlowController once, on first access, and cached
        /// afterwards.
        /// </summary>
        private LayerMask? _personsLayerMask;
        private LayerMask? _buildingsLayerMask;

        public ActionState() : base(0.0f)
        {

        }

        /// <summary>
        /// The state lasts as long as the action's durationTime.
        /// </summary>
        public ActionState(ActionBase action) : base(action.durationTime)
        {
            _action = action;
        }

        /// <summary>
        /// Lets a subclass choose a duration that differs from the action's own.
        /// </summary>
        protected ActionState(ActionBase action, float actionDurationTime) : base(actionDurationTime)
        {
            _action = action;
        }

        protected LayerMask PersonsLayerMask
        {
            get
            {
                if (_personsLayerMask == null)
                {
                    _personsLayerMask = GameFlowController.i.GameMechanicsParameters.layers.persons;
                }

                return (LayerMask)_personsLayerMask;
            }
        }

        protected LayerMask BuildingsLayerMask
        {
            get
            {
                if (_buildingsLayerMask == null)
                {
                    _buildingsLayerMask = GameFlowController.i.GameMechanicsParameters.layers.specialBuildings;
                }

                return (LayerMask)_buildingsLayerMask;
            }
        }

        protected LayerMask PersonsAndBuildingsLayerMask
        {
            // Bitwise OR of the two masks, so physics queries match either layer set.
            get { return PersonsLayerMask | BuildingsLayerMask; }
        }

        public virtual float getDmg()
        {
            // Damage dealt through this state is the action descriptor's powerOfAction.
            return _action.descriptor.powerOfAction;
        }


        public virtual OnMapObject getKiller()
        {
            return actingPersonObject;
        }

        /// <summary>
        /// Scales the person's animation so that their clip fits a reference length; e.g. a 2.0 s
        /// clip against a 1.0 s reference gives a multiplier of 2.0.
        /// </summary>
        protected void CalculateActionMultiplierFrom(string animationName, float animationTime)
        {
            float ourAnimationTime = actingPersonObject.AnimationLength(animationName);
            _actionMultiplier = ourAnimationTime / animationTime;
            actingPersonObject.SetAnimationActionMultiplier(_actionMultiplier);
        }

        protected void TryToDoDamageToHits(IEnumerable<Collider> hitObjects)
        {
            // Colliders and raycast hits are turned into their GameObjects and passed to the
            // GameObject overload.
            TryToDoDamageToHits(hitObjects.Select(h => h.gameObject).ToList());
        }

        protected void TryToDoDamageToHits(IEnumerable<RaycastHit> hitObjects)
        {
            TryToDoDamageToHits(hitObjects.Select(h => h.transform.gameObject).ToList());
        }

        /// <summary>
        /// Entries are not de-duplicated, so an object listed twice, for example through two of its
        /// colliders, is damaged twice.
        /// </summary>
        protected void TryToDoDamageToHits(IEnumerable<GameObject> hitObjects)
        {
            foreach (GameObject hitObject in hitObjects)
            {
                OnMapObject hitOnMapObject = hitObject.GetComponent<OnMapObject>();
                
                // Skips objects without an OnMapObject, the acting person itself, and anything the
                // action's ShouldDoDamageTo rejects.
                if (hitOnMapObject != null && 
                    hitOnMapObject != actingPersonObject && 
                    _action.ShouldDoDamageTo(hitOnMapObject))
                {
                    // The state itself is passed as the IAtackable source, then the hit is shown
                    // from the acting person's side.
                    hitOnMapObject.doDamage(this, false);
                    hitOnMapObject.DamageVisualisation(actingPersonObject);
                }
            }
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            // Captured before any forced look-at, so it holds the rotation the person had when the
            // action started.
            _startRotation = actingPersonObject.RotationEuler;
            // Movement stays disabled for the whole state and is enabled again in OnStateExit.
            actingPersonObject.MovementCommander.DisableMovement();
            actingPersonObject.person.SetDefaultActiveInteractionAndStrategy();
            if (_autoSupremeForceRotation)
            {
                // A zero vector is treated as "no target position", so no look-at is forced for
                // it.
                if (_forceOnActionTarget && _action.TargetOfActionPosition != Vector3.zero)
                {
                    actingPersonObject.MovementCommander.SupremeForceLookAt(_action.TargetOfActionPosition);
                }
            }
        }

        public override void Update()
        {
            // Only actions that end after time run the base timing; for others _timer still counts
            // up but the base update is skipped.
            if (_action.isEndingAfterTime)
            {
                base.Update();
            }
            else
            {
                _timer += Time.deltaTime;
            }

            // Rotation priority: the action's target position, then the person's current target,
            // then the rotation held on entry; nothing is forced once the state has ended.
            if (_autoSupremeForceRotation && !_stateEnded)
            {
                if (_forceOnActionTarget && _action.TargetOfActionPosition != Vector3.zero)
                {
                    actingPersonObject.MovementCommander.SupremeForceLookAt(_action.TargetOfActionPosition);
                }
                else if (actingPersonObject.HasTarget)
                {
                    actingPersonObject.MovementCommander.SupremeForceLookAt(actingPersonObject.Target.Position);
                }
                else
                {
                    actingPersonObject.MovementCommander.SupremeForceRotation(_startRotation);
                }
            }
        }

        public override void OnStateExit()
        {
            base.OnStateExit();
            actingPersonObject.MovementCommander.EnableMovement();
            if (_autoSupremeForceRotation)
            {
                actingPersonObject.MovementCommander.StopSupremeForcingRotation();
            }
        }

        public override void Save(ES3File writer)
        {
            base.Save(writer);
            // Writes the index of _action in MyActions; if it appears more than once the last
            // index wins, and if it is absent no key is written.
            for(int i = 0; i < actingPersonObject.MyActions.Count; i++)
            {
                if(_action == actingPersonObject.MyActions[i])
                {
                    writer.Save(string.Format("{0}actionId", SavingID), i);
                }
            }
        }

        public override void Load(ES3File reader)
        {
            base.Load(reader);

            // A missing key yields -1, which leaves _action unchanged; otherwise the index must
            // still be valid in MyActions.
            int actionId = reader.Load(string.Format("{0}actionId", SavingID), -1);
            if(actionId != -1)
            {
                _action = actingPersonObject.MyActions[actionId];
            }
        }
    }
}
