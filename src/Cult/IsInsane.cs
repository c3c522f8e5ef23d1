/*
 * Modifier that flags the person as insane while active. Both start and stop recompute neighbours
 * and target, so targeting reflects the change at once.
 */
using UnityEngine;

namespace Cult
{
	public class IsInsane : Modifier
	{
		public IsInsane()
		{
		}

		public override void OnStart()
		{
			base.PersonObject.isInsane = true;
			base.PersonObject.RecalculateNeighboursAndTarget();
		}

		public override void OnStop()
		{
			base.PersonObject.isInsane = false;
			base.PersonObject.RecalculateNeighboursAndTarget();
		}
	}
}
