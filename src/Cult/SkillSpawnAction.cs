/*
 * The base for skills that spawn a unit at a ground point. While active, a hologram of the unit
 * follows the cursor on the terrain. It turns the wrong-area colour over unwalkable ground or
 * other objects, and the range indicator turns the in-range or out-of-range colour. Subclasses
 * call SpawnHologramModel on activation, then ApproachToSpawnPosition and StartSpawning on
 * execution. UnActivateAction destroys the hologram. SkillSpawnExists locks the skill and replaces
 * its locked reason while a spawn exists. Stats shown for the skill come from the spawned person
 * type's descriptor.
 */
using UnityEngine;
using Apex;
using Object = UnityEngine.Object;
using System.Collections.Generic;

namespace Cult
{
    public abstract class SkillSpawnAction : AreaSkillAction
    {
        /// <summary>
        /// The preview instance. It stays null until a subclass calls SpawnHologramModel.
        /// </summary>
        protected SkillSpawn _hologramModel;
        /// <summary>
        /// Set by subclasses; used for the indicator range of the hologram and of the spawn.
        /// </summary>
        protected float _indicatorSize;
        private Color? _normalColor;
        private Color? _wrongAreaColor;
        private SkillSpawnParticles _skillSpawnParticles;
        private Shader _holoShader;
        private Camera _mainCamera;
        private PersonTypeDescriptor _spawnPersonDescriptor;
        private StatisticsData _statisticsData;
        /// <summary>
        /// Materials on the hologram that ChangeModelColor recolours; filled by SpawnHologramModel.
        /// </summary>
        List<Material> modelMaterials = new();

        /// <summary>
        /// True while the cursor is over an on-map object. The hover handlers set it and
        /// UnActivateAction clears it.
        /// </summary>
        protected bool _hoveringObject;
        string _colorPropertyName = "_FresnelColor";

        protected abstract EPersonType SpawnPersonType { get; }
        protected abstract bool SkillSpawnExists { get; }

        protected SkillSpawnParticles SkillSpawnParticles
        {
            get
            {
                if (_skillSpawnParticles == null)
                {
                    _skillSpawnParticles = GameFlowController.i.PrefabsManager.Particles.skillsParticles.skillSpawnParticles;
                }
                return _skillSpawnParticles;
            }
        }
        /// <summary>
        /// Read once from the shared hologram material's fresnel colour, then cached.
        /// </summary>
        private Color NormalColor
        {
            get
            {
                if(!_normalColor.HasValue)
                {
                    _normalColor = GameFlowController.i.PrefabsManager.Materials.skillSpawnHologramMaterial.GetColor(_colorPropertyName);
                }
                return _normalColor.Value;
            }
        }
        private Color WrongAreaColor
        {
            get
            {
                // Parsed once; if parsing fails, the cached fallback is a default Color with all
                // channels zero.
                _wrongAreaColor ??= ColorUtility.TryParseHtmlString("#880003", out var color) ? color : new Color();
                return _wrongAreaColor.Value;
            }
        }
        /// <summary>
        /// Cached after the first successful lookup; while the shader is not found, each read
        /// searches again.
        /// </summary>
        private Object HoloShader
        {
            get
            {
                if (_holoShader == null)
                {
                    _holoShader = Shader.Find("Custom/Hologram AS");
                }
                return _holoShader;
            }
        }

        private Camera MainCamera
        {
            get
            {
                if(_mainCamera == null)
                {
                    _mainCamera = CGC.i.mainCamera;
                }
                return _mainCamera;
            }
        }

        /// <summary>
        /// The descriptor is looked up on first use and then cached.
        /// </summary>
        private PersonTypeDescriptor SpawnPersonDescriptor => _spawnPersonDescriptor ??= PrefabsManager.onMapObjectDescriptors.personDescriptors.FindByType(SpawnPersonType);

        /// <summary>
        /// Also locked while this skill's spawned unit exists.
        /// </summary>
        protected override bool IsLockedByDefault => base.IsLockedByDefault 
                                                    || SkillSpawnExists;

        internal override MainStatisticsData MainStatisticsData => SpawnPersonDescriptor.MainStatisticsData;

        /// <summary>
        /// Built once: the spawned person's stats, plus the skill's duration.
        /// </summary>
        internal override StatisticsData StatisticsData => _statisticsData ??= new StatisticsData(SpawnPersonDescriptor.StatisticsData)
                                                        {
                                                            ActionStatistics = new ActionStatistics
                                                            (
                                                                duration: new StatData(descriptor.durationTime, StatData.EModifier.None)
                                                            )
                                                        };

        public SkillSpawnAction()
        {}

        public SkillSpawnAction(OnMapObject actingOnMapObject, PossibleActions actionType, int x = 0)
            : base(actingOnMapObject, actionType, 0)
        {
            _activateCooldownManually = true;
        }

        protected void SpawnHologramModel(SkillSpawn modelPrefab)
        {
            // Placed at the current cursor terrain point, so it does not appear at the origin
            // first.
            _hologramModel = Object.Instantiate(modelPrefab, GetCurrentMouseWorldPosition(), Quaternion.identity);
            var renderers = _hologramModel.GetComponentsInChildren<Renderer>();
            foreach (Renderer rend in renderers)
            {
                // Only renderers using the hologram shader get the shared hologram material, so
                // other parts keep their look.
                if (rend.material.shader == HoloShader)
                {
                    rend.material = GameFlowController.i.PrefabsManager.Materials.skillSpawnHologramMaterial;
                    modelMaterials.Add(rend.material);
                }
            }
            // The preview starts with an empty progress bar.
            _hologramModel.SetProgressBar(0);
        }

        /// <summary>
        /// Casts from the main camera through the cursor against the terrain layer, up to 1000
        /// units. A miss returns Vector3.zero, which IsDistanceCorrect treats as out of range.
        /// </summary>
        private Vector3 GetCurrentMouseWorldPosition()
        {
            RaycastHit hitInfo;
            bool success = MainCamera.ScreenToLayerHit(Input.mousePosition, Apex.WorldGeometry.Layers.terrain, 1000f, out hitInfo);
            return success ? hitInfo.point : Vector3.zero;
        }

        /// <summary>
        /// Moves the preview with the cursor and shows walkability and range by colour.
        /// </summary>
        internal override void OnMouseNotOverObject()
        {
            if (ShouldUpdateActivatedAction() && _hologramModel != null)
            {
                var hitLocation = GetCurrentMouseWorldPosition();
                _hologramModel.transform.position = hitLocation;
                ChangeModelColor(MovementCommander.IsWalkable(hitLocation) ? NormalColor : WrongAreaColor);
                ChangeIndicatorColor(hitLocation);
            }
        }

        /// <summary>
        /// Returns false while the actor is already approaching to perform this action, so the
        /// preview stops following the cursor after the order is given.
        /// </summary>
        private bool ShouldUpdateActivatedAction()
        {
            return ActingPersonObject.approachedAction == null || !ActingPersonObject.approachedAction.Equals(this);
        }

        private void ChangeIndicatorColor(Vector3 mouseWorldPosition)
        {
            // Only the local player's unit changes its indicator colour.
            if (ActingPersonObject.Cult.player == LocalPlayer)
            {
                if(IsDistanceCorrect(mouseWorldPosition))
                {
                    ActingOnMapObject.IndicatorsManager.SetColor(GameFlowController.i.GameMechanicsParameters.colors.skillIndicators.inRangeColor);
                }
                else
                {
                    ActingOnMapObject.IndicatorsManager.SetColor(GameFlowController.i.GameMechanicsParameters.colors.skillIndicators.outsideRangeColor);
                }
            }            
        }

        /// <summary>
        /// Positions within 0.1 of the world origin are rejected, which covers the raycast miss
        /// value. Otherwise the target must be within activationDistance: with a distance of 10, a
        /// point 8 away passes and one 12 away fails.
        /// </summary>
        protected bool IsDistanceCorrect(Vector3 targetPosition)
        {
            return  targetPosition.magnitude > 0.1f 
                    && (targetPosition - ActingOnMapObject.transform.position).magnitude <= activationDistance;
        }
        
        private void ChangeModelColor(Color toSet)
        {
            foreach (var mat in modelMaterials)
            {
                mat.SetColor(_colorPropertyName, toSet);
            }
        }

        /// <summary>
        /// Leaving an object clears the hover flag and restores the normal preview colour.
        /// </summary>
        internal override void OnMouseExitWhenActive(OnMapObject overThis)
        {
            if (ShouldUpdateActivatedAction())
            {
                _hoveringObject = false;
                ChangeModelColor(NormalColor);
            }
        }

        /// <summary>
        /// Unlike OnMouseNotOverObject, this does not check that the hologram exists.
        /// </summary>
        internal override void OnHoverWhenActionIsActivated(OnMapObject overThis)
        {
            if (ShouldUpdateActivatedAction())
            {
                _hoveringObject = true;
                var hitLocation = GetCurrentMouseWorldPosition();
                ChangeModelColor(WrongAreaColor);
                _hologramModel.transform.position = hitLocation;
                ChangeIndicatorColor(hitLocation);
            }
        }

        /// <summary>
        /// Creates the spawn at the target and starts it for durationTime with the shared ending
        /// effect. It registers the actor's OnSkillSpawned and plays the actor's spawning
        /// animation. The spawn is returned so callers can add more callbacks.
        /// </summary>
        protected SkillSpawn StartSpawning(SkillSpawn prefab, EPersonType spawningType, float indicatorRange, SpawningAnimation animation)
        {
            var skillSpawn = Object.Instantiate(prefab, TargetOfActionPosition, Quaternion.identity);
            skillSpawn.gameObject.transform.position = TargetOfActionPosition;
            skillSpawn.SetIndicatorRange(indicatorRange);
            skillSpawn.Spawn(ActingPersonObject, durationTime, SkillSpawnParticles.skillSpawnEndingEffect, spawningType);
            skillSpawn.RegisterOnSpawned(ActingPersonObject.OnSkillSpawned);
            ActingPersonObject.StartSpawningSkill(animation);
            return skillSpawn;
        }

        protected void ApproachToSpawnPosition()
        {
            var toTarget = TargetOfActionPosition - ActingPersonObject.transform.position;
            // Stops 5 units short along the line to the target: from the origin toward a target 20
            // units along x, the destination is 15. For a target nearer than 5 units, the factor
            // is negative and the destination lies on the opposite side of the actor.
            var place = ActingPersonObject.transform.position + toTarget.normalized * (toTarget.magnitude - 5);
            ActingMapObject.movementCommander.NewDestination(place);
        }

        internal override void UnActivateAction(bool wasCancelled = true)
        {
            base.UnActivateAction(wasCancelled);
            _hoveringObject = false;
            if (_hologramModel != null)
            {
                // Destroy is deferred, but Unity's null check treats the hologram as null
                // afterwards, so subclasses can create a new one.
                Object.Destroy(_hologramModel.gameObject);
            }
        }
        
        internal override string LockedReason(out CultButton.ButtonState buttonState, out EDescriptionState descriptionState)
        {
            string ret = base.LockedReason(out buttonState, out descriptionState);
            if (SkillSpawnExists)
            {
                // While a spawn exists, the base reason is overridden with the SkillSpawn
                // condition key, and the button shows as unavailable.
                buttonState = CultButton.ButtonState.Unavailable;
                descriptionState = EDescriptionState.Blocked;
                ret = "Condition|SkillSpawn";
            }
            return ret;
        }

        /// <summary>
        /// Passed to ActingPersonObject.StartSpawningSkill to choose the actor's spawning
        /// animation.
        /// </summary>
        public enum SpawningAnimation
        {
            Hacking,
            DroneStart,
            None,
            Turret
        }
    }
}
