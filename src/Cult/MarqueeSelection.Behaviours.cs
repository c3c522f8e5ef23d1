/*
 * Drag-box (marquee) selection of the local player's units. Update runs Selection each frame
 * unless the escape menu stack has entries. Holding the left button records the press point and
 * turns into a drag once the cursor moves past DragDither pixels. During a drag it raycasts the
 * box corners onto the world and previews which registered unit transforms fall inside. Releasing
 * commits the preview into _currentSquad and hands it to the OrderGiver. Holding AddKeyCode merges
 * with, or toggles against, the already selected squad. Initialize must run before input arrives,
 * because it creates the selection list, the texture and _currentSquad.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cult;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Cult
{
    public partial class MarqueeSelection
    {
        /// <summary>
        /// Becomes true only after the drag threshold is passed, and is reset on every release.
        /// </summary>
        public bool IsDragging { get; set; }

        /// <summary>
        /// Set by a press that did not start over UI layer 5, and reset on release.
        /// </summary>
        public bool IsDown { get; set; }

        /// <summary>
        /// Preview set rebuilt on every drag frame; at the end of each pass it becomes
        /// _selectedUnits as the same list object, not a copy.
        /// </summary>
        public List<OnMapObject> ObjectsWhichISetPicked = new List<OnMapObject>();

        protected GameMechanicsParameters GameMechanicsParameters
        {
            get
            {
                if (_gameMechanicsParameters == null)
                {
                    _gameMechanicsParameters = GameFlowController.i.GameMechanicsParameters;
                }
                return _gameMechanicsParameters;
            }
        }

        private MousePointerUIChecker MousePointerUiChecker
        {
            get
            {
                if (_uiChecker == null)
                {
                    _uiChecker = EventSystem.current.gameObject.GetComponent<MousePointerUIChecker>();
                }
                return _uiChecker;
            }
        }

        private MouseCamera MouseCamera
        {
            get
            {
                if (_mc == null)
                {
                    _mc = CGC.i.mouseCamera;
                }
                return _mc;
            }
        }

        /// <summary>
        /// Re-fetched whenever the cached camera is disabled or inactive, so a camera switch is
        /// picked up on the next access.
        /// </summary>
        private Camera MainCam
        {
            get
            {
                if (_mainCam == null || !_mainCam.enabled || !_mainCam.gameObject.activeInHierarchy)
                {
                    _mainCam = CGC.i.mainCamera;
                }
                return _mainCam;
            }
        }

        /// <summary>
        /// Registry of transforms tested against the box; each is either a ModelCorner or an object
        /// carrying an OnMapObject.
        /// </summary>
        private List<Transform> UnitCornersOnScreen
        {
            get { return _unitCornersOnScreen ?? (_unitCornersOnScreen = new List<Transform>()); }
        }

        /// <summary>
        /// start.x minus up.x, so it is negative when dragging to the right.
        /// </summary>
        private float Width
        {
            get { return _startDragLocation.x - _upLocation.x; }
        }

        /// <summary>
        /// The Screen.height terms cancel, leaving up.y minus start.y. Example: start y 300 and up
        /// y 100 give -200.
        /// </summary>
        private float Height
        {
            get 
            {
                return Screen.height - _startDragLocation.y - Screen.height + _upLocation.y; 
            }
        }

        /// <summary>
        /// Pixel distance the cursor must move from the press point before a press counts as a
        /// drag.
        /// </summary>
        public int DragDither = 20;

        private Squad SelectedSquad
        {
            // Cached on first access, so a later reassignment of the player's SelectedSquad
            // property is not seen here.
            get { return _selectedSquad ?? (_selectedSquad = CGC.i.PlayersControler.localPlayer.SelectedSquad); }
        }

        public void OnGUI()
        {
            // The box is drawn only during a drag while the UI holds neither a minion nor a squad.
            if (CGC.i.uiController != null && CGC.i.uiController.minionHeld == null && CGC.i.uiController.squadHeld == null && IsDragging)
            {
                var wdt = _startDragLocation.x - _downLocation.x; //calculate the width
                // Mouse positions have their origin at the bottom-left and GUI rects at the
                // top-left, hence the Screen.height flips; the rect is anchored at the current
                // cursor and spans back to the press point.
                var hgt = Screen.height - _startDragLocation.y - (Screen.height - _downLocation.y); //calculate the height

                Rect MarqueeArea = new Rect(_downLocation.x, Screen.height - _downLocation.y, wdt, hgt);

                DrawHollowRect(MarqueeArea, 1, OutlineColor);
            }
        }

        private void Awake()
        {
            // Registering in Awake lets other objects find this component before Start runs.
            CGC.i.marqueeSelection = this;
            enemyUnitsSelected = new List<OnMapObject>();
        }

        public void Initialize(OrderGiver orderGiver, Cult cult)
        {
            _orderGiver = orderGiver;
            _selectedUnits = new List<OnMapObject>();
            // A 1x1 white texture that DrawHollowRect tints through GUI.color.
            _whiteTex = new Texture2D(1, 1);
            _whiteTex.SetPixel(0, 0, new Color(1.0f, 1.0f, 1.0f, 1.0f));
            _whiteTex.Apply();
            _currentSquad = new Squad(cult);
            _mouseButtonObserverReady = true;
        }

        public void Start()
        {
            // Requires PlayersControler.localPlayer to be set by the time Start runs.
            _backupSquad = new Squad(CGC.i.PlayersControler.localPlayer.Cult);
            // Overrides any inspector value of AddKeyCode with LeftShift.
            AddKeyCode = KeyCode.LeftShift;
        }

        public void Update()
        {
            if (MouseCamera != null)
            {
                if (!CGC.i.escapeMenuStack.HasAny)
                {
                    Selection();
                }
                else if (MouseCamera.squadSelecting)
                {
                    OnLeftMouseButtonUp();
                }
            }
        }

        #region Left Mouse Button Commands

        private void Selection()
        {
            if (Input.GetMouseButton(0))
            {
                OnLeftMouseButton();
            }

            if (Input.GetMouseButtonUp(0))
            {
                OnLeftMouseButtonUp();
            }
        }

        private void OnLeftMouseButton()
        {
            // The camera is told a squad selection is under way only once the level has
            // initialized; this happens even when the press then turns out to be over UI.
            if (!MouseCamera.squadSelecting && CGC.i.NetworkSceneLauncher.LevelInitialized)
            {
                MouseCamera.squadSelecting = true;
            }

            // Updated on every held frame, so despite the name it tracks the current cursor, not
            // the press point.
            _downLocation = Input.mousePosition;

            if (!IsDown)
            {
                // A press that starts over UI layer 5 is ignored; IsDown stays false, so the same
                // check repeats on the next held frame.
                if (MousePointerUiChecker.isMouseOverLayer(5))
                {
                    return;
                }

                IsDown = true;
                _startDragLocation = _downLocation;
            }

            _upLocation = Input.mousePosition;

            // sqrMagnitude above 5 means more than about 2.24 px. The else branch also runs on
            // every frame once dragging, because this condition then fails; it re-raycasts the
            // start corner and clears _selectedUnits before the preview rebuilds it.
            if (!IsDragging && (_startDragLocation - _upLocation).sqrMagnitude > 5)
            {
                // _downLocation and _upLocation are equal here, so this measures press point to
                // cursor against DragDither.
                IsDragging = HasStartedDragging(_startDragLocation, _downLocation);
            }
            else
            {
                _topLeft = ScreenRaycastPoint(_startDragLocation);
                _selectedUnits.Clear();
            }

            // if dragging has begun, and while the LMB is down 
            if (IsDragging)
            {
                GetOtherCorners();
                ShowSelectedUnitsInArea();
            }
        }

        private bool HasStartedDragging(Vector2 v1, Vector2 v2)
        {
            return Vector2.Distance(v1, v2) > DragDither;
        }

        /// <summary>
        /// This is for ending the drag, and query the selection!
        /// </summary>
        private void OnLeftMouseButtonUp()
        {
            // if the mouse button was pressed, and unpressed, that means we can release the area
            if (IsDown && IsDragging)
            {
                _upLocation = Input.mousePosition;

                // if dragging was happening, and just ended
                if (IsDragging)
                {
                    GetOtherCorners();
                    // query selection area, and show as selected units
                    SelectUnitsInArea();
                }
            }

            // Resets run on every release, even one without a drag, and ShowSquadSelection is
            // always called afterwards.
            IsDragging = false;
            IsDown = false;
            MouseCamera.squadSelecting = false;

            _orderGiver.ShowSquadSelection();
        }
        #endregion

        /// <summary>
        /// Called by units to register themselves for box tests; a transform that is already
        /// registered is not added twice.
        /// </summary>
        public void FillAllUnits(Transform unitToAdd)
        {
            if (!UnitCornersOnScreen.Contains(unitToAdd))
            {
                UnitCornersOnScreen.Add(unitToAdd);
            }
        }

        public void GetOtherCorners()
        {
            // Example: start (100,300) and up (400,100) give Width -300 and Height -200, so
            // bottomLeft is cast from (100,100) and topRight from (400,300). topLeft comes from
            // the press point.
            _bottomRight = ScreenRaycastPoint(_upLocation);
            _bottomLeft = ScreenRaycastPoint(new Vector2(_upLocation.x + Width, _upLocation.y));
            _topRight = ScreenRaycastPoint(new Vector2(_upLocation.x, _upLocation.y - Height));
        }

        public void RemoveAllNulls()
        {
            UnitCornersOnScreen.RemoveAll(x => x == null);
        }

        public void RemoveFromAllUnits(Transform obj)
        {
            if (UnitCornersOnScreen.Contains(obj))
            {
                UnitCornersOnScreen.Remove(obj);
            }
        }

        private Vector3 ScreenRaycastPoint(Vector2 screenPosition)
        {
            // The ray reaches 1000 units and can hit only layers 9 and 15; the bool result is not
            // checked and the stored hit's point is returned.
            const int mask = (1 << 9) + (1 << 15);

            Physics.Raycast(MainCam.ScreenPointToRay(screenPosition), out _hit, 1000, mask);

            return _hit.point;
        }

        /// <summary>
        /// Draws the left, top, right and bottom edges, then a fill at 8% of the colour's alpha,
        /// and restores the previous GUI.color afterwards.
        /// </summary>
        public void DrawHollowRect(Rect r, float thickness, Color col)
        {
            if (thickness > 0.0f)
            {
                Color existingGUIColor = GUI.color;
                GUI.color = col;

                if (_whiteTex != null)
                {
                    GUI.DrawTexture(new Rect(r.x, r.y, thickness, r.height), _whiteTex);
                    GUI.DrawTexture(new Rect(r.x, r.y, r.width, thickness), _whiteTex);
                    GUI.DrawTexture(new Rect(r.x + r.width - thickness, r.y, thickness, r.height), _whiteTex);
                    GUI.DrawTexture(new Rect(r.x, r.y + r.height - thickness, r.width, thickness), _whiteTex);
                    GUI.color = new Color(col.r, col.g, col.b, col.a * 0.08f);
                    GUI.DrawTexture(new Rect(r.x, r.y, r.width, r.height), _whiteTex);
                }
                GUI.color = existingGUIColor;
            }
        }

        private void ShowSelectedUnitsInArea()
        {
            Vector3[] polygon = new Vector3[4];
            // World corners are projected back to screen space, so the box follows the ground if
            // the camera moves mid-drag. Screen x and y go into x and z with y at 0, the same
            // layout used for each unit's point below.
            polygon[0] = new Vector3(MainCam.WorldToScreenPoint(_topLeft).x, 0, MainCam.WorldToScreenPoint(_topLeft).y);
            polygon[1] = new Vector3(MainCam.WorldToScreenPoint(_topRight).x, 0, MainCam.WorldToScreenPoint(_topRight).y);
            polygon[2] = new Vector3(MainCam.WorldToScreenPoint(_bottomRight).x, 0, MainCam.WorldToScreenPoint(_bottomRight).y);
            polygon[3] = new Vector3(MainCam.WorldToScreenPoint(_bottomLeft).x, 0, MainCam.WorldToScreenPoint(_bottomLeft).y);

            // With the add key, the preview starts from every member of the current selection.
            // Otherwise, when the selected squad matches _currentSquad, _currentSquad is copied to
            // the backup before being cleared.
            if (Input.GetKey(AddKeyCode))
            {
                SelectedSquad.UseOnAll(onMapObject => _currentSquad.TryToAdd(onMapObject));
            }
            else if (_currentSquad != null)
            {
                if (SelectedSquad.Compare(_currentSquad))
                {
                    _backupSquad.CopyFrom(_currentSquad);
                }

                _currentSquad.Clear();
            }

            ObjectsWhichISetPicked.Clear();
            enemyUnitsSelected.Clear();

            foreach (Transform element in UnitCornersOnScreen)
            {
                var objectToTransform = element.GetComponent<ModelCorner>();
                var mapObject = objectToTransform != null ? objectToTransform.myObj : element.GetComponent<OnMapObject>();

                // Skips objects already in the preview and objects not in the local player's
                // faction. The object comes from the ModelCorner's myObj, or from the transform
                // itself when there is no ModelCorner.
                if (ObjectsWhichISetPicked.Contains(mapObject) || !mapObject.IsLocalPlayerFaction) continue; // if this already contained in result

                var mousePoint = MainCam.WorldToScreenPoint(element.position);
                var polyContainsPoint = new Vector3(mousePoint.x, 0, mousePoint.y);

                // Only PersonObject instances take part in the preview.
                if (mapObject is PersonObject)
                {
                    if (MathHelper.IsPointInPoly(polygon, polyContainsPoint))
                    {
                        ControlSelectionInBox(mapObject);
                    }
                    else if ((Input.GetKey(AddKeyCode) && _currentSquad.Contains(mapObject)) == false)
                    {
                        RemoveMapObjectFromSelection(mapObject);
                    }
                    else if (Input.GetKey(AddKeyCode) && SelectedSquad.Contains(mapObject))
                    {
                        mapObject.ShowSelection();
                    }
                }
            }

            // With the add key, if SelectedSquad.Contains accepts the picked list, their
            // highlights are hidden; this matches the release step, which removes such a list from
            // the squad.
            if (Input.GetKey(AddKeyCode) && SelectedSquad.Contains(ObjectsWhichISetPicked))
            {
                foreach (var mapObject in ObjectsWhichISetPicked)
                {
                    mapObject.HideSelection();
                }
            }

            // Shares the list object, so the next preview's Clear also empties _selectedUnits.
            _selectedUnits = ObjectsWhichISetPicked;
        }

        private void AddMapObjectFromSelection(OnMapObject mapObject)
        {
            // In exception mode, the first attacking unit to enter clears every earlier pick.
            // Example: two non-attacking units are picked, then an attacker enters; both are
            // removed and only the attacker remains, after which CanUnitBeSelectedByMarquee admits
            // only attackers and inactive converters.
            if (GameMechanicsParameters.gameMechanics.exceptionsInMarqueeSelection && !_hasPickedAttackingUnit && mapObject.IsAttackingUnit)
            {
                for (var i = ObjectsWhichISetPicked.Count - 1; i >= 0; i--)
                {
                    RemoveMapObjectFromSelection(ObjectsWhichISetPicked[i]);
                }
            }
            ObjectsWhichISetPicked.Add(mapObject);
            mapObject.ShowSelection();
            // Recomputed after every add or remove, so it always reflects the current picks.
            _hasPickedAttackingUnit = ObjectsWhichISetPicked.Any(member => member.IsAttackingUnit);
        }

        private void RemoveMapObjectFromSelection(OnMapObject mapObject)
        {
            ObjectsWhichISetPicked.Remove(mapObject); 
            mapObject.HideSelection();
            _hasPickedAttackingUnit = ObjectsWhichISetPicked.Any(member => member.IsAttackingUnit);
        }

        private void ControlSelectionInBox(OnMapObject mapObject)
        {
            // Local, selectable and controllable units are added or removed according to the
            // exception rule. A unit already in _currentSquad is re-added when the add key is
            // held.
            if (mapObject.IsLocalPlayerFaction && mapObject.CanBeSelected && mapObject.IsControlable())
            {
                if (_currentSquad.Contains(mapObject))
                {
                    if (Input.GetKey(AddKeyCode))
                    {
                        AddMapObjectFromSelection(mapObject); // that is some 2017 pseudo toggle stuff. so right now why not call for add.
                    }
                    else if (CanUnitBeSelectedByMarquee(mapObject) == false)
                    {
                        RemoveMapObjectFromSelection(mapObject);
                    }
                } else if (ObjectsWhichISetPicked.Contains(mapObject) && CanUnitBeSelectedByMarquee(mapObject) == false) {
                    RemoveMapObjectFromSelection(mapObject);
                } else if (CanUnitBeSelectedByMarquee(mapObject)) {
                    AddMapObjectFromSelection(mapObject);
                } else if (CanUnitBeSelectedByMarquee(mapObject) == false) {
                    mapObject.HideSelection();
                } 
            } else if(GameMechanicsParameters.enableCheats && !mapObject.IsLocalPlayerFaction)
            {
                enemyUnitsSelected.Add(mapObject);
                mapObject.ShowSelection();
            }
            else if (CanUnitBeSelectedByMarquee(mapObject) == false) {
                mapObject.HideSelection();
            }

        }

        private bool CanUnitBeSelectedByMarquee(OnMapObject mapObject)
        {
            // Any unit passes when exception mode is off or no attacker is picked yet; otherwise
            // only attackers and inactive converters pass.
            return !GameMechanicsParameters.gameMechanics.exceptionsInMarqueeSelection || !_hasPickedAttackingUnit || mapObject.IsAttackingUnit || IsInactiveConverter(mapObject);
        }

        private static bool IsInactiveConverter(OnMapObject mapObject)
        {
            // A converter counts as inactive when it can Convert but its auto-convert is off.
            return mapObject.CanIDo(Interaction.Interactions.Convert) && !mapObject.IsAutoConvertOn;
        }

        private void SelectUnitsInArea()
        {
            // Without the add key the commit starts from an empty squad, so each previewed unit
            // that passes the checks is added.
            if (!Input.GetKey(AddKeyCode))
            {
                _currentSquad.Clear();
            }

            var selected = new List<OnMapObject>();

            foreach (OnMapObject original in _selectedUnits)
            {
                if (original != null && original is PersonObject && original.Cult.IsLocalPlayerFaction && original.CanBeSelected && original.IsControlable())
                {
                    if (!Input.GetKey(AddKeyCode))
                    {
                        if (_currentSquad.Contains(original))
                        {
                            _currentSquad.TryToRemove(original);
                            original.HideSelection();
                        }
                        else
                        {
                            _currentSquad.TryToAdd(original);
                            original.ShowSelection();
                        }
                    }
                    else
                    {
                        selected.Add(original);
                    }
                }
            }

            // With the add key, current members that can still be selected are re-added first. The
            // box's units are then removed if SelectedSquad.Contains accepts them all as a list;
            // otherwise each missing one is added.
            if (Input.GetKey(AddKeyCode))
            {
                SelectedSquad.UseOnAll(onMapObject =>
                {
                    if (onMapObject.CanBeSelected)
                    {
                        _currentSquad.TryToAdd(onMapObject);
                        onMapObject.ShowSelection();
                    }
                });

                if (selected.Count > 0)
                {
                    if (SelectedSquad.Contains(selected))
                    {
                        foreach (var person in selected)
                        {
                            _currentSquad.TryToRemove(person);
                            person.HideSelection();
                        }
                    }
                    else
                    {
                        foreach (var person in selected)
                        {
                            if (_currentSquad.Contains(person) == false)
                            {
                                _currentSquad.TryToAdd(person);
                                person.ShowSelection();
                            }
                        }
                    }
                }
            }

            // One unit goes through TryToSelect and clears the backup. Several units, or any count
            // when canUnselectChoosenUnit is set, replace the squad through UpdateSquad.
            if (_currentSquad.IsSingle)
            {
                _orderGiver.TryToSelect(_currentSquad.First);
                _backupSquad.Clear();
            }
            else if (_currentSquad.IsMultiple || GameMechanicsParameters.gameMechanics.canUnselectChoosenUnit)
            {
                _orderGiver.UpdateSquad(_currentSquad);
            }
            // Cleared after the hand-off, so _currentSquad serves as scratch space for the next
            // drag.
            _currentSquad.Clear();
        }

        public void RemoveTransform(Transform trans)
        {
            UnitCornersOnScreen.Remove(trans);
        }

        public void RemoveModelCorner(ModelCorner corn)
        {
            UnitCornersOnScreen.Remove(corn.transform);
        }

        public bool ready()
        {
            // Becomes true at the end of Initialize.
            return _mouseButtonObserverReady;
        }
    }
}
