/*
 * Resource building bars that add a faith resource bar after the conquer bar and chain its
 * teardown to the destroy event.
 */
using UnityEngine;

namespace Cult
{
	public class TempleBars : ResourceBuildingBars
	{
		[SerializeField]
		private FaithResourceBar _faithResourceBar;
		
		internal override void Initialize(ResourceBuilding owner)
		{
			base.Initialize(owner);

			_bars.Add(_faithResourceBar);
			OnDestroyEvent += _faithResourceBar.Initialize(_owner);
		}
	}
}
