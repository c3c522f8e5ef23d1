/*
 * Bars for buildings that add a conquer bar after the base setup and append that bar's teardown to
 * the group's destroy event.
 */
using UnityEngine;

namespace Cult
{
	public abstract class ConquerableBars<TOwner> : Bars<TOwner> where TOwner : Building
	{
		[SerializeField]
		private ConquerBar _conquerBar;

		internal override void Initialize(TOwner owner)
		{
			base.Initialize(owner);

			_bars.Add(_conquerBar);
			OnDestroyEvent += _conquerBar.Initialize(_owner);
		}
	}
}
