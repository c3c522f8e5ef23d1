/*
 * Modifier that pins max speed to zero instead of adding descriptor statistics, and that flags the
 * person as during an action from start until stop.
 */
using UnityEngine;

namespace Cult
{
	public class DuringActionExecution : Modifier
	{
		public DuringActionExecution()
		{
		}

		public override void Modifie()
		{
			base.PersonStats.MaxSpeed = 0;
		}

		public override void OnStart()
		{
			base.PersonObject.isDuringAction = true;
		}

		public override void OnStop()
		{
			base.PersonObject.isDuringAction = false;
		}
	}
}
