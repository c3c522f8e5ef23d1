/*
 * Scores a person by whether any unit its spatial awareness considers proper for unitsToInteract
 * is a person passing every enabled condition. For each EConditionOptions field, Disabled ignores
 * the condition, True requires the property and any other value requires its absence. The search
 * stops at the first person that passes.
 */
using Apex.AI;
using Apex.Serialization;
using Cult.AI;

namespace Cult
{
	public sealed class HasAnyProperTarget : ContextualScorerBase
	{
		[ApexSerialization]
		public SpatialAwareness.UnitsToInteract unitsToInteract;

		[ApexSerialization]
		public EConditionOptions isRobotic;
		[ApexSerialization]
		public EConditionOptions isConvertable;
		[ApexSerialization]
		public EConditionOptions hasHidenIdentity;
		[ApexSerialization]
		public EConditionOptions isBelowHpPercent;

		[ApexSerialization]
		public ActionBase.PossibleActions actionType;

		private ActionDescriptor _actionDescriptor;
		private ActionDescriptor ActionDescriptor
		{
			get
			{
				// Cached, and fetched again whenever actionType differs from the cached
				// descriptor's type.
				if (_actionDescriptor == null || _actionDescriptor.actionType != actionType)
				{
					_actionDescriptor = GameFlowController.i.PrefabsManager.actionDescriptors.FindByType(actionType);
				}
				return _actionDescriptor;
			}
		}

		public override float Score(IAIContext context)
		{
			var result = false;

			var personObject = ((global::Cult.AI.PersonContext)context).personObject;
			if (personObject != null)
			{
				var playerCult = personObject.Cult;
				foreach (var onMapObject in personObject.SpatialAwareness.ProperToInteractUnits(unitsToInteract))
				{
					var interactedObj = onMapObject as PersonObject;
					// Units that are not persons are skipped and leave result unchanged.
					if (interactedObj != null)
					{
						// The first condition assigns result, which clears the previous
						// candidate's outcome, and the rest combine with &=. Example: isRobotic
						// True with isConvertable set to any value other than Disabled or True
						// passes a robotic person the scoring person's cult cannot convert.
						result  = (isRobotic == EConditionOptions.Disabled  || ((isRobotic == EConditionOptions.True) ? interactedObj.isRobotic : !interactedObj.isRobotic));
						result &= (isConvertable == EConditionOptions.Disabled || ((isConvertable == EConditionOptions.True) ? interactedObj.CanBeConverted(playerCult) : !interactedObj.CanBeConverted(playerCult)));
						result &= (hasHidenIdentity == EConditionOptions.Disabled || ((hasHidenIdentity == EConditionOptions.True) ? interactedObj.HasHiddenIdentity : !interactedObj.HasHiddenIdentity));
						// The HP limit is the maxTargetHpPercent of actionType's descriptor.
						result &= (isBelowHpPercent == EConditionOptions.Disabled || ((isBelowHpPercent == EConditionOptions.True) ? interactedObj.IsBelowHpPercent(this.ActionDescriptor.maxTargetHpPercent) : !interactedObj.IsBelowHpPercent(ActionDescriptor.maxTargetHpPercent)));

						if (result)
						{
							break;
						}
					}
				}
			}
			// A missing person, or no candidate that passes, gives zero.
			return result ? score : 0f;
		}
	}
}
