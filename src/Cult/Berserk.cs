/*
 * Modifier that sets the person's berserk flag on start and clears it on stop, after the base stop
 * hook has run.
 */
using UnityEngine;

namespace Cult
{
	public class Berserk : Modifier
	{
		public Berserk()
		{
		}

		public override void OnStart()
		{
			base.PersonObject.isInBerserk = true;
		}

		public override void OnStop()
		{
			base.OnStop();
			base.PersonObject.isInBerserk = false;
		}
	}
}
