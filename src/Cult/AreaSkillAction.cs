/*
 * Implements an area skill that shows its indicators while being aimed. On execution it spawns a
 * pooled area effect at the target position, initialises it from the action's duration, scale and
 * power, and has the pool despawn it after DespawnAfterTime. The reference to the spawned effect
 * is kept, so subclasses can remove it early with DespawnAreaEffect.
 */
using UnityEngine;

namespace Cult
{
    public class AreaSkillAction : SkillAction
    {
        protected AreaEffect _areaEffect;

        public AreaSkillAction()
        {

        }

        public AreaSkillAction(OnMapObject actingOnMapObject, PossibleActions actionType, int x = 0) : base(actingOnMapObject, actionType)
        {
        }

        /// <summary>
        /// Lifetime in seconds handed to the pool when the effect is spawned; subclasses may
        /// override the default of 5.
        /// </summary>
        protected virtual float DespawnAfterTime
        {
            get
            {
                return 5f;
            }
        }

        /// <summary>
        /// Indicator cleanup runs only when an acting person exists, and the active indicator's
        /// highlight is cleared only if there is one.
        /// </summary>
        internal override void UnActivateAction(bool wasCancelled = true)
        {
            base.UnActivateAction(wasCancelled);
            if (ActingPersonObject != null)
            {
                SkillIndicator skillIndicator = ActingPersonObject.IndicatorsManager.ActiveIndicator;
                if (skillIndicator != null)
                {
                    skillIndicator.DisableHighlight();
                }

                SetIndicatorsVisibility(false);
            }
        }

        internal override bool TryToActivate()
        {
            if (base.TryToActivate())
            {
                // Instant actions get no aiming phase, so their indicators stay hidden.
                if (!isInstantAction)
                {
                    SetIndicatorsVisibility(true);
                }
                return true;
            }
            return false;
        }
        public override bool TryToExecute()
        {
            SetIndicatorsVisibility(false);
            if (base.TryToExecute())
            {
                AreaActionConfiguration();
                return true;
            }

            return false;
        }
        /// <summary>
        /// Works like TryToExecute but lets the caller skip spawning the area effect. Indicators
        /// are hidden whether or not execution succeeds.
        /// </summary>
        public bool TryToExecute(bool shouldAreaEffectBeSpawned)
        {
            SetIndicatorsVisibility(false);
            if (base.TryToExecute())
            {
                if (shouldAreaEffectBeSpawned)
                {
                    AreaActionConfiguration();
                }
                return true;
            }

            return false;
        }
        /// <summary>
        /// Does nothing without a prefab. Otherwise the new effect replaces any earlier reference
        /// held in _areaEffect.
        /// </summary>
        private void AreaActionConfiguration()
        {
            if (objectToInstantiate != null)
            {
                areaEffectPosition = TargetOfActionPosition;
                GameObject go = CGC.i.poolManager.SpawnAndDespawnAfter(objectToInstantiate, areaEffectPosition, ActingOnMapObject.Cult.player, DespawnAfterTime, Quaternion.identity);
                _areaEffect = go.GetComponent<AreaEffect>();
                _areaEffect.Initialize(durationTime, scaleOfAction, powerOfAction, ActingPersonObject, false);
            }
        }
        /// <summary>
        /// Clearing the reference makes a second call do nothing.
        /// </summary>
        protected void DespawnAreaEffect()
        {
            if (_areaEffect != null)
            {
                CGC.i.poolManager.Despawn(_areaEffect.gameObject);
                _areaEffect = null;
            }
        }
    }
}
