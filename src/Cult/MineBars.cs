/*
 * Resource building bars that add a money resource bar after the conquer bar and chain its
 * teardown to the destroy event.
 */
using UnityEngine;

namespace Cult
{
	public class MineBars : ResourceBuildingBars
	{
		[SerializeField]
		private MoneyResourceBar _moneyResourceBar;
		
		internal override void Initialize(ResourceBuilding owner)
		{
			base.Initialize(owner);

			_bars.Add(_moneyResourceBar);
			OnDestroyEvent += _moneyResourceBar.Initialize(_owner);
		}
	}
}
