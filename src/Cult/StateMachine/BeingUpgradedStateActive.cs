/*
 * Promotes a person to a new type over a set duration, tracking progress and applying or reverting
 * the promotion on exit. Entering picks the duration, either an override or the promote action's
 * duration, then stops the person, applies a during-action modifier, plays the promotion animation
 * and spawns a progress particle. Update accumulates CGC time into currentTime, drives the
 * particle's fill and the selection timer's radial, and ends the state when time runs out or the
 * upgrade is cancelled. OnStateExit treats any exit before the full time as a cancel: a cancel
 * refunds resources, while completion changes the type, stats, model and statistics. Both paths
 * then clean up shared state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult.StateMachine
{
    public class BeingUpgradedStateActive:ActiveState
    {
        /// <summary>
        /// Seconds of promotion done so far, measured in CGC time.
        /// </summary>
        public float currentTime;
        /// <summary>
        /// Fraction of the promotion still remaining, from 1 at the start to 0 when complete.
        /// </summary>
        public float percentage;
        /// <summary>
        /// Set as soon as OnStateExit starts and never cleared here.
        /// </summary>
        public bool duringFinalization;

        private UpgradeTimer _timer;
        private float _updateTime;
        private float _actionTime;
        private float _lastTime;
        private bool _wasCancelled;
        private GameObject _duringUpgradeParticle;
        /// <summary>
        /// Target type; the parameterless constructor leaves it at the enum default.
        /// </summary>
        private readonly EPersonType _upgradeToType;
        /// <summary>
        /// When set, replaces the promote action's durationTime as the length of the promotion.
        /// </summary>
        private float? _overridingStateTime;

        public BeingUpgradedStateActive()
        {
        }

        public BeingUpgradedStateActive(EPersonType upgradeToType)
        {
            _upgradeToType = upgradeToType;
        }

        public BeingUpgradedStateActive(EPersonType upgradeToType, float overridingStateTime)
        {
            _upgradeToType = upgradeToType;
            _overridingStateTime = overridingStateTime;
        }

        /// <summary>
        /// Lets the radial fill be reset only once after the person stops being the only selected
        /// unit, rather than on every frame.
        /// </summary>
        bool _once = true;
        
        public override void OnStateEnter()
        {
            base.OnStateEnter();
            if (actingPersonObject.PromoteAction != null)
            {
                _timer = actingPersonObject.PromoteAction.Timer;
            }
            // Registers this pending promotion; OnStateExit removes it again on both the cancel
            // and the completion path.
            CGC.i.ListVisualizer.AddBeingUpgraded(_upgradeToType);


            if (_overridingStateTime == null)
            {
                // Without an override, PromoteAction is read directly here, so it must be set.
                _actionTime = actingPersonObject.PromoteAction.durationTime;
            }
            else
            {
                _actionTime = _overridingStateTime.Value;
            }
            currentTime = 0;
            // Baseline for the elapsed-time steps in Update.
            _lastTime = CGC.time;
            actingPersonObject.MovementCommander.Stop();
            actingPersonObject.ObjectAfter = null;
            // The modifier lasts the promotion's length and is stopped on exit if still active.
            actingPersonObject.StartModifier(ModifierDescriptor.EModifierType.DuringAction, _actionTime);
            actingPersonObject.ForceImmediateAnimation(EAnimationParameter.Promotion);

            if (actingPersonObject.PromoteAction != null)
            {
                SpawnUpgradeParticle();
            }
        }

        private void SpawnUpgradeParticle()
        {
            // Tech promotions and ordinary ones use different effects, for both the local player's
            // faction and others.
            var isTechPromotion = actingPersonObject.PromoteAction.descriptor.isTechPromotion;

            var prefabPlayerParticle = GameFlowController.i.PrefabsManager.Other.upgradePlayer;
            var prefabPlayerTechParticle = GameFlowController.i.PrefabsManager.Other.advancedUpgradePlayer;
            var prefabEnemyParticle = GameFlowController.i.PrefabsManager.Other.upgradeEnemy;
            var prefabEnemyTechParticle = GameFlowController.i.PrefabsManager.Other.advancedUpgradeEnemy;

            if (actingPersonObject.Cult.IsLocalPlayerFaction)
            {
                // The particle is attached to the person and owned by the pool; OnStateExit
                // despawns it.
                _duringUpgradeParticle = CGC.i.poolManager.Spawn(
                isTechPromotion ? prefabPlayerTechParticle : prefabPlayerParticle,
                Person.transform,
                actingPersonObject.Cult.player);
            }
            else
            {
                _duringUpgradeParticle = CGC.i.poolManager.Spawn(
                isTechPromotion ? prefabEnemyTechParticle : prefabEnemyParticle,
                Person.transform,
                actingPersonObject.Cult.player);
            }


            // Stored on the person so Update can set its fill.
            actingPersonObject.upgradeCircle = _duringUpgradeParticle.GetComponent<UpgradeFill>();
        }

        public override void Update()
        {
            // With _updateTime at its default of 0, this branch runs on every frame.
            if (CGC.time - _lastTime >= _updateTime)
            {
                currentTime += CGC.time - _lastTime;
                // E.g. _actionTime 10 and currentTime 4 give percentage 0.6, so the circle shows
                // 0.4 of progress.
                percentage = (_actionTime - currentTime) / _actionTime;
                if (actingPersonObject.upgradeCircle != null)
                {
                    actingPersonObject.upgradeCircle.Set(1 - percentage);
                }

                _lastTime = CGC.time;
            }


            if (_timer != null)
            {
                // The radial shows remaining time only while this person alone is selected;
                // otherwise it is zeroed once.
                if (CGC.i.PlayersControler.localPlayer.SelectedSquad.OnlyContains(actingPersonObject))
                {
                    _timer.ProgressRadial.GetComponent<Image>().fillAmount = percentage;
                    _once = true;
                }
                else if (_once)
                {
                    _timer.ProgressRadial.GetComponent<Image>().fillAmount = 0;
                    _once = false;
                }
            }

            // Completion and cancellation both leave through End; OnStateExit tells them apart.
            if (currentTime  >= _actionTime || WasCancelled)
            {
                End();

                if (_timer != null)
                {
                    if (_timer.ProgressRadial.GetComponent<Image>() != null)
                    {
                        // The radial is cleared here because the person may still be selected when
                        // the state ends.
                        _timer.ProgressRadial.GetComponent<Image>().fillAmount = 0;
                    }
                }
            }
        }



        internal override float ActivationTime
        {
            get { return StateTimes.BeingUpgradedStateActive; }
        }

        public override void Activate()
        {

        }

        public override void Deactivate()
        {
            
        }

        public bool WasCancelled
        {
            get
            {
                return _wasCancelled;
            }
            private set
            {
                if (value == true)
                {
                    Debug.Log("upgrade was cancelled");
                }
                _wasCancelled = value;
            }
        }

        public override void OnStateExit()
        {
            // Set before the base exit so the finalizing phase is visible while the person's state
            // is changed.
            duringFinalization = true;
            base.OnStateExit();
            // Any exit before the full time has elapsed counts as a cancellation, including one
            // forced from outside.
            if(currentTime < _actionTime)
            {
                CancelUpgrade();
            }

            if (actingPersonObject.person.OrderStrategy == null)
            {
                actingPersonObject.person.SetDefaultStrategy();
            }
            
            if (WasCancelled)
            {
                // Cancel path: resources are returned and the person is told the promotion failed;
                // type and stats stay unchanged.
                actingPersonObject.PromoteAction.GiveBackResources();

                if (_timer != null)
                {
                    _timer.ProgressRadial.GetComponent<Image>().fillAmount = 0;
                }

                actingPersonObject.PromotionCancelled();
            }
            else
            {
                var oldType = actingPersonObject.PersonType;
                // Removing before the type changes and re-adding after keeps the cult's per-type
                // lists filed under the correct type.
                actingPersonObject.Cult.RemoveFromBelieversTypeList(actingPersonObject);
                actingPersonObject.PersonType = _upgradeToType;
                actingPersonObject.Cult.AddToBelieversTypeList(actingPersonObject);

                SpawnUpgradedParticle();
                actingPersonObject.SetStats(true);
                // Uses the type saved before the change, since PersonType already holds the new
                // type.
                CGC.i.ListVisualizer.RemovePersonFromTypeList(oldType, actingPersonObject);

                if(actingPersonObject.PersonType == EPersonType.Converter)
                {
                    // A newly promoted Converter starts with full faith.
                    actingPersonObject.ContainingFaith = actingPersonObject.MaxContainingFaith;
                }

                actingPersonObject.AddToGlossary();

                if (actingPersonObject.PromoteAction != null)
                {
                    actingPersonObject.PromoteAction.AfterPromotionActions();
                }

                IncrementStats();
                actingPersonObject.person.SetDefaultActiveInteraction();
            }

            if (_duringUpgradeParticle != null)
            {
                CGC.i.poolManager.Despawn(_duringUpgradeParticle);
            }

            // Runs before the mass-creation check below, so this person is no longer counted among
            // those upgrading.
            CGC.i.ListVisualizer.RemoveFromBeingUpgraded(_upgradeToType);

            // Runs on both paths, so the model is rebuilt even after a cancellation.
            ChangeModel();
            actingPersonObject.TargetChooser.PickTarget();
            if (actingPersonObject.IsUnderEffectOf(ModifierDescriptor.EModifierType.DuringAction))
            {
                actingPersonObject.StopModifier(ModifierDescriptor.EModifierType.DuringAction);
            }
            // Cleared so a reused instance does not begin already cancelled.
            WasCancelled = false;
            actingPersonObject.StopAnimation(EAnimationParameter.Promotion);

            if (actingPersonObject.Cult.IsLocalPlayerTeam)
            {
                // When several units of this type are upgrading, the mass-creation voice line
                // plays instead of the single-creation one.
                if(CGC.i.ListVisualizer.IsUpgradingManyUnitsOfThatType(_upgradeToType))
                {
                    AudioController.AudioVoCharacterMassCreation(actingPersonObject.PersonType.ToString(), actingPersonObject.transform, null);
                }
                else
                {
                    AudioController.AudioVoCharacterCreation(actingPersonObject.PersonType.ToString(), actingPersonObject.transform.position);
                }
            }
        }

        private void SpawnUpgradedParticle()
        {
            var prefabPlayerParticle = GameFlowController.i.PrefabsManager.Other.finishedUpgradePlayer;
            var prefabEnemyParticle = GameFlowController.i.PrefabsManager.Other.finishedUpgradeEnemy;

            var isPlayerUpgraded = actingPersonObject.Cult.IsLocalPlayerFaction;
            var pos = actingPersonObject.transform.position;

            // A one-shot effect at the person's position, returned to the pool after 5 seconds.
            CGC.i.poolManager.SpawnAndDespawnAfter(isPlayerUpgraded ? prefabPlayerParticle : prefabEnemyParticle, pos, 5.0f);
        }

        private void IncrementStats()
        {
            // Only the local player's faction counts toward statistics; types without a case here
            // record nothing.
            if(actingPersonObject.IsLocalPlayerFaction)
            {
                EStats? stat = null;
                switch (_upgradeToType)
                {
                    case EPersonType.Preacher:
                        stat = EStats.PromotedPreachers;
                        break;
                    case EPersonType.Worshiper:
                        stat = EStats.PromotedWorshipers;
                        break;
                    case EPersonType.Purifier:
                        stat = EStats.PromotedPurifiers;
                        break;
                    case EPersonType.Penitent:
                        stat = EStats.PromotedPenitents;
                        break;
                    case EPersonType.GodsWarrior:
                        stat = EStats.PromotedFanatics;
                        break;                    
                    case EPersonType.Martyr:
                        stat = EStats.PromotedMartyrs;
                        break;
                    case EPersonType.AscendedOne:
                        stat = EStats.PromotedAscendedOnes;
                        break;
                }

                if(stat.HasValue)
                {
                    AchievementsAndLeaderboardsManager.IncrementStats(stat.Value, 1);
                }
            }
        }

        private void ChangeModel()
        {
            actingPersonObject.SetInfo();
            // The animator reference is cleared before the model is created or updated.
            actingPersonObject.MainAnimator = null;
            actingPersonObject.CreateOrUpdateModel();
            if (Server.IsServer)
            {
                actingPersonObject.pickModelOnClient();
            }
        }

        /// <summary>
        /// Only raises the flag; Update then ends the state on its next frame.
        /// </summary>
        public void CancelUpgrade()
        {
            WasCancelled = true;
        }
    }
}
