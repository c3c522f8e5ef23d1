/*
 * Holds one player's dogma state. This is a registry of every in-game dogma built from the
 * descriptors, the set of committed unlocks, and a list of dogmas clicked in the tree that are
 * still pending. Clicks enter UnlockDogma as pending; SaveDogmas then commits them, grants
 * achievements and refreshes the cult's modifiers. RevertDogmas instead raises revert events so UI
 * nodes can refund them. Free unlocks, used by Load and AI purchases, go straight into the
 * committed set. Subscribers attach through the Register methods and receive the dogma type. Save
 * stores the committed set as a count plus one int per dogma.
 */
namespace Cult
{
	using UnityEngine;
	using UnityEngine.Events;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	//is public, because it lets its subscribers access its properties
	[Serializable]
	public class DogmaManager : IDogmaAccess, ISavable
	{
		List<Dogma.PossibleDogmas> _dogmasAssociatedWithCreed;

		/// <summary>
		/// Holds only committed dogmas. Clicked ones stay in _dogmasUnlockedRecently until
		/// SaveDogmas.
		/// </summary>
		HashSet<Dogma> _unlockedDogmas = new HashSet<Dogma>();
		Player _treeOwner;

		/// <summary>
		/// Maps each action to the dogma that unlocks it. Dictionary.Add throws if two in-game
		/// dogmas list the same action.
		/// </summary>
		Dictionary<ActionBase.PossibleActions, Dogma> _dogmasUnlockingAction = new Dictionary<ActionBase.PossibleActions, Dogma>();
		Dictionary<Dogma.PossibleDogmas, Dogma> _allDogmas = new Dictionary<Dogma.PossibleDogmas, Dogma>();
		List<Dogma> _dogmasUnlockedRecently = new List<Dogma>();

		/// <summary>
		/// Builds the registry from the prefab descriptors and subscribes the persistent dogma tree
		/// UI to this manager's events. A NetworkPlayer owner also gets the dogma window controller
		/// initialised with this manager.
		/// </summary>
		public DogmaManager(Player treeOwner)
		{
			_treeOwner = treeOwner;

			CreateAllDogmas();

			CGC.i.persistentUI.dogmaTree.RegisterDogmaEvents(this);

			if (_treeOwner is NetworkPlayer)
			{
				CGC.i.persistentUI._dogmaWindowController.FullInitialize(this);
			}
		}

		#region Actions

		private event UnityAction<Dogma.PossibleDogmas> _onPlayerDogmaUnlocked;
		private event UnityAction<Dogma.PossibleDogmas> _onComputerDogmaUnlocked;
		private event UnityAction<Dogma.PossibleDogmas> _onDogmaLocked;
		private event UnityAction<Dogma.PossibleDogmas> _onDogmaReverted;
		#endregion

		internal IEnumerable<Dogma> UnlockedDogmas
		{
			get
			{
				return _unlockedDogmas;
			}
		}

		public int UnlockedDogmasCount
		{
			get { return _unlockedDogmas.Count; }
		}

		//Create dictionary of possible dogmas and their corresponding objects
		void CreateAllDogmas()
		{
			// Dogma types come from casting the indices 0 to Length-1, so only enum members
			// numbered in that range are visited.
			int numberOfDogmas = Enum.GetValues(typeof(Dogma.PossibleDogmas)).Length;

			for (int dogmaIndex = 0; dogmaIndex < numberOfDogmas; dogmaIndex++)
			{
				Dogma.PossibleDogmas dogmaType = (Dogma.PossibleDogmas)dogmaIndex;
				DogmaDescriptor descriptor = GameFlowController.i.PrefabsManager.dogmaDescriptors.FindByType(dogmaType);

				// Descriptors flagged as not used in game get no Dogma. GetDogma then returns null
				// for them, and UnlockDogma does nothing for them beyond the optional popup.
				if (!descriptor.isNotUsedInGame)
				{
					Dogma currentDogma = new Dogma(dogmaType);
					_allDogmas.Add(dogmaType, currentDogma);

					//create dictionary of action-dogma pairs
					foreach (ActionBase.PossibleActions actionType in currentDogma.unlockingActions)
					{
						_dogmasUnlockingAction.Add(actionType, currentDogma);
					}
				}
			}
		}

		internal void CopyDogmasToMissionProgress(UserProgress.MissionProgress missionProgress)
		{
			foreach (Dogma dogma in _unlockedDogmas)
			{
				missionProgress.AddDogma(dogma.dogmaType);
			}
		}

		/// <summary>
		/// The popup is chosen before the lookup and needs both showWindow and the descriptor flag.
		/// isFree commits at once and refreshes modifiers only if the dogma was new.
		/// unlockedByClicking only queues the dogma as pending. With neither flag, no state
		/// changes. For any known dogma the player-unlock event fires in all three cases. Example:
		/// Load passes isFree; DogmaItem.Unlock passes unlockedByClicking.
		/// </summary>
		internal void UnlockDogma(Dogma.PossibleDogmas type, bool isFree = false, bool showWindow = false, bool unlockedByClicking = false)
		{
			DogmaDescriptors descriptors = GameFlowController.i.PrefabsManager.dogmaDescriptors;
			DogmaDescriptor descriptor = descriptors.FindByType(type);

			if (showWindow && descriptor.shouldBeShownOnRecieving)
			{
				if (_treeOwner.Cult.IsHeresy(type))
				{
					CGC.i.QuestsUIControler.SpawnHeresy(descriptors.heresyIcon);
				}
				else
				{
					CGC.i.QuestsUIControler.SpawnDogmaReceived(descriptor.icon);
				}
			}

			Dogma dogmaToUnlock = GetDogma(type);
			if (dogmaToUnlock != null)
			{
				if (isFree)
				{
					if (TryAddDogma(dogmaToUnlock))
					{
						_treeOwner.Cult.UpdateDogmaModifiers();
					}
				}
				else if (unlockedByClicking)
				{
					_dogmasUnlockedRecently.Add(dogmaToUnlock);
				}
				OnPlayerDogmaUnlocked(type);
			}
		}

		internal void GrantDogmaAchievements(Dogma.PossibleDogmas dogmaType)
		{
			// Heresy is judged against the local player's cult. A heresy yields one achievement, a
			// moral choice maps to its own achievement, and the three creed dogmas only log to
			// analytics. Any other tree dogma checks whether a whole creed is now complete and
			// grants that creed's achievement; otherwise it logs DogmaUnlocked.
			EAchievement? achievement = default(EAchievement?);
			EAchievement? creedAchievement = default(EAchievement?);

			Cult cult = CGC.i.PlayersControler.localPlayer.Cult;

			if (cult.IsHeresy(dogmaType))
			{
				achievement = EAchievement.AmIAHereticNow;
			}
			else
			{
				switch (dogmaType)
				{
					case Dogma.PossibleDogmas.MoralChoiceKillFibbonaci:
						achievement = EAchievement.SubdueFibonacci;
						break;
					case Dogma.PossibleDogmas.MoralChoiceSaveFibbonaci:
						achievement = EAchievement.ProtectFibonacci;
						break;
					case Dogma.PossibleDogmas.MoralChoiceKillDealers:
						achievement = EAchievement.KillSmoothie;
						break;
					case Dogma.PossibleDogmas.MoralChoiceSaveDealers:
						achievement = EAchievement.ShowMercySmoothie;
						break;
					case Dogma.PossibleDogmas.MoralChoiceKillHeretic:
						achievement = EAchievement.KillHeretic;
						break;
					case Dogma.PossibleDogmas.MoralChoiceSaveHeretic:
						achievement = EAchievement.ShowMercyHeretic;
						break;
					case Dogma.PossibleDogmas.MoralChoiceKillShereen:
						achievement = EAchievement.AllowShereenToGo;
						break;
					case Dogma.PossibleDogmas.MoralChoiceSaveShereen:
						achievement = EAchievement.ForbidShereenToGo;
						break;
					case Dogma.PossibleDogmas.MoralChoiceResurrectInClones:
						achievement = EAchievement.ResurrectInClones;
						break;
					case Dogma.PossibleDogmas.MoralChoiceResurrectInPeople:
						achievement = EAchievement.ResurrectInFollowers;
						break;
					case Dogma.PossibleDogmas.cyberoccultism:
						creedAchievement = EAchievement.Cyberocultist;
						break;
					case Dogma.PossibleDogmas.neuroMisticism:
						creedAchievement = EAchievement.Neuromistic;
						break;
					case Dogma.PossibleDogmas.cryptoCommandments:
						creedAchievement = EAchievement.Cryptolegislator;
						break;
				}
			}

			// In the creed branch achievement stays null, so no achievement is unlocked below.
			if (creedAchievement != default(EAchievement?))
			{
				RentaTro.RentaTroManager.instance.analyticsManager.DoLog("Creed", creedAchievement.ToString(), 0);
			}
			else
			{
				if (achievement == default(EAchievement?) && Dogma.IsDogmaFromTree(dogmaType))
				{
					Dogma.PossibleDogmas? creedWasUnlocked = Dogma.GetCreedIfAllUnlocked();
					if (creedWasUnlocked != null)
					{
						switch (creedWasUnlocked)
						{
							case Dogma.PossibleDogmas.serpents:
								achievement = EAchievement.Cyberocultist;
								break;
							case Dogma.PossibleDogmas.hands:
								achievement = EAchievement.Neuromistic;
								break;
							case Dogma.PossibleDogmas.lightBringers:
								achievement = EAchievement.Cryptolegislator;
								break;
						}
					}
					else
					{
						RentaTro.RentaTroManager.instance.analyticsManager.DoLog("DogmaUnlocked", dogmaType.ToString());
					}
				}
			}

			if (achievement != default(EAchievement?))
			{
				RentaTro.RentaTroManager.instance.achievements.Unlock((EAchievement)achievement);
			}
		}

		/// <summary>
		/// Only raises the lock event; the committed set is not changed.
		/// </summary>
		internal void LockDogma(Dogma.PossibleDogmas type)
		{
			OnDogmaLocked(type);
		}

		/// <summary>
		/// Reverts only pending dogmas; committed ones are ignored. RevertDogmas passes false
		/// because it clears the whole list after its indexed loop, and removing entries inside
		/// that loop would skip items.
		/// </summary>
		private void RevertDogma(Dogma.PossibleDogmas type, bool removeFromRecentList)
		{
			Dogma dogmaToDelete = GetDogma(type);

			if (_dogmasUnlockedRecently.Contains(dogmaToDelete))
			{
				OnDogmaReverted(type);
				if (removeFromRecentList)
				{
					_dogmasUnlockedRecently.Remove(dogmaToDelete);
				}
			}
		}

		private Dogma GetDogma(Dogma.PossibleDogmas type)
		{
			Dogma dogma;
			_allDogmas.TryGetValue(type, out dogma);

			return dogma;
		}

		/// <summary>
		/// Each revert event lets the matching DogmaItem refund its faith and one dogma point.
		/// </summary>
		internal void RevertDogmas()
		{
			for (int dogmaIndex = 0; dogmaIndex < _dogmasUnlockedRecently.Count; dogmaIndex++)
			{
				Dogma dogma = _dogmasUnlockedRecently[dogmaIndex];
				RevertDogma(dogma.dogmaType, false);
			}
			_dogmasUnlockedRecently.Clear();
		}

		/// <summary>
		/// Commits every pending dogma, granting achievements only for those newly added.
		/// Finalising runs before the list is cleared, so the Absolution check still sees the
		/// pending dogmas.
		/// </summary>
		internal void SaveDogmas()
		{
			foreach (Dogma dogma in _dogmasUnlockedRecently)
			{
				if (TryAddDogma(dogma))
				{
					GrantDogmaAchievements(dogma.dogmaType);
				}
			}

			FinalizeNewDogmaConfiguration();

			_dogmasUnlockedRecently.Clear();
		}

		private bool TryAddDogma(Dogma dogma)
		{
			bool couldAdd = _unlockedDogmas.Add(dogma);
			if (!couldAdd)
			{
				Debug.LogError(string.Format("Trying to add duplicate dogma: {0}", dogma.dogmaType));
			}

			return couldAdd;
		}


		private void FinalizeNewDogmaConfiguration()
		{
			_treeOwner.Cult.UpdateDogmaModifiers();
			_treeOwner.Cult.OnDogmaStatusChanged();


			// Absolution among the pending dogmas applies its effect to the other players.
			if (_dogmasUnlockedRecently.Any(dogma => { return dogma.dogmaType == Dogma.PossibleDogmas.Absolution; }))
			{
				CGC.i.PlayersControler.ApplyAbsolutionForOthers(_treeOwner);
			}
		}

		internal int GetDogmasUnlockedRecentlyCount()
		{
			return _dogmasUnlockedRecently.Count;
		}

		/// <summary>
		/// A heresy never counts as unlocked here, even when it is in the set; IsUnlockedHeresy
		/// covers heresies. Both return false for unknown types, because GetDogma returns null and
		/// no null is ever added.
		/// </summary>
		internal bool IsDogmaUnlocked(Dogma.PossibleDogmas type)
		{
			Dogma dogma = GetDogma(type);
			return (_unlockedDogmas.Contains(dogma) && !_treeOwner.Cult.IsHeresy(type));
		}

		internal bool IsUnlockedHeresy(Dogma.PossibleDogmas type)
		{
			Dogma dogma = GetDogma(type);
			return (_unlockedDogmas.Contains(dogma) && _treeOwner.Cult.IsHeresy(type));
		}

		internal Dogma ActionUnlockingDogma(ActionBase.PossibleActions actionType)
		{
			Dogma dogmaToUnlock;
			_dogmasUnlockingAction.TryGetValue(actionType, out dogmaToUnlock);
			return dogmaToUnlock;
		}

		#region Events

		private void OnPlayerDogmaUnlocked(Dogma.PossibleDogmas dogmaToUnlock)
		{
			if (_onPlayerDogmaUnlocked != null)
			{
				_onPlayerDogmaUnlocked.Invoke(dogmaToUnlock);
			}
		}

		private void OnComputerDogmaUnlocked(Dogma.PossibleDogmas dogmaToUnlock)
		{
			if (_onComputerDogmaUnlocked != null)
			{
				_onComputerDogmaUnlocked.Invoke(dogmaToUnlock);
			}
		}

		private void OnDogmaLocked(Dogma.PossibleDogmas dogmaToLock)
		{
			if (_onDogmaLocked != null)
			{
				_onDogmaLocked.Invoke(dogmaToLock);
			}
		}

		private void OnDogmaReverted(Dogma.PossibleDogmas dogmaToRevert)
		{
			if (_onDogmaReverted != null)
			{
				_onDogmaReverted.Invoke(dogmaToRevert);
			}
		}

		public void RegisterOnPlayerDogmaUnlock(UnityAction<Dogma.PossibleDogmas> onDogmaUnlocked)
		{
			_onPlayerDogmaUnlocked += onDogmaUnlocked;
		}

		public void RegisterOnComputerDogmaUnlock(UnityAction<Dogma.PossibleDogmas> onDogmaUnlocked)
		{
			_onComputerDogmaUnlocked += onDogmaUnlocked;
		}


		public void RegisterOnDogmaLock(UnityAction<Dogma.PossibleDogmas> lockedDogma)
		{
			_onDogmaLocked += lockedDogma;
		}

		public void RegisterOnDogmaRevert(UnityAction<Dogma.PossibleDogmas> revertedDogma)
		{
			_onDogmaReverted += revertedDogma;
		}

		#endregion

		#region ISavable implementation

		public string SavingID { get; set; }

		public List<string> PrimitiveFields { get; }

		/// <summary>
		/// Computed once from the owner's creed on first read, so later changes to the creed are
		/// not reflected.
		/// </summary>
		public List<Dogma.PossibleDogmas> DogmasAssociatedWithCreed
		{
			get
			{
				if (_dogmasAssociatedWithCreed == null)
				{
					_dogmasAssociatedWithCreed = Dogma.GetDogmasOfCreed(_treeOwner.Cult.creed);
				}
				return _dogmasAssociatedWithCreed;
			}
		}

		#region Sorted Lists

		/// <summary>
		/// Recomputed on every read. Pending clicks are not counted as unlocked.
		/// </summary>
		public List<Dogma.PossibleDogmas> AvailableDogmasForUnlocking
		{
			get
			{
				return DogmasAssociatedWithCreed.FindAll((dogma) => { return !IsDogmaUnlocked(dogma); });
			}
		}
		#endregion

		public void Save(ES3File writer)
		{
			// Keys combine SavingID with a fixed text. Example: SavingID "P1" with two dogmas
			// writes countOfUnlockedDogmasP1 = 2, P1dogma0 and P1dogma1. Types are stored as enum
			// ints, so renumbering the enum changes what old saves mean.
			writer.Save<int>(string.Format("countOfUnlockedDogmas{0}", SavingID), _unlockedDogmas.Count);

			int i = 0;
			foreach (Dogma dogma in _unlockedDogmas)
			{
				writer.Save<int>(string.Format("{0}dogma{1}", SavingID, i), (int)dogma.dogmaType);
				++i;
			}

			SaveGameManager.Instance.SavePrimitiveData(writer, this);
		}

		public void Load(ES3File reader)
		{
			// A missing count key reads as -1; nothing is restored and primitive data is skipped.
			// Each entry goes back through UnlockDogma as free, so modifiers refresh and the
			// unlock event fires, but no popup appears.
			_unlockedDogmas.Clear();

			int count = reader.Load<int>(string.Format("countOfUnlockedDogmas{0}", SavingID), -1);

			if (count != -1)
			{
				for (int i = 0; i < count; ++i)
				{
					UnlockDogma((Dogma.PossibleDogmas)reader.Load<int>(string.Format("{0}dogma{1}", SavingID, i)), true);
				}

				SaveGameManager.Instance.LoadPrimitiveData(reader, this);
			}
		}

		public bool HavePreliminaryDogmasUnlocked(Dogma.PossibleDogmas dogma)
		{
			Dogma.PossibleDogmas? preliminaryDogma = Dogma.GetPreliminaryDogma(dogma);
			// True only when a preliminary dogma exists and is committed; a null preliminary gives
			// false.
			return preliminaryDogma != null && _unlockedDogmas.Any(x => { return x.dogmaType == preliminaryDogma && preliminaryDogma != null; });
		}

		/// <summary>
		/// Commits at once with a free unlock, spends the faith and finalises, then raises the
		/// computer-unlock event. UnlockDogma has already raised the player-unlock event. A free
		/// unlock does not fill the pending list that the Absolution check reads.
		/// </summary>
		public void BuyDogmaForAiPlayer(Dogma.PossibleDogmas dogmaToUnlock)
		{
			DogmaDescriptor dogmaDescriptor = GameFlowController.i.PrefabsManager.dogmaDescriptors.FindByType(dogmaToUnlock);
			_treeOwner.DogmaManager.UnlockDogma(dogmaToUnlock, true);
			_treeOwner.Cult.UseFaith(dogmaDescriptor.FaithCost);
			FinalizeNewDogmaConfiguration();
			OnComputerDogmaUnlocked(dogmaToUnlock);
		}

		#endregion
	}
}
