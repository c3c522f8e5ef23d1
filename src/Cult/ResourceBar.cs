/*
 * Bar showing a resource building's stored resources against its cap.
 */
using System;

namespace Cult
{
	public abstract class ResourceBar : Bar<ResourceBuilding>
	{
		protected override float Attribute => _owner.Resources;
		protected override float MaxAttribute => _owner.MaxResourceCap;

		internal override Action Initialize(ResourceBuilding owner)
		{
			Action baseDeinitialization = base.Initialize(owner);

			// OnResourceChanged passes an int, so UpdateFloatBar adapts it to UpdateBar.
			_owner.OnResourceChanged += UpdateFloatBar;
			OnDestroyEvent += _owner.RegisterOnCapReached(CapReached);

			return () =>
			{
				baseDeinitialization();
				
				_owner.OnResourceChanged -= UpdateFloatBar;
			};
		}

		private void UpdateFloatBar(int value)
		{
			UpdateBar(value);
		}
		/// <summary>
		/// Reaching the cap keeps the bar on; dropping below the cap tries to force it off.
		/// </summary>
		private void CapReached(bool reached)
		{
			if (reached) ConstEnable();
			else         TryForceDisable();
		}

		/// <summary>
		/// Left empty, so resource bars skip the base interval behaviour.
		/// </summary>
		protected override void UpdateBarIntervalsBehaviour()
		{
			
		}
	}
}
