/*
 * Turns its GameObject off when any feature it is flagged for is unavailable: a blank quests, IAP
 * or ads backend, or save-me disabled in RentaTroManager. The check runs in both Start and
 * OnEnable, so it applies again each time the object is turned back on.
 */
using UnityEngine;

namespace RentaTro
{
	public class ExtensionDependentHider : MonoBehaviour
	{
		public bool dailyQuests;
		public bool shop;
		public bool saveMe;
		public bool ad;

		private void Start()
		{
			HideExtensionDependencies();
		}

		private void OnEnable()
		{
			HideExtensionDependencies();
		}

		private void HideExtensionDependencies()
		{
			RentaTroManager manager = RentaTroManager.instance;
			if ((dailyQuests && manager.questsManager.isBlankExtension)
				|| (shop && manager.iAPsManager.isBlankExtension)
				|| (saveMe && !manager.enableSaveMeFunctionality)
				|| (ad && manager.adsManager.isBlankExtension))
			{
				gameObject.SetActive(false);
			}
		}
	}
}
