/*
 * Drives a resource building's selection visuals: one locator effect per worker spot, and a
 * blinking warning while the building reports its cap as reached. Locators show only for the local
 * player's cult with resourcing enabled, and only on free spots unless the cap is reached; they
 * refresh whenever a spot changes state. While capped, Update uses a ping-pong phase to slow the
 * building's animators to a stop, tint its interpolating materials towards _redColor and toggle
 * red locators and lights; once the cap clears it eases everything back. _lastState remembers
 * which selection setter ran last, so each blink-off can restore it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class ResourceBuildingSelectionVisualization : BuildingSelectionVisualisation
    {
        private enum ECapState
        {
            Off,
            On,
        }

        private enum EAnimationState
        {
            Full,
            Decreasing,
            Zero,
            Increasing
        }

        private const float INTERPOLATION_THRESHOLD = 0.05f;
        
        /// <summary>
        /// _currentState tracks the blink toggle. _animationState tracks the animator slowdown,
        /// which stays at Zero while capped and returns to Full after the fade-back.
        /// </summary>
        private ECapState _currentState;
        private EAnimationState _animationState;

        /// <summary>
        /// Keyed by spot so that each state-change refresh can decide, spot by spot, whether its
        /// effect is visible.
        /// </summary>
        private readonly Dictionary<HoloLocatorSpot, SwitchableColorVfx> _holoLocators = new Dictionary<HoloLocatorSpot, SwitchableColorVfx>();

        private bool _holoLocatorsActive;

        private ResourceBuilding _myResourceBuilding;

        protected Player LocalPlayer
        {
            get
            {
                if (_localPlayer == null)
                {
                    _localPlayer = CGC.i.PlayersControler.localPlayer;
                }
                return _localPlayer;
            }
        }

        private Player _localPlayer;

        /// <summary>
        /// _capReached mirrors the building's cap event; _capReachedBlinking stays true after the
        /// cap clears, until the fade-back finishes.
        /// </summary>
        private bool _capReached;
        private Action _lastState;
        private bool _capReachedBlinking;
        protected GameMechanicsParameters.TimePeriods TimePeriods
        {
            get
            {
                if (_timePeriods == null)
                {
                    _timePeriods = GameFlowController.i.GameMechanicsParameters.timePeriods;
                }
                return _timePeriods;
            }
        }

        private GameMechanicsParameters.TimePeriods _timePeriods;

        private Color _redColor;
        /// <summary>
        /// The start of the ping-pong phase, and the time of the last locator toggle.
        /// </summary>
        private float _capReachedStartTimeStamp;
        private float _capReachedTimeStamp;

        protected override void SetBuildingDependencies(Building myBuilding)
        {
            ColorUtility.TryParseHtmlString("#2C0303", out _redColor);

            base.SetBuildingDependencies(myBuilding);

            // A building that is not a ResourceBuilding gets only the base behaviour: no cap or
            // level-up events and no locators.
            _myResourceBuilding = myBuilding as ResourceBuilding;
            if (_myResourceBuilding != null)
            {
                _onDeinitialize += _myResourceBuilding.RegisterOnCapReached(OnSetCapReachedState);
                // A level-up destroys the locator effects and recreates them from the building's
                // current spots.
                _onDeinitialize += _myResourceBuilding.RegisterOnLevelUp(UpdateHoloLocators);

                CreateHoloLocators();

                // Added after creation so the effects are removed together with the other
                // deinitialisation actions.
                _onDeinitialize += RemoveOldHoloLocators;
            }
        }

        private void UpdateHoloLocators(OnMapObject onMapObject)
        {
            RemoveOldHoloLocators();
            CreateHoloLocators();
        }

        private void RemoveOldHoloLocators()
        {
            foreach (var holoLocatorEntry in _holoLocators)
            {
                Destroy(holoLocatorEntry.Value);
            }

            _holoLocators.Clear();
        }

        private void CreateHoloLocators()
        {
            var foundHoloLocators = _myResourceBuilding.GetHoloLocators();
            var holoLocatorPrefab = GameFlowController.i.PrefabsManager.Particles.buildingHoloLocator;

            foreach (var holoLocator in foundHoloLocators)
            {
                // Each effect is parented to the spot's transform at its local origin, so it
                // follows the spot.
                var holoLocatorInstance = CreateHololocator(holoLocatorPrefab, holoLocator.parent);

                // A state change on any spot re-applies the current visibility, and the
                // unsubscribe action joins _onDeinitialize. Dictionary.Add throws if the same spot
                // appears twice.
                _onDeinitialize += holoLocator.RegisterOnStateChanged(UpdateHoloLocatorsStates);
                _holoLocators.Add(holoLocator, holoLocatorInstance);
            }
        }

        private void UpdateHoloLocatorsStates()
        {
            // Re-applies the last requested visibility, so a spot that became occupied hides its
            // effect and a freed spot shows its effect again.
            SetHoloLocatorsActive(_holoLocatorsActive);
        }

        private SwitchableColorVfx CreateHololocator(SwitchableColorVfx prefab, Transform parent)
        {
            var locator = Instantiate(prefab, parent);
            locator.transform.localPosition = Vector3.zero;
            return locator;
        }

        new protected void Update()
        {
            // With an interval of 1, a counter of 0.25 gives a PingPong value of 0.25, so
            // percentage is 0.75. It reaches 0 at a counter of 1 and returns to 1 at 2.
            var counter = CGC.time - _capReachedStartTimeStamp;
            float percentage = Mathf.PingPong(counter, TimePeriods.capReachedBlinkInterval);
            percentage /= TimePeriods.capReachedBlinkInterval;
            percentage = 1.0f - percentage;

            if (_capReached)
            {
                _capReachedBlinking = true;

                // Animators follow the falling phase only once: below the 0.05 threshold they are
                // stopped, and they stay at Zero for the rest of the capped period.
                if (_animationState == EAnimationState.Decreasing)
                {
                    float animSpeed = percentage;
                    if (percentage < INTERPOLATION_THRESHOLD)
                    {
                        animSpeed = 0;
                        _animationState = EAnimationState.Zero;
                    }

                    _myResourceBuilding.SetAnimatorsSpeed(animSpeed);
                }

                // Tint strength is the inverse of the phase: 0 at the start and 1 at the trough.
                UpdateInterpolatingMaterials(1 - percentage);

                UpdateCapReachedHoloLocatorsAndLights();
            }
            else if (_capReachedBlinking)
            {
                // After the cap clears, the phase keeps running and animator speed and tint follow
                // it. Once the tint falls to the threshold, speed snaps to 1, the tint to 0, and
                // the locators are forced off.
                if (1 - percentage > INTERPOLATION_THRESHOLD)
                {
                    _animationState = EAnimationState.Increasing;
                }
                else
                {
                    percentage = 1;
                    _capReachedBlinking = false;
                    UpdateCapReachedHoloLocatorsAndLights(true);
                    _animationState = EAnimationState.Full;
                }

                _myResourceBuilding.SetAnimatorsSpeed(percentage);
                UpdateInterpolatingMaterials(1 - percentage);
            }
        }

        private void UpdateCapReachedHoloLocatorsAndLights(bool forceOff = false)
        {
            // Toggles at most once per blink interval; forceOff acts at once and always ends in
            // Off.
            if (CGC.time - _capReachedTimeStamp > TimePeriods.capReachedBlinkInterval || forceOff)
            {
                _capReachedTimeStamp = CGC.time;

                if (_currentState == ECapState.On || forceOff)
                {
                    // Turning off also re-runs the last selection setter to restore the normal
                    // visuals, so one of the Set...State methods must have run first to assign
                    // _lastState.
                    CapReachedBlinkDisable();
                    _currentState = ECapState.Off;
                }
                else
                {
                    CapReachedBlink();
                    _currentState = ECapState.On;
                }
            }
        }

        private void UpdateInterpolatingMaterials(float time)
        {
            var iMaterials = _myResourceBuilding.InterpolatingMaterials;
            if (iMaterials != null)
            {
                foreach (var material in iMaterials)
                {
                    material.Interpolate(_redColor, time);
                }
            }
        }

        private void CapReachedBlink()
        {
            HoloLocatorsCapReached();

            // While the building is selected, lights and emission are left to the selection
            // visuals and only the locators blink.
            if (!_isSelected)
            {
                ChangeLightsAndEmission(_redColor, 5f);
            }
        }

        private void HoloLocatorsCapReached()
        {
            ShowHoloLocators();
            SetHoloLocatorsColor(_redColor * 5f);
        }

        private void SetHoloLocatorsColor(Color? color = null)
        {
            foreach (var holoLocatorEntry in _holoLocators)
            {
                holoLocatorEntry.Value.SetColor(color);
            }
        }

        private void CapReachedBlinkDisable()
        {
            DisableHoloLocatorsCapReached();
            _lastState();
        }

        private void DisableHoloLocatorsCapReached()
        {
            HideHoloLocators();
            SetHoloLocatorsColor(null);
        }

        protected override void SetSelectedState()
        {
            base.SetSelectedState();

            // While capped, locator visibility is left to the blink cycle.
            if (!_capReached)
            {
                ShowHoloLocators();
            }

            // Stored as a wrapper so that the blink-off step can re-apply this selection state
            // later; the unselected and inactive setters do the same.
            _lastState = VirtualSetSelectedState;
        }

        private void ShowHoloLocators()
        {
            _holoLocatorsActive = true;
            SetHoloLocatorsActive(true);
        }

        private void VirtualSetSelectedState()
        {
            SetSelectedState();
        }

        private void SetHoloLocatorsActive(bool value)
        {
            foreach (var pair in _holoLocators)
            {
                // Example: selected, own cult, resourcing on and cap not reached shows effects on
                // Empty and Booked spots only; with the cap reached, occupied spots show too.
                var turnOn = _myResourceBuilding.Cult == LocalPlayer.Cult &&
                    _myResourceBuilding.ResourcingEnabled;

                var showLocator = turnOn && value && (pair.Key.IsFree || _capReached);

                pair.Value.SetActive(showLocator);
            }
        }

        protected override void SetUnselectedState()
        {
            base.SetUnselectedState();

            if (!_capReached)
            {
                HideHoloLocators();
            }

            _lastState = VirtualSetUnselectState;
        }

        private void VirtualSetUnselectState()
        {
            SetUnselectedState();
        }

        private void HideHoloLocators()
        {
            _holoLocatorsActive = false;
            SetHoloLocatorsActive(false);
        }

        protected override void SetInactiveState()
        {
            base.SetInactiveState();

            if (!_capReached)
            {
                HideHoloLocators();
            }

            _lastState = VirtualSetInactiveState;
        }

        private void VirtualSetInactiveState()
        {
            SetInactiveState();
        }

        private void OnSetCapReachedState(bool value)
        {
            // A neutral building never enters the capped display, whatever the event reports.
            if (_myResourceBuilding.Cult == Cult.NeutralCult())
            {
                value = false;
            }

            // The phase restarts only from a calm state. A cap reached again during the fade-back
            // continues from the current phase instead of jumping.
            if (!_capReached && !_capReachedBlinking)
            {
                _capReachedStartTimeStamp = CGC.time;
            }

            _capReached = value;
            // Decreasing lets Update stop the animators; Increasing lets it ease them back.
            _animationState = value ? EAnimationState.Decreasing : EAnimationState.Increasing;
        }
    }
}
