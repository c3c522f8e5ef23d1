/*
 * Modifier marked Obsolete that adds nothing to the base Modifier.
 */
using System;
using UnityEngine;

namespace Cult
{
	[Obsolete]
	public class ProphetAura : Modifier
	{
		public ProphetAura()
		{
		}
	}
}
