/*
 * Conquerable bars bound to a plain Building owner, adding nothing else.
 */
using UnityEngine;

namespace Cult
{
	public class ConquerableBuildingBars : ConquerableBars<Building>
	{
		
	}
}
