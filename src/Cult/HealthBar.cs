/*
 * Bar showing an object's hit points against its maximum, redrawn on health or statistics changes,
 * with a health color chosen per cult.
 */
using System;
using UnityEngine;

namespace Cult
{
	public class HealthBar : Bar<OnMapObject>
	{
		protected override float Attribute => _owner.Hp;
		protected override float MaxAttribute => _owner.MaxHp;

		internal override Action Initialize(OnMapObject owner)
		{
			Action baseDeinitialization = base.Initialize(owner);

			_owner.RegisterOnHealthChange(UpdateBar);
			_owner.RegisterOnStatisticsChanged(UpdateBar);

			return () =>
			{
				baseDeinitialization();
				
				_owner.UnregisterOnHealthChange(UpdateBar);
				_owner.UnRegisterOnStatisticsChanged(UpdateBar);
			};
		}
		
		/// <summary>
		/// Neutral civilians never pass validation, whatever the base checks return.
		/// </summary>
		protected override bool Validation()
		{
			return !_owner.IsNeutralCivilian && base.Validation();
		}
		/// <summary>
		/// Setting the color also tries to enable the bar.
		/// </summary>
		protected override void SetColor(Cult cult)
		{
			FillColor = ColorCoding.ui.barsColors.HealthColor(cult);
			TryEnable();
		}
	}
}
