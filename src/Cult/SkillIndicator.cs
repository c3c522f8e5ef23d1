/*
 * Base for on-map skill indicators that follow the cursor or a hovered target and highlight
 * visible persons inside their trigger volume. Awake gives each child projector its own material
 * copy and collects the child materials, so SetColor tints this instance. Sizes go to the
 * transform scale and to the projector's orthographic size, which a coroutine can animate from a
 * start size to a final size. Activate sets the owner and cursor following, OnHover switches
 * between target and cursor, and SetPositionAndRotation applies whichever is current. Disabling or
 * destroying the object clears highlights and stops the animation.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

namespace Cult
{
    public abstract class SkillIndicator : MonoBehaviour
    {
        private Projector _projector;
        private Coroutine _startLerpIndicatorSize;
        private OnMapObject _owner;
        private OnMapObject _hoverTarget;
        /// <summary>
        /// Null until Activate, so before that SetPositionAndRotation only resets the rotation.
        /// </summary>
        private System.Action _setPosition;

        

        internal abstract bool CanBeActivated { get; }
        internal abstract void Deactivate();

        /// <summary>
        /// The child projector is looked up once; if none is found, size calls do nothing and do
        /// not search again.
        /// </summary>
        bool _projectorInitialized;
        /// <summary>
        /// By default, only persons whose identity is known to the local player are highlighted.
        /// </summary>
        internal System.Predicate<PersonObject> shouldShowParticles = unit => unit.HasKnownIdentityForLocalPlayer;

        protected List<PersonObject> _highlightedPersons = new List<PersonObject>();
        List<Material> _materials = new List<Material>();

        float _lerpOfTime = 0.037f;
        float step = 0.01f;


        protected void SetOrthographicSize(float size)
        {
            if (!_projectorInitialized)
            {
                InitializeProjector();
            }
            if(_projector != null)
            {
                _projector.orthographicSize = size;
            }
        }

        private void InitializeProjector()
        {
            _projectorInitialized = true;
            _projector = GetComponentInChildren<Projector>();
        }

        internal void InitializeOwner(OnMapObject owner)
        {
            _owner = owner;
        }

        internal virtual void Activate(OnMapObject owner)
        {
            _owner = owner;
            _setPosition = SetPositionFromCursor;
        }

        protected void Awake()
        {
            // Each projector gets a copy of its material, so tinting one indicator does not
            // recolour others that share the asset.
            var projectors = GetComponentsInChildren<Projector>();
            foreach (var projector in projectors)
            {
                Material newMat = new Material(projector.material);
                projector.material = newMat;
                _materials.Add(projector.material);
            }

            _materials.AddRange(GetComponentsInChildren<Renderer>().Select(render => render.material));
        }

        internal virtual float SetIndicatorSize(float activationDistance, float size)
        {
            // Dividing by the parent's x scale keeps the world size equal to size. With parent
            // scale 2 and size 3, the local scale is 1.5. The projector covers 1.31 × size.
            var transformScale = (1/transform.parent.lossyScale.x) * size * Vector3.one;
            transform.localScale = transformScale;
            var projectorSize = size * 1.31f;
            
            SetOrthographicSize(projectorSize);

            return projectorSize;
        }
        internal virtual float SetActionVisualisationSize(float activationDistance, float size)
        {
            var transformScale = (1 / transform.parent.lossyScale.x) * size * Vector3.one;
            transform.localScale = transformScale;
            // Unlike SetIndicatorSize, the projector size here is fixed and does not depend on
            // size.
            var projectorSize = 1.81f;

            SetOrthographicSize(projectorSize);

            return projectorSize;
        }

        internal virtual void SetPositionAndRotation()
        {
            _setPosition?.Invoke();
            transform.rotation = Quaternion.identity;
        }

        private void SetPositionFromCursor()
        {
            transform.position = Get3DMousePosition();
        }

        internal Vector3 Get3DMousePosition()
        {
            // Casts up to 300 units against a fixed layer mask; a miss returns Vector3.zero.
            var layerMask = 33280;
            RaycastHit hit;
            Ray ray = CGC.i.mainCamera.ScreenPointToRay(Input.mousePosition);
            return Physics.Raycast(ray, out hit, 300, layerMask) ? hit.point : Vector3.zero;
        }

        void OnTriggerEnter(Collider other)
        {
            PersonObject personObj = other.GetComponent<PersonObject>();
            // Needs _owner to be set through InitializeOwner or Activate before any trigger fires.
            if (personObj != null && shouldShowParticles(personObj) && _owner.CanSee(personObj))
            {
                personObj.ActivateOnMouseOverParticle();
                if (!_highlightedPersons.Contains(personObj))
                    _highlightedPersons.Add(personObj);
            }
        }

        void OnTriggerExit(Collider other)
        {
            PersonObject personObj = other.GetComponent<PersonObject>();
            if (personObj != null)
            {
                
                personObj.DeactivateOnMouseOverParticle();
            }
        }

        /// <summary>
        /// The list is not cleared here, so a later call deactivates the same persons again.
        /// </summary>
        internal void DisableHighlight()
        {
            foreach (var unit in _highlightedPersons)
            {
                unit.DeactivateOnMouseOverParticle();
            }
        }

        void OnDestroy()
        {
            DisableHighlight();
            StopLerpingIndicatorSize();
        }

        void OnDisable()
        {
            DisableHighlight();
            StopLerpingIndicatorSize();
        }

        internal void SetColor(Color color)
        {
            foreach (var mat in _materials)
            {
                mat.SetColor("_TintColor", color);
            }
        }

        public void StartLerpingIndicatorSize(float scaleOfAction, float changedScale)
        {
            // An inactive object gets no animation, and its size stays at whatever was set last.
            if (gameObject.activeSelf)
            {
                _startLerpIndicatorSize = StartCoroutine(StartLerpIndicatorSize(scaleOfAction, changedScale));
            }
        }

        public void StopLerpingIndicatorSize()
        {
            if (_startLerpIndicatorSize != null)
            {
                StopCoroutine(_startLerpIndicatorSize);
                _startLerpIndicatorSize = null;
            }
        }

        /// <summary>
        /// Grows or shrinks the projector from changedScale to scaleOfAction in steps of 0.01 s
        /// over 0.037 s: fractions 0.27, 0.54 and 0.81. The last step falls outside the guard, so
        /// the final size is set after the loop.
        /// </summary>
        IEnumerator StartLerpIndicatorSize(float scaleOfAction, float changedScale)
        {
            float counter = 0;
            while (counter < _lerpOfTime)
            {
                counter += step;
                if (counter < _lerpOfTime)
                {
                    var currentScale = Mathf.Lerp(changedScale, scaleOfAction, counter / _lerpOfTime);
                    SetOrthographicSize(currentScale);
                }

                yield return new WaitForSeconds(step);
            }
            SetOrthographicSize(scaleOfAction);
            _startLerpIndicatorSize = null;
        }

        public void Initialize(float activationDistance, float scaleOfAction, float indicatorLerpToSize)
        {
            // Animates from startSize × indicatorLerpToSize up to startSize. With size 2 the
            // projector size is 2.62, and a factor of 0.5 starts it at 1.31.
            var startSize = SetIndicatorSize(activationDistance, scaleOfAction);
            StartLerpingIndicatorSize(startSize, startSize * indicatorLerpToSize);
        }

        public void InitializeActionVisualisation(float activationDistance, float scaleOfAction, float indicatorLerpToSize)
        {
            var startSize = SetActionVisualisationSize(activationDistance, scaleOfAction);
            StartLerpingIndicatorSize(startSize, startSize * indicatorLerpToSize);
        }
        public void OnHover(UnitInput.EHoverType type, OnMapObject hoverTarget)
        {
            if (type == UnitInput.EHoverType.Enter)
            {
                _hoverTarget = hoverTarget;
                _setPosition = SetPositionFromTarget;
            }
            else if (type == UnitInput.EHoverType.Exit || type == UnitInput.EHoverType.OverFloor)
            {
                _hoverTarget = null;
                _setPosition = SetPositionFromCursor;
            }
        }
        private void SetPositionFromTarget()
        {
            transform.position = _hoverTarget.Position;
        }

    }
}
