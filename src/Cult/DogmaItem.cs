/*
 * Runs one clickable node of the dogma tree for the local player and drives the button's Animator
 * from that node's status. On enable it works out its status from the local player's DogmaManager,
 * checking in this order: heresy, then unlocked, then whether every required node's dogma is
 * unlocked. After RegisterEvents it reacts to the manager's unlock, lock and revert events by
 * updating itself and the nodes in dogmasToUnlock. Buying goes through the shared DogmaTree, which
 * tracks temporary faith and points, while the manager holds the clicks as pending. SaveStatus and
 * Undo keep a one-step snapshot of the status.
 */
namespace Cult
{
	using UnityEngine;
	using System;
	using UnityEngine.UI;
	using UnityEngine.EventSystems;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine.Serialization;

	public class DogmaItem : Button
	{
		[FormerlySerializedAs("_dogmaType")]
		public Dogma.PossibleDogmas dogmaType;
		[FormerlySerializedAs("_dogmasToUnlock")]
		public List<DogmaItem> dogmasToUnlock;
		[FormerlySerializedAs("_connectionLines")]
		public List<Image> connectionLines;

		[FormerlySerializedAs("_iconImage")]
		public Image iconImage;

		private DogmaDescriptor _dogmaDescriptor;
		/// <summary>
		/// Filled only through AddRequiredDogma, which ignores duplicates. An empty list means the
		/// node has no prerequisites.
		/// </summary>
		private List<DogmaItem> _requiredDogmas = new List<DogmaItem>();

		private DogmaButtonDescription _description;

		private Status _currentStatus;
		/// <summary>
		/// Snapshot written by SaveStatus and restored by Undo. It holds one level only, so a
		/// second SaveStatus overwrites the first.
		/// </summary>
		private Status _lastStatus;
		private Status _defaultStatus;

		private DogmaManager _dogmaManager;
		private DogmaTree _dogmaTree;

		private Animator _buttonAnimator;

		private Player _localPlayer;

		/// <summary>
		/// Any value other than Selected also becomes the default. For example, Available then
		/// Selected gives current Selected and default Available, so SetDefaultState can later
		/// restore Available.
		/// </summary>
		private Status CurrentStatus
		{
			get
			{
				return _currentStatus;
			}
			set
			{
				if (value != Status.Selected)
				{
					_defaultStatus = value;
				}
				_currentStatus = value;
			}
		}

		private Player LocalPlayer
		{
			get
			{
				if (_localPlayer == null)
				{
					_localPlayer = CGC.i.PlayersControler.localPlayer;
				}
				return _localPlayer;
			}
		}

		private Animator ButtonAnimator
		{
			get
			{
				if (_buttonAnimator == null)
				{
					_buttonAnimator = GetComponent<Animator>();
				}
				return _buttonAnimator;
			}
		}

		internal string Name { get; private set; }
		internal string MechanicDescription { get; private set; }
		internal string Description { get; private set; }
		internal int FaithCost { get; private set; }
		internal Sprite Icon { get; private set; }

		/// <summary>
		/// The value names are also Animator bool parameter names through nameof, so renaming a
		/// value means renaming the parameter too. UnlockedHeresy has no bool of its own.
		/// </summary>
		enum Status { DisabledState, Available, Unlocked, Heresy, Selected, UnlockedHeresy }

		/// <summary>
		/// Reads the default status rather than the current one, so a node that was Available stays
		/// buyable while it is shown as Selected.
		/// </summary>
		internal bool CanBeBought { get { return _defaultStatus == Status.Available; } }

		private DogmaDescriptor DogmaDescriptor
		{
			get
			{
				if (_dogmaDescriptor == null)
				{
					// Looked up by dogmaType on first use and then cached, so a later change to
					// dogmaType does not refresh it.
					_dogmaDescriptor = GameFlowController.i.PrefabsManager.dogmaDescriptors.FindByType(dogmaType);
				}
				return _dogmaDescriptor;
			}
			set { _dogmaDescriptor = value; }
		}
	

		protected override void Awake()
		{
			base.Awake();

			// Game-side lookups run only in play mode.
			if (Application.isPlaying)
			{
				_dogmaTree = CGC.i.dogmaController.dogmaTree;
				_dogmaTree.Initialize();

				_dogmaManager = CGC.i.dogmaController.DogmaManager;
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			if (Application.isPlaying)
			{
				SetDescriptorInfo();

				DogmaManager dogmaManager = LocalPlayer.DogmaManager;
				if (LocalPlayer.Cult.IsHeresy(dogmaType))
				{
					if (dogmaManager.IsUnlockedHeresy(dogmaType))
					{
						SetVisualState(Status.UnlockedHeresy);
					}
					else
					{
						SetVisualState(Status.Heresy);
					}
				}
				else
				{
					if (dogmaManager.IsDogmaUnlocked(dogmaType))
					{
						SetVisualState(Status.Unlocked);
					}
					else
					{
						// True when no required node's dogma is locked. Any on an empty list is
						// already false, so the Count check only short-cuts. Example: requirement
						// A is unlocked and B is locked, so Any is true and the node is disabled.
						if (_requiredDogmas.Count == 0 || !_requiredDogmas.Any(x => { return !dogmaManager.IsDogmaUnlocked(x.dogmaType); }))
						{
							// These two dogmas stay disabled even when their prerequisites are
							// met.
							if (dogmaType == Dogma.PossibleDogmas.MoralChoiceResurrectInClones ||
								dogmaType == Dogma.PossibleDogmas.MoralChoiceResurrectInPeople)
							{
								SetVisualState(Status.DisabledState);
							}
							else
							{
								SetVisualState(Status.Available);
							}
						}
						else
						{
							SetVisualState(Status.DisabledState);
						}
					}
				}
			}

		}

		internal void RegisterEvents(DogmaManager dogmaManager)
		{
			dogmaManager.RegisterOnPlayerDogmaUnlock(OnDogmaUnlock);
			dogmaManager.RegisterOnDogmaLock(OnDogmaLock);
			dogmaManager.RegisterOnDogmaRevert(OnDogmaRevert);
		}

		private void SetDescriptorInfo()
		{
			Name = DogmaDescriptor.DisplayedName;
			Description = DogmaDescriptor.GetDescription;
			MechanicDescription = DogmaDescriptor.GetMechanicDescription;
			FaithCost = DogmaDescriptor.FaithCost;
			Icon = DogmaDescriptor.icon;

			_description = CGC.i.dogmaController.dogmaButtonDescription;
		}

		private void OnDogmaUnlock(Dogma.PossibleDogmas unlockedDogma)
		{
			// _dogmaTree is set only in Awake during play, so events arriving without it are
			// ignored.
			if (_dogmaTree != null && dogmaType == unlockedDogma)
			{
				_dogmaTree.SetBuyButtonClickable(false);
				SetVisualState(Status.Unlocked);

				// A child becomes Available only when every one of its required nodes currently
				// shows Unlocked. A requirement shown as Selected does not count, because
				// RequiredDogmasUnlocked reads the visual status.
				foreach (DogmaItem item in dogmasToUnlock)
				{
					if (item.RequiredDogmasUnlocked() && !_dogmaManager.IsDogmaUnlocked(item.dogmaType))
					{
						item.SetVisualState(Status.Available);
					}
				}
			}
		}

		private void OnDogmaLock(Dogma.PossibleDogmas lockedDogma)
		{
			// Only children that the manager does not list as unlocked go back to DisabledState.
			// This node's own state is left unchanged.
			if (dogmaType == lockedDogma)
			{
				foreach (DogmaItem item in dogmasToUnlock)
				{
					if (!_dogmaManager.IsDogmaUnlocked(item.dogmaType))
					{
						item.SetVisualState(Status.DisabledState);
					}
				}
			}
		}

		private void OnDogmaRevert(Dogma.PossibleDogmas revertedDogma)
		{
			// Undoes a pending purchase as the inverse of BuyDogma and Unlock: it takes the faith
			// cost back out of TemporaryUsedFaith and returns one dogma point. Children are
			// disabled whatever their status.
			if (dogmaType == revertedDogma)
			{
				DogmaDescriptor descriptor = GameFlowController.i.PrefabsManager.dogmaDescriptors.FindByType(dogmaType);
				_dogmaTree.TemporaryUsedFaith -= descriptor.FaithCost;
				SetVisualState(RequiredDogmasUnlocked() ? Status.Available : Status.DisabledState);
				_dogmaTree.DogmaPointsAvailableValue += 1;
				foreach (DogmaItem item in dogmasToUnlock)
				{
					item.SetVisualState(Status.DisabledState);
				}
			}
		}

		internal void AddRequiredDogma(DogmaItem requiredDogma)
		{
			if (!_requiredDogmas.Contains(requiredDogma))
			{
				_requiredDogmas.Add(requiredDogma);
			}
		}

		private bool RequiredDogmasUnlocked()
		{
			// All on an empty list is true, so a node with no requirements counts as satisfied.
			return _requiredDogmas.All(x => { return x.CurrentStatus == Status.Unlocked; });
		}

		internal void SaveStatus()
		{
			_lastStatus = CurrentStatus;
		}

		public void Undo()
		{
			SetVisualState(_lastStatus);
		}

		private void SetVisualState(Status status)
		{
			CurrentStatus = status;
			SetProperVisualState();
		}

		private void SetProperVisualState()
		{
			string stateName = null;

			switch (CurrentStatus)
			{
				case Status.Unlocked:
					{
						stateName = nameof(Status.Unlocked);
					}
					break;
				case Status.Available:
					{
						stateName = nameof(Status.Available);
					}
					break;
				case Status.DisabledState:
					{
						stateName = nameof(Status.DisabledState);
					}
					break;
				case Status.Heresy:
					{
						stateName = nameof(Status.Heresy);
					}
					break;
				case Status.Selected:
					{
						stateName = nameof(Status.Selected);
					}
					break;
				// Resets the bools with Heresy set, then also sets Unlocked, so both bools end up
				// true. Every other status leaves exactly one bool set.
				case Status.UnlockedHeresy:
					{
						SetAnimatorBoolState(nameof(Status.Heresy));
						ButtonAnimator.SetBool(nameof(Status.Unlocked), true);
						break;
					}
			}

			if (stateName != null)
			{
				SetAnimatorBoolState(stateName);
			}
		}

		public override void OnPointerEnter(PointerEventData eventData)
		{
			// Hovering shows this node's description and points the buy button at it, even while
			// another node is selected.
			ShowDescription();
			_dogmaTree.SetBuyButton(this);

			base.OnPointerEnter(eventData);
		}

		public override void OnPointerExit(PointerEventData eventData)
		{
			// A selected node keeps its description on exit. Otherwise the description is hidden,
			// the buy button is cleared and the selected node's description comes back.
			if (_dogmaTree.selectedDogma != this)
			{
				HideDescription();
				_dogmaTree.SetBuyButton(null);

				if (_dogmaTree.selectedDogma != null)
				{
					_dogmaTree.selectedDogma.ShowDescription();
				}
			}

			base.OnPointerExit(eventData);
		}

		public override void OnPointerClick(PointerEventData eventData)
		{
			// Available only selects. Disabled and Unlocked nodes select but make the buy button
			// unclickable. Selected, Heresy and UnlockedHeresy do nothing here beyond the base
			// Button handling.
			switch (CurrentStatus)
			{
				case Status.Available:
					SelectDogma();
					break;
				case Status.Selected:
					break;
				case Status.DisabledState:
				case Status.Unlocked:
					SelectDogma();
					_dogmaTree.SetBuyButtonClickable(false);
					break;
			}

			base.OnPointerClick(eventData);
		}

		public void BuyDogma()
		{
			// Adds the cost to the tree's temporary tally. Unlock then spends one point and queues
			// the dogma in the manager as clicked. The manager raises the unlock event, which
			// reaches this node's OnDogmaUnlock and refreshes its children.
			_dogmaTree.TemporaryUsedFaith += FaithCost;
			Unlock();
		}


		private void Unlock()
		{
			_dogmaTree.DogmaPointsAvailableValue -= 1;
			_dogmaManager.UnlockDogma(dogmaType, showWindow: false, unlockedByClicking: true);
			SetVisualState(Status.Unlocked);
		}

		public void SelectDogma()
		{
			if (_dogmaTree.selectedDogma != this)
			{
				_dogmaTree.SelectDogma(this);
				// The status is assigned directly. The setter keeps the previous default, so
				// SetDefaultState can undo the selection.
				CurrentStatus = Status.Selected;
				SetProperVisualState();
			}
		}

		private void ShowDescription()
		{
			_description.Show(this);
		}

		internal void HideDescription()
		{
			_description.Hide();
		}

		internal List<DogmaItem> GetUnlockingDogmas()
		{
			return dogmasToUnlock;
		}

		internal int RequiredDogmasCount()
		{
			return _requiredDogmas.Count;
		}

		/// <summary>
		/// Clears all five bools before setting the requested one, then fires the Normal trigger. A
		/// name outside the five would only set that extra bool.
		/// </summary>
		private void SetAnimatorBoolState(string stateName)
		{
			ButtonAnimator.SetBool(nameof(Status.Available), false);
			ButtonAnimator.SetBool(nameof(Status.Selected), false);
			ButtonAnimator.SetBool(nameof(Status.Unlocked), false);
			ButtonAnimator.SetBool(nameof(Status.DisabledState), false);
			ButtonAnimator.SetBool(nameof(Status.Heresy), false);
			ButtonAnimator.SetBool(stateName, true);

			NormalTrigger();
		}

		private void NormalTrigger()
		{
			ButtonAnimator.SetTrigger("Normal");
		}

		public void SetDefaultState()
		{
			SetVisualState(_defaultStatus);
		}
	}
}
