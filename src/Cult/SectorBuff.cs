/*
 * Modifier with no overrides, so it only applies its descriptor's statistics through the base
 * Modifie.
 */
using UnityEngine;

namespace Cult
{
	public class SectorBuff : Modifier
	{
		public SectorBuff()
		{
		}
	}
}
