/*
 * Interaction marked Obsolete that accepts only collectable objects as targets, within a fixed
 * 5-unit distance. Preparation goes straight to a new active take state.
 */
using System;
using Cult.StateMachine;
using UnityEngine;

namespace Cult
{
	[Obsolete]
	public class Take : Interaction
	{
		private const float TAKE_DISTANCE = 5f;

		/// <summary>
		/// Leaves _person null, but still sets the distance and type through Initialize.
		/// </summary>
		public Take()
		{
			Initialize(5f, Interactions.Take);
		}

		public Take(OnMapObject obj)
			: base(obj)
		{
			Initialize(5f, Interactions.Take);
		}

		public Take(Person person)
			: base(person)
		{
			Initialize(5f, Interactions.Take);
		}

		public override bool IsTargetValid(OnMapObject targetToValidate)
		{
			bool result = false;
			if ((UnityEngine.Object)targetToValidate != (UnityEngine.Object)null)
			{
				// Any collectable object is valid, whatever its relation to the person.
				result = (targetToValidate is CollectableObject);
			}
			return result;
		}

		public override PersonState GetIdleState()
		{
			return new TakeState();
		}

		public override PersonState GetActiveState()
		{
			return new TakeStateActive();
		}

		public override PersonState GetPreparationState()
		{
			return GetActiveState();
		}
	}
}
