/*
 * In-game editor for unit statistics. Start adds one portrait button per person type. Clicking a
 * portrait fills the input fields from that type's statistics and rebinds the shared change button
 * to ChangeStats. MultipliersClicked instead shows the global modifiers and rebinds the button to
 * ChangeMultipliers. ChangeStats parses every field back into the type's base values and refreshes
 * all live persons of that type, while ChangeMultipliers writes the four global modifiers without
 * refreshing anyone.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
	public class StatisticsChangeController : MonoBehaviour
	{
		#region Variables
		public Text title;

		public GameObject portraitsParent;

		public GameObject invidualStatsParent;

		public GameObject multipliersParent;

		public Button changeButton;

		public GameObject portraitPrefab;

		public InputField strengthField;

		public InputField secondaryStrengthField;

		public InputField charizmaField;

		public InputField cunningField;

		public InputField pietyField;

		public InputField speedField;

		public InputField convertingResistanceField;

		public InputField attackSpeedField;

		public InputField attackRangeField;

		public InputField armorField;

		public InputField armorpiercingField;

		public InputField visualRangeField;

		public InputField hpField;

		public InputField faithField;

		public InputField damageDelayField;

		public InputField convertingMod;

		public InputField conqueringMod;

		public InputField damageMod;

		public InputField speedMod;
		#endregion

		private void Start()
		{
			// Each listener captures its own ptd, so every portrait opens its own type.
			foreach (PersonTypeDescriptor personTypeDescriptor in GameFlowController.i.PrefabsManager.onMapObjectDescriptors.personDescriptors.ListOfDescriptors)
			{
				PersonTypeDescriptor ptd = personTypeDescriptor;
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.portraitPrefab, this.portraitsParent.transform);
				gameObject.GetComponent<Image>().sprite = ptd.face;
				gameObject.GetComponent<Button>().onClick.AddListener(delegate
				{
					this.InvidualClicked(ptd);
				});
				gameObject.gameObject.name = ptd.DisplayedName;
			}
		}

		public void InvidualClicked(PersonTypeDescriptor descriptor)
		{
			// The two panels are exclusive, and MultipliersClicked does the reverse.
			this.invidualStatsParent.SetActive(true);
			this.multipliersParent.SetActive(false);
			this.title.text = descriptor.DisplayedName;
			descriptor.personsStatistics.CalculateBaseValues(false);
			this.strengthField.text = descriptor.personsStatistics.Strength.ToString();
			this.secondaryStrengthField.text = descriptor.personsStatistics.SecondAttackStrength.ToString();
			this.charizmaField.text = descriptor.personsStatistics.Charizma.ToString();
			this.cunningField.text = descriptor.personsStatistics.Cunning.ToString();
			this.pietyField.text = descriptor.personsStatistics.Piety.ToString();
			this.speedField.text = descriptor.personsStatistics.MaxSpeed.ToString();
			this.convertingResistanceField.text = descriptor.personsStatistics.ConvertingResistance.ToString();
			this.attackSpeedField.text = descriptor.personsStatistics.AttackTime.ToString();
			this.attackRangeField.text = descriptor.personsStatistics.AttackRange.ToString();
			this.armorField.text = descriptor.personsStatistics.Armor.ToString();
			this.armorpiercingField.text = descriptor.personsStatistics.ArmorPiercing.ToString();
			this.visualRangeField.text = descriptor.personsStatistics.VisualRange.ToString();
			this.hpField.text = descriptor.personsStatistics.MaxHP.ToString();
			this.faithField.text = descriptor.personsStatistics.MaxFaith.ToString();
			this.damageDelayField.text = descriptor.personsStatistics.DamageDelay.ToString();
			// Clearing first keeps only one action on the shared button; otherwise handlers from
			// earlier types or from the multipliers view would also run.
			this.changeButton.onClick.RemoveAllListeners();
			this.changeButton.onClick.AddListener(delegate
			{
				// Captures the type rather than the descriptor, and ChangeStats looks the
				// descriptor up again by type.
				this.ChangeStats(descriptor.type);
			});
		}

		public void MultipliersClicked()
		{
			this.invidualStatsParent.SetActive(false);
			this.multipliersParent.SetActive(true);
			this.title.text = "GLOBAL MULTIPLIERS";
			this.conqueringMod.text = GameFlowController.i.GameMechanicsParameters.personStatistics.mods.conquering.ToString();
			this.convertingMod.text = GameFlowController.i.GameMechanicsParameters.personStatistics.mods.converting.ToString();
			this.damageMod.text = GameFlowController.i.GameMechanicsParameters.personStatistics.mods.damage.ToString();
			this.speedMod.text = GameFlowController.i.GameMechanicsParameters.personStatistics.mods.speed.ToString();
			this.changeButton.onClick.RemoveAllListeners();
			this.changeButton.onClick.AddListener(delegate
			{
				this.ChangeMultipliers();
			});
		}

		/// <summary>
		/// Indices 0..14 follow a fixed order in which secondary strength is 13 and damage delay is
		/// 14, unlike the field order on screen. int.Parse throws on any non-integer text such as
		/// 1.5. That leaves the indices already written changed and skips the recalculation and
		/// refresh below.
		/// </summary>
		public void ChangeStats(EPersonType type)
		{
			PersonTypeDescriptor personTypeDescriptor = GameFlowController.i.PrefabsManager.onMapObjectDescriptors.personDescriptors.FindByType(type);
			personTypeDescriptor.personsStatistics.SetBaseValue(0, int.Parse(this.strengthField.text));
			personTypeDescriptor.personsStatistics.SetBaseValue(1, int.Parse(this.charizmaField.text));
			personTypeDescriptor.personsStatistics.SetBaseValue(2, int.Parse(this.cunningField.text));
			personTypeDescriptor.personsStatistics.SetBaseValue(3, int.Parse(this.pietyField.text));
			personTypeDescriptor.personsStatistics.SetBaseValue(4, int.Parse(this.speedField.text));
			personTypeDescriptor.personsStatistics.SetBaseValue(5, int.Parse(this.convertingResistanceField.text));
			personTypeDescriptor.personsStatistics.SetBaseValue(6, int.Parse(this.attackSpeedField.text));
			personTypeDescriptor.personsStatistics.SetBaseValue(7, int.Parse(this.attackRangeField.text));
			personTypeDescriptor.personsStatistics.SetBaseValue(8, int.Parse(this.armorField.text));
			personTypeDescriptor.personsStatistics.SetBaseValue(9, int.Parse(this.armorpiercingField.text));
			personTypeDescriptor.personsStatistics.SetBaseValue(10, int.Parse(this.visualRangeField.text));
			personTypeDescriptor.personsStatistics.SetBaseValue(11, int.Parse(this.hpField.text));
			personTypeDescriptor.personsStatistics.SetBaseValue(12, int.Parse(this.faithField.text));
			personTypeDescriptor.personsStatistics.SetBaseValue(13, int.Parse(this.secondaryStrengthField.text));
			personTypeDescriptor.personsStatistics.SetBaseValue(14, int.Parse(this.damageDelayField.text));
			// Recalculated with true only after all base values are set, before any person is
			// refreshed.
			personTypeDescriptor.personsStatistics.CalculateBaseValues(true);
			// Only existing persons of this type get the new stats. The speed component's maximum
			// is copied separately from the refreshed MaxSpeed.
			foreach (PersonObject personObject in CGC.i.PersonManager.Persons)
			{
				if (personObject.PersonType == type)
				{
					personObject.SetStats(true);
					personObject.MovementCommander.speedComponent.maximumSpeed = personObject.personStats.MaxSpeed;
				}
			}
		}

		/// <summary>
		/// float.Parse uses the current culture, so the decimal separator must match it. A failing
		/// field throws and leaves earlier modifiers already changed. Only the parameters change
		/// here, and no person is refreshed.
		/// </summary>
		public void ChangeMultipliers()
		{
			GameFlowController.i.GameMechanicsParameters.personStatistics.mods.conquering = float.Parse(this.conqueringMod.text);
			GameFlowController.i.GameMechanicsParameters.personStatistics.mods.converting = float.Parse(this.convertingMod.text);
			GameFlowController.i.GameMechanicsParameters.personStatistics.mods.damage = float.Parse(this.damageMod.text);
			GameFlowController.i.GameMechanicsParameters.personStatistics.mods.speed = float.Parse(this.speedMod.text);
		}
	}
}
