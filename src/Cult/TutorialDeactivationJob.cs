/*
 * On activation, forces the referenced tutorial job to finish, if one is set.
 */
using UnityEngine;

namespace Cult
{
	public class TutorialDeactivationJob : Job
	{
		public TutorialJob tutorialJob;
		public override void activate()
		{
			base.activate();
			if (tutorialJob != null)
			{
				tutorialJob.FinishTutorial();
			}
		}
	}
}
