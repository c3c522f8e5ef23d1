/*
 * The quest is realized once the referenced tutorial job is activated and the local cult has no
 * model citizens left among its believers.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
	public class UpgradeAllUnitsQuest : Quest
	{
        [Required]
        public GameObject tutorialNeededToBeFinished;

		public override bool IsRealized()
		{
			if (tutorialNeededToBeFinished != null)
			{
				var tutorialJob = tutorialNeededToBeFinished.GetComponent<TutorialJob>();
				// Without a TutorialJob component, or before that job is activated, the quest
				// stays unrealized.
				if (tutorialJob != null && tutorialJob.activated)
				{
					var persons = CGC.i.PlayersControler.localPlayer.Cult.belivers;
					foreach (var person in persons)
					{
						if (person.PersonType == EPersonType.ModelCitizen)
						{
							return false;
						}
					}

					return true;
				}
			}

			return false;
		}
	}
}
