/*
 * Shows a dogma's details in a panel. Show activates the panel, writes the name, icon and cost
 * directly, and hands the two descriptions to text-over-time writers. It then colors the cost
 * label by whether the dogma is affordable. Awake caches the label's starting material and both
 * writers, then hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
	public class DogmaButtonDescription : MonoBehaviour
	{
		public Text dogmaName;
		public Text description;
		public Text mechanicDescription;
		public Text pointsNeeded;
		public Text pointsNeededLabel;
		public Image dogmaIcon;


		private TextOverTimeWriter descriptionTextOverTimeWriter;
		private TextOverTimeWriter mechanicDescriptionTextOverTimeWriter;
		/// <summary>
		/// The label's starting material, put back whenever the dogma is affordable; it stays null
		/// if the label had none.
		/// </summary>
		private Material labelMaterial;

		private void Awake()
		{
			if (pointsNeededLabel.material != null)
			{
				labelMaterial = pointsNeededLabel.material;
			}

			descriptionTextOverTimeWriter = description.GetComponent<TextOverTimeWriter>();
			mechanicDescriptionTextOverTimeWriter = mechanicDescription.GetComponent<TextOverTimeWriter>();

			Hide();
		}

		public void Show(DogmaItem dogma)
		{
			gameObject.SetActive(true);
			SetInfo(dogma);
			SetColorOfLabel(dogma);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		private void SetInfo(DogmaItem dogma)
		{
			dogmaName.text = dogma.Name; 
			descriptionTextOverTimeWriter.SetMessage(dogma.Description);
			mechanicDescriptionTextOverTimeWriter.SetMessage(dogma.MechanicDescription);
			pointsNeeded.text = "" + dogma.FaithCost;
			dogmaIcon.sprite = dogma.Icon;
		}

		private void SetColorOfLabel(DogmaItem dogma)
		{
			// Faith still spendable is the local cult's faith minus faith already reserved in the
			// dogma tree. For example, 10 faith with 4 reserved leaves 6, so a cost of 7 turns the
			// label red and drops its material.
			int currentFaith = CGC.i.PlayersControler.localPlayer.Cult.Faith - CGC.i.dogmaController.dogmaTree.TemporaryUsedFaith;

			if (dogma.FaithCost > currentFaith)
			{
				pointsNeededLabel.material = null;
				pointsNeededLabel.color = Color.red;
			}
			else
			{
				pointsNeededLabel.material = labelMaterial;
				pointsNeededLabel.color = Color.white;
			}
		}
	}
}
