/*
 * Cone-shaped skill indicator that aims at the 3D mouse point and, each frame, highlights the
 * persons inside a cone whose radius and angle come from the AreaSmashHitAction descriptor. Only
 * changes are applied: persons leaving the cone lose their mouse-over particle, new ones gain it,
 * and _highlightedPersons tracks the current set. Disabling clears every highlight and pauses the
 * per-frame check until the next enable.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cult
{
    public class SkillConeIndicator : SingleInstanceIndicator
    {
        [SerializeField]
        private bool _drawGizmos = false;
        private LayerMask _personsLayerMask;
        private bool _disabling = false;
        private Physics physics;
        AreaSmashHitActionDescriptor _descriptor;
        private static int _count;
        private const float CONE_INDICATOR_PROJECTOR_SIZE = 10.31f;
        private PrefabsManager _prefabsManager;
        protected override int Count
        {
            get { return _count; }
            set { _count = value; }
        }

        private PrefabsManager PrefabsManager
        {
            get
            {
                // Found once by scene search and then cached.
                if (_prefabsManager == null)
                {
                    _prefabsManager = FindObjectOfType<PrefabsManager>();
                    _prefabsManager.actionDescriptors.Add();
                }
                return _prefabsManager;
            }
        }
        private AreaSmashHitActionDescriptor Descriptor
        {
            get
            {
                // Read from the prefabs manager on every access rather than reused from
                // _descriptor.
                _descriptor = PrefabsManager.actionDescriptors.AreaSmashHitAction;
                return _descriptor;
            }
        }
        private new void Awake()
        {
            // Hides the base Awake, so that one is called explicitly first. The scale cancels the
            // parent's world x scale, giving the cone a world scale of 1.
            base.Awake();
            _personsLayerMask = GameFlowController.i.GameMechanicsParameters.layers.persons;
            transform.localScale = 1 / (transform.parent.lossyScale.x) * Vector3.one;
        }

        private void OnEnable()
        {
            _disabling = false;
        }

        private void Update()
        {
            if (!_disabling)
            {
                var personsInRange = CheckWhoIsInRange();
                // Example: highlighted {A, B} and in range {B, C} give remove [A] and add [C]; B
                // keeps its highlight without being touched.
                var listToRemove = _highlightedPersons.Except(personsInRange).ToList();
                var listToAdd = personsInRange.Except(_highlightedPersons).ToList();
                foreach (var personToRemove in listToRemove)
                {
                    personToRemove.DeactivateOnMouseOverParticle();
                    _highlightedPersons.Remove(personToRemove);
                }
                foreach (var personToAdd in listToAdd)
                {
                    personToAdd.ActivateOnMouseOverParticle();
                    _highlightedPersons.Add(personToAdd);
                }
            }
        }

        private List<PersonObject> CheckWhoIsInRange()
        {
            var persons = new List<PersonObject>();
            // Only objects on the persons layer are cast, and of those only ones carrying a
            // PersonObject are kept.
            List<GameObject> conedObjects = PhysicsExtensions.ConeCastAll(transform.position, Descriptor.coneRadius, transform.forward, Descriptor.coneAngle, _personsLayerMask);
            foreach (var go in conedObjects)
            {
                PersonObject person = go.GetComponent<PersonObject>();
                if (person != null)
                {
                    persons.Add(person);
                }
            }
            return persons;
        }

        internal override void SetPositionAndRotation()
        {
            // Turning forward toward the mouse point sets the cone direction that
            // CheckWhoIsInRange casts along.
            transform.LookAt(Get3DMousePosition());
        }

        internal override float SetIndicatorSize(float activationDistance, float size)
        {
            // Returns the fixed size without touching scale or projector; both arguments are
            // ignored.
            return CONE_INDICATOR_PROJECTOR_SIZE;
        }

        private void OnDisable()
        {
            // Set first so Update stops re-highlighting; the list is emptied from the end so
            // RemoveAt keeps the remaining indices valid.
            _disabling = true;
            for (int i = _highlightedPersons.Count - 1; i >= 0; i--)
            {
                _highlightedPersons[i].DeactivateOnMouseOverParticle();
                _highlightedPersons.RemoveAt(i);
            }
        }

        private void OnDrawGizmosSelected()
        {
            if (_drawGizmos)
            {
                Gizmos.color = Color.yellow;
                Gizmos.DrawLine(transform.position, transform.position + transform.forward * Descriptor.coneRadius);
                // Rotating by half the angle, back by the whole angle, then half again draws both
                // cone edges and leaves the rotation where it started.
                transform.Rotate(transform.up, Descriptor.coneAngle / 2);
                Gizmos.DrawLine(transform.position, transform.position + transform.forward * Descriptor.coneRadius);
                transform.Rotate(transform.up, -Descriptor.coneAngle);
                Gizmos.DrawLine(transform.position, transform.position + transform.forward * Descriptor.coneRadius);
                transform.Rotate(transform.up, Descriptor.coneAngle / 2);
            }
        }
    }
}
