/*
 * Registers itself on CGC.i in Awake and shows the current global attack and speed multipliers in
 * two input fields. Change reads both fields, stores each non-empty value in its global field, and
 * asks every person that has a main animator to reapply its animation speed.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
	public class AnimationSpeedChanger : MonoBehaviour
	{
		public InputField attackInput;
		public float globalAnimationAttack = 1;

		public float globalAnimationSpeed = 1;
		public InputField speedInput;

		private void Awake()
		{
			CGC.i.animationSpeedChanger = this;
			// Concatenating with an empty string turns the float into its text form.
			attackInput.text = string.Empty + globalAnimationAttack;
			speedInput.text = string.Empty + globalAnimationSpeed;
		}


		public void Change()
		{
			float speed = 1;
			float attack = 1;

			if (attackInput.text != string.Empty)
			{
				// Commas become dots and parsing uses the invariant culture; bad text makes
				// float.Parse throw.
				attackInput.text = attackInput.text.Replace(',', '.');
				attack = float.Parse(attackInput.text, CultureInfo.InvariantCulture);
				globalAnimationAttack = attack;
			}

			if (speedInput.text != string.Empty)
			{
				// As with attack, commas become dots and parsing uses the invariant culture, so
				// "1,5" reads as 1.5.
				speedInput.text = speedInput.text.Replace(',', '.');
				speed = float.Parse(speedInput.text, CultureInfo.InvariantCulture);
				globalAnimationSpeed = speed;
			}

			// Persons without a MainAnimator are skipped.
			foreach (var person in CGC.i.PersonManager.Persons)
			{
				if (person.MainAnimator == null)
				{
					continue;
				}

				person.SetAnimationSpeed();
			}
		}
	}
}
