/*
 * Polls the mouse every frame and turns it into hover and click events for subscribers such as
 * OrderGiver. Update runs in a fixed order: a camera ray finds the hovered map object, a second
 * ray finds a floor point usable as a destination, hover changes are raised, and then button
 * presses are classified by modifier keys and double-click timing. Clicks carry the hovered object
 * held in _mousePointing and the floor point from the same frame. Subscribers attach through the
 * Register methods, each of which returns a callback that detaches them.
 */
using System;
using Apex.WorldGeometry;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Cult
{
    public class UnitInput : MonoBehaviour
    {
        public enum EHoverType
        {
            Enter,
            Hover,
            Exit,
            OverFloor
        }

        public enum EClickType
        {
            Single,
            Double,
            Shift,
            Control,
            ShiftDouble
        }

        private Action<EHoverType, OnMapObject> _onHover;
        private Action<EClickType, OnMapObject, Vector3?> _onLeftClick;
        private Action<EClickType, OnMapObject, Vector3?> _onRightClick;

        /// <summary>
        /// Unscaled times of the last single clicks. After a double click they are reset to
        /// float.MinValue, so the next click cannot pair with it.
        /// </summary>
        private float _lastSingleLeftClickTime;
        private float _lastRightClickTime;

        /// <summary>
        /// The hovered object, which is also the target sent with every click.
        /// </summary>
        internal OnMapObject MouseOver => _mousePointing.PointingAt;

        private MousePointing _mousePointing;
        /// <summary>
        /// The floor point under the cursor. It is null when the floor ray misses or hits an area
        /// marked by InvalidDestinationComponent.
        /// </summary>
        private Vector3? _positionOnNavmesh;
        private LayerMask _mapObjectsLayerMask;
        private LayerMask _floorLayerMask;
        private MousePointerUIChecker _mousePointerUiChecker;
        private CursorManager _cursorManager;

        /// <summary>
        /// Inputs for double-click detection: right double clicks compare floor points, left double
        /// clicks compare hovered objects.
        /// </summary>
        private Vector3? _previousSingleRightClickPosition;
        private OnMapObject _previousLeftClickObject;

        /// <summary>
        /// Fetched from the current EventSystem on first use. If the component is absent, the
        /// lookup repeats on every access and yields null, which CanBeUpdated treats as the pointer
        /// not being over UI.
        /// </summary>
        private MousePointerUIChecker MousePointerUiChecker =>
            _mousePointerUiChecker == null
                ? _mousePointerUiChecker = EventSystem.current.GetComponent<MousePointerUIChecker>()
                : _mousePointerUiChecker;

        /// <summary>
        /// Read from the game parameters on every access, not cached.
        /// </summary>
        private double MaxDoubleClickInterval => GameFlowController.i.GameMechanicsParameters.timePeriods.maxDoubleClickInterval;

        private CursorManager CursorManager =>
            _cursorManager ? _cursorManager : (_cursorManager = CGC.i.cursorManager);

        private void Awake()
        {
            Initialize();
        }

        private void Initialize()
        {
            GameMechanicsParameters.Layers layers = GameFlowController.i.GameMechanicsParameters.layers;
            // Objects are hit on the persons, RecieveDirectionalLight and specialBuildings layers;
            // destinations are hit only on the floor layers.
            _mapObjectsLayerMask = layers.persons | layers.RecieveDirectionalLight | layers.specialBuildings;
            _floorLayerMask = layers.floor;

            _mousePointing = new MousePointing();
        }

        private void Update()
        {
            if (CanBeUpdated())
            {
                Vector3 pos = Input.mousePosition;
                // The screen point is projected 20 units in front of mainCamera. The ray then
                // starts at PersonManager.MainCam's position, which need not be the camera
                // FindLocationOnNavMesh uses.
                pos.z = 20f;
                Vector3 worldPos = CGC.i.mainCamera.ScreenToWorldPoint(pos);
                Vector3 origin = CGC.i.PersonManager.MainCam.transform.position;
                Ray ray = new Ray(origin, worldPos - origin);

                // Object and floor point are refreshed before hovers and clicks, so both use this
                // frame's values.
                OnMapObject foundObject = CheckRayHitsForClosestPerson(ray);
                FindLocationOnNavMesh();
                UpdateHovers(foundObject);
                UpdateClicks();
            }
        }
        
        /// <summary>
        /// When any of these checks fails, the whole frame is skipped and the hovered object stays
        /// as it was.
        /// </summary>
        private bool CanBeUpdated()
        {
            return !(CGC.i == null || CGC.i.NetworkSceneLauncher == null || !CGC.i.NetworkSceneLauncher.gameLaunched 
                                   || (MousePointerUiChecker != null && MousePointerUiChecker.isMouseOverLayer(5))
                                   || CGC.i.StoryControler.timePaused || CGC.i.StoryControler.disableOrders);
        }
        
        private OnMapObject CheckRayHitsForClosestPerson(Ray ray)
        {
            // The nearest hit within 1000 units maps to the OnMapObject on its collider or a
            // parent. A hit without one yields null, just like a miss.
            if (Physics.Raycast(ray, out RaycastHit hit, 1000f, _mapObjectsLayerMask))
            {
                return hit.collider.gameObject.GetComponentInParent<OnMapObject>();
            }

            return null;
        }

        private void FindLocationOnNavMesh()
        {
            Ray ray = CGC.i.mainCamera.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out RaycastHit hit, 1000f, _floorLayerMask))
            {
                var invalidDestinationComponent = hit.collider.GetComponent<InvalidDestinationComponent>();
                // A floor hit is rejected if its collider carries an InvalidDestinationComponent
                // that covers the whole transform or a sub-area containing the hit point.
                if (invalidDestinationComponent != null &&
                    (invalidDestinationComponent.entireTransform ||
                     invalidDestinationComponent.onlySubArea.Contains(hit.point)))
                {
                    _positionOnNavmesh = null;
                }
                else
                {
                    _positionOnNavmesh = hit.point;
                }
            }
            else
            {
                _positionOnNavmesh = null;
            }
        }

        /// <summary>
        /// A new object exits the old one and is entered only if it is shown for the local player.
        /// The same object gets Hover while shown and Exit once hidden. No object exits the current
        /// one, and OverFloor is raised only from the next frame, once nothing is hovered.
        /// </summary>
        private void UpdateHovers(OnMapObject foundObject)
        {
            if (foundObject != null)
            {
                if (foundObject != _mousePointing.PointingAt)
                {
                    if (_mousePointing.PointingAt != null)
                    {
                        OnHoverExit();
                    }

                    if (foundObject.IsShownForLocalPlayer)
                    {
                        OnHoverEnter(foundObject);
                    }
                }
                else
                {
                    if (foundObject.IsShownForLocalPlayer)
                    {
                        OnHover();
                    }
                    else
                    {
                        OnHoverExit();
                    }
                }
            }
            else
            {
                if (_mousePointing.PointingAt != null)
                {
                    OnHoverExit();
                }
                else
                {
                    OnHoverOverFloor();
                }
            }
        }

        private void OnHoverEnter(OnMapObject mapObject)
        {
            // PointingAt is set first so the event carries the new object. The object's own
            // hover-enter runs only while the cursor is visible, but the event is raised
            // regardless.
            _mousePointing.PointingAt = mapObject;
            if (CursorManager.IsCursorVisible)
            {
                mapObject.OnHoverEnter();
            }

            OnHoverInner(EHoverType.Enter);
        }

        private void OnHoverInner(EHoverType hoverType)
        {
            _onHover?.Invoke(hoverType, _mousePointing.PointingAt);
        }

        private void OnHover()
        {
            _mousePointing.PointingAt.OnHover();
            OnHoverInner(EHoverType.Hover);
        }

        private void OnHoverExit()
        {
            // PointingAt is cleared last so subscribers still receive the object being exited.
            _mousePointing.PointingAt.OnHoverExit();
            OnHoverInner(EHoverType.Exit);
            _mousePointing.PointingAt = null;
        }

        private void OnHoverOverFloor()
        {
            OnHoverInner(EHoverType.OverFloor);
        }

        private void UpdateClicks()
        {
            if (Input.GetMouseButtonDown(0))
            {
                // A double click needs the same non-null object within MaxDoubleClickInterval.
                // With an interval of 0.3 s, presses at 10.0 and 10.2 pair. A third press at 10.35
                // is single, because after the reset its time difference is huge. Control is
                // ignored on double clicks.
                if (Time.unscaledTime - _lastSingleLeftClickTime < MaxDoubleClickInterval && SameObjectWasClicked())
                {
                    if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                    {
                        DoubleLeftClickWithShift();
                    }
                    else
                    {
                        DoubleLeftClick();
                    }
                    _previousLeftClickObject = null;
                    _lastSingleLeftClickTime = float.MinValue;
                }
                else
                {
                    if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                    {
                        OnLeftClickedWithShift();
                    }
                    else if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                    {
                        LeftClickedWithControl();
                    }
                    else
                    {
                        OnLeftClick();
                    }
                    // Stored even when nothing is hovered. SameObjectWasClicked rejects null, so
                    // clicks on bare floor never pair.
                    _previousLeftClickObject = _mousePointing.PointingAt;
                    _lastSingleLeftClickTime = Time.unscaledTime;
                }
            }

            if (Input.GetMouseButtonDown(1))
            {
                // A right double click needs two floor points at most 1 unit apart, no hovered
                // object, and no modifier check.
                if (Time.unscaledTime - _lastRightClickTime < MaxDoubleClickInterval && SamePositionWasClicked()
                                                                                     && !_mousePointing.HasTarget)
                {
                    DoubleRightClick();
                    _previousSingleRightClickPosition = null;
                    _lastRightClickTime = float.MinValue;
                }
                else
                {
                    if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                    {
                        RightClickedWithShift();
                    }
                    else if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                    {
                        RightClickedWithControl();
                    }
                    else
                    {
                        OnRightClick();
                    }
                    // A null floor point is stored too, and it keeps the next press from pairing.
                    _previousSingleRightClickPosition = _positionOnNavmesh;
                    _lastRightClickTime = Time.unscaledTime;
                }
            }
        }

        private bool SameObjectWasClicked()
        {
            return _previousLeftClickObject != null && _previousLeftClickObject == _mousePointing.PointingAt;
        }

        private void OnLeftClick()
        {
            LeftClick(EClickType.Single);
        }

        private void LeftClick(EClickType clickType)
        {
            Click(_onLeftClick, clickType);
        }

        /// <summary>
        /// Every click carries the hovered object and the floor point; either may be null.
        /// </summary>
        private void Click(Action<EClickType, OnMapObject, Vector3?> click, EClickType clickType)
        {
            click?.Invoke(clickType, _mousePointing.PointingAt, _positionOnNavmesh);
        }

        private void DoubleLeftClickWithShift()
        {
            LeftClick(EClickType.ShiftDouble);
        }

        private void DoubleLeftClick()
        {
            LeftClick(EClickType.Double);
        }

        private void OnLeftClickedWithShift()
        {
            LeftClick(EClickType.Shift);
        }

        private void LeftClickedWithControl()
        {
            LeftClick(EClickType.Control);
        }

        private bool SamePositionWasClicked()
        {
            // Compares the squared distance with 1. For example, (0,0,0) and (0.6,0,0.8) give 1.0
            // and count as the same spot, while (0,0,0) and (1,0,1) give 2.0 and do not.
            bool positionsOk = _previousSingleRightClickPosition != null && _positionOnNavmesh != null;
            return positionsOk && (_previousSingleRightClickPosition.Value - _positionOnNavmesh.Value).sqrMagnitude <=
                1f;
        }

        private void RightClick(EClickType clickType)
        {
            Click(_onRightClick, clickType);
        }

        private void DoubleRightClick()
        {
            RightClick(EClickType.Double);
        }

        private void OnRightClick()
        {
            RightClick(EClickType.Single);
        }

        private void RightClickedWithControl()
        {
            RightClick(EClickType.Control);
        }

        private void RightClickedWithShift()
        {
            RightClick(EClickType.Shift);
        }

        /// <summary>
        /// Returns a closure that removes the same handler.
        /// </summary>
        internal Action RegisterOnHover(Action<EHoverType, OnMapObject> onHover)
        {
            _onHover += onHover;
            return () => _onHover -= onHover;
        }

        internal Action RegisterOnRightClick(Action<EClickType, OnMapObject, Vector3?> onRightClick)
        {
            _onRightClick += onRightClick;
            return () => _onRightClick -= onRightClick;
        }

        internal Action RegisterOnLeftClick(Action<EClickType, OnMapObject, Vector3?> onLeftClick)
        {
            _onLeftClick += onLeftClick;
            return () => _onLeftClick -= onLeftClick;
        }
    }
}
