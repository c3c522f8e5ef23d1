/*
 * Owns one instance of every skill-targeting indicator prefab, spawned hidden as children in
 * Awake, and shows one at a time. Initialize must supply the owning map object before SetIndicator
 * or CancelAllIndicators run, because both read its faction. SetIndicator maps a type to an
 * instance, adjusts the cursor when the local player's faction owns it, then activates and
 * positions it; after that, Update repositions it every frame unless the triggering button is
 * hovered. Hover events from the player's unit input go to the active indicator, and
 * CancelAllIndicators hides and resets everything before calling back into the map object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class SkillIndicatorsManager : MonoBehaviour
    {
        /// <summary>
        /// Chooses which spawned instance SetIndicator activates; Range and SkillSpawn share the
        /// range indicator, and None clears the active one.
        /// </summary>
        public enum EIndicatorType
        {
            Area,
            Cone,
            Ray,
            None,
            Range,
            InvisibleRange,
            SkillSpawn,
            ConvertPosition,
            AttackPosition,
            Mercy,
            ConversionRange,
            Buff,
            BlastRadius,
            BlessedShot,
            BoilingBlood,
            RocketLaunchRange
        }

        /// <summary>
        /// The one indicator currently chosen, or null; per-frame updates, hover events, size and
        /// colour calls reach only this one.
        /// </summary>
        private SkillIndicator _activeIndicator;
        private AttackPositionIndicator _attackPositionIndicator;
        private BlastRadiusIndicator _blastRadiusIndicator;
        private BlessedShotIndicator _blessedShotIndicator;
        private BoilingBloodIndicator _boilingBloodIndicator;
        private BuffIndicator _buffIndicator;
        /// <summary>
        /// Set by SetIndicator for the local faction; while true, UpdateIndicator skips
        /// repositioning, so the indicator stays where it was while the cursor is over the skill
        /// button.
        /// </summary>
        private bool _buttonHover;
        private ConvertPositionIndicator _convertPositionIndicator;
        private ConversionRangeIndicator _conversionRangeIndicator;
        private CursorManager _cursorManager;
        private KeyShortcutsManager _keyShortcutsManager;
        /// <summary>
        /// SetSpellArea and SetSpellAreaForActionVisualisation both pass this value unchanged.
        /// </summary>
        private const float INDICATOR_LERP_TO_SIZE = 0.9f;
        private SkillRangeIndicator _rangeIndicator;
        /// <summary>
        /// Every spawned indicator in spawn order, so CancelAllIndicators can hide and reset each
        /// one whichever was active.
        /// </summary>
        private List<SkillIndicator> _indicators = new List<SkillIndicator>();
        private MercyIndicator _mercyIndicator;
        private ObjectsToCreateIfNeeded _objectsToCreateIfNeeded;
        /// <summary>
        /// Collects the callbacks returned by RegisterOnHover; Deinitialize invokes them.
        /// </summary>
        private Action _onDeinitialization;
        private OnMapObject _myMapObject;
        private RocketLaunchRangeIndicator _rocketLaunchRangeIndicator;
        private SkillAreaIndicator _skillAreaIndicator;
        private SkillConeIndicator _skillConeIndicator;
        private SkillInvisibleRangeIndicator _skillInvisibleRangeIndicator;
        private SkillRayIndicator _skillRayIndicator;
        internal SkillIndicator ActiveIndicator => _activeIndicator;

        /// <summary>
        /// Fetched on first use and then cached; Awake reaches it through SpawnIndicators, so
        /// GameFlowController.i and its PrefabsManager must exist before this component awakes.
        /// </summary>
        private ObjectsToCreateIfNeeded ObjectsToCreateIfNeeded
        {
            get
            {
                if (_objectsToCreateIfNeeded == null)
                    _objectsToCreateIfNeeded = GameFlowController.i.PrefabsManager.objectsToCreateIfNeeded;
                return _objectsToCreateIfNeeded;
            }
        }

        /// <summary>
        /// Same lazy caching, from CGC.i; KeyShortcutsManager below does the same.
        /// </summary>
        private CursorManager CursorManager
        {
            get
            {
                if (_cursorManager == null) _cursorManager = CGC.i.cursorManager;
                return _cursorManager;
            }
        }

        private KeyShortcutsManager KeyShortcutsManager
        {
            get
            {
                if (_keyShortcutsManager == null) _keyShortcutsManager = CGC.i.KeyShortcutsManager;
                return _keyShortcutsManager;
            }
        }

        private void Awake()
        {
            SpawnIndicators();
        }

        public void Initialize(OnMapObject onMapObject)
        {
            // Stored first, because the hover registration and later SetIndicator and
            // CancelAllIndicators calls all read it.
            _myMapObject = onMapObject;
            var unitInput = _myMapObject.Cult.player.UnitInput;
            // When the player has no UnitInput, no hover subscription is made and OnHover is never
            // called.
            if (unitInput != null) _onDeinitialization += unitInput.RegisterOnHover(OnHover);
        }

        private void OnHover(UnitInput.EHoverType hoverType, OnMapObject hoverTarget)
        {
            if (_activeIndicator != null)
                _activeIndicator.OnHover(hoverType, hoverTarget);
        }

        public void Deinitialize()
        {
            // Runs every callback gathered in Initialize.
            if (_onDeinitialization != null) _onDeinitialization();
            _myMapObject = null;
        }

        /// <summary>
        /// Each prefab is instantiated at this object's position with no rotation and parented
        /// here, so the indicators move with the unit; all stay inactive until SetIndicator picks
        /// one.
        /// </summary>
        private void SpawnIndicators()
        {
            //range
            _rangeIndicator = Instantiate(ObjectsToCreateIfNeeded.skillRangeIndicator, transform.position,
                Quaternion.identity, transform);
            _indicators.Add(_rangeIndicator);
            //area
            _skillAreaIndicator = Instantiate(ObjectsToCreateIfNeeded.skillAreaIndicator, transform.position,
                Quaternion.identity, transform);
            _indicators.Add(_skillAreaIndicator);
            //cone
            _skillConeIndicator = Instantiate(ObjectsToCreateIfNeeded.skillConeIndicator, transform.position,
                Quaternion.identity, transform);
            _indicators.Add(_skillConeIndicator);
            //ray
            _skillRayIndicator = Instantiate(ObjectsToCreateIfNeeded.skillRayIndicator, transform.position,
                Quaternion.identity, transform);
            _indicators.Add(_skillRayIndicator);
            //invisible range
            _skillInvisibleRangeIndicator = Instantiate(ObjectsToCreateIfNeeded.skillInvisibleRangeIndicator,
                transform.position, Quaternion.identity, transform);
            _indicators.Add(_skillInvisibleRangeIndicator);

            _attackPositionIndicator = Instantiate(ObjectsToCreateIfNeeded.attackPositionIndicator,
                transform.position, Quaternion.identity, transform);
            _indicators.Add(_attackPositionIndicator);

            _convertPositionIndicator = Instantiate(ObjectsToCreateIfNeeded.convertPositionIndicator,
                transform.position, Quaternion.identity, transform);
            _indicators.Add(_convertPositionIndicator);

            _mercyIndicator = Instantiate(ObjectsToCreateIfNeeded.mercyIndicator,
                transform.position, Quaternion.identity, transform);
            _indicators.Add(_mercyIndicator);

            _blessedShotIndicator = Instantiate(ObjectsToCreateIfNeeded.blessedShotIndicator,
                transform.position, Quaternion.identity, transform);
            _indicators.Add(_blessedShotIndicator);

            _boilingBloodIndicator = Instantiate(ObjectsToCreateIfNeeded.boilingBloodIndicator,
                transform.position, Quaternion.identity, transform);
            _indicators.Add(_boilingBloodIndicator);

            _conversionRangeIndicator = Instantiate(ObjectsToCreateIfNeeded.conversionRangeIndicator,
                transform.position, Quaternion.identity, transform);
            _indicators.Add(_conversionRangeIndicator);

            _buffIndicator = Instantiate(ObjectsToCreateIfNeeded.buffIndicator,
                transform.position, Quaternion.identity, transform);
            _indicators.Add(_buffIndicator);

            _blastRadiusIndicator = Instantiate(ObjectsToCreateIfNeeded.blastRadiusIndicator,
                transform.position, Quaternion.identity, transform);
            _indicators.Add(_blastRadiusIndicator);

            _rocketLaunchRangeIndicator = Instantiate(ObjectsToCreateIfNeeded.rocketLaunchRangeIndicator,
                transform.position, Quaternion.identity, transform);
            _indicators.Add(_rocketLaunchRangeIndicator);

            foreach (var indicator in _indicators) indicator.gameObject.SetActive(false);
        }

        internal void SetIndicator(EIndicatorType type, bool buttonHover, Predicate<PersonObject> shouldShowParticles)
        {
            // Decides whether the system cursor is hidden when no button is hovered; Ray and None
            // turn this off.
            var shouldShowSpatialCursor = true;
            // Copied into CursorManager.shouldShowSpatialCursor, so the spatial cursor stays on
            // only when no indicator is chosen.
            var noSkillsActive = false;

            switch (type)
            {
                case EIndicatorType.Area:
                    _activeIndicator = _skillAreaIndicator;
                    break;

                case EIndicatorType.Cone:
                    _activeIndicator = _skillConeIndicator;
                    break;

                case EIndicatorType.Ray:
                    _activeIndicator = _skillRayIndicator;
                    shouldShowSpatialCursor = false;
                    break;

                case EIndicatorType.Range:
                    _activeIndicator = _rangeIndicator;
                    break;

                case EIndicatorType.InvisibleRange: // To be used for spells which effects are self-contained, like lightnings around the mage
                    _activeIndicator = _skillInvisibleRangeIndicator;
                    break;

                case EIndicatorType.SkillSpawn: // To be used for spells spawned at the designated location (e.g Sacred Ground)
                    _activeIndicator = _rangeIndicator;
                    break;

                case EIndicatorType.ConvertPosition: // To be used for spells that are additionaly targeted at the enemy (e.g defector)
                    _activeIndicator = _convertPositionIndicator;
                    break;

                case EIndicatorType.AttackPosition: // To be used for spells that are additionaly targeted at the enemy (e.g corrosive arrows)
                    _activeIndicator = _attackPositionIndicator;
                    break;

                case EIndicatorType.Mercy:
                    _activeIndicator = _mercyIndicator;
                    break;

                case EIndicatorType.ConversionRange:
                    _activeIndicator = _conversionRangeIndicator;
                    break;

                case EIndicatorType.Buff:
                    _activeIndicator = _buffIndicator;
                    break;

                case EIndicatorType.BlastRadius:
                    _activeIndicator = _blastRadiusIndicator;
                    break;

                case EIndicatorType.BlessedShot:
                    _activeIndicator = _blessedShotIndicator;
                    break;

                case EIndicatorType.BoilingBlood:
                    _activeIndicator = _boilingBloodIndicator;
                    break;

                case EIndicatorType.RocketLaunchRange:
                    _activeIndicator = _rocketLaunchRangeIndicator;
                    break;

                case EIndicatorType.None:
                    _activeIndicator = null;
                    shouldShowSpatialCursor = false;
                    noSkillsActive = true;
                    break;

                // Reached only by values outside the listed members; the previous active indicator
                // is kept while the spatial cursor is switched back on.
                default:
                    noSkillsActive = true;
                    break;
            }

            // Cursor state changes only for the local player's faction, so indicators of other
            // factions leave the local cursor alone.
            if (_myMapObject.IsLocalPlayerFaction)
            {
                CursorManager.shouldShowSpatialCursor = noSkillsActive;
                _buttonHover = buttonHover;

                //ensures the cursor gets set to invisible when starting an indicator through a button, then hovering away from the button
                if (shouldShowSpatialCursor && !buttonHover &&
                    KeyShortcutsManager.IsCursorVisible) CursorManager.SetCursorVisibility(false);
            }

            // When CanBeActivated is false, Activate is skipped but the indicator stays assigned,
            // so Update still calls SetPositionAndRotation on it.
            if (_activeIndicator != null && _activeIndicator.CanBeActivated)
            {
                _activeIndicator.shouldShowParticles = shouldShowParticles;
                // GetComponentInParent checks this object first, then its ancestors, for the
                // owning OnMapObject.
                _activeIndicator.Activate(transform.GetComponentInParent<OnMapObject>());
                // Positions the indicator at once, so its first visible frame already follows the
                // cursor instead of waiting for Update.
                UpdateIndicator();
            }
        }

        private void Update()
        {
            UpdateIndicator();
        }

        private void UpdateIndicator()
        {
            // Called from Update every frame and straight after activation.
            if (_buttonHover == false && _activeIndicator != null)
                _activeIndicator.SetPositionAndRotation();
        }

        /// <summary>
        /// Only the indicator chosen by SetIndicator is sized; before any choice, or after None,
        /// this does nothing.
        /// </summary>
        public void SetSpellArea(float activationDistance, float scaleOfAction)
        {
            if (_activeIndicator != null)
                _activeIndicator.Initialize(activationDistance, scaleOfAction, INDICATOR_LERP_TO_SIZE);
        }

        /// <summary>
        /// Same as SetSpellArea, but through the indicator's action-visualisation initialiser.
        /// </summary>
        public void SetSpellAreaForActionVisualisation(float activationDistance, float scaleOfAction)
        {
            if (_activeIndicator != null)
                _activeIndicator.InitializeActionVisualisation(activationDistance, scaleOfAction, INDICATOR_LERP_TO_SIZE);
        }


        public void CancelAllIndicators()
        {
            if (_activeIndicator != null)
            {
                // Deactivate goes only to the active one; the loop below hides all of them.
                _activeIndicator.Deactivate();
                _activeIndicator = null;
            }

            foreach (var indicator in _indicators)
            {
                indicator.gameObject.SetActive(false);
                // Local position goes back to zero, so each indicator reappears centred on this
                // object.
                indicator.transform.localPosition = Vector3.zero;
                indicator.StopLerpingIndicatorSize(); //prevent it from changing its size if it's still in progress
            }

            // Mirrors SetIndicator for the local faction: the system cursor is shown again if the
            // shortcuts manager reports it visible, and the spatial cursor is re-enabled.
            if (_myMapObject.IsLocalPlayerFaction)
            {
                if (KeyShortcutsManager.IsCursorVisible) CursorManager.SetCursorVisibility(true);
                CursorManager.shouldShowSpatialCursor = true;
            }

            // _myMapObject must still be set here, so this method cannot run after Deinitialize
            // has cleared it.
            _myMapObject.DeinitializeIndicatorManager();
        }

        /// <summary>
        /// Recolours only the active indicator.
        /// </summary>
        public void SetColor(Color color)
        {
            if (_activeIndicator != null)
                _activeIndicator.SetColor(color);
        }
    }
}
