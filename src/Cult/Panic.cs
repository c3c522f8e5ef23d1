/*
 * Modifier that raises max speed by 3 instead of adding descriptor statistics.
 */
using UnityEngine;

namespace Cult
{
	public class Panic : Modifier
	{
		public Panic()
		{
		}

		public override void Modifie()
		{
			base.PersonStats.MaxSpeed += 3;
		}
	}
}
