/*
 * Swaps between an active and an inactive line image, so one shows while the other is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
	public class DogmaLineConnector : MonoBehaviour
	{
		[SerializeField]
		private Image lineInactive;
		[SerializeField]
		private Image lineActive;

		public void ToggleVisiblity(bool toShow)
		{
			lineActive.gameObject.SetActive(toShow);
			lineInactive.gameObject.SetActive(!toShow);
		}
	}
}
