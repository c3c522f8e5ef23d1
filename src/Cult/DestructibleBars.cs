/*
 * Bars for any map object that add a health bar and chain its teardown to the group's destroy
 * event.
 */
using UnityEngine;

namespace Cult
{
	public class DestructibleBars : Bars<OnMapObject>
	{
		[SerializeField]
		private HealthBar _healthBar;

		internal override void Initialize(OnMapObject owner)
		{
			base.Initialize(owner);

			_bars.Add(_healthBar);
			OnDestroyEvent += _healthBar.Initialize(_owner);
		}
	}
}
