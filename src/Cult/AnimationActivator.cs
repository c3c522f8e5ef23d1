/*
 * Drives one animator bool during a building's conversion: the parameter picked by selectedOption
 * is set true while conversion is increasing and false otherwise. Nothing happens when a
 * conversion finishes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
	public class AnimationActivator : AdjustToPlayerColorHandler
	{
		public int selectedOption;
		public List<string> options = new List<string>();

		public Animator whichAnimator;

		internal override void Initialize()
		{
			// Fills options from the animator's parameter names only when the list is empty,
			// skipping duplicates, so a list set in the inspector is kept.
			if (options.Count == 0)
			{
				foreach (var item in whichAnimator.parameters)
				{
					if (!options.Contains(item.name))
					{
						options.Add(item.name);
					}
				}
			}

			base.Initialize();
		}

		public override void ChangeObjectDuringConvert(Cult targetCult, bool increasing = true, bool force = false)
		{
			if (increasing)
			{
				// selectedOption must be a valid index into options.
				whichAnimator.SetBool(options[selectedOption], true);
			}
			else
			{
				whichAnimator.SetBool(options[selectedOption], false);
			}
		}


		public override void ChangeObjectOnConvertFinish()
		{
		}
	}
}
