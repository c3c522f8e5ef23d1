/*
 * Swaps a building's visual model once conversion finishes, and holds serializable tuning for a
 * siege-mode toggle action: rocket count, impact radius, impact delay, spacing between impacts and
 * reload time.
 */
using UnityEngine;

namespace Cult {
	public class ThoughtControlSystem : Building {
		public GameObject convertedModel;
		protected override void FinishConverting(Cult newCult, int newFaithValue, bool changeStrategy, bool visualizationAndAchievements) {
			base.FinishConverting(newCult, newFaithValue, changeStrategy, visualizationAndAchievements);
			// Runs after the base conversion; the old model object is destroyed rather than
			// hidden, and convertedModel becomes the model only if it is assigned.
			if (model != null) {
				Destroy(model.gameObject);
			}
			if (convertedModel != null) {
				convertedModel.gameObject.SetActive(true);
				model = convertedModel;
			}
		}
	}

	[System.Serializable]
	public class ToggleSiegeModeActionDescriptor : ActionDescriptor {
		[Header("Siege Mode parameters")]
    public bool canTargetUnderFow = false;
		[Space(10)]
		public int rocketNumber = 6;
		public float rocketRadius = 6;
		public float rocketImpactTime = 3;
		public float timeBetweenRocketImpacts = 0.2f;
		public float rocketsReloadTime = 6;
	}
}
