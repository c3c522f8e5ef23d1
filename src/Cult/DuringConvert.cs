/*
 * Modifier that pins max speed to zero instead of adding descriptor statistics.
 */
using UnityEngine;

namespace Cult
{
	public class DuringConvert : Modifier
	{
		public DuringConvert()
		{
		}

		public override void Modifie()
		{
			base.PersonStats.MaxSpeed = 0;
		}
	}
}
