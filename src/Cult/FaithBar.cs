/*
 * Bar showing an object's contained faith against its maximum, redrawn on faith or statistics
 * changes and colored by the owner's cult.
 */
using System;

namespace Cult
{
	public class FaithBar : Bar<OnMapObject>
	{
		protected override float Attribute => _owner.ContainingFaith;
		protected override float MaxAttribute => _owner.MaxContainingFaith;

		internal override Action Initialize(OnMapObject owner)
		{
			Action baseDeinitialization = base.Initialize(owner);

			_owner.RegisterOnFaithChange(UpdateBar);
			_owner.RegisterOnStatisticsChanged(UpdateBar);

			// The returned teardown runs the base teardown first, then removes both handlers added
			// above.
			return () =>
			{
				baseDeinitialization();
				
				_owner.UnregisterOnFaithChange(UpdateBar);
				_owner.UnRegisterOnStatisticsChanged(UpdateBar);
			};
		}

		protected override void SetColor(Cult cult)
		{
			FillColor = ColorCoding.runtimeColors.playersColors.CultColor(cult);
		}
	}
}
