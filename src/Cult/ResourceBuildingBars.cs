/*
 * Conquerable bars for resource buildings, used as the base for mine and temple bars.
 */
using UnityEngine;

namespace Cult
{
	public class ResourceBuildingBars : ConquerableBars<ResourceBuilding>
	{
		
	}
}
