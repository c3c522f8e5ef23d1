/*
 * Modifier that, when a game-mechanics flag allows it, freezes neutral civilians by zeroing max
 * speed; it adds no descriptor statistics.
 */
using UnityEngine;

namespace Cult
{
	public class IsNeutral : Modifier
	{
		public IsNeutral()
		{
		}

		public override void Modifie()
		{
			if (GameFlowController.i.GameMechanicsParameters.gameMechanics.citizensCantMoveWhenNeutral && base.PersonObject.IsNeutralCivilian)
			{
				base.PersonStats.MaxSpeed = 0;
			}
		}
	}
}
