/*
 * Translates hover and click events from UnitInput into selection changes, action targeting and
 * orders for a cult's units. Initialize subscribes the hover, click and dominant-changed handlers
 * and chains their unsubscribe callbacks into one delegate, which the finalizer invokes. Click
 * handling branches on three things: whether SelectedSquad has members, whether an action is held
 * in SelectedAction, and which mouse button GameMechanics names for executing actions. Target and
 * move orders go out only when every selected member belongs to the local player's cult. Listeners
 * learn of dominant, target and destination changes through the Register methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    [Serializable]
    public class OrderGiver
    {
        /// <summary>
        /// Created once in the constructor from the cult and never replaced.
        /// </summary>
        internal SelectedSquad SelectedSquad { get; }

        internal bool IsAnySelected => SelectedSquad.IsAnySelected;

        private Action<Vector3, bool> _onDestinationClicked;
        private Action<OnMapObject> _onTargetOrdered;
        private Action<OnMapObject> _onDominantSelected;
        /// <summary>
        /// Collects the unsubscribe callbacks returned by the registrations in Initialize, so that
        /// invoking it removes all four handlers at once.
        /// </summary>
        private Action _onDeinitialization;

        /// <summary>
        /// Setting null while an action is held calls UnselectAction on the outgoing action.
        /// Assigning any non-null value calls SelectAction on it. Replacing one action directly
        /// with another does not unselect the first, so callers clear the old action beforehand, as
        /// SelectAction below does.
        /// </summary>
        internal ActionBase SelectedAction
        {
            get => _selectedAction;
            set
            {
                if (value == null && _selectedAction != null)
                {
                    _selectedAction.UnselectAction();
                }

                _selectedAction = value;
                if (_selectedAction != null)
                {
                    _selectedAction.SelectAction();
                }
            }
        }

        private GameMechanicsParameters.GameMechanics _gameMechanics;
        private ActionBase _selectedAction;

        /// <summary>
        /// Read from GameFlowController on first use and then cached, so the parameters are not
        /// needed when the constructor runs.
        /// </summary>
        private GameMechanicsParameters.GameMechanics GameMechanics =>
            _gameMechanics ?? (_gameMechanics = GameFlowController.i.GameMechanicsParameters.gameMechanics);

        private Camera _mainCamera;

        public OrderGiver(Cult cult)
        {
            SelectedSquad = new SelectedSquad(cult);
        }
        
        /// <summary>
        /// Each Register call returns an unsubscribe action, and all of them are chained into
        /// _onDeinitialization. Calling this twice subscribes every handler twice.
        /// </summary>
        internal void Initialize(UnitInput unitInput)
        {
            _onDeinitialization += unitInput.RegisterOnHover(OnHover);
            _onDeinitialization += unitInput.RegisterOnRightClick(OnRightClicked);
            _onDeinitialization += unitInput.RegisterOnLeftClick(OnLeftClick);
            _onDeinitialization += SelectedSquad.RegisterOnDominantChanged(OnDominantSelected);
        }

        private void OnHover(UnitInput.EHoverType hoverType, OnMapObject onMapObject)
        {
            switch (hoverType)
            {
                case UnitInput.EHoverType.Enter:
                    OnHoverEnter(onMapObject);
                    break;
                case UnitInput.EHoverType.Exit:
                    OnHoverExit(onMapObject);
                    break;
                case UnitInput.EHoverType.OverFloor:
                    OnHoverOverFloor();
                    break;
                case UnitInput.EHoverType.Hover:
                    OnNormalHover(onMapObject);
                    break;
            }
        }

        private void OnHoverEnter(OnMapObject onMapObject)
        {
            if (SelectedAction != null)
            {
                OnHoverEnterWhenActionIsActivated(onMapObject);
            }
        }

        /// <summary>
        /// Hover-enter reaches the action for every object except an Ascended One person whose
        /// cult's player has unlocked the AscendentOneResistPassive dogma. A null or non-person
        /// object is still forwarded.
        /// </summary>
        private void OnHoverEnterWhenActionIsActivated(OnMapObject onMapObject)
        {
            PersonObject enteredPerson = onMapObject as PersonObject;
            bool enteredAscendentPersonWithDogmaActivated = enteredPerson != null
                                                       && enteredPerson.PersonType == EPersonType.AscendedOne
                                                       && enteredPerson.Cult.player.DogmaManager.IsDogmaUnlocked(
                                                           Dogma.PossibleDogmas.AscendentOneResistPassive);
            bool isHoverEnterOnShownObjects = !enteredAscendentPersonWithDogmaActivated;

            if (isHoverEnterOnShownObjects)
            {
                SelectedAction.OnHoverEnterWhenActive(onMapObject);
            }
        }

        private void OnHoverExit(OnMapObject onMapObject)
        {
            if (SelectedAction != null)
            {
                OnHoverExitWhenActionIsActivated(onMapObject);
            }
        }

        private void OnHoverExitWhenActionIsActivated(OnMapObject onMapObject)
        {
            SelectedAction.OnMouseExitWhenActive(onMapObject);
        }

        private void OnHoverOverFloor()
        {
            if (SelectedAction != null)
            {
                SelectedAction.OnMouseNotOverObject();
            }
        }

        private void OnNormalHover(OnMapObject onMapObject)
        {
            if (SelectedAction != null)
            {
                SelectedAction.OnHoverWhenActionIsActivated(onMapObject);
            }
        }

        private void OnLeftClick(UnitInput.EClickType clickType, OnMapObject mouseTarget, Vector3? position)
        {
            switch (clickType)
            {
                case UnitInput.EClickType.Single:
                    OnSingleLeftClicked(mouseTarget, position);
                    break;
                case UnitInput.EClickType.Double:
                    OnDoubleLeftClicked(mouseTarget, position);
                    break;
                case UnitInput.EClickType.Shift:
                    OnLeftClickedWithShift(mouseTarget, position);
                    break;
                case UnitInput.EClickType.Control:
                    OnLeftClickedWithControl(mouseTarget, position);
                    break;
                case UnitInput.EClickType.ShiftDouble:
                    OnDoubleLeftClickedWithShift(mouseTarget, position);
                    break;
            }
        }
        
        /// <summary>
        /// With a selection, the order of priority is: an active action consumes the click;
        /// otherwise a selectable target replaces the selection; otherwise an empty click clears
        /// the selection if canUnselectChoosenUnit allows it. Without a selection, only a
        /// selectable target is picked.
        /// </summary>
        private void OnSingleLeftClicked(OnMapObject mouseTarget, Vector3? position)
        {
            if (SelectedSquad.IsAnySelected)
            {
                if (SelectedAction != null)
                {
                    // ActionInvoke and CancelAction test the execution button in opposite ways, so
                    // exactly one of them acts. If actionExecutionButton is Left, a left click
                    // executes the action and the cancel is skipped; if it is Right, a left click
                    // cancels the action.
                    ActionInvoke(EMouseButtons.Left, mouseTarget, position);
                    CancelAction(EMouseButtons.Left);
                }
                else if (CanBeSelected(mouseTarget))
                {
                    SelectOneMapObject(mouseTarget);
                }
                else if (GameMechanics.canUnselectChoosenUnit)
                {
                    DeselectAll();
                }
            }
            else if (CanBeSelected(mouseTarget))
            {
                SelectOneMapObject(mouseTarget);
            }
        }

        /// <summary>
        /// Returns true only when button is the configured execution button and the squad reports
        /// that the action ran.
        /// </summary>
        private bool ActionInvoke(EMouseButtons button, OnMapObject mouseTarget, Vector3? position)
        {
            bool actionInvoked = false;
            
            if (GameMechanics.actionExecutionButton == button)
            {
                actionInvoked = SelectedSquad.TryToExecuteAction(SelectedAction, mouseTarget, position);
            }

            return actionInvoked;
        }

        /// <summary>
        /// Cancels only when button is not the execution button. For a group-cast action, the squad
        /// first cancels the other members' actions, and then the held action is unselected as
        /// cancelled.
        /// </summary>
        private bool CancelAction(EMouseButtons button)
        {
            bool canceled = false;
            if (GameMechanics.actionExecutionButton != button)
            {
                if (SelectedAction.IsCastedByGroup)
                {
                    SelectedSquad.CancelOtherActions(SelectedAction);
                }

                UnselectAction(SelectedAction, true);
                canceled = true;
            }

            return canceled;
        }

        /// <summary>
        /// Members on their way to perform an action lose that action and stop where they are.
        /// </summary>
        private void CancelApproachedActions()
        {
            List<OnMapObject> actionToCancel = SelectedSquad.MembersApproachingToAction();
            foreach (OnMapObject member in actionToCancel)
            {
                member.approachedAction = null;
                member.MapObject.MovementCommander.Stop();
            }
        }

        /// <summary>
        /// An action with an ActingOnMapObject is deactivated with the canceled flag, and
        /// SelectedAction is cleared only if that action is the held one. A finished action that is
        /// no longer held therefore leaves the current one alone. Without an ActingOnMapObject,
        /// SelectedAction is cleared whichever action was passed.
        /// </summary>
        private void UnselectAction(ActionBase actionBase, bool canceled)
        {
            if (actionBase.ActingOnMapObject != null)
            {
                actionBase.UnActivateAction(canceled);
                if (actionBase.Equals(SelectedAction))
                {
                    SelectedAction = null;
                }
            }
            else
            {
                SelectedAction = null;
            }
        }

        private bool CanBeSelected(OnMapObject mouseTarget)
        {
            return mouseTarget != null && mouseTarget.CanBeSelected;
        }

        /// <summary>
        /// Deactivates the held action as cancelled but leaves it in SelectedAction. The result
        /// reports whether the target was selectable, not whether the squad accepted it.
        /// </summary>
        internal bool TryToSelect(OnMapObject mouseTarget)
        {
            if (SelectedAction != null)
            {
                SelectedAction.UnActivateAction(true);
            }
            
            bool selectable = CanBeSelected(mouseTarget);
            if (selectable)
            {
                SelectOneMapObject(mouseTarget);
            }

            return selectable;
        }

        /// <summary>
        /// Clears any current selection first. The dominant-selected event fires with the target
        /// only when the squad accepted it.
        /// </summary>
        private void SelectOneMapObject(OnMapObject mouseTarget)
        {
            if (SelectedSquad.IsAnySelected)
            {
                DeselectAll();
            }

            if (TryToAdd(mouseTarget))
            {
                OnDominantSelected(mouseTarget);
            }
        }

        private bool CanBeSelectedByLocalPlayer(OnMapObject mouseTarget)
        {
            return CanBeSelected(mouseTarget) && mouseTarget.IsLocalPlayerFaction;
        }

        /// <summary>
        /// Select is called on the object only after the squad accepted it.
        /// </summary>
        private bool TryToAdd(OnMapObject mouseTarget)
        {
            bool added = false;

            if (SelectedSquad.TryToAdd(mouseTarget))
            {
                mouseTarget.Select();
                added = true;
            }

            return added;
        }

        private void Deselect(OnMapObject mouseTarget)
        {
            SelectedSquad.Deselect(mouseTarget);
        }

        internal void DeselectAll()
        {
            SelectedSquad.DeselectAll();
        }

        /// <summary>
        /// Any held action is first unselected as cancelled. The squad's dominant action of the
        /// given type then becomes SelectedAction, which triggers its SelectAction, and the finish
        /// callback is registered before the squad is asked to select it. If the squad refuses, the
        /// callback is removed, and clearing SelectedAction unselects the action again. The method
        /// also returns false when the squad has no action of that type.
        /// </summary>
        internal bool SelectAction(ActionBase.PossibleActions actionType)
        {
            if (SelectedAction != null)
            {
                UnselectAction(SelectedAction, true);
            }

            bool actionSelected = false;
            SelectedAction = SelectedSquad.DominantAction(actionType);
            if (SelectedAction != null)
            {
                SelectedAction.RegisterOnActionFinished(OnActionFinished);
                SelectedSquad.SelectAction(SelectedAction, out actionSelected);
                if (!actionSelected)
                {
                    SelectedAction.UnregisterOnActionFinished(OnActionFinished);
                    SelectedAction = null;
                }
            }

            return actionSelected;
        }

        /// <summary>
        /// Runs when a held action completes: it stops listening and unselects the action as not
        /// cancelled.
        /// </summary>
        private void OnActionFinished(ActionBase actionBase)
        {
            if(actionBase != null){
                actionBase.UnregisterOnActionFinished(OnActionFinished);
            }
            UnselectAction(actionBase, false);
        }

        private void OnRightClicked(UnitInput.EClickType clickType, OnMapObject mouseTarget, Vector3? position)
        {
            switch (clickType)
            {
                case UnitInput.EClickType.Single:
                    OnRightSingleClicked(mouseTarget, position);
                    break;
                case UnitInput.EClickType.Double:
                    OnDoubleRightClicked(mouseTarget, position);
                    break;
                case UnitInput.EClickType.Shift:
                    OnRightClickedWithShift(mouseTarget, position);
                    break;
                case UnitInput.EClickType.Control:
                    OnRightClickedWithControl(mouseTarget, position);
                    break;
                case UnitInput.EClickType.ShiftDouble:
                    OnDoubleRightClickedWithShift(mouseTarget, position);
                    break;
            }
        }

        /// <summary>
        /// Requires a selection. The order of priority is: an active action is executed or
        /// cancelled according to the execution button; otherwise, if any member is approaching an
        /// action, the click only cancels those approaches; otherwise a selectable target is
        /// ordered; otherwise a floor position becomes a move order.
        /// </summary>
        private void OnRightSingleClicked(OnMapObject mouseTarget, Vector3? position)
        {
            if (SelectedSquad.IsAnySelected)
            {
                if (SelectedAction != null)
                {
                    ActionInvoke(EMouseButtons.Right, mouseTarget, position);
                    CancelAction(EMouseButtons.Right);
                }
                else if (SelectedSquad.IsAnyMemberApproachingToAction)
                {
                    CancelApproachedActions();
                }
                else if (CanBeSelected(mouseTarget))
                {
                    OrderTarget(mouseTarget);
                }
                else if (position.HasValue)
                {
                    Vector3 positionValue = position.Value;
                    bool walkable = MovementCommander.IsWalkable(positionValue);
                    if (walkable)
                    {
                        OrderMoveToPosition(positionValue);
                    }

                    // Fires for walkable and unwalkable points alike, with the flag telling
                    // listeners which one it was. The move order above is sent only for walkable
                    // points.
                    OnDestinationClicked(positionValue, walkable);
                }
            }
        }

        /// <summary>
        /// Nothing happens, the target event included, unless every selected member is in the local
        /// player's cult.
        /// </summary>
        internal void OrderTarget(OnMapObject target)
        {
            if (SelectedSquad.IsEachMemberInLocalPlayerCult())
            {
                SelectedSquad.OrderTarget(target);
                _onTargetOrdered?.Invoke(target);
            }
        }

        internal void OrderMoveToPosition(Vector3 position)
        {
            if (SelectedSquad.IsEachMemberInLocalPlayerCult())
            {
                SelectedSquad.OrderMoveToDestination(position);
            }
        }

        private void OnDestinationClicked(Vector3 position, bool walkable)
        {
            _onDestinationClicked?.Invoke(position, walkable);
        }

        /// <summary>
        /// A double left click on an own, selectable person replaces the selection with matching
        /// believers of that type.
        /// </summary>
        private void OnDoubleLeftClicked(OnMapObject mouseTarget, Vector3? positionOnNavmesh)
        {
            PersonObject targetPersonObject = mouseTarget as PersonObject;
            if (SelectedAction == null && CanSelect(targetPersonObject))
            {
                DeselectAll();
                AddToSelectionAllOfType(targetPersonObject);
            }
        }

        /// <summary>
        /// A believer qualifies if it shares the target's PersonType, is not upgrading, is visible
        /// on screen and is selectable by the local player. The target passes through the same
        /// filter, so an off-screen target is itself left out.
        /// </summary>
        private void AddToSelectionAllOfType(PersonObject targetPersonObject)
        {
            EPersonType type = targetPersonObject.PersonType;
            var newSquad = new List<OnMapObject>();
            foreach (PersonObject belivers in targetPersonObject.Cult.belivers)
            {
                if(belivers.PersonType == type && !belivers.IsUpgrading 
                                               && belivers.IsVisibleOnScreen() && CanBeSelectedByLocalPlayer(belivers))
                {
                    newSquad.Add(belivers);
                }
            }

            TryToAdd(newSquad);
        }
        
        /// <summary>
        /// Unlike the single-object TryToAdd, this calls no Select on the members and raises no
        /// dominant event.
        /// </summary>
        private void TryToAdd(List<OnMapObject> newSquadMembers)
        {
            SelectedSquad.TryToAdd(newSquadMembers);
        }
        
        /// <summary>
        /// Checks the faction through the person's Cult, whereas CanBeSelectedByLocalPlayer checks
        /// IsLocalPlayerFaction on the object itself.
        /// </summary>
        private bool CanSelect(PersonObject targetPersonObject)
        {
            return targetPersonObject != null && targetPersonObject.Cult.IsLocalPlayerFaction
                                              && targetPersonObject.CanBeSelected;
        }

        /// <summary>
        /// Issues a forced move to a walkable floor point. Unlike a single right click, it ignores
        /// any held action and raises no destination event.
        /// </summary>
        private void OnDoubleRightClicked(OnMapObject onMapObject, Vector3? positionOnNavmesh)
        {
            if (SelectedSquad.IsAnySelected && positionOnNavmesh.HasValue)
            {
                bool walkable = MovementCommander.IsWalkable(positionOnNavmesh.Value);
                if (walkable)
                {
                    OrderMoveToPositionForce(positionOnNavmesh.Value);
                }
            }
        }

        private void OnRightClickedWithShift(OnMapObject mouseTarget, Vector3? position)
        {
        }

        private void OnRightClickedWithControl(OnMapObject mouseTarget, Vector3? position)
        {
        }

        private void OnDoubleRightClickedWithShift(OnMapObject mouseTarget, Vector3? position)
        {
        }

        internal void OrderMoveToPositionForce(Vector3 position)
        {
            if (SelectedSquad.IsEachMemberInLocalPlayerCult())
            {
                SelectedSquad.OrderMoveToDestinationForce(position);
            }
        }
        
        /// <summary>
        /// Re-selecting the held action does nothing. Otherwise the action is selected by its type,
        /// and a failure is logged. The static object.Equals is used, so a null SelectedAction
        /// compares without throwing.
        /// </summary>
        internal virtual void TryToSelectAndUseAction(ActionBase action)
        {
            if (!Equals(SelectedAction, action) && !SelectAction(action.actionType))
            {
                Debug.LogError($"{action.actionType} couldn't be selected");
            }
        }

        /// <summary>
        /// With no held action, a shift click toggles the target. A member is removed; any other
        /// object is added only if the local player can select it. Before adding, a non-local unit
        /// that is first in the squad is deselected.
        /// </summary>
        private void OnLeftClickedWithShift(OnMapObject mouseTarget, Vector3? position)
        {
            if (SelectedAction == null)
            {
                if (SelectedSquad.Contains(mouseTarget))
                {
                    Deselect(mouseTarget);
                }
                else
                {
                    if (SelectedSquad.IsAnySelected && !SelectedSquad.First.IsLocalPlayerFaction)
                    {
                        Deselect(SelectedSquad.First);
                    }
                    if (CanBeSelectedByLocalPlayer(mouseTarget))
                    {
                        TryToAdd(mouseTarget);
                    }
                }
            }
        }

        private void OnLeftClickedWithControl(OnMapObject mouseTarget, Vector3? position)
        {
        }

        /// <summary>
        /// The first click of a shift double-click arrives as a Shift click and has already toggled
        /// the target. If the target is now in the squad, that click added it, so its whole type is
        /// added. If it is not, that click removed it, so its whole type is removed.
        /// </summary>
        private void OnDoubleLeftClickedWithShift(OnMapObject mouseTarget, Vector3? position)
        {
            PersonObject targetPersonObject = mouseTarget as PersonObject;

            if (SelectedAction == null && CanSelect(targetPersonObject))
            {
                if (SelectedSquad.Contains(mouseTarget))
                {
                    AddToSelectionAllOfType(targetPersonObject);
                }
                else
                {
                    RemoveFromSelectionAllOfType(targetPersonObject);
                }
            }
        }

        private void RemoveFromSelectionAllOfType(PersonObject targetPersonObject)
        {
            List<OnMapObject> unitsToDeselect = SelectedSquad.GetPersonTypeUnits(targetPersonObject.PersonType);
            Deselect(unitsToDeselect);
        }

        private void Deselect(List<OnMapObject> unitsToDeselect)
        {
            SelectedSquad.TryToRemove(unitsToDeselect);
        }

        /// <summary>
        /// The held action is deactivated as cancelled but stays in SelectedAction while the squad
        /// is replaced.
        /// </summary>
        internal void SelectSquad(Squad squad)
        {
            if (SelectedAction != null)
            {
                SelectedAction.UnActivateAction(true);
            }

            UpdateSquad(squad);
        }

        /// <summary>
        /// Listeners are told the dominant only after the squad has been replaced.
        /// </summary>
        public void UpdateSquad(Squad newSquad)
        {
            SelectedSquad.UpdateSquad(newSquad);
            OnDominantSelected(SelectedSquad.Dominant);
        }

        /// <summary>
        /// Only members of the local faction get their selection shown.
        /// </summary>
        internal void ShowSquadSelection()
        {
            SelectedSquad.UseOnAll(ShowSelectionForLocal);
        }

        private void ShowSelectionForLocal(OnMapObject m)
        {
            if (m.IsLocalPlayerFaction)
            {
                m.ShowSelection();
            }
        }
        
        internal void DeselectUnitsFromSquad(EPersonType personDescriptorType)
        {
            SelectedSquad.DeselectUnitsFromSquad(personDescriptorType);
        }
        
        private void OnDominantSelected(OnMapObject dominant)
        {
            _onDominantSelected?.Invoke(dominant);
        }
        
        /// <summary>
        /// Returns a closure that removes the same handler; the caller keeps it in order to
        /// unsubscribe.
        /// </summary>
        public Action RegisterOnDominantSelected(Action<OnMapObject> onDominantSelected)
        {
            _onDominantSelected += onDominantSelected;
            return () => _onDominantSelected -= onDominantSelected;
        }

        internal Action RegisterOnDestinationClicked(Action<Vector3, bool> onDestinationClicked)
        {
            _onDestinationClicked += onDestinationClicked;
            return () => _onDestinationClicked -= onDestinationClicked;
        }

        internal Action RegisterOnTargetOrdered(Action<OnMapObject> onTargetOrdered)
        {
            _onTargetOrdered += onTargetOrdered;
            return () => _onTargetOrdered -= onTargetOrdered;
        }

        /// <summary>
        /// Runs when the garbage collector finalizes this object. It detaches the handlers from
        /// UnitInput and SelectedSquad, then drops the callbacks.
        /// </summary>
        ~OrderGiver()
        {
            OnDeinitialization();
            _onDeinitialization = null;
        }

        private void OnDeinitialization()
        {
            _onDeinitialization?.Invoke();
        }
    }
}
