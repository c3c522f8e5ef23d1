/*
 * Recolors a building's child lights, mesh emission and particle tint to show hover, selection and
 * inactive states. Start reads the normal and hover colors from the runtime color coding. It then
 * finds the parent Building and subscribes to its hover, select, deselect and disable events, and
 * shows the unselected look. Hover enter and exit switch between the hover and normal colors only
 * while the building is not selected, and deselect returns it to normal. Holding the left mouse
 * button while hovering shows the normal color; releasing it restores the hover look and plays a
 * click sound.
 */
using System;
using UnityEngine;

namespace Cult
{
    public class BuildingSelectionVisualisation : MonoBehaviour
    {
        /// <summary>
        /// Collects the Action that each Building registration call returns into one multicast
        /// delegate, which Deinitialize invokes in registration order.
        /// </summary>
        protected Action _onDeinitialize;

        protected const float MULTIPLIER = 5f;

        protected bool _isSelected = false;

        /// <summary>
        /// Added to _buttonPressedTime on each hold step. Because it is above 1, one step ends the
        /// hold loop and drives Lerp straight to its end color.
        /// </summary>
        private const float BUTTON_PRESSED_TIME_STEP = 2f;
        private const float BUTTON_PRESSED_STEP_DELAY = 0.01f;

        private Color _onHoverColor;
        private Color _normalColor;

        private Color _onHoverHealingParticleColor;
        private Color _normalHealingParticleColor;

        private float _buttonPressedTime = 0f;
        private float _lastStepChangeTime = 0f;

        private Light[] _selectionLights;
        private MeshRenderer[] _selectionMeshes;
        private ParticleSystemRenderer[] _HQHealingParticles;

        /// <summary>
        /// Found on first use and cached, so children added later are not picked up.
        /// </summary>
        private Light[] SelectionLights
        {
            get
            {
                if (_selectionLights == null)
                {
                    _selectionLights = GetComponentsInChildren<Light>();
                }
                return _selectionLights;
            }
        }

        private MeshRenderer[] SelectionMeshes
        {
            get
            {
                if (_selectionMeshes == null)
                {
                    _selectionMeshes = GetComponentsInChildren<MeshRenderer>();
                }
                return _selectionMeshes;
            }
        }

        private ParticleSystemRenderer[] HQHealingParticles
        {
            get
            {
                if (_HQHealingParticles == null)
                {
                    _HQHealingParticles = GetComponentsInChildren<ParticleSystemRenderer>();
                }
                return _HQHealingParticles;
            }
        }

        // Use this for initialization
        protected virtual void Start()
        {
            _normalColor = CGC.i.colorCoding.runtimeColors.buildingSelection.normalColor;
            _onHoverColor = CGC.i.colorCoding.runtimeColors.buildingSelection.onHoverColor;

            _normalHealingParticleColor = CGC.i.colorCoding.runtimeColors.buildingSelection.normalHQParticleColor;
            _onHoverHealingParticleColor = CGC.i.colorCoding.runtimeColors.buildingSelection.onHoverHQParticleColor;

            // Scales the normal color once by 5, alpha included, so a grey of 0.2 per channel
            // becomes 1.0 for the normal lights and emission.
            _normalColor *= MULTIPLIER;

            Initialize();
            SetUnselectedState();
        }

        private void Initialize()
        {
            Building myBuilding = GetComponentInParent<Building>();

            if (myBuilding != null)
            {
                SetBuildingDependencies(myBuilding);
            }
        }

        protected virtual void SetBuildingDependencies(Building myBuilding)
        {
            RegisterOnEvents(myBuilding);
        }

        private void RegisterOnEvents(Building myBuilding)
        {
            _onDeinitialize += myBuilding.RegisterOnHoverEnter(OnHoverEnter);
            _onDeinitialize += myBuilding.RegisterOnHover(OnHover);
            _onDeinitialize += myBuilding.RegisterOnHoverExit(OnHoverExit);

            _onDeinitialize += myBuilding.RegisterOnSelect(OnSelect);
            _onDeinitialize += myBuilding.RegisterOnDeselect(OnDeselect);

            _onDeinitialize += myBuilding.RegisterOnDisable(OnDisable);
        }

        internal void OnHoverEnter()
        {
            if (_isSelected == false)
            {
                SetSelectedState();
            }
        }

        protected virtual void SetSelectedState()
        {
            // Hover emission and particle tint are scaled by 5 here, while the normal state passes
            // no multiplier because _normalColor was already scaled in Start.
            ChangeLightsAndEmission(_onHoverColor, MULTIPLIER);
            ChangeHQHealingParticles(_onHoverHealingParticleColor, MULTIPLIER);
        }

        protected void ChangeLightsAndEmission(Color colorToSet, float multiplier = 1f)
        {
            if (SelectionLights != null)
            {
                foreach (Light selectionLight in SelectionLights)
                {
                    selectionLight.color = colorToSet;
                }
            }
            if (SelectionMeshes != null)
            {
                foreach (MeshRenderer selectionMesh in SelectionMeshes)
                {
                    // Renderer.material gives this renderer its own material instance, so other
                    // objects sharing the asset keep their emission.
                    selectionMesh.material.SetColor("_EmissionColor", colorToSet * multiplier);
                }
            }
        }

        protected void ChangeHQHealingParticles(Color colorToSet, float multiplier = 1f)
        {
            if (HQHealingParticles != null)
            {
                foreach (var item in HQHealingParticles)
                {
                    item.material.SetColor("_TintColor", colorToSet * multiplier);
                }
            }
        }

        private void OnHover()
        {
            if (Input.GetMouseButton(0))
            {
                // OnLeftMouseButtonHold sets _lastStepChangeTime to now and pushes
                // _buttonPressedTime to 2. This loop therefore runs at most once per call, and not
                // again until release resets the time to 0.
                while (CGC.time - _lastStepChangeTime > BUTTON_PRESSED_STEP_DELAY && _buttonPressedTime < 1f)
                {
                    OnLeftMouseButtonHold();
                }
            }

            // On release the counter resets, so the next hold steps again, and the hover colors
            // return.
            if (Input.GetMouseButtonUp(0))
            {
                _buttonPressedTime = 0;
                SetSelectedState();

                AudioController.AudioSfxClickOnBuilding();
            }
        }

        private void OnLeftMouseButtonHold()
        {
            _buttonPressedTime += BUTTON_PRESSED_TIME_STEP;
            _lastStepChangeTime = CGC.time;

            foreach (Light selectionLight in SelectionLights)
            {
                // Lerp clamps t to 1, so with the time at 2 the lights take _normalColor.
                selectionLight.color = Color.Lerp(_onHoverColor, _normalColor, _buttonPressedTime);
            }
            foreach (MeshRenderer selectionMesh in SelectionMeshes)
            {
                selectionMesh.material.SetColor("_EmissionColor", _normalColor);
            }
        }

        private void OnHoverExit()
        {
            if (_isSelected == false)
            {
                SetUnselectedState();
            }
        }

        protected virtual void SetUnselectedState()
        {
            ChangeLightsAndEmission(_normalColor);
            ChangeHQHealingParticles(_normalHealingParticleColor);
        }

        public virtual void OnSelect(OnMapObject mapObject)
        {
            // Only sets the flag. The current hover colors stay, and the flag stops OnHoverExit
            // from resetting them.
            _isSelected = true;
        }

        internal virtual void OnDeselect(OnMapObject mapObject)
        {
            _isSelected = false;
            SetUnselectedState();
        }

        /// <summary>
        /// Unity calls this when the component is disabled, and it is also registered for the
        /// Building's disable event, so either path blacks out lights, emission and particles.
        /// </summary>
        private void OnDisable()
        {
            SetInactiveState();
        }

        protected virtual void SetInactiveState()
        {
            ChangeLightsAndEmission(Color.black);
            ChangeHQHealingParticles(Color.black);
        }

        private void Deinitialize()
        {
            if (_onDeinitialize != null)
            {
                _onDeinitialize();
            }
        }
    }
}
