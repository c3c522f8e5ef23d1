/*
 * Holds the game's action descriptors as serialized Inspector fields and indexes them by action
 * type. Add collects the listed fields into DescriptorsDictionary keyed by actionType, and Find
 * goes through FindByType. The other queries scan ListOfDescriptors. IsLockedByAction and
 * ActionUnlockingUnit skip descriptors flagged isNotUsedInGame. ActionUnlockingUnit and
 * FindAllPromotingUnitTypes cache their results in private fields on the first call, so later
 * changes to the descriptors do not show in those answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cult;
using UnityEngine;
using UnityEngine.Serialization;

namespace Cult
{
/// <summary>
/// Header and Space attributes only group and space the fields in the Unity Inspector. A field
/// reaches the lookups only if Add lists it.
/// </summary>
[Serializable] public class ActionDescriptors : Descriptors<ActionBase.PossibleActions, ActionDescriptor>
{
	[Header("Hero")] public ActionDescriptor AreaConvertAction;
	[Space(3)] public ActionDescriptor SmashHitAction;
	[Space(3)] public ActionDescriptor ProphetAuraAction;
    [Space(3)] public BoilingBloodActionDescriptor BoilingBlood;
    [Space(3)] public ActionDescriptor GroupFuryAction;
	[Space(3)] public ActionDescriptor Insanity;
	[Space(3)] public ActionDescriptor MercyAction;
	[Space(3)] public GodsRayDescriptor GodsRayAction;
	[Space(10)] public ActionDescriptor AutoHeal;
	[Space(3)] public ActionDescriptor GroupHealAction;

	[Header("Units")] public ActionDescriptor SniperShootAction;
	[Space(10)] public ActionDescriptor ShieldofGod;
	[Space(10)] public AreaSmashHitActionDescriptor AreaSmashHitAction;
	[Space(3)] public ActionDescriptor BerserkAction;
	[Space(10)] public ActionDescriptor AssassinateAction;
	[Space(3)] public NanoCloakDescriptor NanoCloakAction;
	[Space(10)] public ActionDescriptor PlaceTurretAction;
	[Space(3)] public ActionDescriptor SendPatrollingDroneAction;
	[Space(10)] public ActionDescriptor DestroyTurretAction;
	[Space(10)] public ActionDescriptor SetCyberdogAction;
	[Space(10)] public ToggleSiegeModeActionDescriptor ToggleSiegeModeAction;
	[Space(3)] public ActionDescriptor CrucifiersWeaponChangeAction;
	[Space(10)] public ActionDescriptor AutoConvert;
	[Space(3)] public ActionDescriptor MachineConversion;
	[Space(10)] public ActionDescriptor InstantConvertAction;
	[Space(10)] public ActionDescriptor RunningBombAction;
	[Space(10)] public ActionDescriptor SacrificeNormalAction;
	[Space(3)] public ActionDescriptor ResurrectInClonesAction;
	[Space(3)] public ActionDescriptor ResurrectInPeopleAction;

	[Header("Buildings")] public ActionDescriptor SetRallyPointAction;

	[Header("Strategies")] public ActionDescriptor AttackToPositionAction;
	[Space(3)] public ActionDescriptor ConvertToPositionAction;
	[Space(3)] public ActionDescriptor ChooseSiegeModeTargetAreaAction;
	[Space(3)] public ActionDescriptor DiscardSiegeModeTargetAreaAction;
	[Space(3)] public ActionDescriptor StandStillAction;
	[Space(3)] public ActionDescriptor RetreatToHQAction;
	[Space(10)] public ActionDescriptor OpenAdvancedUpgradesAction;
	[Space(3)] public ActionDescriptor ExitAdvancedUpgradesAction;

	[Header("Promotions")] public ActionDescriptor PromoteToPriestAction;
	[Space(3)] public ActionDescriptor PromoteToBomberAction;
	[Space(3)] public ActionDescriptor PromoteToHackerAction;
	[Space(3)] public ActionDescriptor PromoteToFighterAction;
	[Space(3)] public ActionDescriptor PromoteToAgileFighterAction;
	[Space(3)] public ActionDescriptor PromoteToTankFighter;
	[Space(3)] public ActionDescriptor PromoteToPrayerAction;
	[Space(3)] public ActionDescriptor PromoteToPreacherAction;
	[Space(3)] public ActionDescriptor PromoteToShooterAction;
	[Space(3)] public ActionDescriptor PromoteToCrucifiedAction;
	[Space(3)] public ActionDescriptor PromoteToStealtherAction;
	[Space(3)] public ActionDescriptor CancelUpgradeAction;
	
	[Header("Unlocks")] public ActionDescriptor UnlockMartyrPromotion;
	[Space(3)] public ActionDescriptor UnlockConfessorPromotion;
	[Space(3)] public ActionDescriptor UnlockAscendedOnePromotion;
	[Space(3)] public ActionDescriptor UnlockAreaSmashHitAction;
	[Space(3)] public ActionDescriptor UnlockAssassinateAction;
	[Space(3)] public ActionDescriptor UnlockBerserkAction;
	/// <summary>
	/// FormerlySerializedAs makes Unity load data saved under the old name
	/// UnlockCrucifierWeaponChange into this field, so existing assets keep their values after the
	/// rename.
	/// </summary>
	[Space(3)] [FormerlySerializedAs("UnlockCrucifierWeaponChange")]
	public ActionDescriptor UnlockToggleSiegeModeAction;
	[Space(3)] public ActionDescriptor UnlockMachineConversionAction;
	[Space(3)] public ActionDescriptor UnlockPatrollingDroneAction;
	[Space(3)] public ActionDescriptor UnlockPlaceTurretAction;
	[Space(3)] public ActionDescriptor UnlockSetCyberdogAction;
	[Space(3)] public ActionDescriptor UnlockShieldOfGodAction;
	[Space(3)] public ActionDescriptor UnlockSniperShotAction;

	[Space(10)] public ActionDescriptor SetSecondLevelMineAction;
	[Space(3)] public ActionDescriptor SetThirdLevelMineAction;
	[Space(10)] public ActionDescriptor SetSecondLevelTempleAction;
	[Space(3)] public ActionDescriptor SetThirdLevelTempleAction;

	/// <summary>
	/// Cache for FindAllPromotingUnitTypes; it is null until the first call and is then reused.
	/// </summary>
	private List<EPersonType> _promotingUnitTypes;
	/// <summary>
	/// Lazily built cache for ActionUnlockingUnit, mapping each person type to the first used
	/// action that unlocks it.
	/// </summary>
	private Dictionary<EPersonType, ActionBase.PossibleActions> _actionsUnlockingUnit;
    /// <summary>
    /// Looks up by the action's actionType. A null act throws NullReferenceException before any
    /// lookup happens.
    /// </summary>
    public ActionDescriptor Find(ActionBase act)
		{
			var type = act.actionType;
			return FindByType(type);
		}

		/// <summary>
		/// True when some descriptor names actionType as its unlockingActionType. Descriptors with
		/// isNotUsedInGame set never count.
		/// </summary>
		public bool IsLockedByAction(ActionBase.PossibleActions actionType)
		{
			return ListOfDescriptors.Any(action => !action.isNotUsedInGame && action.unlockingActionType == actionType);
		}

		/// <summary>
		/// Keys must be distinct: ToDictionary throws ArgumentException if two listed descriptors
		/// share an actionType. A null field throws NullReferenceException when its actionType is
		/// read. A descriptor field left out of this list is absent from DescriptorsDictionary.
		/// </summary>
		public override void Add()
		{
			var descriptors = new List<ActionDescriptor>
			{
				SetRallyPointAction,
				SacrificeNormalAction,
				ResurrectInClonesAction,
				ResurrectInPeopleAction,
				PromoteToPriestAction,
				PromoteToShooterAction,
				InstantConvertAction,
				AutoConvert,
				PromoteToFighterAction,
				PromoteToHackerAction,
				PromoteToPrayerAction,
				PromoteToAgileFighterAction,
				PromoteToPreacherAction,
				PromoteToTankFighter,
				PromoteToBomberAction,
				RunningBombAction,
				PromoteToCrucifiedAction,
				SmashHitAction,
				AreaSmashHitAction,
				StandStillAction,
				GroupFuryAction,
				GroupHealAction,
				AutoHeal,
				AttackToPositionAction,
				SendPatrollingDroneAction,
				AreaConvertAction,
				SniperShootAction,
				BerserkAction,
				RetreatToHQAction,
				PromoteToStealtherAction,
				CancelUpgradeAction,
				AssassinateAction,
				NanoCloakAction,
				SetCyberdogAction,
				CrucifiersWeaponChangeAction,
				MercyAction,
				ConvertToPositionAction,
				PlaceTurretAction,
				ToggleSiegeModeAction,
				DestroyTurretAction,
                BoilingBlood,
				Insanity,
				MachineConversion,
				ShieldofGod,
				UnlockAscendedOnePromotion,
				UnlockConfessorPromotion,
				UnlockMartyrPromotion,
				UnlockAreaSmashHitAction,
				UnlockAssassinateAction,
				UnlockBerserkAction,
				UnlockToggleSiegeModeAction,
				UnlockMachineConversionAction,
				UnlockPatrollingDroneAction,
				UnlockPlaceTurretAction,
				UnlockSetCyberdogAction,
				UnlockShieldOfGodAction,
				UnlockSniperShotAction,
				ProphetAuraAction,
				OpenAdvancedUpgradesAction,
				ExitAdvancedUpgradesAction,
				GodsRayAction,
				SetSecondLevelMineAction,
				SetThirdLevelMineAction,
				SetSecondLevelTempleAction,
				SetThirdLevelTempleAction,
				ChooseSiegeModeTargetAreaAction,
				DiscardSiegeModeTargetAreaAction
			};

			DescriptorsDictionary = descriptors.ToDictionary(descriptor => descriptor.actionType, descriptor => descriptor);
		}


		/// <summary>
		/// Returns the action type of the first used descriptor whose unlockingPersonType equals
		/// personType, or null when none matches. The map is built on the first call and reused
		/// afterwards, so it reflects ListOfDescriptors as it was at that moment.
		/// </summary>
		public ActionBase.PossibleActions? ActionUnlockingUnit(EPersonType personType)
		{
			if (_actionsUnlockingUnit == null)
			{
				InitializeActionsUnlockingUnit();
			}

			if (_actionsUnlockingUnit.TryGetValue(personType, out ActionBase.PossibleActions action))
			{
				return action;
			}

			return null;
		}

		/// <summary>
		/// Walks every EPersonType value and stores, for each one, the first match from
		/// IsActionUnlockingPersonType in ListOfDescriptors order. Types with no match get no
		/// entry, which ActionUnlockingUnit turns into null. Example: if two used descriptors both
		/// unlock the same type, only the one earlier in the list is kept.
		/// </summary>
		private void InitializeActionsUnlockingUnit()
		{
			_actionsUnlockingUnit = new Dictionary<EPersonType, ActionBase.PossibleActions>();
			var allTypes = (EPersonType[])Enum.GetValues(typeof(EPersonType));
			foreach (var type in allTypes)
			{
				ActionDescriptor actionDescriptor = ListOfDescriptors.FirstOrDefault(IsActionUnlockingPersonType(type));
				if (actionDescriptor != null)
				{
					_actionsUnlockingUnit.Add(type, actionDescriptor.actionType);
				}
			}
		}

		/// <summary>
		/// Builds the predicate that FirstOrDefault uses, capturing type. A descriptor marked
		/// isNotUsedInGame is rejected even when its type matches.
		/// </summary>
		private static Func<ActionDescriptor, bool> IsActionUnlockingPersonType(EPersonType type)
		{
			return descriptor => descriptor.unlockingPersonType == type && !descriptor.isNotUsedInGame;
		}

		/// <summary>
		/// Lists the promotingToUnitType of each descriptor that passes IsPromotingAction, in
		/// ListOfDescriptors order, repeating a type when several descriptors promote to it. The
		/// list is computed once, and isNotUsedInGame is not checked here.
		/// </summary>
		internal IEnumerable<EPersonType> FindAllPromotingUnitTypes()
		{
			if (_promotingUnitTypes == null)
			{
				var upgradeDescriptors = ListOfDescriptors.Where(IsPromotingAction);
				_promotingUnitTypes = upgradeDescriptors.Select(descriptor => descriptor.promotingToUnitType).ToList();
			}

			return _promotingUnitTypes;
		}

		/// <summary>
		/// Needs both the Upgrade category and a target type other than EPersonType.None, so an
		/// Upgrade descriptor whose target is None is left out.
		/// </summary>
		bool IsPromotingAction(ActionDescriptor descriptor)
		{
			bool isUpgrade = descriptor.categoryEntry == ECategoryEntry.Upgrade;
			bool isBuilding = descriptor.promotingToUnitType != EPersonType.None;

			return isUpgrade && isBuilding;
		}
}
}
