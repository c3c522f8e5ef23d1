/*
 * Links a scenery object to the building it belongs to, so the building can recolour it when its
 * cult changes. About five seconds after Start, AssignAll picks a preassigned building, or else
 * finds one below the object by raycast, or else within a 20-unit sphere. The chosen handler is
 * added once to that building's colorAdjustableObjects and its colour is refreshed. OnDestroy
 * removes it from every on-map object's list again. Subclasses override the convert hooks to
 * recolour during a conversion.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using System.Linq;
using UnityEngine;

namespace Cult
{
    public class AdjustToPlayerColorHandler : MonoBehaviour
    {
        public Building preAssignedBuilding;
        internal bool assigned = false;

        internal Cult actualConvertingCult;

        private CurveAnimation _curveAnimation;

        private const float RAY_CAST_MAX_DISTANCE = 300;

        /// <summary>
        /// Bitmask selecting physics layer 12 only, used by both the raycast and the overlap
        /// search.
        /// </summary>
        private const int BUILDING_LAYER_MASK = 4096;

        protected Building _nearestBuilding;
        
        /// <summary>
        /// Virtual so subclasses can react when the building is assigned.
        /// </summary>
        public virtual Building NearestBuilding
        {
            get => _nearestBuilding;
            set => _nearestBuilding = value;
        }
        
        internal float remainingTime = 1f;
        internal bool increasing = true;
        
        internal virtual void Start()
        {
            Initialize();
        }
        
        internal virtual void Initialize()
        {
            StartCoroutine(AssignAll());
            _curveAnimation = GetComponent<CurveAnimation>();
        }
        
        /// <summary>
        /// No-op in the base class; subclasses override it to show conversion progress.
        /// </summary>
        public virtual void ChangeObjectDuringConvert(Cult targetCult, bool increasing = true, bool force = false)
        {
            // override
        }

        /// <summary>
        /// The curve animation is optional; when the GameObject has no CurveAnimation, nothing
        /// happens.
        /// </summary>
        public virtual void ChangeObjectOnConvertFinish()
        {
            if (_curveAnimation != null)
            {
                _curveAnimation.UpdateColor();
            }
        }

        /// <summary>
        /// The handler may sit in several on-map objects' lists, so each one is cleared.
        /// </summary>
        private void OnDestroy()
        {
            foreach (var oMO in CGC.i.PersonManager.OnMapObjects)
            {
                oMO.colorAdjustableObjects.Remove(this);
            }
        }

        /// <summary>
        /// The five-second delay gives buildings and sectors time to set up before the lookup.
        /// </summary>
        public virtual IEnumerator AssignAll()
        {
            yield return new WaitForSeconds(5f);
            if (!assigned)
            {
                if (preAssignedBuilding != null)
                {
                    NearestBuilding = preAssignedBuilding;
                }

                if (NearestBuilding == null)
                {
                    // Rays start 30 units above the object and reach 300 units down, so buildings
                    // around or under it are hit. Hits without a BoundPoint become null entries
                    // and are skipped later. RaycastAll's hits are not sorted by distance.
                    IEnumerable<BoundPoint> boundPoints = Physics.RaycastAll(transform.position + new Vector3(0, 30, 0), Vector3.down, RAY_CAST_MAX_DISTANCE, BUILDING_LAYER_MASK)
                          .Select(hit => hit.transform.GetComponent<BoundPoint>());
                    // Yielding the nested coroutine waits until it has finished before
                    // NearestBuilding is checked.
                    yield return StartCoroutine(AssignNearestBuilding(boundPoints));
                    if (NearestBuilding == null)
                    {
                        boundPoints = Physics.OverlapSphere(transform.position, 20f, BUILDING_LAYER_MASK)
                              .Select(coll => coll.GetComponent<BoundPoint>());
                        yield return StartCoroutine(AssignNearestBuilding(boundPoints));
                    }
                }
                
                if (NearestBuilding != null)
                {
                    // The Contains check keeps the handler from being registered twice.
                    if (!NearestBuilding.colorAdjustableObjects.Contains(this))
                    {
                        NearestBuilding.colorAdjustableObjects.Add(this);
                    }
                    ChangeObjectOnConvertFinish();
                }
            }
        }

        /// <summary>
        /// Takes the first non-null BoundPoint and polls it every half second until its sector and
        /// building exist, then stops. Later points are never checked, even if that one keeps
        /// waiting.
        /// </summary>
        private IEnumerator AssignNearestBuilding(IEnumerable<BoundPoint> boundPoints)
        {
            foreach (var boundPoint in boundPoints)
            {
                if (boundPoint != null)
                {
                    while (boundPoint.sector == null || boundPoint.sector.building == null)
                        yield return new WaitForSeconds(.5f);

                    NearestBuilding = boundPoint.sector.building;
                    break;
                }
            }
        }
    }
}
