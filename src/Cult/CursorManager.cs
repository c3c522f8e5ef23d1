/*
 * Chooses the local player's cursor type and the pointer shown over a hovered map object. Start
 * waits for the local player and then subscribes to its hover events; the returned unsubscribe
 * action is kept for OnDestroy. On hover enter, the selected squad's interaction with the object
 * picks a pooled pointer prefab, which is spawned on the target or else the target's selection is
 * shown. Update re-checks that interaction at a fixed interval and swaps the pointer when it
 * changes, and hover exit despawns it. Each frame the cursor type starts as Default, is changed
 * only when an action is activated, and then goes to the displayer and to CurrentCursor.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Cult
{
public class CursorManager : MonoBehaviour
{
	internal enum CursorType{
		Default,
		HealHealth,
		HealFaith,
		ActionActive,
		ActionActiveOverEnemy,
		Attack,
		Convert,
		EarnMoney,
		EarnFaith
	}

	/// <summary>
	/// Used both as the polling delay in Start and as the minimum gap between interaction checks
	/// for the hovered target.
	/// </summary>
	private const float UPDATE_SNAP_VIEW_INTERVAL = 0.1f;

	[SerializeField]
	private CursorDisplayer _cursorDisplayer;

	internal CursorType cursorType;

	/// <summary>
	/// When false, hover enter leaves _snapTarget null, so hover exit also does nothing.
	/// </summary>
	internal bool shouldShowSpatialCursor = true;

	private Player _player;
	private Squad _squad;
	private OnMapObject _mouseOver;

	private bool _playerInitialized;

	private CursorTextures _cursorPrefabs;
	private GameObject _spawnedView;
	private Action _onDeinitialization;
	private PoolManager _poolManager;
	private float _lastViewCheckTime;
	private OnMapObject _snapTarget;
	private Interaction.Interactions _currentInteraction;

	internal Texture2D CurrentCursor { get; private set; }

	private PoolManager PoolManager
	{
		get
		{
			if (_poolManager == null)
			{
				_poolManager = CGC.i.poolManager;
			}
			return _poolManager;
		}
	}

	/// <summary>
	/// Returns false and retries on each access until a local player exists; it then caches the
	/// player and reads the squad from the player's SelectedSquad only at that moment.
	/// </summary>
	private bool PlayerInitialized {
		get {
			if (_player == null) {
				_playerInitialized = false;
				if (CGC.i.PlayersControler.localPlayer != null) {
					this._player = CGC.i.PlayersControler.localPlayer;
					this._squad = _player.SelectedSquad;
					this._playerInitialized = true;
				}
			}
			return _playerInitialized;
		}
	}

	internal bool IsCursorVisible
	{
		get { return _cursorDisplayer.IsCursorVisible; }
	}

	private CursorTextures CursorPrefabs
	{
		get
		{
			if (_cursorPrefabs==null)
			{
				_cursorPrefabs = GameFlowController.i.PrefabsManager.cursorTextures;
			}
			return _cursorPrefabs;
		}
	}

	private void Awake()
	{
		CGC.i.cursorManager = this;
	}

	private IEnumerator Start ()  {
		// Start is a coroutine that checks for the local player every 0.1 seconds; the Unity
		// object's bool conversion makes a missing player count as false.
		while (CGC.i != null && CGC.i.PlayersControler != null && !CGC.i.PlayersControler.localPlayer)
		{
			yield return new WaitForSeconds(UPDATE_SNAP_VIEW_INTERVAL);
		}
		// RegisterOnHover returns an action that OnDestroy invokes to end the subscription.
		_onDeinitialization += CGC.i.PlayersControler.localPlayer.UnitInput.RegisterOnHover(OnHover);
	}

	private void OnHover(UnitInput.EHoverType hoverType, OnMapObject onMapObject)
	{
		if (hoverType == UnitInput.EHoverType.Enter)
		{
			OnHoverEnter(onMapObject);
		}
		else if (hoverType == UnitInput.EHoverType.Exit)
		{
			OnHoverExit(onMapObject);
		}
	}
	
	private void OnHoverEnter(OnMapObject onMapObject)
	{
		SpawnView(onMapObject);
	}

	private void SpawnView(OnMapObject onMapObject)
	{
		if (shouldShowSpatialCursor)
		{
			_snapTarget = onMapObject;
			PickCurrentInteractionForSnapTarget();
			SpawnViewForCurrentInteractionForSnapTarget();
		}
	}

	private void PickCurrentInteractionForSnapTarget()
	{
		// This timestamp makes UpdateSnapView wait a full interval before checking the interaction
		// again.
		_lastViewCheckTime = CGC.time;
		_currentInteraction = _squad.GetSquadInteraction(_snapTarget);
	}

	private void SpawnViewForCurrentInteractionForSnapTarget()
	{
		GameObject viewPrefab = PickViewForCurrentInteraction();
		if (viewPrefab != null)
		{
			// The pointer is spawned under the target's transform and hides the target's
			// selection; when there is no pointer, the selection is shown instead.
			_spawnedView = PoolManager.Spawn(viewPrefab, _snapTarget.transform);
			if (_snapTarget.isSelected)
			{
				_snapTarget.HideSelection();
			}
		}
		else
		{
			_snapTarget.ShowSelection();
		}
	}

	private GameObject PickViewForCurrentInteraction()
	{
		GameObject spawnedView = null;
		// Interactions not listed here yield null, which makes the caller show the target's
		// selection.
		switch (_currentInteraction)
		{
			case Interaction.Interactions.Fight:
			case Interaction.Interactions.Shoot:
				spawnedView = GameFlowController.i.PrefabsManager.unitPointers.attackUnit;
				break;
			case Interaction.Interactions.Conquer:
				spawnedView = GameFlowController.i.PrefabsManager.unitPointers.conquerBuilding;
				break;
			case Interaction.Interactions.Convert:
				spawnedView = GameFlowController.i.PrefabsManager.unitPointers.convertUnit;
				break;
			case Interaction.Interactions.Heal:
				spawnedView = GameFlowController.i.PrefabsManager.unitPointers.healUnit;
				break;
			case Interaction.Interactions.Earn:
				spawnedView = GameFlowController.i.PrefabsManager.unitPointers.earnBuilding;
				break;
			case Interaction.Interactions.Pray:
				spawnedView = GameFlowController.i.PrefabsManager.unitPointers.prayBuilding;
				break;
		}
		return spawnedView;
	}

	private void OnHoverExit(OnMapObject onMapObject)
	{
		if (_snapTarget != null)
		{
			// A selected object gets its selection back; any other object has its hover visuals
			// hidden.
			if (onMapObject.isSelected)
			{
				onMapObject.ShowSelection();
			}
			else
			{
				onMapObject.HideHoverVisualisations();
			}
			ResetCurrentView();
			_snapTarget = null;
		}
	}

	private void ResetCurrentView()
	{
		PoolManager.Despawn(ref _spawnedView);
	}

	void Update() {
		// Reset every frame, so a type other than Default lasts only while its condition holds.
		cursorType = CursorType.Default;
		if (PlayerInitialized) {
			_mouseOver = _player.MouseOver;
			if (_player.ActivatedAction != null) {
				SetProperActionCursor ();
			}
			
			UpdateSnapView();
		}
		SetVisualState();
		NewCursorTexture ();
	}

	internal bool IsDefaultCursor()
	{
		return cursorType == CursorType.Default;
	}

	private void SetProperInteractionCursor()
	{
		if (_squad.IsAnySelected) {
			cursorType = GetProperInteractionCursor ();
		} else {
			cursorType = CursorType.Default;
		}
	}

	private void SetProperActionCursor()
	{
		// Taking the names as they stand: ActionActive is chosen when nothing is under the mouse
		// or the object is not allied to the squad's dominant unit, and ActionActiveOverEnemy when
		// it is allied.
		bool isEnemy = (_mouseOver == null) || !_squad.Dominant.IsAllyTo(_mouseOver);
		cursorType = isEnemy ? CursorType.ActionActive : CursorType.ActionActiveOverEnemy;
	}

	private CursorType GetProperInteractionCursor()
	{
		Interaction.Interactions interaction = _squad.GetSquadInteraction(_mouseOver);
		CursorType type = CursorType.Default;
		switch (interaction) {
			case Interaction.Interactions.Fight:
			case Interaction.Interactions.Shoot:
				type = CursorType.Attack;
				break;
			case Interaction.Interactions.Convert:
			case Interaction.Interactions.Conquer:
				type = CursorType.Convert;
				break;
			case Interaction.Interactions.Heal:
				type = CursorType.HealHealth;
				break;
			case Interaction.Interactions.Earn:
				// Earn gives EarnMoney only over a Mine, and Pray gives EarnFaith only over a
				// Temple; any other target keeps Default.
				type = _mouseOver is Mine ? CursorType.EarnMoney : CursorType.Default;
				break;
			case Interaction.Interactions.Pray:
				type = _mouseOver is Temple ? CursorType.EarnFaith : CursorType.Default;
				break;
		}
		return type;
	}

	private void UpdateSnapView()
	{
		// The pointer is recreated only when the interaction actually changes, not on every check.
		if (IsSnapTargetValid() && (CGC.time - _lastViewCheckTime > UPDATE_SNAP_VIEW_INTERVAL))
		{
			var oldInteraction = _currentInteraction;
			PickCurrentInteractionForSnapTarget();
			if (oldInteraction != _currentInteraction)
			{
				ResetCurrentView();
				SpawnViewForCurrentInteractionForSnapTarget();
			}
		}
	}

	private bool IsSnapTargetValid()
	{
		// Equals(null) is also true for a Unity object that has been destroyed while this
		// reference still points to it.
		return _snapTarget != null && !_snapTarget.Equals(null);
	}

	private void SetVisualState()
	{
		// Holding either the left or the right mouse button counts as holding.
		bool holding = Input.GetMouseButton (0) || Input.GetMouseButton (1);
		_cursorDisplayer.ToggleVisualState(cursorType, holding);
	}
		
	private void NewCursorTexture()
	{
		// Every listed type maps to the default texture; HealFaith and ActionActiveOverEnemy leave
		// CurrentCursor as it was.
		switch (cursorType) {
		case CursorType.Default:
		case CursorType.HealHealth:
		case CursorType.ActionActive:
		case CursorType.Attack:
		case CursorType.Convert:
		case CursorType.EarnMoney:
		case CursorType.EarnFaith:
			CurrentCursor = CursorPrefabs.cursorDefault;
			break;
		}
	}

	internal void SetCursorVisibility(bool visible)
	{
		_cursorDisplayer.IsCursorVisible = visible;
	}

	private void OnDestroy()
	{
		if (_onDeinitialization != null)
		{
			_onDeinitialization();
		}
	}
}
}
