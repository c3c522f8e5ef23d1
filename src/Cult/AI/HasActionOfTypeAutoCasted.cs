/*
 * Scores a person on autocast state by checking one of four cases, chosen by the flags in this
 * order: AnyAction, autoConvertOn, autoHealOn, then a single actionType. A case that matches
 * returns the score, or zero when not is set. Every unmatched path falls through to the inverted
 * result at the end.
 */
using System;
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
	public class HasActionOfTypeAutoCasted : ContextualScorerBase
	{
		public override float Score(IAIContext context)
		{
			ActionSettings actionSettings = ((PersonContext)context).personObject.actionSettings;
			if (this.AnyAction)
			{
				PersonObject personObject = ((PersonContext)context).personObject;
				bool noActionAutoCast = true;
				foreach (ActionBase actionBase in personObject.MyActions)
				{
					if (actionBase.AutoCastOn)
					{
						noActionAutoCast = false;
						break;
					}
				}
				// In the AnyAction case this matches when no action has autocast on, or
				// auto-convert is off, or auto-heal is off. So it falls through only when some
				// action autocasts and both settings are on.
				if (noActionAutoCast || !((PersonContext)context).personObject.actionSettings.AutoConvertOn || !((PersonContext)context).personObject.actionSettings.AutoHealOn)
				{
					return (float)(this.not ? 0 : this.score);
				}
			}
			else if (this.autoConvertOn)
			{
				if (actionSettings.AutoConvertOn)
				{
					return (float)(this.not ? 0 : this.score);
				}
			}
			else if (this.autoHealOn)
			{
				if (actionSettings.AutoHealOn)
				{
					return (float)(this.not ? 0 : this.score);
				}
			}
			else
			{
				// The branch scores only when the action exists and is autocast.
				ActionBase checkedAction = ((PersonContext)context).personObject.MyActions.Find((ActionBase x) => x.actionType == this.actionType);
				if (checkedAction != null && checkedAction.AutoCastOn)
				{
					return (float)(this.not ? 0 : this.score);
				}
			}
			// Reached when the chosen case did not match; with not set, this returns the score
			// instead of zero.
			return (float)(this.not ? this.score : 0);
		}

		[ApexSerialization(defaultValue = false)]
		[FriendlyName("Any Action", "Set to true to check if ANY action is autocasted")]
		public bool AnyAction;

		[ApexSerialization(defaultValue = false)]
		[FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
		public bool not;

		[ApexSerialization]
		public bool autoConvertOn;

		[ApexSerialization]
		public bool autoHealOn;

		[ApexSerialization(defaultValue = false)]
		[FriendlyName("Action Type", "Action which is checked.")]
		public ActionBase.PossibleActions actionType = ActionBase.PossibleActions.StandStillAction;
	}
}
